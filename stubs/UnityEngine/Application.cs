// Stand-in for the Unity engine: Application (scenes, paths, OpenURL printed), PlayerPrefs in a JSON file, Resources from files, Debug to the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        /// <summary>
        /// Unity reports true when the game runs inside the editor; here it is fixed at false, so
        /// editor-only branches never run.
        /// </summary>
        public static bool isEditor => false;
        /// <summary>
        /// Fixed at true; in Unity it is false in edit mode.
        /// </summary>
        public static bool isPlaying => true;
        public static RuntimePlatform platform = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath = Environment.GetEnvironmentVariable("SLOTS_DATA_PATH") is string p && p.Length > 0
            ? p : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Slots");
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string loadedLevelName { get; internal set; } = string.Empty;
        public static string lastOpenedURL;

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Console.WriteLine("[OpenURL] " + url);
        }

        // Destroys what DontDestroyOnLoad did not keep and runs the builder registered with EngineLoop.RegisterScene.
        public static void LoadLevel(string name) => EngineLoop.LoadScene(name);
    }

    // Kept in <persistentDataPath>/prefs.json: written by Save, read on first use.
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> i { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> f { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> s { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string path => Path.Combine(Application.persistentDataPath, "prefs.json");

        static Store S
        {
            get
            {
                if (store != null) return store;
                try
                {
                    if (File.Exists(path)) store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path));
                }
                catch (Exception e)
                {
                    Debug.LogWarning("PlayerPrefs: " + e.Message);
                }
                return store ??= new Store();
            }
        }

        internal static void Drop() => store = null;

        public static int GetInt(string key, int defaultValue = 0) => S.i.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => S.f.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.s.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) { DeleteKey(key); S.i[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); S.f[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); S.s[key] = value; }
        public static bool HasKey(string key) => S.i.ContainsKey(key) || S.f.ContainsKey(key) || S.s.ContainsKey(key);
        public static void DeleteKey(string key) { S.i.Remove(key); S.f.Remove(key); S.s.Remove(key); }
        public static void DeleteAll() => store = new Store();

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(path, JsonSerializer.Serialize(S));
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(byte[] bytes) { this.bytes = bytes; }
        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
    }

    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Only TextAsset: <root>/<path>.json, .txt or .bytes; anything else is not found.
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in new[] { ".json", ".txt", ".bytes" })
                {
                    string file = Path.Combine(root, path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) } as T;
                }
            return null;
        }

        /// <summary>
        /// Does nothing and returns nothing, whereas Unity frees assets that are no longer
        /// referenced and returns an AsyncOperation to wait on.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }
}
