/// <summary>
/// Kinds of spawn point: player, enemy, weapon, and health, ammo and armor pickups.
/// </summary>
enum SpawnPointType
{
    Player,
    Enemy,
    Weapon,
    HealthPickup,
    AmmoPickup,
    ArmorPickup
}
