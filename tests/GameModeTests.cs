/*
 * Plays the level from its start through scripted walking, looking and key presses, then checks
 * the results. It covers spawning, movement and collisions, falling death, use prompts, doors and
 * the button, the drum device, pickups, checkpoints, voice-overs, lava, the HUD and the pause
 * menu. Checks read the printed sound, log and scene lines, the drawn text and textures, and
 * component state between frames. Several tests share one route: WalkToTheButton, a turn to +x to
 * press the button, then a turn back to open Door2. Positions and checkpoints asserted later
 * depend on that route.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameModeTests : GameTest
{
    /// <summary>
    /// Words are separated by two spaces, and drawn text is matched in full.
    /// </summary>
    const string MoveInstruction = "Use  WASD  or  Arrows  to  move,  mouse  to  look  around.";

    static SlidingDoor Door(string name) { return GameObject.Find(name).GetComponent<SlidingDoor>(); }

    [Fact]
    public void LevelStartSpawnsEverythingThenThePlayerAtTheCheckpoint()
    {
        StartGameMode();
        Assert.Equal(0, Level.LastCheckpoint.transform.position.z);
        Assert.False(Level.ExitPortalEnabled);
        Assert.False(GameObject.FindGameObjectWithTag("ExitPortalUpstream").GetComponent<Collider>().enabled);
        foreach (var spawned in new[] { "Flyman(Clone)", "FlyingFly(Clone)", "HealthPickup(Clone)", "DoucheExpanderPickup(Clone)" })
            Assert.NotNull(GameObject.Find(spawned));
        Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
        // The player spawns at the z 0 checkpoint, raised 0.08.
        Assert.True(Player.transform.position == new Vector3(0, 0.08f, 0));
        Assert.Contains("sound: StartVoiceOver", Engine.Output);

        Assert.True(Drawn(MoveInstruction));
        // The move instruction lasts about 3 s: still drawn at 2.9 s and gone by 3.1 s.
        Run("wait 2.9");
        Assert.True(Drawn(MoveInstruction));
        Run("wait 0.2");
        Assert.False(Drawn(MoveInstruction));
    }

    [Fact]
    public void MoveAndLookWalkTheCameraWallsAndClosedDoorsStopIt()
    {
        StartGameMode();
        // Turns to yaw 90 and pitches the camera up 10 degrees, which reads as 350 in Euler x.
        Run("look 90 10");
        Assert.Equal(90, Player.transform.eulerAngles.y, 1);
        Assert.Equal(350, Camera.main.transform.eulerAngles.x, 1);
        // One second of walking along +x covers 4.9 to 5.5 units, with the camera at eye height
        // 1.68.
        Walk(1);
        Assert.InRange(Player.transform.position.x, 4.9f, 5.5f);
        Assert.Equal(1.68f, Camera.main.transform.position.y, 2);

        Run("look -90 -10");
        // Two seconds toward +z would cover about 10 units, but a wall stops the player at z 5.2
        // to 5.36.
        Walk(2);
        Assert.InRange(Player.transform.position.z, 5.2f, 5.36f);

        // The engine is reset mid-test to start over. After WalkToTheButton, the closed Door2 at z
        // 14 stops the player near z 13.4.
        Engine.Reset();
        StartGameMode();
        WalkToTheButton();
        Walk(1);
        Assert.InRange(Player.transform.position.z, 13.3f, 13.46f);
    }

    [Fact]
    public void FallingBelowMinus35KillsThePlayer()
    {
        StartGameMode();
        Run("look 90 0");
        // Walking along +x for 4.2 s goes off the edge; the fall kills the player and leaves
        // exactly one DeadCamera.
        var printed = Walk(4.2f).Concat(Run("wait 2.5")).ToArray();
        Assert.Contains("sound: PlayerDead", printed);
        Assert.Null(Player);
        Assert.NotNull(Object.FindObjectsOfType<DeadCamera>().SingleOrDefault());
    }

    [Fact]
    public void UsingTheTerminalLogsUseAndNothingInFrontLogsSo()
    {
        StartGameMode();
        Assert.NotNull(Texture("Crosshair"));
        // Turning 45 degrees left puts the terminal under the crosshair, which shows the usable
        // crosshair and the use hint.
        Run("look -45 0", "wait 0.2");
        Assert.NotNull(Texture("CrosshairUsable"));
        Assert.True(Drawn("E  or  Right  Mouse  Button  to  use  item."));
        Assert.Contains("log: USE", Run("press E"));

        Run("look 45 0", "wait 0.6");
        // Mouse1 is the second use input; with nothing in front, it logs that instead.
        Assert.Contains("log: Nothing to use, add sound.", Run("press Mouse1"));
    }

    [Fact]
    public void DoorsOpenWhenUnlockedFromTheirSideAndCloseAfterFourSeconds()
    {
        StartGameMode();
        WalkToTheButton();
        var door2 = Door("Door2");
        var indicator = GameObject.Find("Door2Indicator").GetComponent<Renderer>().material;
        Assert.Equal(Color.red, indicator.color);
        // From this side Door2 starts locked: E at the door plays DoorLocked and the door stays
        // closed.
        Assert.Contains("sound: DoorLocked", Run("press E"));
        Assert.Equal(SlidingDoor.DoorState.Closed, door2.State);

        var shine = GameObject.Find("Shine").GetComponent<Renderer>().material;
        // The button prints its two sounds in order, unlocks Door2 and saves the checkpoint at z
        // 12 at once. Its shine turns from red to green, together with the door indicator, within
        // 0.6 s.
        var pressed = Run("look 90 0", "wait 0.6", "press E");
        Assert.Equal(new[] { "sound: ButtonPress", "sound: ButtonOpeningDoor" }, pressed.Where(l => l.Contains("Button")));
        Assert.Equal(Color.red, shine.color);
        Assert.False(door2.IsLocked);
        Assert.Equal(12, Level.LastCheckpoint.transform.position.z);
        Run("wait 0.6");
        Assert.Equal(Color.green, shine.color);
        Assert.Equal(Color.green, indicator.color);

        Assert.Contains("sound: DoorOpening", Run("look -90 0", "press E"));
        // Opening takes under 1.1 s. After the player walks through, DoorClosing plays within 3.5
        // s, and 1.1 s later the door is closed at its rest position.
        Run("wait 1.1");
        Assert.Equal(SlidingDoor.DoorState.Open, door2.State);
        Walk(0.8f);
        Assert.Contains("sound: DoorClosing", Run("wait 3.5"));
        Run("wait 1.1");
        Assert.Equal(SlidingDoor.DoorState.Closed, door2.State);
        Assert.True(door2.transform.position == new Vector3(0, 1.5f, 14));

        // Turned back from the far side, the door is locked again.
        Assert.Contains("sound: DoorLocked", Run("look 180 0", "press E"));
        Run("wait 1.1");
        Assert.Equal(SlidingDoor.DoorState.Closed, door2.State);
    }

    [Fact]
    public void ARepeatedUseIsIgnoredWhileTheButtonIsPressed()
    {
        StartGameMode();
        var button = Object.FindObjectsOfType<ActionButton>().Single();
        // With AutoRelease off the button stays pressed, so a second E is ignored and the shine
        // stays red.
        button.AutoRelease = false;
        WalkToTheButton();
        Run("look 90 0", "press E", "wait 0.6");
        Assert.DoesNotContain("sound: ButtonPress", Run("press E", "wait 0.6"));
        Assert.Equal(Color.red, button.ShinyButtonPart.GetComponent<Renderer>().material.color);
    }

    [Fact]
    public void TheDrumDeviceSpinsUpLightsUpAndHidesTheDoucheBox()
    {
        StartGameMode();
        // From z 8.5 the drum device lies 60 degrees to the left.
        WalkUntil(() => Player.transform.position.z >= 8.5f);
        Run("look -60 0");
        Assert.Contains("sound: DrumSpin", Run("press E"));
        var drum = GameObject.Find("RotatingDrumDevice");
        Assert.True(drum.GetComponent<Light>().enabled);
        Assert.False(GameObject.Find("DoucheBox").GetComponent<Renderer>().enabled);
        Assert.False(GameObject.Find("DoucheBox").GetComponent<Collider>().enabled);
        Assert.Equal("DrumRotating", GameObject.Find("Drum1").GetComponent<Renderer>().material.name);
        Run("wait 1");
        // After a second the spin speed is between 100 and 310, and the drum has risen above y 1.
        Assert.InRange(drum.GetComponent<RotateAroundCenter>().Speed, 100, 310);
        Assert.True(drum.transform.position.y > 1);
    }

    [Fact]
    public void TheWandPickupArmsThePlayerSavesAndOpensDoor1()
    {
        StartGameMode();
        // The model reference is taken before the pickup, since the pickup destroys it.
        var model = GameObject.Find("WandPickup").GetComponent<WandWeaponPickup>().WandModel;
        Run("look -45 0", "wait 0.2", "look 45 0");
        var printed = WalkUntil(() => Level.PlayerHasDouche);
        Assert.Equal(PlayerWeaponType.Wand, Player.GetComponent<PlayerWeapons>().ActiveWeapon);
        Assert.True(Level.PlayerHasDouche);
        Assert.Equal(3, Level.LastCheckpoint.transform.position.z);
        Assert.True(Drawn("Left  Mouse  Button  to  shoot  the  douche."));
        Assert.False(Door("Door1").IsLocked);
        Assert.Equal(SlidingDoor.DoorState.Opening, Door("Door1").State);
        Assert.Contains("sound: WandPickup", printed);
        Assert.True(model == null);
        // The wand voice-over is delayed: it is absent during the walk and heard within 1.1 s
        // after.
        Assert.DoesNotContain("sound: WandVoiceOver", printed);
        Assert.Contains("sound: WandVoiceOver", Run("wait 1.1"));
    }

    [Fact]
    public void TheExpanderPickupSpeaksOnceHidesItselfAndShowsOnTheWand()
    {
        StartGameMode();
        var pickup = GameObject.Find("DoucheExpanderPickup(Clone)");
        Assert.Contains("sound: ExpanderVoiceOver", Walk(2));
        Assert.True(Level.PlayerHasExpander);
        Assert.False(pickup.GetComponent<DoucheExpanderPickup>().ExpanderModel.GetComponent<Renderer>().enabled);
        Assert.Null(pickup.GetComponentInChildren<PickupHighlight>());
        Assert.True(GameObject.Find("DoucheExpander").activeInHierarchy);

        // A second expander pickup dropped on the player does not repeat the voice-over.
        Object.Instantiate(Resources.Load<GameObject>("Prefabs/Pickups/DoucheExpander"), Player.transform.position, Quaternion.identity);
        Assert.DoesNotContain("sound: ExpanderVoiceOver", Run("wait 0.1"));
    }

    [Fact]
    public void HealthPickupRestoresFortyButNeverAboveTheMaximum()
    {
        StartGameMode();
        var health = Player.GetComponent<Health>();
        health.DamageHealth(50, null);
        Run("look 37 0");
        // Health is 50 after the damage; the pickup adds 40 to give 90 and then disappears.
        Assert.Contains("sound: HealthPickup", Walk(1));
        Assert.Equal(90, health.HealthValue);
        Assert.Null(GameObject.Find("HealthPickup(Clone)"));

        // Another 40 is capped at 100. After FullyRestoreMegaHealth, a further 40 leaves 150,
        // above that cap.
        health.RestoreHealth(40);
        Assert.Equal(100, health.HealthValue);
        health.FullyRestoreMegaHealth();
        health.RestoreHealth(40);
        Assert.Equal(150, health.HealthValue);
    }

    [Fact]
    public void TriggersSaveTheCheckpointSpeakOnceAndLavaBurns()
    {
        StartGameMode();
        // All enemies are killed first, so no enemy changes the player's health before it is
        // checked at 100.
        foreach (var enemy in GameObject.FindGameObjectsWithTag("Enemy"))
            enemy.GetComponent<Health>().Kill();
        WalkToTheButton();
        Run("look 90 0", "press E", "look -90 0", "wait 0.6", "press E", "wait 1");
        WalkUntil(() => Player.transform.position.z >= 18);
        Assert.Equal(17, Level.LastCheckpoint.transform.position.z);
        Assert.True(Drawn("Checkpoint  saved."));

        // The forest voice-over plays on the first crossing of z 22.2 only; walking back and
        // crossing again is silent.
        Assert.Contains("sound: ForestVoiceOver", WalkUntil(() => Player.transform.position.z >= 22.2f));
        Run("look 180 0");
        WalkUntil(() => Player.transform.position.z <= 19.5f);
        Run("look 180 0");
        Assert.DoesNotContain("sound: ForestVoiceOver", WalkUntil(() => Player.transform.position.z >= 22.2f));
        Run("look 180 0");
        WalkUntil(() => Player.transform.position.z <= 20);

        Run("look -90 0");
        var health = Player.GetComponent<Health>();
        Assert.Equal(100, health.HealthValue);
        // Turned toward -x, the player walks on until dying, and health ends at 0.
        Assert.Contains("sound: PlayerDead", WalkUntil(() => Player == null));
        Assert.Equal(0, health.HealthValue);
    }

    [Fact]
    public void HudShowsScoreHealthBarAndFlashesOnEveryHit()
    {
        StartGameMode();
        Assert.True(Drawn("000000000"));
        // The full health bar is 60 wide at 100 health; 20 damage scales it to 60 × 0.8 = 48.
        Assert.Equal(60, Texture("HealthBarFull").rect.width);

        var health = Player.GetComponent<Health>();
        health.DamageHealth(20, null);
        var printed = Run("wait 0.1");
        Assert.Contains(printed, l => l.StartsWith("sound: PlayerHit"));
        // The hit flash is the one full-screen texture whose first pixel has red 1.
        var flash = Engine.Drawn.Single(d => d.kind == "texture" && ((Texture2D)d.texture).GetPixel(0, 0).r == 1);
        Assert.Equal(Screen.width, flash.rect.width);
        Assert.Equal(48, Texture("HealthBarFull").rect.width, 3);

        Run("wait 0.5");
        // The flash is gone after 0.5 s and comes back on the next hit.
        Assert.DoesNotContain(Engine.Drawn, d => d.kind == "texture" && ((Texture2D)d.texture).GetPixel(0, 0).r == 1);
        health.DamageHealth(20, null);
        Assert.Contains(Run("wait 0.1"), l => l.StartsWith("sound: PlayerHit"));
        Assert.Contains(Engine.Drawn, d => d.kind == "texture" && ((Texture2D)d.texture).GetPixel(0, 0).r == 1);
    }

    [Fact]
    public void EscapePausesTheGameAndTheMusicUntilResumed()
    {
        StartGameMode();
        GameObject.Find("Flyman(Clone)").GetComponent<Health>().Kill();
        Run("wait 2.1");
        var music = Level.MusicAudioSource;
        Assert.True(music.isPlaying);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        Run("press Escape");
        // Pausing sets the time scale to 0, pauses the music and frees the cursor. The full-screen
        // overlay's first pixel is #000000CC.
        Assert.Equal(0, Time.timeScale);
        Assert.False(music.isPlaying);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Drawn("Resume Game") && Drawn("Exit to Main Menu"));
        Assert.Equal("#000000CC", ((Texture2D)Engine.Drawn.First(d => d.kind == "texture" && d.rect.width == Screen.width).texture).GetPixel(0, 0).ToString());

        // Escape again resumes, and the Resume Game button does the same.
        Run("press Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.True(music.isPlaying);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        Run("press Escape", "click Resume Game");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Drawn("Resume Game"));
    }

    [Fact]
    public void ExitToMainMenuShowsLoadingAndReturnsToTheMenu()
    {
        StartGameMode();
        Run("press Escape", "click Exit to Main Menu");
        // Loading... is drawn first. Level1 then loads within 0.1 s in main menu mode, with the
        // time scale at 1 and the cursor free.
        Assert.True(Drawn("Loading..."));
        Assert.False(Drawn("Resume Game"));
        Assert.Contains("scene: Level1", Run("wait 0.1"));
        Assert.True(GameModeSelector.MainMenuMode);
        Assert.NotNull(GameObject.FindGameObjectWithTag("MainMenu"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void ANewInstructionRestartsTheClearingTimer()
    {
        StartGameMode();
        Run("wait 2");
        // The new instruction, set at 2 s, outlasts the first one's timer. It is still drawn at
        // 3.5 s, gone by 5.1 s, and the HUD field is cleared.
        Level.SetPlayerInstruction("Second");
        Run("wait 1.5");
        Assert.True(Drawn("Second"));
        Run("wait 1.6");
        Assert.False(Drawn("Second"));
        Assert.Null(Player.GetComponent<PlayerHud>().PlayerInstruction);
    }

}
