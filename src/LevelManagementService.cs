/*
 * Loads a level by index from a fixed name list and runs a one-shot callback once the new scene is
 * in. StartLevelLoading stores the callback, its parameter and the startup origin, keeps this
 * object alive, and loads the scene. OnLevelWasLoaded then fires the stored callback and clears
 * it. GetLevelController finds the current level's controller by its tag.
 */
using UnityEngine.SceneManagement;
using System;
using UnityEngine;

class LevelManagementService : MonoBehaviour
{
    public const string SceneName = "Level1";
    public const string LevelControllerTag = "LevelController";

    string[] levelNames;
    LevelStartupOrigin currentLevelStartupOrigin;

    Action<object> levelLoadedCallback;
    object levelLoadedCallbackParameter;

    public string[] LevelNames
    {
        get
        {
            // Built on first use; with one name, 0 is the only index StartLevelLoading accepts.
            if (levelNames == null)
            {
                levelNames = new[] { "L1FastFood" };
            }
            return levelNames;
        }
    }

    public int CurrentLevelIndex { get; private set; }
    public LevelStartupOrigin CurrentLevelStartupOrigin { get { return currentLevelStartupOrigin; } }

    public static ILevelController GetLevelController()
    {
        // Null when no object has the tag; the GetComponent result can still be null too.
        var go = GameObject.FindGameObjectWithTag(LevelControllerTag);
        if (go == null)
        {
            return null;
        }
        return go.GetComponent<ILevelController>();
    }

    public void StartLevelLoading(int index, LevelStartupOrigin startupOrigin, Action<object> levelLoadedCallback, object callbackParameter)
    {
        this.levelLoadedCallback = levelLoadedCallback;
        levelLoadedCallbackParameter = callbackParameter;

        currentLevelStartupOrigin = startupOrigin;

        // Kept through the load, so that OnLevelWasLoaded can call back.
        DontDestroyOnLoad(gameObject);
        SceneManager.LoadScene(LevelNames[index]);
        CurrentLevelIndex = index;
    }

    void OnLevelWasLoaded(int level)
    {
        // Loads not started through StartLevelLoading have no stored callback and are ignored.
        if (levelLoadedCallback == null)
            return;

        // Called once, for the load that StartLevelLoading asked for.
        var callback = levelLoadedCallback;
        levelLoadedCallback = null;
        callback(levelLoadedCallbackParameter);
    }
}
