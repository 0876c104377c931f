/// <summary>
/// Distinguishes whether a level starts from a new game or a loaded game.
/// </summary>
enum LevelStartupOrigin
{
    NewGame,
    LoadGame
}
