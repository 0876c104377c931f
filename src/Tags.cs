/*
 * Gathers Unity tag names as compile-time string constants in one place; because they are const,
 * C# copies each value into the code that uses it, so changing one requires rebuilding its users.
 */
using UnityEngine;

static class Tags
{
    public const string Player = "Player";
    public const string QualityAdaptation = "QualityAdaptation";
    public const string MainCamera = "MainCamera";
    public const string Enemy = "Enemy";
    public const string AmmoPickup = "AmmoPickup";
    public const string MainMenu = "MainMenu";
    public const string WeaponProjectile = "WeaponProjectile";
    public const string HealthPickup = "HealthPickup";
    public const string WeaponModel = "WeaponModel";
    public const string PlayerHands = "PlayerHands";
    public const string PlayerWeaponParentNode = "PlayerWeaponParentNode";
    public const string ExitPortalUpstream = "ExitPortalUpstream";
    public const string PauseMenu = "PauseMenu";
}
