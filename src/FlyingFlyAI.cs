/*
 * Drives a flying enemy: on each unpaused frame it turns toward the player, counts down a shot
 * timer and bobs its position with two oscillators. A shot fires once the timer has run out, a ray
 * toward the player hits the player first, and the fly faces within 10 degrees of that direction.
 * Hits play a damage clip and trigger the shared hit freeze, which also halts the bobbing. Death
 * spawns an explosion, plays a clip, stops animations and disables the component.
 */
using UnityEngine;

[RequireComponent(typeof(AnimationControl))]
[RequireComponent(typeof(EnemyHitEffect))]
internal class FlyingFlyAI : MonoBehaviour, IEnemyAI, IHealthChangeListener, ISpawnable
{
	/// <summary>
	/// Each wait is ShootInterval plus a random extra of up to ShootIntervalMaxDelay, so between 1
	/// and 2 seconds.
	/// </summary>
	const float ShootInterval = 1f;
	const float ShootIntervalMaxDelay = 1f;
	const float TurnAngularSpeed = 5f;
	const float AcceptableTargetDeviationAngle = 10f;
	const string FlyAnimationClipName = "FlyFly";
	const float FlyAnimationSpeed = 40f;
	const float FlySpeed = 5f;

	AnimationControl animationControl;
	AudioSource audioSource;

	public GameObject DeathExplosionPrefab;
	
	public AudioClip[] FlyingAudioClips;
	public AudioClip DamageTakenAudioClip;
	public AudioClip DeathAudioClip;
	RepeatingSoundPlayer flyingSoundPlayer;

	EnemyHitEffect enemyHitEffect;

	Oscillator verticalOscillator = new Oscillator(4, 0.05f, false);
	Oscillator horizontalOscillator = new Oscillator(1f, 1f, false);

	float timeTillNextShot;

	public string SpawnTag { get; set; }

	void Awake()
	{
		// The timer is set in Awake, so the first shot also waits a full interval.
		timeTillNextShot = GetShootInterval();
	}

	float GetShootInterval()
	{
		return ShootInterval + UnityEngine.Random.Range(0, ShootIntervalMaxDelay);
	}

	void Start()
	{
		animationControl = GetComponent<AnimationControl>();
		enemyHitEffect = GetComponent<EnemyHitEffect>();

		audioSource = GetComponent<AudioSource>();

		InitializeSounds();
		PlayFlyAnimation();
	}

	void InitializeSounds()
	{
		flyingSoundPlayer = gameObject.AddComponent<RepeatingSoundPlayer>();
		flyingSoundPlayer.Clips = FlyingAudioClips;
		flyingSoundPlayer.Source = audioSource;
		// Flying sounds repeat at a fixed one-second interval, after a random start delay.
		flyingSoundPlayer.IntervalMin = flyingSoundPlayer.IntervalMax = 1f;
		flyingSoundPlayer.SoundEnabled = true;
		flyingSoundPlayer.UseRandomStartDelay = true;
	}

	void PlayFlyAnimation()
	{
		// Models without the fly clip keep flying without animation.
		if (!animationControl.ClipExists(FlyAnimationClipName)) {
			return;
		}
		animationControl.SetClipSpeed(FlyAnimationClipName, FlyAnimationSpeed);
		animationControl.PlayLooped(FlyAnimationClipName);
	}

	void StopFlyAnimation()
	{
		animationControl.StopLooped();
	}

	IEnemyWeapon GetWeapon()
	{
		IEnemyWeapon weapon = GetComponent<IEnemyWeapon>();
		if (weapon == null) {
			weapon = GetComponentInChildren<IEnemyWeapon>();
		}
		return weapon;
	}

	void Shoot()
	{
		timeTillNextShot = GetShootInterval();
		// The projectile prefab is loaded from Resources on each shot and spawned at the fly's
		// position and facing.
		GameObject projectile = Resources.Load<GameObject>("Prefabs/Effects/Fly/FlyProjectile");

		GameObject projectileObject =
		Instantiate(projectile, transform.position, transform.rotation);

		var projectileComponent = projectileObject.GetComponent<WeaponProjectile>();
		projectileComponent.Shoot(transform.forward, 60f, 1000f, 20, null);
	}

	void Update()
	{
		// A time scale of zero means the game is paused, so nothing turns, shoots or moves.
		if (Time.timeScale == 0) {
			return;
		}

		GameObject player = PlayerControl.GetPlayer();
		if (player == null) {
			return;
		}

		Transform playerTransform = player.transform;
		EnemyAiUtils.RotateTowards(transform, playerTransform, TurnAngularSpeed);
		UpdateShooting(playerTransform);
		UpdatePositionOscillation();
	}

	void UpdatePositionOscillation()
	{
		// While frozen by a hit, the fly stays in place but still turns and can shoot.
		if (enemyHitEffect.IsHitFrozen) {
			return;
		}

		Vector3 position = transform.position;
		position.x = horizontalOscillator.GetNextValue(position.x, Time.deltaTime);
		position.y = verticalOscillator.GetNextValue(position.y, Time.deltaTime);
		transform.position = position;
	}

	void UpdateShooting(Transform player)
	{
		timeTillNextShot -= Time.deltaTime;
		// The timer is not reset until a shot fires. Once it runs out, the fly shoots on the first
		// frame that aiming and line of sight allow.
		if (timeTillNextShot > 0) {
			return;
		}
		
		Vector3 playerDirection = (player.position - transform.position).normalized;
		RaycastHit hit;
		if (Physics.Raycast(new Ray(transform.position, playerDirection), out hit)) {
			if (!hit.transform.gameObject.CompareTag("Player")) {
				return;
			}

			// For example, a player 8 degrees off the fly's forward axis is shot at, but one 12
			// degrees off is not.
			var deviationAngle = Mathf.Abs(Vector3.Angle(playerDirection, transform.forward));

			if (deviationAngle <= AcceptableTargetDeviationAngle) {
				Shoot();
			}
		}
	}

	public void Enable()
	{
		enabled = true;
	}

	public void Disable()
	{
		enabled = false;
	}

	public void OnDead(Vector3 slam, out float destroyAfter)
	{
		EffectHelper.PlayParticleEffect(DeathExplosionPrefab, transform.position, transform.rotation);

		AudioHelper.PlayClip(DeathAudioClip);

		animationControl.StopAll();
		// Reports a destroy delay of zero through the out parameter.
		destroyAfter = 0;
		enabled = false;
	}

	public void OnHitTaken(Vector3 hitDirection, float healthDecreasePercentage)
	{
		flyingSoundPlayer.SoundEnabled = false;
		audioSource.Stop();

		audioSource.clip = DamageTakenAudioClip;
		audioSource.Play();

		flyingSoundPlayer.SoundEnabled = true;

		// Passes an empty callback, so unfreezing only resumes the animation and clears the freeze
		// flag.
		enemyHitEffect.OnHitTaken(() => {});
	}

	public void OnPlayerEnteredProximity()
	{
	}

	public void OnPlayerExitedProximity()
	{
	}
}
