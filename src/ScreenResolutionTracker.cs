/*
 * Each frame compares the screen width and height with the last seen size and, on the first frame
 * or any change, notifies GuiCoords and the main menu, pause menu and player HUD found by tag.
 */
using UnityEngine;

/// <summary>
/// Tracks changes in the screen resolution.
/// </summary>
class ScreenResolutionTracker : MonoBehaviour
{
    Resolution? lastResolution;

    public void Update() {
        // A null lastResolution forces the notification on the first Update, so listeners also get
        // the initial size.
        if (lastResolution == null || lastResolution.Value.width != Screen.width || lastResolution.Value.height != Screen.height)
        {
            lastResolution = new Resolution
            {
                width = Screen.width,
                height = Screen.height
            };

            GuiCoords.OnScreenResolutionChanged();

            // Tagged objects that are absent in the current scene are skipped.
            var mainMenu = GameObject.FindGameObjectWithTag("MainMenu");
            if (mainMenu != null)
            {
                mainMenu.GetComponent<MainMenu>().OnScreenResolutionChanged();
            }

            var pauseMenu = GameObject.FindGameObjectWithTag("PauseMenu");
            if (pauseMenu != null)
            {
                pauseMenu.GetComponent<PauseMenu>().OnScreenResolutionChanged();
            }

            var player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                player.GetComponent<PlayerHud>().OnScreenResolutionChanged();
            }
        }
    }
}
