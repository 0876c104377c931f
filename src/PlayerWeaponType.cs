/// <summary>
/// Kinds of player weapon: bare hands or a wand.
/// </summary>
enum PlayerWeaponType
{
    Hands,
    Wand
}
