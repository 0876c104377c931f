/*
 * Enemy weapon contract exposing a firing point, a shoot command and shooting state.
 */
using UnityEngine;

interface IEnemyWeapon
{
    Vector3 GetFiringPoint();
    void Shoot();
    bool IsShooting { get; }
}
