using System;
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
