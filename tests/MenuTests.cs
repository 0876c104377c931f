/*
 * Drives the menus through GameTest's typed commands and checks what the engine drew, played and
 * printed. Most tests start a scene with Start, then alternate Run calls, which return the lines
 * printed by their commands, with assertions on Engine.Drawn, which holds the latest frame's
 * drawings. Two tests call Engine.Reset between runs to see what a fresh run keeps, such as the
 * saved quality mode. The last two tests call MenuHelper and GuiCoords directly, without a scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void LogoShowsItsLabelThenLoadsLevel1()
    {
        Start("Logo");
        // After 1.2 seconds the logo's label is drawn; one more second later the printed output
        // shows Level1 being loaded.
        Run("wait 1.2");
        Assert.True(Drawn("Fenlario  Games"));
        Assert.Contains("scene: Level1", Run("wait 1"));
    }

    [Fact]
    public void MainMenuShowsTintVersionButtonsAndTheTitleEachFrame()
    {
        // Started directly, Level1 shows the main menu; StartGameMode sets
        // GameModeSelector.MainMenuMode to false to get the game instead.
        Start("Level1");
        Run("wait 0.1");
        // The first drawing is the tint texture, so its corner pixel gives the tint colour.
        Assert.Equal("#000000CC", ((Texture2D)Engine.Drawn[0].texture).GetPixel(0, 0).ToString());
        Assert.True(Drawn("Version  1.1       (c)  2016  Fenlario  Games"));
        Assert.Equal(new[] { "Start  Game", "Options", "Credits", "Exit" }, Engine.Drawn.Where(d => d.kind == "button").Select(d => d.text));
        // The menu scene holds the NakedPlayer clone but nothing tagged Player, so GameTest's
        // Player property finds nothing here.
        Assert.NotNull(GameObject.Find("NakedPlayer(Clone)"));
        Assert.Null(GameObject.FindGameObjectWithTag("Player"));
        // The title camera must be drawn on every frame, not only the first, so three further
        // steps are checked.
        for (var frame = 0; frame < 3; frame++)
        {
            Engine.Step();
            Assert.Contains(Engine.Drawn, d => d.kind == "camera" && d.text == "TitleCamera");
        }
    }

    [Fact]
    public void AClickPlaysTheClickAndTheHoverSound()
    {
        Start("Level1");
        // Options plays only the click; the Options screen's ">" arrow plays the hover sound as
        // well. With Options open the main menu's buttons are gone, so the host prints that it
        // found no such button.
        Assert.Equal(new[] { "sound: MenuClick" }, Run("click Options"));
        Assert.Equal(new[] { "sound: MenuClick", "sound: MenuHover" }, Run("click >"));
        Assert.Equal(new[] { "no button Start Game" }, Run("click Start Game"));
    }

    [Fact]
    public void ManualOptionsWrapBothWaysAndOkAppliesThem()
    {
        Start("Level1");
        // AutomaticNext switches from automatic to manual mode, which shows the current quality
        // and resolution.
        Run("click Options", "click AutomaticNext");
        Assert.True(Drawn("Manual"));
        Assert.True(Drawn("Fantastic") && Drawn("1920 x 1080"));

        Run("click QualityNext", "click ResolutionNext");
        Assert.True(Drawn("Fastest") && Drawn("800 x 600"));
        // From Fastest and 800 x 600, two steps back in quality wrap to Fantastic then Beautiful,
        // and three steps back in resolution pass 1920 x 1080 and land on 1024 x 768.
        Run("click QualityPrevious", "click ResolutionPrevious", "click QualityPrevious", "click ResolutionPrevious", "click ResolutionPrevious");
        Assert.True(Drawn("Beautiful") && Drawn("1024 x 768"));

        var printed = Run("click OK");
        Assert.Contains("quality: Beautiful", printed);
        Assert.Contains("resolution: 1024x768", printed);
        // Beautiful is quality level 4, and OK in manual mode leaves no QualityAdaptation running.
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        Assert.Null(QualityAdaptationSpawner.TryGetQualityAdaptation());
        Assert.True(Drawn("Start  Game"));
    }

    [Fact]
    public void TheChosenModeIsSavedAndLevel1HonoursItInANewRun()
    {
        Start("Level1");
        // Automatic mode spawns a QualityAdaptation; "<" switches to manual and OK saves that
        // choice.
        Assert.NotNull(QualityAdaptationSpawner.TryGetQualityAdaptation());
        Run("click Options", "click <", "click OK");
        Assert.False(QualityAdaptationSpawner.GetAutoQuality());

        // Reset begins a fresh run, so Level1 starting without a QualityAdaptation shows the
        // manual choice was saved.
        Engine.Reset();
        Start("Level1");
        Assert.Null(QualityAdaptationSpawner.TryGetQualityAdaptation());

        Run("click Options", "click >", "click OK");
        Assert.NotNull(QualityAdaptationSpawner.TryGetQualityAdaptation());
        Assert.True(QualityAdaptationSpawner.GetAutoQuality());
    }

    [Fact]
    public void CreditsShowOverWhiteUntilAKeyIsPressed()
    {
        Start("Level1");
        Run("click Credits");
        // Credits draw over a white texture and pause the game with timeScale 0; pressing Space
        // returns to the main menu and restores timeScale 1.
        Assert.Equal("#FFFFFFFF", ((Texture2D)Engine.Drawn[0].texture).GetPixel(0, 0).ToString());
        Assert.True(Drawn("Space  Douche  Warrior  by  Nimbus  Studio"));
        Assert.False(Drawn("Start  Game"));
        Assert.Equal(0, Time.timeScale);

        Run("press Space");
        Assert.True(Drawn("Start  Game"));
        Assert.False(Drawn("Thank  you  for  playing!"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ExitQuitsTheGame()
    {
        Start("Level1");
        // Exit both prints quit and sets the engine's Quit flag.
        Assert.Contains("quit", Run("click Exit"));
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void StartGameFadesRisesJoltsThenLoadsTheGame()
    {
        Start("Level1");
        var camera = Camera.main.transform;
        var startHeight = camera.position.y;
        Run("click Start Game");
        // The menu buttons vanish at once; the rest of the sequence runs on timers.
        Assert.DoesNotContain(Engine.Drawn, d => d.kind == "button");

        Run("wait 3.4");
        // After 3.4 s the fade texture is fully transparent; 3 s later a single GALAXY label shows
        // and the camera has begun rising.
        Assert.Equal(0, ((Texture2D)Engine.Drawn[0].texture).GetPixel(0, 0).a);
        Run("wait 3");
        Assert.StartsWith("GALAXY:", Engine.Drawn.Single(d => d.kind == "label").text);
        Assert.True(camera.position.y > startHeight);

        var printed = Run("wait 9.5");
        // The rise ends 2.65 units above the start, to three decimals, and the jolts play
        // BlowUpShot three times.
        Assert.Equal(startHeight + 2.65f, camera.position.y, 3);
        Assert.Equal(3, printed.Count(line => line == "sound: BlowUpShot"));

        var sawLoading = false;
        // Skip(1) passes over the Level1 load printed by Start, so the loop waits for the second
        // one; Loading... must appear on at least one frame in between.
        while (!Engine.Output.Skip(1).Contains("scene: Level1"))
        {
            Engine.Step();
            sawLoading |= Drawn("Loading...");
        }
        Assert.True(sawLoading);
        Run("wait 0.1");
        Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));
        Assert.Null(GameObject.FindGameObjectWithTag("MainMenu"));
    }

    [Fact]
    public void AfterAResolutionChangeMenusAndHudRebuildTheirStyles()
    {
        Start("Level1");
        // A menu button is 40 high at the starting size and 30 after switching to 800 x 600,
        // showing the styles were rebuilt.
        Assert.Equal(40, Engine.Drawn.First(d => d.text == "Start  Game").rect.height);
        Screen.SetResolution(800, 600, true);
        Run("wait 0.1");
        Assert.Equal(30, Engine.Drawn.First(d => d.text == "Start  Game").rect.height);

        Engine.Reset();
        StartGameMode();
        // In game mode the HUD text 000000000 is checked the same way, going from 27 to 20 high.
        Assert.Equal(27, Engine.Drawn.First(d => d.text == "000000000").rect.height);
        Screen.SetResolution(800, 600, true);
        Run("wait 0.1");
        Assert.Equal(20, Engine.Drawn.First(d => d.text == "000000000").rect.height);
    }

    [Fact]
    public void AutomaticQualityLowersTheLevelWhileFramesStaySlow()
    {
        Start("Level1", lowFps: true);
        // With slow frames, Level1's automatic QualityAdaptation drops quality one step within 2.2
        // s, from Fantastic to Beautiful.
        Wait(2.2f);
        Assert.Contains("quality: Beautiful", Engine.Output);
    }

    [Fact]
    public void BackgroundTexturesPutTheBorderAroundTheCentre()
    {
        // A 2x2 red centre inside a one-pixel black border gives a 4x4 texture: the centre covers
        // pixels 1 to 2 on each axis, and the pixels beside it are black.
        var texture = MenuHelper.MakeBackgroundTexture(2, 2, Color.red, new RectOffset(1, 1, 1, 1), Color.black);
        Assert.Equal(new[] { 4, 4 }, new[] { texture.width, texture.height });
        Assert.Equal(Color.red, texture.GetPixel(1, 1));
        Assert.Equal(Color.red, texture.GetPixel(2, 2));
        foreach (var border in new[] { new[] { 1, 0 }, new[] { 0, 1 }, new[] { 3, 2 }, new[] { 2, 3 } })
            Assert.Equal(Color.black, texture.GetPixel(border[0], border[1]));

        // RectOffset takes left, right, top, bottom, so 2 + 3 + 0 gives width 5 and 1 + 1 + 0
        // gives height 2; row 0 holds the centre and the top border lands on row 1, because
        // texture rows count upward from the bottom.
        var uneven = MenuHelper.MakeBackgroundTexture(3, 1, Color.red, new RectOffset(2, 0, 1, 0), Color.black);
        Assert.Equal(new[] { 5, 2 }, new[] { uneven.width, uneven.height });
        Assert.Equal(new[] { Color.black, Color.black, Color.red, Color.red, Color.red }, Enumerable.Range(0, 5).Select(x => uneven.GetPixel(x, 0)));
        Assert.Equal(Color.black, uneven.GetPixel(4, 1));
    }

    [Fact]
    public void GuiCoordsPickFourByThreeOrSixteenByNineAndScaleByHeight()
    {
        // At 1920 x 1080 the 16:9 layout scales by 1.5: (640, 360, 100, 50) maps to (960, 540,
        // 150, 75), font 12 becomes 18, and the flipped rect starts at 1080 - 75 = 1005.
        Engine.SetScreen(1920, 1080);
        GuiCoords.OnScreenResolutionChanged();
        Assert.Equal(new Rect(960, 540, 150, 75).ToString(), GuiCoords.ToScreen(new Rect(640, 360, 100, 50)).ToString());
        Assert.Equal(new Rect(0, 1005, 150, 75).ToString(), GuiCoords.ToScreenFlipped(new Rect(0, 0, 100, 50)).ToString());
        Assert.Equal(18, GuiCoords.FontSizeToScreen(12));

        // A new screen size counts only after OnScreenResolutionChanged. At 1440 x 1080 the 4:3
        // layout scales by 1440 / 1024 = 1.40625, so x 1024 maps to 1440 and font 12 rounds from
        // 16.875 to 17.
        Engine.SetScreen(1440, 1080);
        Assert.Equal(18, GuiCoords.FontSizeToScreen(12));
        GuiCoords.OnScreenResolutionChanged();
        Assert.Equal(17, GuiCoords.FontSizeToScreen(12));
        Assert.Equal(new Rect(1440, 0, 0, 0).ToString(), GuiCoords.ToScreen(new Rect(1024, 0, 0, 0)).ToString());
    }
}
