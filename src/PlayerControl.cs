using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;


/// <summary>
/// Player controls and state.
/// </summary>
[RequireComponent(typeof(PlayerWeapons))]
class PlayerControl : MonoBehaviour, ISpawnable
{
    #region Fields

    private GameObject cameraNode;
    private Crosshair crosshair;
    private float nextUse;
    private PlayerWeapons playerWeapons;

    private LayerMask playerLayerMask;

    /// <summary>
    /// Holding Fire2 uses the target at most once per this interval.
    /// </summary>
    private readonly float useRate = 0.5f; // Number of seconds between each use execution

    // Tint color variables.
    private Color tintColor = new Color(1.0f, 1.0f, 1.0f); // Tint color.
    private float tintStartAlpha = 0.0f; // Tint starting alpha.
    private float tintMaxAlpha = 1.0f; // Maximum tint alpha.
    private Texture2D tintTexture; // Tint texture.
    private float whitingOutTime = 0f;

    #endregion

    #region Properties

    public bool IsUprising { get; set; } // Whether player is being lifted upwards.
    public bool IsWhitingOut { get; set; } // Whether screen is fading to white.
    public string SpawnTag { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Called for when GUI should be rendered.
    /// </summary>
    public void OnGUI()
    {
        if (!IsWhitingOut) return;

        // Update tint texture color.
        tintColor.a = Mathf.Lerp(tintStartAlpha, tintMaxAlpha, whitingOutTime);
        tintTexture.SetPixel(0, 0, tintColor);
        tintTexture.Apply();

        // Draw tint.
        GUI.DrawTexture(
            new Rect(0, 0, Screen.width, Screen.height),
            tintTexture);
    }

    /// <summary>
    /// Gets the player game object.
    /// </summary>
    /// <returns>The player game object.</returns>
    public static GameObject GetPlayer()
    {
        return GameObject.FindGameObjectWithTag("Player");
    }

    /// <summary>
    /// Finds the usable item the player is currently looking at, if any.
    /// </summary>
    private IPlayerUsable GetUsableUnderCursor()
    {
        // Raycast using camera.
        var forward = cameraNode.transform.TransformDirection(Vector3.forward);

        // Cast ray.
        RaycastHit hit;
        // The player layer is excluded so the ray does not hit the player's own collider first.
        if (Physics.Raycast(
            new Ray(cameraNode.transform.position, forward),
            out hit,
            5.0f, // Usable items must be within this range, meters.
            ~playerLayerMask.value)) // Ignore player.
        {
            // Get usable if there is one.
            var usables = hit.collider.gameObject.GetComponents<MonoBehaviour>();
            // Only the first IPlayerUsable component on the hit object is used.
            var usable = usables.FirstOrDefault(x => x is IPlayerUsable) as IPlayerUsable;
            if (usable != null)
                return usable;
        }

        // There is no usable under the cursor.
        return null;
    }

    /// <summary>
    /// Unity callback. Use this for initialization.
    /// </summary>
    private void Start()
	{
        cameraNode = GameObjectHelper.FindChildWithTag(gameObject, "MainCamera");
		playerWeapons = GetComponent<PlayerWeapons>();
		crosshair = GetComponent<Crosshair>();

		playerLayerMask = LayerMask.GetMask("Player");

		// Change death effect to spin the camera.
		GetComponent<Health>().GetDeathRotationFunc = () => cameraNode.transform.rotation;
		InitializeWhitingOutTint();

		// Test usable reticle update.
		InvokeRepeating("UpdateUsableItemDisplay", 0.0f, 0.1f);
	}

	/// <summary>
	/// Customize tint color to white.
	/// </summary>
	private void InitializeWhitingOutTint()
	{
		tintTexture = new Texture2D(1, 1);
		tintColor.a = tintStartAlpha;
		tintTexture.SetPixel(0, 0, tintColor);
		tintTexture.Apply();
	}

	/// <summary>
	/// Unity callback. Update is called every frame.
	/// </summary>
	private void Update()
	{
		// Skipped while paused so no shooting, using or rising happens under the menu and the
		// white-out timer stops.
		if (Time.timeScale == 0)
			return;

		// Update whiting out time.
		if (IsWhitingOut) whitingOutTime += Time.deltaTime * 0.7f;

		// Check controls.
		if (IsUprising)
		{
			// Rising animation controls.
			RiseUp();
		}
		else
		{
			// Normal controls.
			UpdateShootControls();
			UpdateUseControls();
		}
	}

	/// <summary>
	/// Lifts player up.
	/// </summary>
	private void RiseUp()
	{
		var fpsController = GetComponent<FirstPersonController>();

		// Rising takes over movement: keyboard input and gravity are switched off so the upward
		// move is not undone.
		fpsController.DisableKeyboardInput = true;
		fpsController.m_GravityMultiplier = 0.0f; // Switch off gravity.
		
		var characterController = GetComponent<CharacterController>();
		// Lifts the player 5 meters per second.
		characterController.Move(new Vector3(0, 5, 0) * Time.deltaTime);
	}

	/// <summary>
	/// Updates the shooting controls.
	/// </summary>
	private void UpdateShootControls()
	{
		if (Input.GetButtonDown("Fire1"))
		{
			playerWeapons.StartShooting();
		}


		if (Input.GetButtonUp("Fire1"))
		{
			playerWeapons.StopShooting();
		}
	}

	/// <summary>
	/// Updates helping UI to help the player use the item under his cursor.
	/// </summary>
	private void UpdateUsableItemDisplay()
	{
		// Find usable.
		crosshair.Usable = GetUsableUnderCursor() != null;

		// Test fresh usable.
		var levelController = LevelManagementService.GetLevelController();
		// The use hint is shown only the first time any usable is hovered in the level.
		if (!levelController.AlreadyHoveredUsable && crosshair.Usable)
		{
			levelController.AlreadyHoveredUsable = true;
			LevelManagementService.GetLevelController().SetPlayerInstruction(
				"E  or  Right  Mouse  Button  to  use  item.");
		}
	}

	/// <summary>
	/// Updates the use controls.
	/// </summary>
	private void UpdateUseControls()
	{
		if ((Input.GetButton("Fire2")) && Time.time > nextUse)
		{
			nextUse = Time.time + useRate;
			UseLookTarget();
		}
	}

	/// <summary>
	/// Executes usable object under the look direction.
	/// </summary>
	private void UseLookTarget()
	{
		// Find usable.
		var usable = GetUsableUnderCursor();
		
		// No usables found.
		if (usable == null)
		{
			// Not a usable.
			Debug.Log("Nothing to use, add sound.");
			return;
		}
		
		// Execute usable.
		usable.Use(gameObject);
	}

	#endregion
}
