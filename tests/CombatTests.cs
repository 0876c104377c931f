/*
 * Drives the running game with scripted input and frame steps, then checks weapons, projectiles,
 * enemies, health, score, death, the exit portal and small world scripts. It reads the printed
 * sound, log and scene lines, the drawn items and component state between frames. Most tests start
 * the game mode, then either move objects directly or walk the player until a condition holds.
 * Enemies and the player's weapons are looked up again on every access. A reference taken before a
 * death therefore compares equal to null afterwards, while a fresh lookup finds any object spawned
 * in its place. The last few tests build bare objects to exercise Health, AnimationControl,
 * RepeatingSoundPlayer and Oscillator on their own.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

public class CombatTests : GameTest
{
    /// <summary>
    /// The object is found by its clone name on each call, not cached. GameObject.Find yields null
    /// once it is destroyed, and the new instance after a checkpoint restore.
    /// </summary>
    static GameObject Flyman { get { return GameObject.Find("Flyman(Clone)"); } }
    static GameObject Fly { get { return GameObject.Find("FlyingFly(Clone)"); } }
    static PlayerWeapons Weapons { get { return Player.GetComponent<PlayerWeapons>(); } }

    /// <summary>
    /// The player's own projectiles, not those of the old wand on its stand at x -10.
    /// </summary>
    static WeaponProjectile[] PlayerProjectiles()
    {
        return Object.FindObjectsOfType<WeaponProjectile>().Where(p => p.name == "WandProjectile(Clone)" && p.transform.position.x > -5).ToArray();
    }

    static int Count(string name)
    {
        // FindObjectsOfType returns only active objects, so hidden objects with the name are not
        // counted.
        return Object.FindObjectsOfType<GameObject>().Count(go => go.name == name);
    }

    [Fact]
    public void WithHandsNothingFires()
    {
        StartGameMode();
        Run("press Mouse0", "wait 0.1");
        Assert.Equal(PlayerWeaponType.Hands, Weapons.ActiveWeapon);
        Assert.Empty(PlayerProjectiles());
        // Hands report 100000 ammo. The wand also starts with 100000, which is why one shot leaves
        // 99999 below.
        Assert.Equal(100000, Weapons.ActiveWeaponAmmo);
    }

    [Fact]
    public void TheWandSpendsAmmoKicksAnimatesAndHoldsThePauseBetweenShots()
    {
        StartGameMode();
        WalkUntil(() => Level.PlayerHasDouche);
        // Half a second passes after the pickup before the first press is expected to fire.
        Run("wait 0.5");
        var wand = GameObject.Find("Wand(Clone)");
        Run("press Mouse0");
        Assert.Equal(99999, Weapons.ActiveWeaponAmmo);
        Assert.Single(PlayerProjectiles());
        // Recoil pulls the wand's local z below its rest value of 1.0, which is checked again at
        // the end.
        Assert.True(wand.transform.localPosition.z < 1);
        Assert.True(GameObject.Find("WandModel").GetComponent<Animation>().IsPlaying("Shoot"));
        Assert.True(GameObject.Find("PlayerHands").GetComponent<Animation>().IsPlaying("HandsWandShoot"));

        // A second press right after the first is refused, so ammo stays at 99999. Once 0.2 s more
        // has passed, a press fires again and takes the count to 99998.
        Run("press Mouse0");
        Assert.Equal(99999, Weapons.ActiveWeaponAmmo);
        Run("wait 0.2", "press Mouse0");
        Assert.Equal(99998, Weapons.ActiveWeaponAmmo);
        Run("wait 0.3");
        // 0.3 s after the last shot the recoil has settled back to exactly the rest position.
        Assert.True(wand.transform.localPosition == new Vector3(0.4f, -0.6f, 1.0f));
    }

    [Fact]
    public void TheProjectileFliesAt150AndExplodesOnTheFirstSolidCollider()
    {
        StartGameMode();
        WalkUntil(() => Level.PlayerHasDouche);
        Run("wait 0.5", "press Mouse0");
        var projectile = PlayerProjectiles().Single().transform;
        var from = projectile.position;
        // One frame is stepped so speed can be taken as distance over Time.deltaTime. At 150
        // units/s, a 0.02 s frame moves it 3 units. Precision 0 compares after rounding to a whole
        // number.
        Engine.Step();
        Assert.Equal(150, (projectile.position - from).magnitude / Time.deltaTime, 0);

        Assert.Contains("sound: Explosion", Run("wait 0.2"));
        // Unity's overloaded == reports a destroyed object as null, so this checks that the
        // projectile was removed on impact.
        Assert.True(projectile == null);
        var explosion = GameObject.Find("Explosion(Clone)");
        Assert.InRange(explosion.transform.position.z, 13.8f, 16.7f);
    }

    [Fact]
    public void AHitDeals50AndSlamsTheEnemyBack()
    {
        StartGameMode();
        WalkUntil(() => Level.PlayerHasDouche);
        // Flyman is placed at z 5 with x 0.4, the wand's sideways offset, so the shot hits it
        // within 0.05 s. It has 100 health, so one hit leaves 50.
        Flyman.transform.position = new Vector3(0.4f, 1, 5);
        Run("press Mouse0", "wait 0.05");
        Assert.Equal(50, Flyman.GetComponent<Health>().HealthValue);
        // Within a further 0.08 s the slam has pushed it past z 6.
        Run("wait 0.08");
        Assert.True(Flyman.transform.position.z > 6);

        // Two projectiles are spawned one unit behind Flyman and fired along +z. The last Shoot
        // argument is the damage, so two shots of 10 take 50 down to 30.
        Flyman.transform.position = new Vector3(4, 1, 2);
        var renderer = Flyman.GetComponentInChildren<SkinnedMeshRenderer>();
        var prefab = Resources.Load<GameObject>("Prefabs/Effects/Weapons/WandProjectile");
        for (var shot = 0; shot < 2; shot++)
        {
            Object.Instantiate(prefab, Flyman.transform.position - new Vector3(0, 0, 1), Quaternion.identity)
                .GetComponent<WeaponProjectile>().Shoot(Vector3.forward, 150, 20, 10);
            Engine.Step();
        }
        Run("wait 0.2");
        Assert.Equal(30, Flyman.GetComponent<Health>().HealthValue);
        // 0.2 s after the hits the renderer carries the plain Flyman material.
        Assert.Equal("Flyman", renderer.material.name);
    }

    [Fact]
    public void AnEnemyCloserThanTheMuzzleTakes50Directly()
    {
        StartGameMode();
        WalkUntil(() => Level.PlayerHasDouche);
        // Flyman is 1.2 units ahead and one up, nearer than the muzzle, and the shot is still
        // expected to take 50.
        Flyman.transform.position = Player.transform.position + new Vector3(0, 1, 1.2f);
        Run("press Mouse0", "wait 0.1");
        Assert.Equal(50, Flyman.GetComponent<Health>().HealthValue);
    }

    [Fact]
    public void WithTheExpanderEachShotIsABurstOfSix()
    {
        StartGameMode();
        WalkUntil(() => Level.PlayerHasExpander);
        Run("press Mouse0", "wait 0.2");
        // One press spends six ammo: 100000 - 6 = 99994.
        Assert.Equal(99994, Weapons.ActiveWeaponAmmo);
        Assert.True(GameObject.Find("DoucheExpander").activeInHierarchy);
    }

    [Fact]
    public void EmptyOrUnavailableWeaponsAreRefused()
    {
        StartGameMode();
        WalkUntil(() => Level.PlayerHasDouche);
        // Adding -100000 empties the wand's starting stock to zero, so the press only clicks.
        Weapons.AddAmmo(PlayerWeaponType.Wand, -100000);
        Run("wait 0.5");
        Assert.Contains("sound: EmptyClick", Run("press Mouse0"));
        Assert.Empty(PlayerProjectiles());

        // Switching to Hands succeeds, but switching back to the empty Wand returns false and
        // leaves Hands active.
        Assert.True(Weapons.ActivateWeapon(PlayerWeaponType.Hands));
        Assert.False(Weapons.ActivateWeapon(PlayerWeaponType.Wand));
        Assert.Equal(PlayerWeaponType.Hands, Weapons.ActiveWeapon);
    }

    [Fact]
    public void ProjectilesPassTheIgnoredTagAndExpireAtTheirRange()
    {
        StartGameMode();
        var prefab = Resources.Load<GameObject>("Prefabs/Effects/Weapons/WandProjectile");
        var health = Player.GetComponent<Health>();
        // Starts two units behind the player and one up, so a projectile fired along +z passes
        // through the player.
        var start = Player.transform.position + new Vector3(0, 1, -2);

        var passing = Object.Instantiate(prefab, start, Quaternion.identity);
        // With the trailing "Player" tag the projectile passes through the player. It makes no
        // explosion and does no damage, and it is gone within 0.3 s.
        passing.GetComponent<WeaponProjectile>().Shoot(Vector3.forward, 30, 3, 20, "Player");
        Assert.DoesNotContain("sound: Explosion", Run("wait 0.3"));
        Assert.True(passing == null);
        Assert.Equal(100, health.HealthValue);

        var hitting = Object.Instantiate(prefab, start, Quaternion.identity);
        // Without the tag, the same shot explodes on the player and deals its damage argument of
        // 20, leaving 80.
        hitting.GetComponent<WeaponProjectile>().Shoot(Vector3.forward, 30, 3, 20);
        Assert.Contains("sound: Explosion", Run("wait 0.3"));
        Assert.Equal(80, health.HealthValue);
    }

    [Fact]
    public void FlymanIdlesUntilThePlayerComesNearThenWalksAndStrikes()
    {
        StartGameMode();
        var animation = Flyman.GetComponent<Animation>();
        // For six seconds the player stays at the start, far from Flyman at z 30. Flyman growls at
        // least once and idles without moving.
        Assert.Contains(Run("wait 6"), line => line.StartsWith("sound: FlymanGrowl"));
        Assert.True(animation.IsPlaying("FlymanIdle"));
        Assert.True(Flyman.transform.position == new Vector3(0, 1, 30));

        // Moving Flyman near the player switches it to walking within 0.1 s. Within a second it
        // closes to under 5 units and strikes once for 20.
        Flyman.transform.position = new Vector3(-6, 1, 3);
        Run("wait 0.1");
        Assert.True(animation.IsPlaying("FlymanWalk"));
        var printed = Run("wait 1");
        Assert.Contains("sound: FlymanAttack", printed);
        Assert.Equal(80, Player.GetComponent<Health>().HealthValue);
        Assert.InRange((Flyman.transform.position - Player.transform.position).magnitude, 0, 5);
    }

    [Fact]
    public void FlymanPausesWhenHitAndLeavesExplosionRemainsAndRagdollOnDeath()
    {
        StartGameMode();
        var flyman = Flyman;
        var health = flyman.GetComponent<Health>();
        flyman.transform.position = new Vector3(-6, 1, 3);
        Run("wait 0.1");
        var position = flyman.transform.position;
        // A non-fatal hit of 20 disables the animation at once. The position stays frozen for 0.05
        // s, and the animation is back on by 0.15 s.
        health.DamageHealth(20, Vector3.zero);
        Assert.False(flyman.GetComponent<Animation>().enabled);
        Assert.Contains("sound: FlymanHit", Run("wait 0.05"));
        Assert.True(flyman.transform.position == position);
        Run("wait 0.1");
        Assert.True(flyman.GetComponent<Animation>().enabled);

        var body = flyman.GetComponentInChildren<Rigidbody>();
        // The remaining 80 of its 100 health kills it. The child Rigidbody stops being kinematic
        // at once, then within 0.05 s the object is destroyed, leaving an explosion and remains at
        // ground height y 0.
        health.DamageHealth(80, Vector3.zero);
        Assert.False(body.isKinematic);
        Assert.Contains("sound: FlymanDeath", Run("wait 0.05"));
        Assert.True(flyman == null);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Assert.Equal(0, GameObject.Find("Remains(Clone)").transform.position.y);
    }

    [Fact]
    public void AtMostFourRemainsAreKept()
    {
        StartGameMode();
        var prefab = Resources.Load<GameObject>("Prefabs/Enemies/Flyman");
        // Five Flymen at x 0 to 4 are killed in turn, with short waits around each kill. Only four
        // remains are kept, and the one dropped is from the first kill at x 0.
        for (var kill = 0; kill < 5; kill++)
        {
            var flyman = Object.Instantiate(prefab, new Vector3(kill, 1, 8), Quaternion.identity);
            Run("wait 0.05");
            flyman.GetComponent<Health>().Kill();
            Run("wait 0.05");
        }
        Assert.Equal(4, Count("Remains(Clone)"));
        Assert.DoesNotContain(Object.FindObjectsOfType<Remains>(), r => r.transform.position.x < 0.5f);
    }

    [Fact]
    public void TheFlyingFlyTurnsBobsBuzzesShootsAndExplodes()
    {
        StartGameMode();
        Fly.transform.position = new Vector3(3, 2, 4);
        var heights = new List<float>();
        var printed = new List<string>();
        // Samples every 0.1 s for at most 3 s and stops once the fly has shot. The spread of the
        // collected heights shows the bobbing.
        for (var i = 0; i < 30 && !printed.Contains("sound: FlyProjectileShot"); i++)
        {
            printed.AddRange(Run("wait 0.1"));
            heights.Add(Fly.transform.position.y);
        }
        Assert.Contains("sound: FlyProjectileShot", printed);
        var toPlayer = Player.transform.position - Fly.transform.position;
        // By its first shot the fly faces the player to within 10 degrees.
        Assert.InRange(Vector3.Angle(Fly.transform.forward, toPlayer), 0, 10);
        Assert.True(heights.Max() - heights.Min() > 0.01f);

        printed.AddRange(Run("wait 1.5"));
        Assert.Contains("sound: FlyBuzz", printed);
        // Within the next 1.5 s the fly buzzes and one of its shots hits the player.
        Assert.Contains(printed, line => line.StartsWith("sound: PlayerHit"));
        Fly.GetComponent<Health>().DamageHealth(20, Vector3.zero);
        Assert.Contains("sound: FlyHit", Run("wait 0.05"));
        Fly.GetComponent<Health>().Kill();
        Assert.Contains("sound: FlyDeath", Run("wait 0.05"));
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
    }

    [Fact]
    public void KillsCountTheScoreUpOnePointAFrame()
    {
        StartGameMode();
        Fly.GetComponent<Health>().Kill();
        // A kill adds 1 to the score at once, then the score climbs by one per frame: ten steps
        // give 11.
        Assert.Equal(1, Level.PlayerScore);
        Engine.Step(10);
        Assert.Equal(11, Level.PlayerScore);
        Run("wait 1");
        Assert.InRange(Level.PlayerScore, 50, 59);
        Run("wait 0.1");
        // The score is drawn as nine digits with leading zeros, so 55 shows as 000000055.
        Assert.True(Drawn(Level.PlayerScore.ToString("D9")));
    }

    [Fact]
    public void FirstKillsSpeakStartTheMusicAndTheClearAtriumOpensThePortal()
    {
        StartGameMode();
        // The portal is looked up before the kills, by its tag.
        var portal = GameObject.FindGameObjectWithTag("ExitPortalUpstream");
        Flyman.GetComponent<Health>().Kill();
        Assert.Contains("sound: KilledFirstFlymanVoiceOver", Run("wait 0.1"));
        // One kill is not enough: the portal stays off until the fly is dead too, while the music
        // starts within 2 s.
        Assert.False(Level.ExitPortalEnabled);
        Assert.Contains("sound: Music", Run("wait 2"));
        Assert.True(Level.MusicAudioSource.isPlaying);

        Fly.GetComponent<Health>().Kill();
        var printed = Run("wait 0.1");
        Assert.Contains("sound: KilledFirstFlyVoiceOver", printed);
        // PortalHum is printed exactly once when the atrium is cleared.
        Assert.Single(printed, "sound: PortalHum");
        Assert.True(Level.ExitPortalEnabled);
        Assert.True(portal.GetComponent<ParticleSystem>().isPlaying);
        Assert.True(portal.GetComponent<Collider>().enabled);
        Assert.True(portal.GetComponent<AudioSource>().enabled);
        Run("wait 2");
        // Two seconds after the clear, the music volume lies between 0.3 and 0.45. Eight seconds
        // later the music source is destroyed.
        Assert.InRange(Level.MusicAudioSource.volume, 0.3f, 0.45f);
        Run("wait 8");
        Assert.True(Level.MusicAudioSource == null);
    }

    [Fact]
    public void ADeadPlayerWatchesTheKillerThenTheWorldResetsAtTheLastCheckpoint()
    {
        StartGameMode();
        WalkToTheButton();
        // Presses the button (facing +x) and then opens Door2, which saves the checkpoint at z 12
        // before the player dies.
        Run("look 90 0", "wait 0.6", "press E", "look -90 0", "wait 0.6", "press E");
        var door2 = GameObject.Find("Door2").GetComponent<SlidingDoor>();
        var flyman = Flyman;
        var position = Player.transform.position;
        // The hit comes from 10 units along +x, which is why the dead camera later turns to a yaw
        // near 90.
        Player.GetComponent<Health>().DamageHealth(100, position + new Vector3(10, 1, 0));
        var printed = Run("wait 0.1");
        Assert.Contains("sound: PlayerDead", printed);
        Assert.Contains(printed, line => line.StartsWith("sound: PlayerHit"));

        Run("wait 2.4");
        var camera = Camera.main.transform;
        Assert.NotNull(camera.GetComponent<DeadCamera>());
        Assert.InRange(camera.position.y, 0.6f, 1);
        Assert.InRange(camera.eulerAngles.y, 80, 100);
        // The last texture drawn is the death tint: red 0.5 at about half alpha.
        var tint = ((Texture2D)Engine.Drawn.Last(d => d.kind == "texture").texture).GetPixel(0, 0);
        Assert.Equal(0.5f, tint.r);
        Assert.InRange(tint.a, 0.4f, 0.6f);

        // The player is null while dead, so up to 300 frames are stepped until a new one is
        // spawned.
        for (var frame = 0; frame < 300 && Player == null; frame++)
            Engine.Step();
        // The reset puts the player back at the z 12 checkpoint with Door2 closed at its rest
        // position. The old Flyman is replaced by a fresh one and the health pickup returns, but
        // the expander pickup stays absent.
        Assert.Equal(12, Player.transform.position.z, 1);
        Assert.Equal(SlidingDoor.DoorState.Closed, door2.State);
        Assert.True(door2.transform.position == new Vector3(0, 1.5f, 14));
        Assert.Contains("sound: CheckpointRestore", Run("wait 0.1"));
        Assert.True(flyman == null);
        Assert.NotNull(Flyman);
        Assert.NotNull(GameObject.Find("HealthPickup(Clone)"));
        Assert.Null(GameObject.Find("DoucheExpanderPickup(Clone)"));
    }

    [Fact]
    public void ThePortalLiftsThePlayerIntoTheWhiteOutAndTheEndCredits()
    {
        StartGameMode();
        Flyman.GetComponent<Health>().Kill();
        Run("wait 0.1");
        Fly.GetComponent<Health>().Kill();
        WalkToTheButton();
        Run("look 90 0", "wait 0.6", "press E", "look -90 0", "wait 0.6", "press E", "wait 1");
        // Walks into the portal until the player starts rising; the lines printed on the way
        // include PortalUp.
        Assert.Contains("sound: PortalUp", WalkUntil(() => Player.GetComponent<PlayerControl>().IsUprising));
        var height = Player.transform.position.y;
        Run("wait 1");
        var controller = Player.GetComponent<FirstPersonController>();
        // While rising, keyboard input is off and gravity is zero, and the player climbs more than
        // 4 units in a second.
        Assert.True(controller.DisableKeyboardInput);
        Assert.Equal(0, controller.m_GravityMultiplier);
        Assert.True(Player.transform.position.y > height + 4);

        // The loop has no body: each check of the condition runs a 0.02 s wait, for at most 200
        // rounds, until the Clap sound.
        for (var frame = 0; frame < 200 && !Run("wait 0.02").Contains("sound: Clap"); frame++)
        {
        }
        Run("wait 1");
        // One second after the clap, the last drawn texture is the white-out at alpha 0.6 to 0.8.
        var whiteOut = ((Texture2D)Engine.Drawn.Last(d => d.kind == "texture").texture).GetPixel(0, 0);
        Assert.Equal(Color.white.r, whiteOut.r);
        Assert.InRange(whiteOut.a, 0.6f, 0.8f);
        Run("wait 3.1");
        Assert.True(Drawn("Thank  you  for  playing!"));
        // Space loads Level1 again, and it comes up with the main menu.
        Assert.Contains("scene: Level1", Run("press Space", "wait 0.1"));
        Assert.NotNull(GameObject.FindGameObjectWithTag("MainMenu"));
    }

    [Fact]
    public void WorldScriptsRunInTheLevel()
    {
        // Level1 is started directly instead of through StartGameMode, so the world scripts run
        // without a game being set up.
        Start("Level1");
        var lines = GameObject.Find("LaserMesh").GetComponentsInChildren<LineRenderer>();
        var icicle = GameObject.Find("Icicle").GetComponent<LineRenderer>();
        var charge = GameObject.Find("ElectroCharge").GetComponent<LineRenderer>();
        var light = GameObject.Find("BlinkingLight").GetComponent<Light>();
        var rocking = GameObject.Find("RockingBeam").transform;
        var rotating = GameObject.Find("RotatingSign").transform;
        var spark = GameObject.Find("Highlight").transform.GetChild(0);
        // A RockingRotation added to an object tilted 30 degrees about z leaves that pose
        // unchanged after its first frame.
        var tilted = new GameObject("TiltedBeam");
        tilted.transform.rotation = Quaternion.Euler(0, 0, 30);
        tilted.AddComponent<RockingRotation>();
        Engine.Step();
        Assert.True(tilted.transform.rotation == Quaternion.Euler(0, 0, 30));
        var rockingStart = rocking.rotation;
        var rotatingStart = rotating.rotation;
        var sparkStart = spark.position;
        var darkLines = new HashSet<int>();
        var lengths = new HashSet<float>();
        var materials = new HashSet<string>();
        var lightStates = new HashSet<bool>();
        // Over 360 frames each set collects the distinct values seen. Exactly one laser line is
        // dark at some frame, the icicle takes more than 100 lengths, the charge uses more than
        // one material and the light is both on and off.
        for (var frame = 0; frame < 360; frame++)
        {
            Engine.Step();
            darkLines.Add(lines.Count(l => !l.enabled));
            lengths.Add(icicle.GetPosition(0).y - icicle.GetPosition(1).y);
            materials.Add(charge.material.name);
            lightStates.Add(light.enabled);
        }
        Assert.Equal(12, lines.Length);
        Assert.Contains(1, darkLines);
        Assert.True(lengths.Count > 100);
        Assert.True(materials.Count > 1);
        Assert.Equal(2, lightStates.Count);
        Assert.True(rocking.rotation != rockingStart);
        Assert.True(rotating.rotation != rotatingStart);
        Assert.True(spark.position != sparkStart);
        // The spark stays 0.5 units from its parent while it moves.
        Assert.Equal(0.5f, (spark.position - spark.parent.position).magnitude, 2);

        var grass = GameObject.Find("GrassPlane").transform;
        Assert.Equal(10, grass.childCount);
        // All ten grass blades lie between x -13 and -7.
        Assert.All(grass.Cast<Transform>(), blade => Assert.InRange(blade.position.x, -13, -7));
        Assert.True(GameObject.Find("Fly").GetComponent<Animation>().IsPlaying("FlyWalk"));

        // In this scene Mouse0 fires the old wand on its stand. One projectile appears at once and
        // three after 1.3 s, so it goes on firing by itself.
        Run("press Mouse0");
        Assert.True(GameObject.Find("OldWand").GetComponent<Animation>().IsPlaying("Shoot"));
        Assert.Equal(1, Count("WandProjectile(Clone)"));
        Run("wait 1.3");
        Assert.Equal(3, Count("WandProjectile(Clone)"));
    }

    [Fact]
    public void HealthTellsItsListenerTheShareLostAndDestroysAfterTheDelayItAsks()
    {
        StartGameMode();
        var target = new GameObject("Target");
        var health = target.AddComponent<Health>();
        var listener = target.AddComponent<SlowDeathListener>();
        // A frame is stepped first so the components' start-up runs before any damage.
        Engine.Step();
        health.DamageHealth(20, null);
        // 20 damage on 100 health reports a share of 0.2.
        Assert.Equal(0.2f, listener.Share, 3);

        health.DamageHealth(80, null);
        // 80 more kills it, and the extra 10 after death does not call OnDead again.
        health.DamageHealth(10, null);
        Assert.Equal(1, listener.Deaths);
        // The listener asks for a 1 s delay, so the object still exists at 0.5 s and is gone by
        // 1.1 s.
        Run("wait 0.5");
        Assert.True(target != null);
        Run("wait 0.6");
        Assert.True(target == null);
    }

    [Fact]
    public void AnimationControlReportsAOneShotOnceItEndsAndReturnsToTheLoop()
    {
        var go = new GameObject("Animated");
        var animation = go.AddComponent<Animation>();
        animation.AddClip(new AnimationClip(), "Walk");
        animation.AddClip(new AnimationClip(), "Shoot");
        var control = go.AddComponent<AnimationControl>();
        // A frame is stepped so the component starts before PlayLooped and PlayOnce are called.
        Engine.Step();
        control.PlayLooped("Walk");
        var completed = 0;
        control.PlayOnce("Shoot", () => completed++, 2);
        Engine.Step();
        Assert.False(animation.IsPlaying("Walk"));

        // The loop is back by 0.35 s, but the completion callback comes only after 0.55 s, and
        // only once.
        Wait(0.35f);
        Assert.True(animation.IsPlaying("Walk"));
        Assert.Equal(0, completed);
        Wait(0.2f);
        Assert.Equal(1, completed);
        Wait(0.5f);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void RepeatingSoundsWaitForTheClipAndTheIntervalAndStopAfterTheScheduledOne()
    {
        var go = new GameObject("Sounds");
        var player = go.AddComponent<RepeatingSoundPlayer>();
        player.Source = go.AddComponent<AudioSource>();
        // A one-second clip: 44100 samples at 44100 Hz.
        player.Clips = new[] { AudioClip.Create("Hum", 44100, 1, 44100, false) };
        player.IntervalMin = player.IntervalMax = 1;
        player.SoundEnabled = true;
        // With the interval fixed at 1 s, the first sound plays after about 1 s. The next waits
        // for the 1 s clip plus the 1 s interval, so nothing new at 2.95 s and a second sound by
        // 3.05 s.
        Wait(1.05f);
        Assert.Single(Engine.Output);
        Wait(1.9f);
        Assert.Single(Engine.Output);
        Wait(0.1f);
        Assert.Equal(2, Engine.Output.Count);
        // Disabling still lets the already scheduled third sound play, and then no more follow.
        player.SoundEnabled = false;
        Wait(2);
        Assert.Equal(3, Engine.Output.Count);
        Wait(3);
        Assert.Equal(new[] { "sound: Hum", "sound: Hum", "sound: Hum" }, Engine.Output);

        // Toggling on, off and on again still gives exactly one sound after 1.05 s.
        player.SoundEnabled = true;
        player.SoundEnabled = false;
        player.SoundEnabled = true;
        Wait(1.05f);
        Assert.Equal(4, Engine.Output.Count);
    }

    [Fact]
    public void TheOscillatorsFirstStepLeavesTheValueAlone()
    {
        // The first call returns the value unchanged. Each later call adds the change in sin(t)
        // since the previous call, times 2: 5 + sin(0.5)·2, then 5 + (sin(1) - sin(0.5))·2.
        var oscillator = new Oscillator(1, 2, false);
        Assert.Equal(5, oscillator.GetNextValue(5, 0.5f));
        Assert.Equal(5 + Mathf.Sin(0.5f) * 2, oscillator.GetNextValue(5, 0.5f), 5);
        Assert.Equal(5 + (Mathf.Sin(1) - Mathf.Sin(0.5f)) * 2, oscillator.GetNextValue(5, 0.5f), 5);
    }

    /// <summary>
    /// Stores the last share of health lost, counts deaths and asks for destruction 1 s after
    /// death.
    /// </summary>
    class SlowDeathListener : MonoBehaviour, IHealthChangeListener
    {
        public float Share;
        public int Deaths;

        public void OnDead(Vector3 slam, out float destroyAfter)
        {
            Deaths++;
            destroyAfter = 1;
        }

        public void OnHitTaken(Vector3 hitDirection, float healthDecreasePercentage)
        {
            Share = healthDecreasePercentage;
        }
    }
}
