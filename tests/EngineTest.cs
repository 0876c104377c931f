using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine is static, as Unity's is, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, fresh script statics and player preferences of its own.
/// </summary>
public abstract class EngineTest : IDisposable
{
    readonly string prefsFile = Path.GetTempFileName();

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("PLAYER_PREFS", prefsFile);
        Engine.Reset();
        GameModeSelector.MainMenuMode = true;
        GuiCoords.OnScreenResolutionChanged();
    }

    /// <summary>
    /// Runs frames until the game clock has moved on by seconds.
    /// </summary>
    protected static void Wait(float seconds)
    {
        var until = Time.time + seconds;
        while (Time.time < until)
            Engine.Step();
    }

    /// <summary>
    /// No script may have thrown: the engine logs such exceptions as errors and goes on.
    /// </summary>
    public void Dispose()
    {
        File.Delete(prefsFile);
        Assert.DoesNotContain(Engine.Output, line => line.StartsWith("error:"));
    }
}
