/*
 * Runs one level's game flow: the initial spawn, score, voice-overs and music, checkpoints, death
 * and respawn, and the exit portal. Other objects report deaths through OnDead. When no Atrium
 * spawnable is left besides the reported one, the portal opens and the music fades. A player death
 * plays the dead camera, resets spawnables and doors, and respawns the player at LastCheckpoint.
 * Setting Exiting whites out the player and, four seconds later, shows the end credits and reloads
 * the main scene in menu mode.
 */
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

class SimpleLevelController : MonoBehaviour, ILevelController
{
    public AudioSource MusicAudioSource { get; private set; }
    public AudioClip KilledFirstFlymanVoiceOver = null;
    public AudioClip KilledFirstFlyVoiceOver = null;
    public AudioClip InitialSpawnVoiceOver = null;
    public AudioClip RestoreOnCheckpointSound = null;
    public AudioClip Music = null;
    public AudioMixerGroup MusicMixerGroup = null;
    public AudioMixerGroup LoudVoiceOverMixerGroup = null;

    /// <summary>
    /// Delay between single-point increments, so an award is counted up step by step rather than
    /// added at once.
    /// </summary>
    float ScoreAdditionDelay = 0.003f;

    /// <summary>
    /// Points still waiting for AddToScore; zero means no count-up chain is running.
    /// </summary>
    int toAddToScore;

    public int PlayerScore { get; set; }

    public bool PlayerHasDouche { get; set; }

    public bool PlayerHasExpander { get; set; }

    public bool AlreadyHoveredUsable { get; set; }

    public Queue<GameObject> RemainsQueue { get; private set; }

    bool killedFirstFly = false;
    bool killedFirstFlyman = false;

    public bool ExitPortalEnabled { get; private set; }

    public SpawnPoint LastCheckpoint;
    public GameObject DeadCameraPrefab;

    bool exiting;

    public bool Exiting
    {
        get { return exiting; }
        set
        {
            // Only a real change runs the effect, so repeated sets don't schedule CompletedGame
            // twice.
            if (exiting == value)
            {
                return;
            }
            exiting = value;

            PlayerControl.GetPlayer().GetComponent<PlayerControl>().IsWhitingOut = true;
            Invoke("CompletedGame", 4);
        }
    }

    void CompletedGame()
    {
        // Needs an object tagged PauseMenu; the level reload runs only after the credits finish.
        GameObject.FindGameObjectWithTag("PauseMenu").GetComponent<PauseMenu>().ShowEndCredits(() =>
        {
            GameModeSelector.MainMenuMode = true;
            SceneManager.LoadScene(LevelManagementService.SceneName);
        });
    }
 
    void SetExitPortalEnabled(bool enabled)
    {
        ExitPortalEnabled = enabled;
        // Needs an object tagged ExitPortalUpstream with a ParticleSystem, a Collider and an
        // AudioSource; the collider and the sound follow the flag.
        var portal = GameObject.FindGameObjectWithTag("ExitPortalUpstream");

        var ps = portal.GetComponent<ParticleSystem>();
        
        if (enabled)
        {
            ps.Play();
        }
        else
        {
            ps.Stop();
        }
        var collider = portal.GetComponent<Collider>();
        collider.enabled = enabled;
        var sound = portal.GetComponent<AudioSource>();
        sound.enabled = enabled;

        // MusicAudioSource exists only after PlayMusic, which runs after the first Flyman kill;
        // before that, no fade is started.
        if (enabled && MusicAudioSource != null)
        {
            StartCoroutine(FadeOutMusic());
        }
    }

    IEnumerator FadeOutMusic()
    {
        // Each frame moves the volume 0.5·deltaTime of the way to zero. At 60 fps that is about
        // 0.8% per frame, so going from 1 to 0.01 takes roughly 550 frames (about 9 s). Then the
        // AudioSource component is destroyed.
        while (MusicAudioSource.volume > 0.01f)
        {
            MusicAudioSource.volume = Mathf.Lerp(MusicAudioSource.volume, 0f, 0.5f * Time.deltaTime);
            yield return 0.35f;
        }
        Destroy(MusicAudioSource);
    }

    public void OnDead(string tag, string name, Vector3 position, Quaternion rotation, Vector3? hitMakerPosition, int score)
    {
        if (tag == "Player")
        {
            OnPlayerDead(position, rotation, hitMakerPosition);
        }
        else
        {
            // Only a kill that finds the counter at zero starts AddToScore; kills during a
            // count-up just raise the pending total. A score of 20 adds 20–29 points, since the
            // integer Range excludes 10.
            bool initial = toAddToScore == 0;

            toAddToScore += score + UnityEngine.Random.Range(0, 10);
            if (initial)
            {
                AddToScore();
            }

            // The reported position excludes the dying object, which is still in the scene at this
            // point.
            if (!ExitPortalEnabled && !AreThereSpawnablesLeftWithSpawnTag(position, "Atrium"))
            {
                SetExitPortalEnabled(true);
            }
        }

        // Matched by substring of the name; the first Flyman kill also starts the music two
        // seconds later.
        if (!killedFirstFlyman && name.Contains("Flyman"))
        {
            killedFirstFlyman = true;
            AudioHelper.PlayClip(KilledFirstFlymanVoiceOver, 1, null, false);
            Invoke("PlayMusic", 2f);
        }

        if (!killedFirstFly && name.Contains("FlyingFly"))
        {
            killedFirstFly = true;
            PlayLoudVoiceOver(KilledFirstFlyVoiceOver);
        }
    }

    public void PlayLoudVoiceOver(AudioClip clip)
    {
        AudioHelper.PlayClip(clip, 1, LoudVoiceOverMixerGroup, false);
    }

    void PlayMusic()
    {
        MusicAudioSource = AudioHelper.PlayClip(Music, 1, MusicMixerGroup, true);
    }

    bool AreThereSpawnablesLeftWithSpawnTag(Vector3 position, string spawnTag)
    {
        // Scans every GameObject in the scene on each call.
        var allGameObjects = GameObject.FindObjectsOfType<GameObject>();
        foreach (var go in allGameObjects)
        {
            var spawnable = go.GetComponent<ISpawnable>();
            if (spawnable != null && spawnable.SpawnTag == spawnTag)
            {
                // A different Atrium spawnable at exactly the same position is also skipped.
                if (go.transform.position != position)
                {
                    return true;
                }
            }
        }
        return false;
    }

    void AddToScore()
    {
        if (toAddToScore == 0)
            return;

        // Adds one point per call and reschedules itself until nothing is pending.
        PlayerScore++;
        toAddToScore--;

        Invoke("AddToScore", ScoreAdditionDelay);
    }

    public void SetLastCheckpoint(SpawnPoint cp)
    {
        SetPlayerInstruction("Checkpoint  saved.");
        LastCheckpoint = cp;
    }

    void Awake()
    {

    }

    public void DoInitialSpawn()
    {
        // The portal starts closed. Non-player spawns come next, then the player at
        // LastCheckpoint, which must already be set.
        SetExitPortalEnabled(false);
        SpawnAllExceptPlayer();
        LastCheckpoint.Spawn();
        AudioHelper.PlayClip(InitialSpawnVoiceOver, 1, null, false);
        SetPlayerInstruction("Use  WASD  or  Arrows  to  move,  mouse  to  look  around.");
    }

    void ClearPlayerInstruction()
    {
        SetPlayerInstruction(null);
    }

    public void SetPlayerInstruction(string text)
    {
        var player = PlayerControl.GetPlayer();
        if (player == null) return;

        var hud = player.GetComponent<PlayerHud>();
        if (hud != null)
        {
            // Cancels any pending clear so the new text gets a full three seconds; null text
            // clears at once with no timer.
            CancelInvoke("ClearPlayerInstruction");
        }
        hud.PlayerInstruction = text;
        if (text != null)
        {
            Invoke("ClearPlayerInstruction", 3f);
        }
    }

    void DestroyAllSpawnable()
    {
        // ToArray collects the matches before any Destroy runs.
        var all = GameObject.FindObjectsOfType<GameObject>().Where(x => x.GetComponent<ISpawnable>() != null).ToArray();
        foreach (var spawnable in all)
        {
            Destroy(spawnable);
        }
    }

    void SpawnAllExceptPlayer()
    {
        var all = GameObject.FindObjectsOfType<SpawnPoint>();
        foreach (var one in all)
        {
            if (one.SpawnPointType != SpawnPointType.Player)
            {
                if (one.Tag == "AtriumCorridor" && PlayerHasExpander)
                {
                    // No need to respawn because it will never be closed
                    continue;
                }
                one.Spawn();
            }
        }
    }

    void CloseAllDoors()
    {
        var all = GameObject.FindObjectsOfType<SlidingDoor>();
        foreach (var one in all)
        {
            // Doors flagged LeaveOpen and doors already closed are left as they are.
            if (!one.LeaveOpen && one.State != SlidingDoor.DoorState.Closed)
            {
                one.CloseInstantly();
            }
        }
    }

    void OnPlayerDead(Vector3 position, Quaternion rotation, Vector3? hitMakerPosition)
    {
        var deadCamera = Instantiate(DeadCameraPrefab);
        deadCamera.GetComponent<DeadCamera>().StartDeathEffect(position, rotation, hitMakerPosition, () =>
        {
            // Runs when the death effect ends. All spawnables are removed and doors closed before
            // the non-player spawns, so nothing is duplicated. Then the dead camera goes, and the
            // player respawns at the checkpoint.
            DestroyAllSpawnable();
            CloseAllDoors();
            SpawnAllExceptPlayer();
            Destroy(deadCamera);

            LastCheckpoint.Spawn();
            AudioHelper.PlayClip(RestoreOnCheckpointSound, 1, null, false);
        });
    }

    void RespawnEnemiesIfNeeded()
    {
        RespawnIfNoneLeft("Enemy", SpawnPointType.Enemy);
    }

    void RespawnIfNoneLeft(string tag, SpawnPointType spawnPointType)
    {
        var all = GameObject.FindGameObjectsWithTag(tag);
        // Respawns only when no object with the tag is active in the hierarchy; inactive ones
        // don't count.
        if (!all.Any(x => x.activeInHierarchy))
        {
            var spawnPoints = GameObject.FindObjectsOfType<SpawnPoint>().Where(x => x.SpawnPointType == spawnPointType);
            foreach (var one in spawnPoints)
            {
                one.Spawn();
            }
        }
    }

    void RespawnPickupsIfNeeded()
    {
        RespawnIfNoneLeft("HealthPickup", SpawnPointType.HealthPickup);
        RespawnIfNoneLeft("AmmoPickup", SpawnPointType.AmmoPickup);
    }

    void Start()
    {
        // RemainsQueue stays null until Start runs.
        RemainsQueue = new Queue<GameObject>();
    }

    void Update()
    {
    }
}
