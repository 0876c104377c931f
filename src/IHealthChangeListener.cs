/*
 * Health callbacks: a hit with direction and percentage, and death reporting a delay.
 */
using UnityEngine;

interface IHealthChangeListener
{
    void OnDead(Vector3 slam, out float destroyAfter);
    void OnHitTaken(Vector3 hitDirection, float healthDecreasePercentage);
}
