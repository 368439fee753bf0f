// Stand-in for the Unity engine's runtime services (UnityEngine): time, input, screen and camera,
// application, log, PlayerPrefs (in memory, in a file when the host names one), Resources and
// scene loading through the builders that the host registers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Player.FrameTime; } }
        public static float time { get { return (float)Player.time; } }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static KeyCode pending, released;
        /// <summary>Screen pixels, (0, 0) at the bottom left.</summary>
        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyUp(KeyCode key) { return released == key; }
        /// <summary>The key reads as released during the next frame.</summary>
        public static void ReleaseKey(KeyCode key) { pending = key; }
        internal static void NextFrame()
        {
            released = pending;
            pending = KeyCode.None;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 in this stub, while Unity reports the real window or display size.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    /// <summary>The one orthographic camera: size 6.4, at the origin.</summary>
    public class Camera
    {
        public static Camera main { get; } = new Camera();
        public float orthographicSize = 6.4f;
        /// <summary>
        /// Ignores the camera's transform and the input's z, unlike Unity, which uses both.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographicSize, halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3((position.x / Screen.width * 2 - 1) * halfWidth, (position.y / Screen.height * 2 - 1) * halfHeight, 0);
        }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string version { get; set; } = "1.0.0";
        /// <summary>The host is a player, never the editor.</summary>
        public static bool isEditor { get { return false; } }
        /// <summary>Set once Quit has run; the host stops its loop.</summary>
        public static bool quitting { get; internal set; }
        public static void Quit()
        {
            Player.SendToAll("OnApplicationQuit");
            quitting = true;
        }
        /// <summary>
        /// Only logs the address here, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here; in Unity it is true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        /// <summary>Reads the settings from a file (none: starts empty in memory); later changes are written to it.</summary>
        public static void Load(string path)
        {
            file = path;
            values.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (var parts in File.ReadAllLines(path).Select(line => line.Split('\t')))
                values[parts[0]] = parts[1] == "i" ? (object)int.Parse(parts[2]) : parts[2];
        }

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        /// <summary>
        /// Each Set writes the file at once in this stub, while Unity writes to disk on Save or at
        /// quit.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void SetString(string key, string value) { values[key] = value; Save(); }

        public static void Save()
        {
            if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "\t" + (p.Value is int ? "i" : "s") + "\t" + p.Value));
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) { assets[path] = asset; }
        public static T Load<T>(string path) where T : Object
        {
            if (!assets.TryGetValue(path, out var asset)) return null;
            return asset as T ?? (asset as GameObject)?.GetComponent<T>();
        }
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active, pending;
        static string asyncScene;
        static AsyncOperation asyncOperation;

        /// <summary>The host's builder makes the scene's objects; they get Awake only after it returns.</summary>
        public static void Register(string name, Action build) { builders[name] = build; }
        public static Scene GetActiveScene() { return new Scene { name = active }; }

        /// <summary>
        /// The mode is ignored here, so Additive also replaces the current scene's objects, unlike
        /// Unity.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) { pending = name; }

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            asyncScene = name;
            return asyncOperation = new AsyncOperation();
        }

        internal static void Reset() { active = pending = asyncScene = null; asyncOperation = null; }

        /// <summary>At the frame's edge: every object not kept by DontDestroyOnLoad goes, the builder runs, then Awake.</summary>
        internal static void Switch()
        {
            if (asyncOperation != null)
            {
                asyncOperation.progress = 0.9f;
                if (asyncOperation.allowSceneActivation)
                {
                    asyncOperation.progress = 1f;
                    asyncOperation = null;
                    pending = asyncScene;
                }
            }
            if (pending == null) return;
            var name = pending;
            pending = null;
            foreach (var go in Player.objects.Where(g => g.transform.parent == null && !g.kept).ToArray()) Player.DestroyNow(go);
            active = name;
            Player.building = true;
            try { builders[name](); } finally { Player.building = false; }
            Player.WakeAll();
        }
    }
}
