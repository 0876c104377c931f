/*
 * Holds the player weapon layer name as a string constant for lookups by name.
 */
using UnityEngine;

static class Layers
{
    public const string PlayerWeapon = "PlayerWeapon";
}
