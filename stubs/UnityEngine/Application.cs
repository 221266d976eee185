// Part of the stand-in of Unity 4 (not Unity itself): Application, Time, Input, Screen, Resources and Debug.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform => Host.platform;
        public static bool isEditor => Host.isEditor;
        /// <summary>
        /// Always true in this stub, even while Host.EditMode runs a tool; Unity gives false in the
        /// editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static string loadedLevelName { get; internal set; } = "";

        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit() => Debug.Log("Application.Quit");
        public static bool CanStreamedLevelBeLoaded(string levelName) => levelName != null && Host.scenes.ContainsKey(levelName);

        static bool Known(string name)
        {
            if (CanStreamedLevelBeLoaded(name)) return true;
            Debug.LogError($"Level '{name}' (-1) couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        // Takes effect at the end of the current frame.
        public static void LoadLevel(string name)
        {
            if (!Known(name)) return;
            Host.pendingLevel = name;
            Host.pendingAsync = null;
        }

        // Progress rises over a few frames; then the level loads at a frame's end and the operation is done.
        public static AsyncOperation LoadLevelAsync(string name)
        {
            if (!Known(name)) return null;
            return Host.pendingAsync = new AsyncOperation { level = name, framesLeft = 3 };
        }
    }

    public static class Time
    {
        internal static double t, rt;
        public static float time => (float)t;
        /// <summary>
        /// Advances only by the unscaled dt passed to Host.Step, not with the clock; Unity measures
        /// real time since startup.
        /// </summary>
        public static float realtimeSinceStartup => (float)rt;
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static bool down, held, up;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition => Host.mousePosition;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        /// <summary>
        /// GetKey here matches GetKeyDown: a key counts only during the next Host.Step after
        /// Host.PressKey, while Unity's GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static int touchCount => 0;
    }

    public static class Screen
    {
        public static int width => Host.screenWidth;
        public static int height => Host.screenHeight;
        public static float dpi => Host.dpi;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Resources
    {
        static IEnumerable<Object> Under(string path, Type type, bool folder)
        {
            path = path.Trim('/');
            return Host.resources.Where(r => r.asset && type.IsInstanceOfType(r.asset)
                    && (r.path == path || (folder && (path == "" || r.path.StartsWith(path + "/")))))
                .Select(r => r.asset);
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type) => Under(path, type, false).FirstOrDefault();
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type type) => Under(path, type, true).ToArray();
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
    }

    public static class Debug
    {
        static void Write(string line)
        {
            Console.Out.WriteLine(line);
            Host.Log.Add(line);
        }
        static string Text(object message) => message?.ToString() ?? "Null";

        public static void Log(object message) => Write(Text(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write("Warning: " + Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write("Error: " + Text(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e)
        {
            var at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Write($"Error: {e.GetType().Name}: {e.Message}{(at == null ? "" : " (" + at + ")")}");
        }
    }
}
