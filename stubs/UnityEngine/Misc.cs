// Stand-in for the Unity engine (UnityEngine Time, Debug, Application, PlayerPrefs, Resources, GUI, scenes, attributes): not the real engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        public static float time => (float)now;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            now += deltaTime;
        }

        internal static void Reset()
        {
            now = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output in this stub, unlike Unity, which sends messages to its
        /// console and log; the warning and error forms only add a text prefix.
        /// </summary>
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed and settable in this stub, unlike Unity, where width and height
        /// are read-only and report the real screen or window.
        /// </summary>
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 1136;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        static string persistent = Path.Combine(Path.GetTempPath(), "GameStandIn", "persistent");

        // Changing the folder makes PlayerPrefs read their file from the new folder at next use.
        public static string persistentDataPath
        {
            get { return persistent; }
            // This setter exists only in this stub; in Unity, persistentDataPath is read-only.
            set
            {
                persistent = value;
                PlayerPrefs.Forget();
            }
        }

        /// <summary>
        /// This is settable in this stub, unlike Unity, where it is read-only and reports the
        /// device's network state.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool quitRequested { get; private set; }
        /// <summary>
        /// Only sets quitRequested here, whereas Unity exits a built player.
        /// </summary>
        public static void Quit() => quitRequested = true;

        internal static void ResetState()
        {
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            quitRequested = false;
        }
    }

    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store S
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return store;
            }
        }

        internal static void Forget() => store = null;

        public static int GetInt(string key, int defaultValue = 0) => S.Ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.Strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            S.Ints[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            S.Strings[key] = value;
        }

        public static void DeleteKey(string key)
        {
            S.Ints.Remove(key);
            S.Strings.Remove(key);
        }

        /// <summary>
        /// Writes the store as JSON to a file, unlike Unity, which keeps PlayerPrefs in a platform
        /// store such as the registry or a plist.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(S));
        }
    }

    public class TextAsset(string text) : Object
    {
        public TextAsset() : this("")
        {
        }

        public string text { get; } = text;
        public override string ToString() => text;
    }

    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (EngineHost.resources.TryGetValue(path, out Object asset) && Object.Alive(asset) && systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            // From disk this stub reads only .json or .txt files beside the program, as
            // TextAssets, whereas Unity loads any asset type.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            foreach (string ext in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file))
                {
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static string lastLabel;
        /// <summary>
        /// Draws nothing in this stub and only records the text, unlike Unity, which draws the
        /// label.
        /// </summary>
        public static void Label(Rect position, string text) => lastLabel = text;
        public static void Label(Rect position, string text, GUIStyle style) => lastLabel = text;
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }

    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute(string header) : PropertyAttribute
    {
        public readonly string header = header;
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu(string itemName) : Attribute
    {
        public readonly string menuItem = itemName;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = EngineHost.activeScene };
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => EngineHost.RequestScene(sceneName);
    }
}
