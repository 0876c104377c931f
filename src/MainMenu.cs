/*
 * Runs the title screen as an immediate-mode GUI overlay: OnGUI draws a full-screen tint, a
 * subtitle line, version text and either the main buttons or the graphics options panel, then
 * renders a title camera. Choosing Start begins a chain driven by Update and timed callbacks. The
 * tint fades, the camera node rises while a subtitle appears and clears, the camera jolts forward
 * three times with a shot sound, and the level scene loads. While any stage of that chain runs,
 * OnGUI stops right after the subtitle, so no buttons are shown. GUI styles are built lazily and
 * dropped on resolution change so they are rebuilt at the new scale.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

class MainMenu : MonoBehaviour
{
	public Font Font;
	public AudioClip BlowUpShot;
	public AudioClip SubtitleBleep;
	public AudioClip MenuButtonHover;
	public AudioClip MenuButtonClick;
	public GameObject QualityAdaptationPrefab;
	public GameObject GameTitlePrefab;

	/// <summary>
	/// Only the black RGB is kept from this initializer; the alpha is overwritten by InitializeTint
	/// and by the fade.
	/// </summary>
	private Color tintColor = Color.black;
	private float tintStartAlpha = 0.8f;
	/// <summary>
	/// Left at its default of 0 in this class, so the fade runs from 0.8 down to a fully
	/// transparent tint.
	/// </summary>
	private float tintMaxAlpha;
	/// <summary>
	/// One-pixel texture stretched over the whole screen in OnGUI; its single pixel is rewritten on
	/// every frame of the fade.
	/// </summary>
	private Texture2D tintTexture;
	private bool fadingTint;
	private float fadingTintTime;

	private bool showingOptions;
	private GUIStyle buttonStyle;
	private GUIStyle optionsTitleStyle;
	private GUIStyle optionsLabelStyle;
	private GUIStyle selectStyle;
	private GUIStyle optionsDescriptionStyle;
	private GUIStyle instructionStyle;
	private GUIStyle versionStyle;
	private GUIStyle scrollButtonStyle;

	private Transform cameraNode;
	private bool movingCamera;
	private Vector3 sourceCameraPosition;
	private Vector3 targetCameraPosition;
	private float cameraMoveTime;
	private bool blowingUpCamera;
	/// <summary>
	/// Counts the remaining forward jolts; set to 3 when the camera reaches its raised position.
	/// </summary>
	private int cameraBlowUpsLeft;

	private string subtitle;
	/// <summary>
	/// Tooltip seen on the previous Repaint, so the hover sound plays once per newly hovered
	/// control rather than every frame.
	/// </summary>
	private string oldHover;

	private GameObject gameTitle;
	private Camera gameTitleCamera;

	/// <summary>
	/// The options panel edits these indices into QualitySettings.names and Screen.resolutions;
	/// nothing is applied until OptionsOK.
	/// </summary>
	private int qualityIndex;
	private int resolutionIndex;
	private bool autoQuality = true;

	/// <summary>
	/// Every style user checks for null before drawing, so clearing them makes each style rebuild
	/// on its next GUI pass with sizes taken from GuiCoords at the new resolution.
	/// </summary>
	internal void OnScreenResolutionChanged()
	{
		buttonStyle = null;
		optionsTitleStyle = null;
		optionsLabelStyle = null;
		selectStyle = null;
		optionsDescriptionStyle = null;
		instructionStyle = null;
		versionStyle = null;
		scrollButtonStyle = null;
	}

	public void OnGUI()
	{
		// The title camera is switched off at the start of every GUI pass and only re-enabled by
		// RenderGameTitle on Repaint, so during credits or the start sequence, where OnGUI returns
		// early, the title is not rendered.
		if (gameTitleCamera != null)
		{
			gameTitleCamera.enabled = false;
		}

		if (GameObject.FindGameObjectWithTag("PauseMenu").GetComponent<PauseMenu>().ShowingCredits)
		{
			return;
		}

		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), tintTexture);

		OnGuiDrawSubtitle();

		// The subtitle is drawn before this check, so it stays visible during the start sequence,
		// including the final "Loading..." text.
		if (movingCamera || fadingTint || blowingUpCamera)
		{
			return;
		}

		OnGuiDrawVersion();

		if (buttonStyle == null)
		{
			buttonStyle = MenuHelper.MakeMenuButtonStyle(Font);
		}

		// Only the height of the converted 350x300 rect is kept: the width is 18 (options) or 12
		// (main menu) times the scaled 30-point font size, x centres it, and y places its centre a
		// third or a quarter of the screen height above the bottom, e.g. at 810 on a
		// 1080-pixel-high screen for the main menu.
		var rect = GuiCoords.ToScreen(new Rect(0, 0, 350, 300));
		rect.width = GuiCoords.FontSizeToScreen(30) * (showingOptions ? 18 : 12);
		rect.x = Screen.width / 2 - rect.width / 2;
		rect.y = Screen.height - Screen.height / (showingOptions ? 3 : 4) - rect.height / 2;
		GUILayout.BeginArea(rect);
		GUILayout.BeginVertical();

		// Shared by every button so each click plays the same clip before its action runs.
		var doClickSound = new System.Action(() =>
		{
			AudioHelper.PlayClip(MenuButtonClick, 1);
		});

		if (showingOptions)
		{
			ShowOptionsControls(doClickSound);
		}
		else
		{
			ShowMainMenuControls(doClickSound);
		}

		// Runs after the controls are laid out so GUI.tooltip reflects the control under the mouse
		// in this pass.
		DoHoverSound();

		GUILayout.EndVertical();
		GUILayout.EndArea();

		RenderGameTitle();
	}

	private void DoHoverSound()
	{
		// Compared only on Repaint, once per frame, so layout and input events cannot reset
		// oldHover between frames.
		if (Event.current.type == EventType.Repaint)
		{
			var hover = GUI.tooltip;
			if (!string.IsNullOrEmpty(hover) && hover != oldHover)
			{
				AudioHelper.PlayClip(MenuButtonHover, 1);
			}
			oldHover = hover;
		}
	}

	private void ShowMainMenuControls(System.Action doClickSound)
	{
		// The tooltip strings are never displayed; they act as identifiers so DoHoverSound can
		// tell when the hovered button changes.
		if (GUILayout.Button(new GUIContent("Start  Game", "Start"), buttonStyle))
		{
			doClickSound();
			StartGame();
		}

		if (GUILayout.Button(new GUIContent("Options", "Options"), buttonStyle))
		{
			doClickSound();
			ShowOptions();
		}

		if (GUILayout.Button(new GUIContent("Credits", "Credits"), buttonStyle))
		{
			doClickSound();
			ShowCredits();
		}

		if (GUILayout.Button(new GUIContent("Exit", "Exit"), buttonStyle))
		{
			doClickSound();
			ExitToOS();
		}
	}

	private void ShowOptionsControls(System.Action doClickSound)
	{
		if (optionsTitleStyle == null)
		{
			optionsTitleStyle = MenuHelper.MakeOptionsTitleStyle(Font);
		}
		if (optionsLabelStyle == null)
		{
			optionsLabelStyle = MenuHelper.MakeOptionsLabelStyle(Font);
		}
		if (optionsDescriptionStyle == null)
		{
			optionsDescriptionStyle = MenuHelper.MakeOptionsDescriptionStyle(Font);
		}
		if (scrollButtonStyle == null)
		{
			scrollButtonStyle = MenuHelper.MakeScrollButtonStyle(Font);
		}
		if (selectStyle == null)
		{
			selectStyle = MenuHelper.MakeSelectStyle(Font);
		}

		GUILayout.Label("Graphics  Options", optionsTitleStyle);
		GUILayout.Space((int)GuiCoords.ToScreen(20));
		GUILayout.BeginHorizontal();
		GUILayout.Label("Mode:", optionsLabelStyle);
		GUILayout.FlexibleSpace();
		// With only two modes, both arrows simply flip autoQuality.
		if (GUILayout.Button(new GUIContent("<", "AutomaticPrevious"), scrollButtonStyle))
		{
			doClickSound();
			autoQuality = !autoQuality;
		}
		GUILayout.Label(autoQuality ? "Automatic" : "Manual", selectStyle);
		if (GUILayout.Button(new GUIContent(">", "AutomaticNext"), scrollButtonStyle))
		{
			doClickSound();
			autoQuality = !autoQuality;
		}
		GUILayout.EndHorizontal();
		GUILayout.Space((int)GuiCoords.ToScreen(20));

		if (autoQuality)
		{
			GUILayout.Label("The  game  will  automatically  adjust  settings  for  best  results (recommended).", optionsDescriptionStyle);
		}
		else
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("Quality:", optionsLabelStyle);
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(new GUIContent("<", "QualityPrevious"), scrollButtonStyle))
			{
				doClickSound();
				// Indices wrap at both ends: with 6 quality names, "<" at 0 moves to 5 and ">" at
				// 5 moves back to 0.
				if (qualityIndex == 0)
				{
					qualityIndex = QualitySettings.names.Length - 1;
				}
				else
				{
					qualityIndex--;
				}
			}
			GUILayout.Label(QualitySettings.names[qualityIndex], selectStyle);
			if (GUILayout.Button(new GUIContent(">", "QualityNext"), scrollButtonStyle))
			{
				doClickSound();
				if (qualityIndex == QualitySettings.names.Length - 1)
				{
					qualityIndex = 0;
				}
				else
				{
					qualityIndex++;
				}
			}
			GUILayout.EndHorizontal();
			GUILayout.Space((int)GuiCoords.ToScreen(20));
			// A value of -1 hides this row, and OptionsOK then skips SetResolution.
			if (resolutionIndex != -1)
			{
				GUILayout.BeginHorizontal();
				GUILayout.Label("Resolution:", optionsLabelStyle);
				GUILayout.FlexibleSpace();
				if (GUILayout.Button(new GUIContent("<", "ResolutionPrevious"), scrollButtonStyle))
				{
					doClickSound();
					if (resolutionIndex == 0)
					{
						resolutionIndex = Screen.resolutions.Length - 1;
					}
					else
					{
						resolutionIndex--;
					}
				}
				// Resolution indices wrap over Screen.resolutions the same way quality indices do.
				var resolution = Screen.resolutions[resolutionIndex];
				GUILayout.Label(string.Format("{0} x {1}", resolution.width, resolution.height), selectStyle);
				if (GUILayout.Button(new GUIContent(">", "ResolutionNext"), scrollButtonStyle))
				{
					doClickSound();
					if (resolutionIndex == Screen.resolutions.Length - 1)
					{
						resolutionIndex = 0;
					}
					else
					{
						resolutionIndex++;
					}
				}
				GUILayout.EndHorizontal();
			}
		}

		GUILayout.FlexibleSpace();

		if (GUILayout.Button(new GUIContent("OK", "OptionsOK"), buttonStyle))
		{
			doClickSound();
			OptionsOK();
		}
	}

	private void RenderGameTitle()
	{
		if (Event.current.type == EventType.Repaint)
		{
			// The title prefab is created on the first Repaint as a child of this object, keeping
			// its local transform, and its camera is cached for later passes.
			if (gameTitle == null)
			{
				gameTitle = Instantiate(GameTitlePrefab, transform, false);
				gameTitleCamera = gameTitle.GetComponentInChildren<Camera>();
			}
			gameTitleCamera.enabled = true;
			// Render draws the camera immediately, inside the GUI pass.
			gameTitleCamera.Render();
		}
	}

	private void OnGuiDrawSubtitle()
	{
		if (subtitle != null)
		{
			if (instructionStyle == null)
			{
				instructionStyle = new GUIStyle { fontSize = GuiCoords.FontSizeToScreen(15), font = Font };
				instructionStyle.normal.textColor = Color.white;
			}
			GUI.Label(GuiCoords.ToScreenFlipped(new Rect(45, 60, 210, 30)), subtitle, instructionStyle);
		}
	}

	private void OnGuiDrawVersion()
	{
		if (versionStyle == null)
		{
			versionStyle = new GUIStyle { fontSize = GuiCoords.FontSizeToScreen(10), font = Font };
			versionStyle.normal.textColor = Color.gray;
			versionStyle.alignment = TextAnchor.LowerRight;
			var margin = (int)GuiCoords.ToScreen(30);
			versionStyle.padding = new RectOffset(margin, margin, margin, margin);
		}
		var rect = GuiCoords.ToScreenFlipped(new Rect(0, 0, 300, 30));
		rect.width = Screen.width;
		// Spaces in the version are doubled to match the double-spaced wording used by the menu
		// labels.
		var text = string.Format("Version  {0}       (c)  2016  Fenlario  Games", GameModeSelector.GameVersion.Replace(" ", "  "));
		GUI.Label(rect, text, versionStyle);
	}

	private void StartGame()
	{
		GameObject.FindGameObjectWithTag("PauseMenu").GetComponent<PauseMenu>().MouseLockOverride = true;
		// Update picks up these values and starts the fade on its next call.
		fadingTintTime = 0;
		fadingTint = true;
	}

	private void ShowCredits()
	{
		GameObject.FindGameObjectWithTag("PauseMenu").GetComponent<PauseMenu>().ShowEndCredits(null);
	}

	private void ShowOptions()
	{
		// If automatic quality is active, its object is destroyed while the panel is open and both
		// indices start at the last entries; OptionsOK spawns a fresh one if Automatic is still
		// selected. Otherwise the indices start from the current resolution and quality level.
		var qualityAdaptation = QualityAdaptationSpawner.TryGetQualityAdaptation();
		autoQuality = qualityAdaptation != null;
		if (qualityAdaptation == null)
		{
			resolutionIndex = QualityAdaptation.GetResolutionIndex(Screen.currentResolution);
			qualityIndex = QualitySettings.GetQualityLevel();
		}
		else
		{
			resolutionIndex = Screen.resolutions.Length - 1;
			qualityIndex = QualitySettings.names.Length - 1;
			Destroy(qualityAdaptation.gameObject);
		}
		showingOptions = true;
	}

	private void OptionsOK()
	{
		// The chosen mode is recorded before it is acted on.
		QualityAdaptationSpawner.SetAutoQuality(autoQuality);
		if (autoQuality)
		{
			GameObject.Instantiate(QualityAdaptationPrefab);
		}
		else
		{
			QualitySettings.SetQualityLevel(qualityIndex);
			if (resolutionIndex != -1)
			{
				var resolution = Screen.resolutions[resolutionIndex];
				// The last argument requests full screen.
				Screen.SetResolution(resolution.width, resolution.height, true);
			}
		}
		showingOptions = false;
	}

	public void Update()
	{
		if (fadingTint)
		{
			// Mathf.Lerp clamps t to 0..1, so once fadingTintTime reaches 1 (about 3.3 seconds at
			// 0.3 per second) alpha equals tintMaxAlpha exactly and the check below ends the fade.
			tintColor.a = Mathf.Lerp(tintStartAlpha, tintMaxAlpha, fadingTintTime);
			tintTexture.SetPixel(0, 0, tintColor);
			tintTexture.Apply();
			fadingTintTime += 0.3f * Time.deltaTime;

			if (tintColor.a == tintMaxAlpha)
			{
				fadingTint = false;
				// The fade's last frame starts both the camera rise and the subtitle coroutine.
				sourceCameraPosition = cameraNode.transform.position;
				targetCameraPosition = sourceCameraPosition + Vector3.up * 2.65f;
				cameraMoveTime = 0;
				movingCamera = true;
				StartCoroutine(SetSubtitle());
			}
		}

		if (movingCamera)
		{
			// Vector3.Lerp also clamps, so at 0.1 per second the 2.65-unit rise takes about 10
			// seconds and finishes on the target, which Vector3 equality then detects.
			cameraNode.position = Vector3.Lerp(sourceCameraPosition, targetCameraPosition, cameraMoveTime);
			cameraMoveTime += 0.1f * Time.deltaTime;

			if (cameraNode.position == targetCameraPosition)
			{
				movingCamera = false;
				blowingUpCamera = true;
				cameraBlowUpsLeft = 3;
				// Invoke looks methods up by name string, so renaming BlowUpCamera or LoadGame
				// would silently stop the sequence.
				Invoke("BlowUpCamera", 0.7f);
			}
		}
	}

	private void BlowUpCamera()
	{
		// Called three times, 0.7 seconds apart; each call moves the camera 0.33 along its forward
		// axis, about 1 unit in total, and LoadGame follows 1.5 seconds after the third.
		cameraBlowUpsLeft--;
		cameraNode.position = cameraNode.position + cameraNode.forward * 0.33f;
		AudioHelper.PlayClip(BlowUpShot, 1f);
		if (cameraBlowUpsLeft == 0)
		{
			Invoke("LoadGame", 1.5f);
		}
		else
		{
			Invoke("BlowUpCamera", 0.7f);
		}
	}

	private IEnumerator SetSubtitle()
	{
		// Counted from the start of the camera rise: the subtitle appears at 3 seconds and clears
		// at 10, near when the rise ends.
		yield return new WaitForSeconds(3);
		AudioHelper.PlayClip(SubtitleBleep, 1f);
		subtitle = "GALAXY:  B654-344/6        SYSTEM:  UNKNOWN         PLANET:  UNKNOWN";
		yield return new WaitForSeconds(7);
		subtitle = null;
	}

	private void LoadGame()
	{
		// Still drawn after this point, because OnGUI draws the subtitle before its early return.
		subtitle = "Loading...";
		GameModeSelector.MainMenuMode = false;
		SceneManager.LoadScene(LevelManagementService.SceneName);
	}

	private void ExitToOS()
	{
		Application.Quit();
	}

    private void InitializeTint()
	{
		// The 1x1 texture must exist before OnGUI draws it and before the fade writes to it.
		tintTexture = new Texture2D(1, 1);
		tintColor.a = tintStartAlpha;
		tintTexture.SetPixel(0, 0, tintColor);
		tintTexture.Apply();
	}

	public void Start()
	{
		// GetComponentInChildren also searches this object itself. Start runs before
		// RenderGameTitle adds the title camera as a child, so that camera is not the one picked.
		cameraNode = GetComponentInChildren<Camera>().gameObject.transform;
		InitializeTint();
	}
}
