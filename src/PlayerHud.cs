using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Player HUD (head-up display: health, vision).
/// </summary>
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(DamagedFlash))]
class PlayerHud : MonoBehaviour, IHealthChangeListener
{
	#region Fields

	public AudioClip[] HitSoundClips;
	public AudioClip PlayerDeadClip;
	public ProgressBar HealthProgressBar;
	public Font Font;

	private AudioSource audioSource;
	private DamagedFlash damagedFlash;
	private Health playerHealth;
	private RepeatingSoundPlayer hitSoundPlayer;
	private GUIStyle scoreStyle;
	private GUIStyle instructionStyle;

	#endregion

	#region Properties

	/// <summary>
	/// Instruction text shown to the player, if any.
	/// </summary>
	public string PlayerInstruction { get; set; }

	#endregion

	#region Methods

	/// <summary>
	/// Callback for when the player dies.
	/// </summary>
	/// <param name="slam">How much force is being applied to player.</param>
	/// <param name="destroyAfter">Seconds to wait before destroying this object.</param>
	public void OnDead(Vector3 slam, out float destroyAfter)
	{
		// Don't destroy player.
		destroyAfter = 0.0f;

		AudioHelper.PlayClip(PlayerDeadClip);
	}

	/// <summary>
	/// Called when screen resolution changed.
	/// </summary>
	internal void OnScreenResolutionChanged()
	{
		scoreStyle = null;
		instructionStyle = null;
	}

	/// <summary>
	/// Unity callback. Renders GUI.
	/// </summary>
	public void OnGUI()
	{
		// Create score style if necessary.
		if (scoreStyle == null)
		{
			scoreStyle = new GUIStyle
			{
				fontSize = GuiCoords.FontSizeToScreen(15),
				font = Font
			};
			scoreStyle.normal.background = MenuHelper.MakeBackgroundTexture(2, 2, Color.black, new RectOffset(), Color.black);
			scoreStyle.normal.textColor = Color.blue;
			scoreStyle.alignment = TextAnchor.MiddleLeft;
			var padding = (int)GuiCoords.ToScreen(6);
			scoreStyle.padding = new RectOffset(padding, padding, padding, padding);
		}

		// Calculate position/size.
		Rect buttonPosition = GuiCoords.ToScreen(new Rect(20, 20, 20, 20));
		// Size is measured from nine zeros because "D9" always pads the score to nine digits, so
		// the box does not change size as the score changes.
		var scoreText = 0.ToString("D9");
		var textSize = scoreStyle.CalcSize(new GUIContent(scoreText));
		buttonPosition.width = textSize.x;
		buttonPosition.height = textSize.y;

		// Create GUI area.
		GUILayout.BeginArea(buttonPosition);

		// Create horizontal layout.
		GUILayout.BeginHorizontal();

		// Draw score text.
		scoreText = LevelManagementService.GetLevelController().PlayerScore.ToString("D9");
		GUILayout.Label(scoreText, scoreStyle);

		GUILayout.EndHorizontal();

		// End area.
		GUILayout.EndArea();


		// Draw player instructions.
		if (PlayerInstruction != null)
		{
			// Create instruction style if necessary.
			if (instructionStyle == null)
			{
				instructionStyle = new GUIStyle
				{
					fontSize = GuiCoords.FontSizeToScreen(15),
					font = Font
				};
				instructionStyle.normal.textColor = Color.white;
			}

			GUI.Label(
				GuiCoords.ToScreenFlipped(
					new Rect(45, 60, 210, 30)),
				PlayerInstruction,
				instructionStyle);
		}
	}

	/// <summary>
	/// Callback for when the player has taken some of hit.
	/// </summary>
	/// <param name="hitDirection">The hit direction.</param>
	/// <param name="healthDecreasePercentage">Percentage of the player's total health that has been just subtracted.</param>
	public void OnHitTaken(Vector3 hitDirection, float healthDecreasePercentage)
	{
		// Each hit plays a sound and flashes the screen; the damage amount and direction are not
		// used.
		hitSoundPlayer.PlayOnce(true);
		damagedFlash.TookDamage();
	}

	/// <summary>
	/// Unity callback. Use this for initialization.
	/// </summary>
	public void Start()
	{
		audioSource = GetComponent<AudioSource>();
		damagedFlash = GetComponent<DamagedFlash>();
		playerHealth = GetComponent<Health>();


		InitializeSounds();
	}

	private void InitializeSounds()
	{
		// The sound player is added at runtime and fed the inspector clips, so it exists only
		// after Start.
		hitSoundPlayer = gameObject.AddComponent<RepeatingSoundPlayer>();
		hitSoundPlayer.Clips = HitSoundClips;
	}

	/// <summary>
	/// Unity callback. Update is called every frame.
	/// </summary>
	public void Update()
	{
		// Update health bar.
		HealthProgressBar.Value = playerHealth.Percentage;
	}

	#endregion
}
