// Stand-in for Unity's runtime services (Time, Debug, Application, PlayerPrefs, Resources, Screen,
// QualitySettings, Input, the inspector attributes): not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        static float frameDt;
        internal static bool inFixedStep;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDt * timeScale;
        public static float unscaledDeltaTime => frameDt;
        /// <summary>
        /// No smoothing is applied, unlike Unity, whose smoothDeltaTime averages deltaTime over
        /// recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedTime { get; internal set; }
        public static float timeSinceLevelLoad => time - levelLoadTime;
        /// <summary>
        /// Advances only when a frame begins, by the host's step, so it stays still within a frame,
        /// unlike Unity's wall-clock value.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }
        static float levelLoadTime;

        internal static void BeginFrame(float dt)
        {
            frameDt = dt; frameCount++;
            time += dt * timeScale; unscaledTime += dt;
        }
        internal static void LevelLoaded() => levelLoadTime = time;
        internal static void Reset() { frameDt = 0; time = 0; unscaledTime = 0; fixedTime = 0; frameCount = 0; timeScale = 1; fixedDeltaTime = 0.02f; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Where log lines go; the host may replace it (the default writes to the console).</summary>
        public static Action<LogType, string> logHandler = (type, text) =>
            Console.WriteLine(type == LogType.Log ? "[log] " + text : $"[{type.ToString().ToLower()}] {text}");
        public static void Log(object message) => logHandler(LogType.Log, message?.ToString() ?? "Null");
        /// <summary>
        /// The context object is dropped, unlike Unity, which uses it to link the message to that
        /// object.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => logHandler(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => logHandler(LogType.Error, message?.ToString() ?? "Null");
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e)
        {
            string at = e.StackTrace?.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith("at ")) ?? "";
            logHandler(LogType.Exception, $"{e.GetType().Name}: {e.Message} {at}");
        }
    }

    public static class Application
    {
        static string dataPath;
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "DefaultCompany";
        /// <summary>A real folder: UNITY_PERSISTENT_DATA_PATH when set, else one under the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(dataPath))
                        dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), companyName, productName);
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
            set { dataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
        }
        public static bool isPlaying => true;
        /// <summary>
        /// Always true here, unlike Unity, which reports whether the player window has focus.
        /// </summary>
        public static bool isFocused => true;
        /// <summary>Set when a script asks to quit; the host ends its loop.</summary>
        public static bool quitRequested { get; private set; }
        public static void Quit() { quitRequested = true; }
        internal static void ResetQuit() => quitRequested = false;
    }


    /// <summary>Keeps its values in playerprefs.json under the persistent data folder, written on each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }
        internal static void Reload() => values = null;
        static void Set(string key, object v) { Values[key] = JsonSerializer.SerializeToElement(v); Save(); }
        public static void SetInt(string key, int v) => Set(key, v);
        public static void SetFloat(string key, float v) => Set(key, v);
        public static void SetString(string key, string v) => Set(key, v);
        public static int GetInt(string key, int d = 0) => Values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : d;
        public static float GetFloat(string key, float d = 0) => Values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : d;
        public static string GetString(string key, string d = "") => Values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : d;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    /// <summary>No asset files ship: a sprite asked for by path is a blank placeholder named by that path.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        public static T Load<T>(string path) where T : Object
        {
            if (loaded.TryGetValue(path, out var o)) return o as T;
            if (typeof(T) != typeof(Sprite)) return null;
            var s = new Sprite { name = path };
            loaded[path] = s;
            return s as T;
        }
        public static Object Load(string path) => Load<Sprite>(path);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        static Resolution Res(int w, int h) => new Resolution { width = w, height = h, refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 } };
        /// <summary>The modes this stand-in's display offers, smallest first as Unity lists them.</summary>
        public static Resolution[] resolutions { get; set; } = { Res(1280, 720), Res(1600, 900), Res(1920, 1080), Res(2560, 1440) };
        public static Resolution currentResolution => Res(width, height);
        /// <summary>
        /// Applies at once, unlike Unity, where the change takes effect at the end of the current
        /// frame.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    /// <summary>The old input manager: the mouse position is the host's pointer; buttons are never down.</summary>
    /// <summary>The old input manager, with Unity's default buttons read from the Input System stand-in's devices.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        static readonly Dictionary<string, string[]> buttons = new Dictionary<string, string[]>
        {
            ["Submit"] = new[] { "<Keyboard>/enter", "<Gamepad>/buttonSouth" },
            ["Jump"] = new[] { "<Keyboard>/space", "<Gamepad>/buttonNorth" },
            ["Cancel"] = new[] { "<Keyboard>/escape", "<Gamepad>/buttonEast" },
        };
        /// <summary>
        /// Only Submit, Jump and Cancel are known, and any other name gives false, unlike Unity,
        /// which throws an ArgumentException for a button not set up in the input manager.
        /// </summary>
        public static bool GetButtonDown(string name) =>
            buttons.TryGetValue(name, out var paths) && paths.Any(InputSystem.InputSystem.WasPressedThisFrame);
    }


    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(Type t) { types = new[] { t }; }
        public RequireComponent(Type t, Type t2) { types = new[] { t, t2 }; }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
