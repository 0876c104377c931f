using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the example's own scenes and prefabs, driven by the example's typed commands.
/// </summary>
public abstract class GameTest : EngineTest
{
    readonly StringWriter printed = new StringWriter();
    readonly Host host;

    protected GameTest()
    {
        host = new Host(printed);
    }

    protected void Start(string scene, bool lowFps = false)
    {
        Game.Setup(lowFps);
        SceneManager.LoadScene(scene);
        Engine.Step();
        host.Report();
    }

    /// <summary>
    /// Level1 in game mode, as the main menu's Start Game leaves it.
    /// </summary>
    protected void StartGameMode()
    {
        GameModeSelector.MainMenuMode = false;
        Start("Level1");
    }

    /// <summary>
    /// What the example prints for these commands, and what the game reported since the last run.
    /// </summary>
    protected string[] Run(params string[] commands)
    {
        printed.GetStringBuilder().Clear();
        foreach (var command in commands)
            host.Execute(command);
        return printed.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
    }

    protected static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }
    internal static SimpleLevelController Level { get { return Find<SimpleLevelController>("LevelController"); } }

    protected string[] Walk(float seconds)
    {
        return Run("hold W", "wait " + seconds.ToString(CultureInfo.InvariantCulture), "release W");
    }

    /// <summary>
    /// Holds W until the player has got there, whatever the frames' lengths.
    /// </summary>
    protected string[] WalkUntil(Func<bool> arrived)
    {
        Engine.Hold(KeyCode.W);
        for (var frame = 0; frame < 1200 && !arrived(); frame++)
            Engine.Step();
        return Run("release W");
    }

    /// <summary>
    /// Through Door1, which the wand pickup opens, to the button at z 12, facing Door2.
    /// </summary>
    protected void WalkToTheButton()
    {
        WalkUntil(() => Player.transform.position.z >= 12);
    }

    protected static bool Drawn(string text)
    {
        return Engine.Drawn.Any(d => d.text == text);
    }

    protected static Engine.Drawing Texture(string name)
    {
        return Engine.Drawn.FirstOrDefault(d => d.kind == "texture" && d.texture.name == name);
    }

    protected static T Find<T>(string tag) where T : Component
    {
        var go = GameObject.FindGameObjectWithTag(tag);
        return go == null ? null : go.GetComponent<T>();
    }
}
