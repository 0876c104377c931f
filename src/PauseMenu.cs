using System;
using UnityEngine;
using UnityEngine.SceneManagement;



/// <summary>
/// Game pause menu.
/// </summary>
class PauseMenu : MonoBehaviour
{
    
	#region Fields

	public Font Font;
	public AudioClip MenuButtonHover;
	public AudioClip MenuButtonClick;

	private float tintMaxAlpha;
	private Texture2D tintTexture;
	private GUIStyle buttonStyle;
	private GUIStyle creditsLabelStyle;
	private GUIStyle creditsTitleLabelStyle;
	private GUIStyle creditsTitleLabelSmallStyle;
	private Action onStopCredits;
	private string oldHover;
	private bool menuActive;
	private Texture2D creditBackgroundTexture;
	private string subtitle;
	private bool cursorIsLocked;
	private bool loading;
	private Color tintColor = Color.black;
	private float tintStartAlpha = 0.8f;

	#endregion

	#region Properties

	public bool ShowingCredits { get; private set; }
	public bool? MouseLockOverride { get; set; }

	#endregion

	#region Methods

	/// <summary>
	/// Called when screen resolution changed.
	/// </summary>
	internal void OnScreenResolutionChanged()
	{
		// Styles are rebuilt lazily in OnGUI, so clearing them here makes the next frame recreate
		// them with font sizes for the new resolution.
		buttonStyle = null;
		creditsLabelStyle = null;
		creditsTitleLabelStyle = null;
		creditsTitleLabelSmallStyle = null;
	}

	/// <summary>
	/// Unity callback: Called for GUI rendering.
	/// </summary>
	public void OnGUI()
	{
		// Nothing is drawn until PauseGame sets menuActive; the credits share this flag, so
		// ShowEndCredits must pause to make them visible.
		if (!menuActive) return;

		// Credits replace the pause menu entirely, so neither the tint nor the buttons are drawn
		// while they show.
		if (ShowingCredits)
		{
			OnGUICredits();
			return;
		}


		// Draw tint.
		GUI.DrawTexture(
			new Rect(0, 0, Screen.width, Screen.height),
			tintTexture);

		// Draw subtitle label.
		if (subtitle != null)
		{
			// Subtitle text style.
			GUIStyle subtitleStyle = new GUIStyle
			{
				fontSize = GuiCoords.FontSizeToScreen(15),
				font = Font
			};
			subtitleStyle.normal.textColor = Color.white;

			// Draw label text.
			GUI.Label(
				GuiCoords.ToScreenFlipped(
					new Rect(45, 60, 210, 30)),
				subtitle,
				subtitleStyle);
		}

		// Don't continue drawing if loading.
		if (loading) return;


		// Create style.
		if (buttonStyle == null) buttonStyle = MenuHelper.MakeMenuButtonStyle(Font);

		// Calculate position/size.
		Rect buttonPosition = GuiCoords.ToScreen(new Rect(0, 0, 420, 300));
		// Width follows the scaled button font size rather than the 420 reference width, so the
		// buttons stay wide enough for their text; height keeps the scaled 300.
		buttonPosition.width = GuiCoords.FontSizeToScreen(30) * 15;
		// Centers horizontally; with a 1920 wide screen and a 600 wide area, x is 660.
		buttonPosition.x = Screen.width / 2 - buttonPosition.width / 2;
		// Places the area's center one fifth of the screen height above the bottom edge.
		buttonPosition.y = Screen.height - Screen.height / 5 - buttonPosition.height / 2;

		// Create GUI area.
		GUILayout.BeginArea(buttonPosition);

		// Create vertical menu.
		GUILayout.BeginVertical();

		// Click action.
		Action clickAction = () => AudioHelper.PlayClip(MenuButtonClick);

		// Resume game button.
		if (GUILayout.Button(new GUIContent("Resume Game", "Resume"), buttonStyle))
		{
			// Sound plays before the action, because ExitToMainMenu starts a scene load right
			// after.
			clickAction();
			ResumeGame();
		}

		// Quit game button.
		if (GUILayout.Button(new GUIContent("Exit to Main Menu", "Exit"), buttonStyle))
		{
			clickAction();
			ExitToMainMenu();
		}

		// Test hover.
		if (Event.current.type == EventType.Repaint)
		{
			// The tooltip carries the hovered button's id, so a hover sound plays once each time
			// the pointer moves onto a different button, not every repaint.
			string hover = GUI.tooltip;
			if (!string.IsNullOrEmpty(hover) && hover != oldHover)
				AudioHelper.PlayClip(MenuButtonHover);
			// Updated only on Repaint because GUI.tooltip is only reliable in that event; an empty
			// tooltip resets it so re-entering the same button plays again.
			oldHover = hover;
		}

		// End vertical menu.
		GUILayout.EndVertical();


		// End area.
		GUILayout.EndArea();
	}

	/// <summary>
	/// Draws the end-credits screen on an opaque white background over the whole screen.
	/// </summary>
	private void OnGUICredits()
	{
		// Create white background texture if necessary.
		if (creditBackgroundTexture == null)
		{
			// A 1x1 texture stretched by DrawTexture gives a solid color fill.
			creditBackgroundTexture = new Texture2D(1, 1);
			creditBackgroundTexture.SetPixel(0, 0, Color.white);
			creditBackgroundTexture.Apply();
		}

		// Draw background.
		GUI.DrawTexture(
			new Rect(0, 0, Screen.width, Screen.height),
			creditBackgroundTexture);

		// Create label styles.
		if (creditsLabelStyle == null) creditsLabelStyle = MenuHelper.MakeCreditsLabelStyle(Font);
		if (creditsTitleLabelStyle == null) creditsTitleLabelStyle = MenuHelper.MakeCreditsTitleLabelStyle(Font);
		if (creditsTitleLabelSmallStyle == null) creditsTitleLabelSmallStyle = MenuHelper.MakeCreditsTitleLabelSmallStyle(Font);


		// Calculate position/size.
		Rect buttonPosition = GuiCoords.ToScreen(new Rect(0, 0, 1000, 700));
		buttonPosition.x = Screen.width / 2 - buttonPosition.width / 2;
		// Top of the credits area sits one eighth of the screen height down.
		buttonPosition.y = Screen.height / 8;

		// Create GUI area.
		GUILayout.BeginArea(buttonPosition);

		// Create vertical menu.
		GUILayout.BeginVertical();

		// Draw title.
		GUILayout.Label("Space  Douche  Warrior  by  Nimbus  Studio", creditsTitleLabelStyle);

		// Blank line.
		GUILayout.Label(" ", creditsLabelStyle);

		// Draw labels.
		GUILayout.Label("Art,  Design  and  Programming:  Alex  Sample", creditsLabelStyle);
		GUILayout.Label("Voice  Actor:  Jordan  Example", creditsLabelStyle);
		GUILayout.Label("Music:  Casey  Placeholder", creditsLabelStyle);
		GUILayout.Label("Font:  Sample  Serif  by  Robin  Example", creditsLabelStyle);

		// Draw sound credits text.
		GUILayout.Label("Sound  Effects  (freesound.org):", creditsTitleLabelSmallStyle);
		GUILayout.Label("soundmaker01, foleyfan, clipcollector, noisetinkerer, fieldrecorder7, sampleweaver, audiocrafter, tapehiss, beepboop42, echohunter",
			creditsTitleLabelSmallStyle);

		GUILayout.Label("http://studio.example    2016", creditsLabelStyle);
		GUILayout.Label("Thank  you  for  playing!", creditsLabelStyle);


		// End vertical menu.
		GUILayout.EndVertical();


		// End area.
		GUILayout.EndArea();
	}

	/// <summary>
	/// An explicit MouseLockOverride wins; otherwise the cursor is locked only while playing with
	/// no menu open and never in main-menu mode.
	/// </summary>
	private void MouseLockUpdate()
	{
		// Figure out if cursor should be locked.
		if (MouseLockOverride.HasValue)
		{
			// Explicit.
			cursorIsLocked = MouseLockOverride.Value;
		}
		else
		{
			// Automatic.
			cursorIsLocked = !menuActive;
			if (GameModeSelector.MainMenuMode)
				cursorIsLocked = false;
		}

		// Update lock state.
		if (cursorIsLocked)
		{
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
		}
		else if (!cursorIsLocked)
		{
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
		}
	}

	/// <summary>
	/// Must mirror PauseGame: it restores timeScale and unpauses the music that PauseGame paused.
	/// </summary>
	private void ResumeGame()
	{
		// Hide the menu.
		menuActive = false;

		// Resume game.
		Time.timeScale = 1;
		// The level controller or its music source may be absent, so both are checked before
		// touching audio.
		ILevelController levelController = LevelManagementService.GetLevelController();
		if (levelController != null)
		{
			var audioSource = levelController.MusicAudioSource;
			if (audioSource != null) audioSource.UnPause();
		}
	}

	/// <summary>
	/// The callback is kept until StopEndCredits runs it; a later call replaces an earlier unfired
	/// one.
	/// </summary>
	public void ShowEndCredits(Action onStop = null)
	{
		onStopCredits = onStop;
		ShowingCredits = true;
		PauseGame();
	}

	public void StopEndCredits()
	{
		// Credits flag is cleared before resuming so the next OnGUI draws nothing instead of the
		// credits.
		ShowingCredits = false;
		ResumeGame();

		if (onStopCredits != null) onStopCredits();
	}

	/// <summary>
	/// Setting timeScale to 0 freezes physics and Time.deltaTime driven movement; input and OnGUI
	/// still run.
	/// </summary>
	public void PauseGame()
	{
		// Show the menu.
		menuActive = true;

		// Freeze game.
		Time.timeScale = 0;
		ILevelController levelController = LevelManagementService.GetLevelController();
		if (levelController != null)
		{
			var audioSource = levelController.MusicAudioSource;
			if (audioSource != null) audioSource.Pause();
		}
	}

	private void ExitToMainMenu()
	{
		// loading hides the buttons so the exit cannot be clicked twice while the scene loads.
		loading = true;
		subtitle = "Loading...";

		// The main menu is the Level1 scene run in main-menu mode, so the flag must be set before
		// the load.
		GameModeSelector.MainMenuMode = true;
		// timeScale survives scene loads, so it is reset here or the loaded scene would start
		// frozen.
		Time.timeScale = 1;
		SceneManager.LoadScene(LevelManagementService.SceneName);
	}

	private void InitializeTint()
	{
		// Builds the 1x1 dark tint used behind the pause menu at tintStartAlpha.
		tintTexture = new Texture2D(1, 1);
		tintColor.a = tintStartAlpha;
		tintTexture.SetPixel(0, 0, tintColor);
		tintTexture.Apply();
	}

	/// <summary>
	/// Unity callback. Update is called every frame.
	/// </summary>
	public void Update()
	{
		// Escape toggles the menu, but is ignored in main-menu mode so the in-game menu never
		// opens there.
		if (!GameModeSelector.MainMenuMode && Input.GetKeyDown(KeyCode.Escape))
		{
			if (menuActive)
				ResumeGame();
			else
				// Show the game menu.
				PauseGame();
		}

		// Check cursor lock.
		MouseLockUpdate();

		// Check controls to stop ending credits.
		if (ShowingCredits && Input.anyKeyDown)
		{
			// Any key press ends the credits, which also resumes the game and fires the stop
			// callback.
			StopEndCredits();
		}
	}

	/// <summary>
	/// Unity callback. Use this for initialization.
	/// </summary>
	public void Start()
	{
		// Customize tint color to make it blackish.
		InitializeTint();
	}

	#endregion
}
