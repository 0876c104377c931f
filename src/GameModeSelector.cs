/*
 * When the scene starts, the static MainMenuMode flag chooses between spawning the main menu with
 * a bare player and creating the level controller, which is given the initial checkpoint and then
 * makes the first spawn. The flag is static, so its value outlives scene loads.
 */
using UnityEngine;

class GameModeSelector : MonoBehaviour
{
    public const string GameVersion = "1.1";

    public GameObject LevelControllerPrefab;
    public SpawnPoint InitialCheckpoint;
    public GameObject MainMenuPrefab;
    public GameObject NakedPlayerPrefab;

    public static bool MainMenuMode = true;

    void StartMainMenuMode()
    {
        Instantiate(NakedPlayerPrefab);
        Instantiate(MainMenuPrefab);
    }

    void StartGameMode()
    {
        var levelController = Instantiate(LevelControllerPrefab).GetComponent<ILevelController>();
        levelController.SetLastCheckpoint(InitialCheckpoint);
        levelController.DoInitialSpawn();
    }

    public void Start()
    {
        if (MainMenuMode)
            StartMainMenuMode();
        else
            StartGameMode();
    }
}
