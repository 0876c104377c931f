using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Player weapons management.
/// </summary>
class PlayerWeapons : MonoBehaviour
{
	#region Nested Types

	private class WeaponAmmo
	{
		public WeaponAmmo(PlayerWeaponType weaponType)
		{
			WeaponType = weaponType;
		}

		/// <summary>
		/// Ammo available for this weapon.
		/// </summary>
		public int Ammo { get; set; }

		/// <summary>
		/// Whether this weapon has been acquired.
		/// </summary>
		public bool WeaponAvailable { get; set; }

		/// <summary>
		/// Weapon type.
		/// </summary>
		public PlayerWeaponType WeaponType { get; private set; }
	}

	private class WeaponInfo
	{
		public WeaponInfo(PlayerWeaponType weaponType,
			string prefabPath,
			Vector3 localPosition)
		{
			WeaponType = weaponType;
			PrefabPath = prefabPath;
			LocalPosition = localPosition;
		}

		/// <summary>
		/// Gets weapon's instance.
		/// </summary>
		public GameObject Instance { get; set; }

		/// <summary>
		/// Gets weapon's position relative to weapon's parent node.
		/// </summary>
		public Vector3 LocalPosition { get; private set; }

		/// <summary>
		/// Gets prefab's location in resources.
		/// </summary>
		public string PrefabPath { get; private set; }

		/// <summary>
		/// Gets weapon component.
		/// </summary>
		public IPlayerWeapon Weapon { get; set; }

		/// <summary>
		/// Weapon type.
		/// </summary>
		public PlayerWeaponType WeaponType { get; private set; }
	}

	#endregion

	#region Fields

	// Weapon nodes.
	private GameObject cameraNode;
	private AudioSource emptyWeaponClickAudioSource;
	private GameObject weaponParentNode;

	// All accessible weapons.
	private List<WeaponAmmo> ammo = new List<WeaponAmmo>();

	// All known weapons.
	private WeaponInfo[] weapons =
	{
		new WeaponInfo(PlayerWeaponType.Hands, null, new Vector3()),
		new WeaponInfo(PlayerWeaponType.Wand, "Prefabs/Player/Weapons/Wand/Wand", new Vector3(0.4f, -0.6f, 1.0f))
	};

	#endregion

	#region Properties

	/// <summary>
	/// Gets currently active weapon.
	/// </summary>
	public PlayerWeaponType ActiveWeapon { get; private set; }
	public int ActiveWeaponAmmo
	{
		get { return GetAmmo(ActiveWeapon).Ammo; }
	}

	#endregion

	#region Methods

	/// <summary>
	/// Activates specified weapon.
	/// </summary>
	/// <param name="weaponType">Type of the weapon.</param>
	/// <returns></returns>
	public bool ActivateWeapon(PlayerWeaponType weaponType)
	{
		return ActivateWeapon(GetWeapon(weaponType));
	}

	/// <summary>
	/// Adds the ammo.
	/// </summary>
	/// <param name="weaponType">Type of the weapon.</param>
	/// <param name="ammo">The ammo count.</param>
	public void AddAmmo(PlayerWeaponType weaponType, int ammo)
	{
		var weaponAmmo = GetAmmo(weaponType);
		weaponAmmo.Ammo += ammo;
	}

	/// <summary>
	/// Adds the weapon.
	/// </summary>
	/// <param name="weaponType">Type of the weapon.</param>
	/// <param name="ammo">The ammo.</param>
	public void AddWeapon(PlayerWeaponType weaponType, int ammo)
	{
		var weaponAmmo = GetAmmo(weaponType);
		weaponAmmo.WeaponAvailable = true;
		weaponAmmo.Ammo += ammo;
	}

	/// <summary>
	/// Gets whether a weapon has been acquired or not.
	/// </summary>
	public bool IsWeaponAvailable(PlayerWeaponType weaponType)
	{
		return GetAmmo(weaponType).WeaponAvailable;
	}

	/// <summary>
	/// Plays wall/floor hit effect.
	/// </summary>
	public void PlayBulletObstacleHitEffect(Vector3 hitPointWorld, Vector3 hitNormal, string prefabPath)
	{
		StartCoroutine(
			PlayBulletObstacleHitEffectCoroutine(hitPointWorld, hitNormal, prefabPath));
	}

	/// <summary>
	/// Unity callback. Awake is called when the script instance is being loaded.
	/// </summary>
	public void Awake()
	{
		// Find needed child nodes.
		cameraNode = GameObjectHelper.FindChildWithTag(gameObject, "MainCamera");
		weaponParentNode = GameObjectHelper.FindChildWithTag(cameraNode, "PlayerWeaponParentNode");
		emptyWeaponClickAudioSource = weaponParentNode.GetComponent<AudioSource>();

		// Initialize weapons.
		InstantiateWeapons();

		// Turn on the wand if the player has been awarded the wand.
		if (LevelManagementService.GetLevelController().PlayerHasDouche)
			ActiveWeapon = PlayerWeaponType.Wand;

		// Show player's equipped weapon.
		ActivateWeapon(ActiveWeapon);
	}

	/// <summary>
	/// Starts shooting with the active weapon.
	/// </summary>
	public void StartShooting()
	{
		// Check ammo.
		var ammo = GetAmmo(ActiveWeapon);
		// With no ammo the empty click plays and the weapon is never told to shoot.
		if (ammo.Ammo == 0)
		{
			emptyWeaponClickAudioSource.Play();
			return;
		}

		// Shoot!
		var weapon = GetWeapon(ActiveWeapon).Weapon;
		if (weapon != null)
		{
			// The weapon gets the current count and a callback to subtract what it spends, so the
			// ammo record is changed only through this callback.
			weapon.StartShooting(
				ammo.Ammo,
				x => ammo.Ammo -= x);
		}
	}

	/// <summary>
	/// Stops shooting with the active weapon.
	/// </summary>
	public void StopShooting()
	{
		var weapon = GetWeapon(ActiveWeapon).Weapon;
		if (weapon != null)
		{
			weapon.EndShooting();
		}
	}

	/// <summary>
	/// Unity callback. Update is called every frame.
	/// </summary>
	public void Update()
	{

	}

	private bool ActivateWeapon(WeaponInfo weapon)
	{
		// Can player activate this weapon?
		var ammo = GetAmmo(weapon.WeaponType);
		// Refuses weapons not acquired or with no ammo, leaving the current weapon active.
		if (!ammo.WeaponAvailable || ammo.Ammo == 0)
			return false;

		// Hide currently showing weapon.
		GetWeapon(ActiveWeapon).Instance.SetActive(false);

		// Activate the weapon.
		ActiveWeapon = weapon.WeaponType;
		weapon.Instance.SetActive(true);

		return true;
	}

	private WeaponAmmo GetAmmo(PlayerWeaponType weaponType)
	{
		var weaponAmmo = ammo.FirstOrDefault(x => x.WeaponType == weaponType);
		// Ammo entries are created on first lookup, so every weapon type counts as available with
		// 100000 rounds until changed.
		if (weaponAmmo == null)
		{
			// We'll starts with an overload of ammo.
			weaponAmmo = new WeaponAmmo(weaponType)
			{
				Ammo = 100000,
				WeaponAvailable = true
			};
			ammo.Add(weaponAmmo);
		}
		return weaponAmmo;
	}

	private WeaponInfo GetWeapon(PlayerWeaponType weaponType)
	{
		// Throws if the type has no entry in weapons.
		return weapons.First(x => x.WeaponType == weaponType);
	}

	private void InstantiateWeapons()
	{
		foreach (var weapon in weapons)
		{
			// Load prefab.
			var prefab = weapon.PrefabPath == null ? null :
				Resources.Load<GameObject>(weapon.PrefabPath);

			// Instantiate weapon instance.
			var weaponInstance = prefab == null ? new GameObject() : Instantiate(prefab);
			weaponInstance.transform.parent = weaponParentNode.transform;
			weaponInstance.transform.localPosition = weapon.LocalPosition;
			weaponInstance.transform.localRotation = prefab == null ? Quaternion.identity : prefab.transform.rotation;
			// PlayerWeapon layer is applied to all children so the weapon renders and collides by
			// that layer's rules.
			GameObjectHelper.SetLayerRecursively(weaponInstance, LayerMask.NameToLayer(Layers.PlayerWeapon));

			// Hide weapon instance.
			weaponInstance.SetActive(false);

			// Save weapon instance.
			weapon.Instance = weaponInstance;
			weapon.Weapon = weaponInstance.GetComponent<IPlayerWeapon>();

			// Initialize weapon.
			if (weapon.Weapon != null)
				weapon.Weapon.Initialize(this);
		}
	}

	private IEnumerator PlayBulletObstacleHitEffectCoroutine(Vector3 hitPointWorld, Vector3 hitNormal, string prefabPath)
	{
		// Load hit prefab.
		var prefab = Resources.Load<GameObject>(prefabPath);
		// A missing hit prefab throws inside the coroutine, which stops it.
		if (prefab == null) throw new Exception("Failed to load prefab: " + prefabPath);

		// Animate bullet hit
		var rotation = Quaternion.FromToRotation(Vector3.back, -hitNormal);
		var newObject = Instantiate(prefab, hitPointWorld, rotation);
		// Parented to the player, so the hit effect moves with the player during its one second
		// life.
		newObject.transform.parent = transform;
		newObject.transform.localScale = Vector3.one;

		// Destroy object used for bullet hit effect.
		yield return new WaitForSeconds(1.0f);
		Destroy(newObject);
	}

	#endregion
}
