/*
 * Checks that LevelManagementService holds back its callback until the requested level scene has
 * loaded, then passes back the parameter given to StartLevelLoading, with the index and origin it
 * recorded already set.
 */
using UnityEngine;
using Xunit;

public class LevelManagementServiceTests : EngineTest
{
    [Fact]
    public void CallsBackWithItsParameterOnceTheLevelHasLoaded()
    {
        var loaded = false;
        Engine.AddScene("Start", () => new GameObject("Service").AddComponent<LevelManagementService>());
        Engine.AddScene("L1FastFood", () => loaded = true);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Start");
        Engine.Step();
        var service = Object.FindObjectsOfType<LevelManagementService>()[0];
        object received = null;

        service.StartLevelLoading(0, LevelStartupOrigin.LoadGame, parameter =>
        {
            Assert.True(loaded);
            Assert.Equal(0, service.CurrentLevelIndex);
            Assert.Equal(LevelStartupOrigin.LoadGame, service.CurrentLevelStartupOrigin);
            received = parameter;
        }, "saved game");
        // Loading completes only on a later engine step, so right after the call the callback must
        // not have run.
        Assert.Null(received);

        Engine.Step();
        Assert.Equal("saved game", received);
    }
}
