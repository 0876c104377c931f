/*
 * Enemy behaviour contract: health-change callbacks, a spawn tag, enabling, disabling and
 * player-proximity notifications.
 */
using UnityEngine;

interface IEnemyAI : IHealthChangeListener, ISpawnable
{
    void Enable();
    void Disable();

    void OnPlayerEnteredProximity();
    void OnPlayerExitedProximity();
}
