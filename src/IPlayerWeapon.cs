/*
 * Player weapon contract: initialization, then starting with available ammo and a shots-fired
 * callback, then ending.
 */
using System;

interface IPlayerWeapon
{
    void Initialize(PlayerWeapons playerWeapons);
    void StartShooting(int availableAmmo, Action<int> onShotsFired);
    void EndShooting();
}
