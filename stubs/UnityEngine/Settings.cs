// Part of a stand-in for the Unity engine: time, input, screen, quality, application, player
// preferences, cursor, logging, resources and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// 1/60 s, or the last frame's real length when that is longer, times timeScale.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    /// <summary>
    /// Keys held by the outside become this frame's input when the frame starts; a key pressed or
    /// released since the last frame is down or up in it.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        static HashSet<KeyCode> current = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>();
        internal static readonly Dictionary<string, KeyCode[][]> axes = new Dictionary<string, KeyCode[][]>();
        internal static readonly Dictionary<string, float> mouse = new Dictionary<string, float>();
        static Dictionary<string, float> frameMouse = new Dictionary<string, float>();

        internal static void NextFrame()
        {
            current = new HashSet<KeyCode>(held);
            down = new HashSet<KeyCode>(pressed);
            up = new HashSet<KeyCode>(released);
            pressed.Clear();
            released.Clear();
            frameMouse = new Dictionary<string, float>(mouse);
            mouse.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            buttons.Clear();
            axes.Clear();
            NextFrame();
        }

        static bool GetKey(KeyCode key) { return current.Contains(key); }
        static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool anyKeyDown { get { return down.Count > 0; } }

        static KeyCode[] ButtonKeys(string buttonName)
        {
            KeyCode[] keys;
            if (!buttons.TryGetValue(buttonName, out keys))
                throw new ArgumentException("Input Button " + buttonName + " is not setup.");
            return keys;
        }

        public static bool GetButton(string buttonName) { return ButtonKeys(buttonName).Any(GetKey); }
        public static bool GetButtonDown(string buttonName) { return ButtonKeys(buttonName).Any(GetKeyDown); }
        public static bool GetButtonUp(string buttonName) { return ButtonKeys(buttonName).Any(GetKeyUp); }

        /// <summary>
        /// Key axes are -1, 0 or 1; mouse axes are the degrees the outside gave for this frame.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            KeyCode[][] keys;
            if (axes.TryGetValue(axisName, out keys))
                return (keys[1].Any(GetKey) ? 1 : 0) - (keys[0].Any(GetKey) ? 1 : 0);
            if (axisName == "Mouse X" || axisName == "Mouse Y")
            {
                float value;
                return frameMouse.TryGetValue(axisName, out value) ? value : 0;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
        public static Resolution[] resolutions { get; internal set; } = new Resolution[0];
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            if (width == Screen.width && height == Screen.height)
                return;
            Screen.width = width;
            Screen.height = height;
            Engine.Report(string.Format("resolution: {0}x{1}", width, height));
        }
    }

    public static class QualitySettings
    {
        internal static int level;

        public static string[] names { get; internal set; } = new string[0];
        public static int vSyncCount { get; set; }

        public static int GetQualityLevel() { return level; }

        public static void SetQualityLevel(int index)
        {
            if (index == level)
                return;
            level = index;
            Engine.Report("quality: " + names[index]);
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        public static void Quit()
        {
            Engine.quit = true;
            Engine.Report("quit");
        }
    }

    /// <summary>
    /// Kept in a file between runs: PLAYER_PREFS names it, else one in the user's data folder.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        static string FilePath
        {
            get
            {
                return Environment.GetEnvironmentVariable("PLAYER_PREFS")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "player-prefs.txt");
            }
        }

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath))
                return;
            foreach (var line in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 2))
                values[line[0]] = int.Parse(line[1]);
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Report("log: " + message);
        }

        public static void LogError(object message)
        {
            Engine.Report("error: " + message);
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            return assets.TryGetValue(path, out asset) ? asset as T : null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Replaces the scene at the start of the next frame; an unknown name logs an error.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.LoadScene(sceneName);
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation
    {
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Makes the namespace exist; nothing in it is used.
    /// </summary>
    class Namespace
    {
    }
}
