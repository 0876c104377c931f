/// <summary>
/// Contract for spawned objects carrying a spawn tag string that can be read and written.
/// </summary>
interface ISpawnable
{
    string SpawnTag { get; set; }
}
