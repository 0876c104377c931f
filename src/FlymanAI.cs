/*
 * Drives a melee enemy through a small state machine: idle at first, chasing the player with a
 * NavMeshAgent once the player enters proximity, attacking within 5 units, and pausing when hit.
 * SetState is the one place where transitions switch the four RepeatingSoundPlayer components
 * added in Start and start animations. Update steers the agent only while walking or taking a hit,
 * and a check repeating every 0.3 seconds starts the attack coroutine, which sets walking again
 * after one second. Health calls OnHitTaken and OnDead through IHealthChangeListener, and
 * SimplePlayerProximityDetection calls the proximity methods.
 */
using System.Linq;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(EnemyHitEffect))]
[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(AnimationControl))]
class FlymanAI : MonoBehaviour, IEnemyAI, IHealthChangeListener, ISpawnable
{
    const string WalkAnimationClipName = "FlymanWalk";
    const float WalkAnimationSpeed = 6f;

    const float WalkSpeed = 6f;

    const string IdleAnimationClipName = "FlymanIdle";
    const float IdleAnimationSpeed = 0.5f;

    const string AttackAnimationClipName = "FlymanAttack";
    const float AttackAnimationSpeed = 5f;

    /// <summary>
    /// Compared with squared distances, so 25 here means an attack range of 5 units with no square
    /// root needed.
    /// </summary>
    const float AttackDistanceSquare = 5f * 5f;

    /// <summary>
    /// Used as both the minimum and the maximum interval of the step player, so a new step starts
    /// 0.01 seconds after each step clip ends.
    /// </summary>
    const float StepSoundInterval = 0.01f;

    /// <summary>
    /// Initial is only the field's default before Start runs; because SetState ignores a change to
    /// the current state, starting from Initial lets the first SetState(Idle) take effect.
    /// </summary>
    enum State
    {
        Initial,
        Idle,
        TakingHit,
        WalkingToPlayer,
        AttakingPlayer
    }

    public Material EnemyHitMaterial;

    public GameObject DeathExplosionPrefab;
    public GameObject DeathRemainsPrefab;
    public GameObject RemainsObjectPrefab;
    public AudioClip DeathAudioClip;

    public AudioClip[] StepAudioClips;
    public AudioClip[] GrowlAudioClips;
    public AudioClip[] HitTakenAudioClips;
    public AudioClip[] AttackAudioClips;

    public float ShootInterval = 2f;

    RepeatingSoundPlayer stepsSoundPlayer;
    RepeatingSoundPlayer growlSoundPlayer;
    RepeatingSoundPlayer hitTakenSoundPlayer;
    RepeatingSoundPlayer attackSoundPlayer;

    AudioSource audioSource;

    State state;

    NavMeshAgent navMeshAgent;
    AnimationControl animationControl;
    RagdollControl ragdollControl;
    EnemyHitEffect enemyHitEffect;

    public float TurnAngularSpeed = 5f;
    public float AcceptableTargetDeviationAngle = 10f;

    public string SpawnTag { get; set; }

    /// <summary>
    /// The AudioSource has to be fetched before the sound players are created, and they must exist
    /// before SetState, which toggles them; a stopping distance of 0 lets the agent walk right up
    /// to the player's position.
    /// </summary>
    void Start()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        animationControl = GetComponent<AnimationControl>();
        ragdollControl = GetComponent<RagdollControl>();
        enemyHitEffect = GetComponent<EnemyHitEffect>();
        audioSource = GetComponent<AudioSource>();

        navMeshAgent.stoppingDistance = 0f;
        navMeshAgent.acceleration = 60f;
        navMeshAgent.angularSpeed = 200f;

        InitializeRepeatingSounds();
        SetState(State.Idle);
        // Polls every 0.3 seconds from now on instead of every frame; each poll returns at once
        // outside WalkingToPlayer.
        InvokeRepeating("CheckIfAttackNeeded", 0f, 0.3f);
    }

    /// <summary>
    /// All four players share this object's AudioSource: growls come at a random 2 to 6 second gap
    /// with random clips, steps play in array order, and the hit and attack players are used only
    /// through PlayOnce here.
    /// </summary>
    void InitializeRepeatingSounds()
    {
        growlSoundPlayer = gameObject.AddComponent<RepeatingSoundPlayer>();
        growlSoundPlayer.Clips = GrowlAudioClips;
        growlSoundPlayer.Source = audioSource;
        growlSoundPlayer.IntervalMin = 2.0f;
        growlSoundPlayer.IntervalMax = 6.0f;
        growlSoundPlayer.RandomClip = true;

        stepsSoundPlayer = gameObject.AddComponent<RepeatingSoundPlayer>();
        stepsSoundPlayer.Clips = StepAudioClips;
        stepsSoundPlayer.Source = audioSource;
        stepsSoundPlayer.IntervalMin = stepsSoundPlayer.IntervalMax = StepSoundInterval;

        hitTakenSoundPlayer = gameObject.AddComponent<RepeatingSoundPlayer>();
        hitTakenSoundPlayer.Clips = HitTakenAudioClips;
        hitTakenSoundPlayer.Source = audioSource;

        attackSoundPlayer = gameObject.AddComponent<RepeatingSoundPlayer>();
        attackSoundPlayer.Clips = AttackAudioClips;
        attackSoundPlayer.Source = audioSource;
    }

    void PlayClip(AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.Play();
    }

    /// <summary>
    /// A request for the current state does nothing, so one-shot sounds are not repeated. The first
    /// switch undoes the effects of the state being left and the second applies the new state's
    /// effects; state is written last so that both switches see the old value. For example, going
    /// from AttakingPlayer to WalkingToPlayer turns growls back on, resumes the agent, enables
    /// steps and plays the walk clip.
    /// </summary>
    void SetState(State newState)
    {
        if (newState == state)
            return;

        switch (state)
        {
            case State.WalkingToPlayer:
                stepsSoundPlayer.SoundEnabled = false;
                break;
            case State.AttakingPlayer:
                growlSoundPlayer.SoundEnabled = true;
                break;
            default:
                break;
        }

        switch (newState)
        {
            case State.Idle:
                navMeshAgent.Stop();
                PlayAnimation(IdleAnimationClipName, IdleAnimationSpeed);
                growlSoundPlayer.SoundEnabled = true;
                break;
            case State.WalkingToPlayer:
                navMeshAgent.Resume();
                stepsSoundPlayer.SoundEnabled = true;
                growlSoundPlayer.SoundEnabled = true;
                PlayAnimation(WalkAnimationClipName, WalkAnimationSpeed);
                break;
            case State.AttakingPlayer:
                stepsSoundPlayer.SoundEnabled = false;
                growlSoundPlayer.SoundEnabled = false;
                attackSoundPlayer.PlayOnce(random: true);
                PlayAnimation(AttackAnimationClipName, AttackAnimationSpeed);
                break;
            // The animation is left as it was; steps and growls stay off until WaitToTakeHit sets
            // walking again.
            case State.TakingHit:
                hitTakenSoundPlayer.PlayOnce(random: true);
                stepsSoundPlayer.SoundEnabled = false;
                growlSoundPlayer.SoundEnabled = false;
                break;
        }

        state = newState;
    }

    /// <summary>
    /// A missing player drops the enemy to Idle. Within range an attack coroutine starts, and
    /// because it sets AttakingPlayer at once, later polls return early until it sets walking
    /// again.
    /// </summary>
    void CheckIfAttackNeeded()
    {
        if (state != State.WalkingToPlayer)
            return;

        var player = PlayerControl.GetPlayer();

        if (player == null)
        {
            SetState(State.Idle);
            return;
        }

        if ((transform.position - player.transform.position).sqrMagnitude <= AttackDistanceSquare &&
            state != State.TakingHit)
        {
            StartCoroutine(Attack());
        }
    }

    /// <summary>
    /// Tries one hit at the moment the attack starts, then after one second sets WalkingToPlayer
    /// unconditionally, whatever the state is by then.
    /// </summary>
    IEnumerator Attack()
    {
        SetState(State.AttakingPlayer);
        TryToHitPlayer();
        yield return new WaitForSeconds(1f);
        SetState(State.WalkingToPlayer);
    }

    /// <summary>
    /// Casts five rays: forward, to each side, and at 45 degrees between forward and each side. It
    /// stops at the first ray that hits the player, so an attack deals its damage at most once.
    /// </summary>
    void TryToHitPlayer()
    {
        var directions = new Vector3[]
        {
            transform.forward,
            transform.right,
            -transform.right,
            Vector3.RotateTowards(transform.forward, transform.right, Mathf.PI / 4, 0f),
            Vector3.RotateTowards(transform.forward, -transform.right, Mathf.PI / 4, 0f)
        };

        foreach (var direction in directions)
        {
            if (TryToHitPlayer(direction))
                break;
        }
    }

    /// <summary>
    /// The ray has no length limit and only its nearest hit counts, so any collider in between
    /// blocks the hit. A missing player sets Idle and counts as a miss.
    /// </summary>
    bool TryToHitPlayer(Vector3 direction)
    {
        var player = PlayerControl.GetPlayer();

        if (player == null)
        {
            SetState(State.Idle);
            return false;
        }

        var playerTransform = player.transform;

        RaycastHit raycastHit;

        if (Physics.Raycast(
            new Ray(transform.position, direction),
            out raycastHit))
        {
            if (raycastHit.transform == playerTransform)
            {
                // The hit-maker position is one unit above this object's position; Health keeps it
                // only when the damage kills.
                playerTransform.gameObject.GetComponent<Health>().DamageHealth(20,
                    transform.position + Vector3.up * 1f);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Names that the AnimationControl does not know are skipped and the current clip keeps
    /// playing; otherwise the running looped clip is stopped before the new speed is set and the
    /// new clip is looped.
    /// </summary>
    void PlayAnimation(string clipName, float speed)
    {
        if (!animationControl.ClipExists(clipName))
            return;

        animationControl.StopLooped();
        animationControl.SetClipSpeed(clipName, speed);
        animationControl.PlayLooped(clipName);
    }

    /// <summary>
    /// Does nothing while the time scale is zero. Without a player the enemy asks for Idle every
    /// frame, and SetState turns the repeated requests into no-ops.
    /// </summary>
    void Update()
    {
        if (Time.timeScale == 0)
            return;

        var player = PlayerControl.GetPlayer();

        if (player == null)
        {
            SetState(State.Idle);
            return;
        }

        var playerTransform = player.transform;

        UpdateNavMeshAgent(playerTransform);
    }

    /// <summary>
    /// While EnemyHitEffect reports the hit freeze, the speed is set to zero and the destination is
    /// left alone; otherwise the destination is reset to the player's current position every frame.
    /// </summary>
    void UpdateNavMeshAgent(Transform player)
    {
        if (state != State.WalkingToPlayer && state != State.TakingHit)
            return;

        if (navMeshAgent != null)
        {
            if (enemyHitEffect.IsHitFrozen)
            {
                navMeshAgent.speed = 0;
            }
            else
            {
                navMeshAgent.speed = WalkSpeed;
                navMeshAgent.destination = player.position;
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

    /// <summary>
    /// The particle effects and the remains are placed at this object's current position and
    /// rotation before the ragdoll takes over with the slam. Setting destroyAfter to 0 makes Health
    /// destroy the object at once, and disabling this component stops Update.
    /// </summary>
    public void OnDead(Vector3 slam, out float destroyAfter)
    {
        EffectHelper.PlayParticleEffect(DeathExplosionPrefab, transform.position, transform.rotation);
        EffectHelper.PlayParticleEffect(DeathRemainsPrefab, transform.position, transform.rotation);

        var remains = Instantiate(RemainsObjectPrefab);
        remains.transform.position = transform.position;
        remains.GetComponent<Remains>().LayOnFloor();

        AudioHelper.PlayClip(DeathAudioClip, 0.5f);

        navMeshAgent.Stop();
        animationControl.StopAll();
        ragdollControl.EnableRagdoll();
        ragdollControl.Slam(slam);
        destroyAfter = 0f;
        enabled = false;
    }

    /// <summary>
    /// Direction and damage share are ignored. The hit effect gets an empty callback, and the
    /// coroutine below times the return to walking.
    /// </summary>
    public void OnHitTaken(Vector3 hitDirection, float healthDecreasePercentage)
    {
        SetState(State.TakingHit);
        enemyHitEffect.OnHitTaken(() => { });
        StartCoroutine(WaitToTakeHit());
    }

    /// <summary>
    /// Waits for the length of the first hit clip, so HitTakenAudioClips must not be empty or First
    /// throws; it then sets walking even if the player left proximity meanwhile.
    /// </summary>
    IEnumerator WaitToTakeHit()
    {
        yield return new WaitForSeconds(HitTakenAudioClips.First().length);
        SetState(State.WalkingToPlayer);
    }

    /// <summary>
    /// Entering starts the chase; leaving (below) stops the agent through Idle.
    /// </summary>
    public void OnPlayerEnteredProximity()
    {
        SetState(State.WalkingToPlayer);
    }

    public void OnPlayerExitedProximity()
    {
        SetState(State.Idle);
    }
}
