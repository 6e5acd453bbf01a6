// Stand-in for UnityEngine's services (Debug, Time, Application, SystemInfo, Screen, Input, Camera,
// Resources, PlayerPrefs, inspector attributes) and the stand-in's own settings. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine.StandIn
{
    /// <summary>The stand-in's settings, read from the environment; tests may set them directly.</summary>
    public static class Settings
    {
        /// <summary>Where every request to a *.example host goes (GAME_SERVER).</summary>
        public static string ServerAddress = Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:8765";
        /// <summary>Application.persistentDataPath (GAME_DATA).</summary>
        public static string DataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Path.GetTempPath(), "game-data");
        /// <summary>The folder of ScriptableObject assets as JSON (GAME_ASSETS), else assets/ above the program.</summary>
        public static string AssetsPath = Environment.GetEnvironmentVariable("GAME_ASSETS") ?? FindAssets();
        /// <summary>The seed of UnityEngine.Random (GAME_SEED).</summary>
        public static int Seed = int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), out var s) ? s : 1;
        /// <summary>SystemInfo.deviceUniqueIdentifier (GAME_DEVICE).</summary>
        public static string DeviceId = Environment.GetEnvironmentVariable("GAME_DEVICE") ?? "standin-device-0001";

        static string FindAssets()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "assets")) && Directory.Exists(Path.Combine(d.FullName, "src")))
                        return Path.Combine(d.FullName, "assets");
            return "assets";
        }
    }

    /// <summary>ScriptableObject assets read from AssetsPath as JSON; art, sound and video are blank placeholders.</summary>
    public static class Assets
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new PlaceholderConverterFactory() } };

        public static Object LoadJson(Type type, string key)
        {
            var file = Path.Combine(Settings.AssetsPath, key + ".json");
            if (!File.Exists(file)) return null;
            var o = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, options);
            o.name = key;
            return o;
        }

        /// <summary>A blank placeholder of the type, named after its key (a prefab is an empty object).</summary>
        public static Object Placeholder(Type type, string key)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                var g = new GameObject(key);
                Runtime.MakePrefab(g);
                foreach (var shape in PrefabShapes) if (key.EndsWith(shape.Key)) shape.Value(g);
                return g;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                var g = (GameObject)Placeholder(typeof(GameObject), key);
                return type == typeof(Transform) ? g.transform : g.AddComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = LoadJson(type, key) ?? LoadJson(type, type.Name) ?? (Object)Activator.CreateInstance(type, true);
                so.name = key;
                return so;
            }
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = key;
            return o;
        }

        public static T Load<T>(string key) where T : Object { return (T)Placeholder(typeof(T), key); }

        class PlaceholderConverterFactory : System.Text.Json.Serialization.JsonConverterFactory
        {
            public override bool CanConvert(Type t) { return typeof(Object).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t); }
            public override System.Text.Json.Serialization.JsonConverter CreateConverter(Type t, JsonSerializerOptions o)
            {
                return (System.Text.Json.Serialization.JsonConverter)Activator.CreateInstance(typeof(PlaceholderConverter<>).MakeGenericType(t));
            }
        }
        class PlaceholderConverter<T> : System.Text.Json.Serialization.JsonConverter<T> where T : Object
        {
            public override T Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o)
            {
                if (r.TokenType == JsonTokenType.Null) return null;
                return (T)Placeholder(t, r.GetString());
            }
            public override void Write(Utf8JsonWriter w, T v, JsonSerializerOptions o) { if (v == null) w.WriteNullValue(); else w.WriteStringValue(v.name); }
        }

        /// <summary>The components a prefab holds, by the end of its key (set by the host's scene table); other prefabs stay empty.</summary>
        public static readonly Dictionary<string, Action<GameObject>> PrefabShapes = new Dictionary<string, Action<GameObject>>();
    }
}

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Runtime.Emit(message == null ? "Null" : message.ToString()); }
        public static void Log(object message, Object context) { Log(message); }
        /// <summary>
        /// Errors go out as plain messages here, while Unity logs them at error level.
        /// </summary>
        public static void LogError(object message) { Log(message); }
        public static void LogError(object message, Object context) { Log(message); }
        /// <summary>
        /// Draws nothing here, while Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get { return Runtime.FrameStep * timeScale; } }
        /// <summary>
        /// A value set here is dropped and the getter follows the frame step, while Unity keeps the
        /// fixed timestep it is given.
        /// </summary>
        public static float fixedDeltaTime { get { return Runtime.FrameStep * timeScale; } set { } }
        public static float time { get { return Runtime.TimeNow; } }
        public static float unscaledTime { get { return Runtime.UnscaledTime; } }
        public static float realtimeSinceStartup { get { return Runtime.UnscaledTime; } }
        public static float timeSinceLevelLoad { get { return Runtime.TimeNow - Runtime.SceneStartTime; } }
        public static int frameCount { get { return Runtime.FrameCount; } }
    }

    public enum RuntimePlatform { WindowsPlayer, WindowsEditor, Android, IPhonePlayer, OSXPlayer, LinuxPlayer, LinuxEditor }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer here, while Unity reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string persistentDataPath { get { Directory.CreateDirectory(Settings.DataPath); return Settings.DataPath; } }
        public static void Quit() { Runtime.QuitRequested = true; Runtime.Emit("quit"); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Settings.DeviceId; } }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1920×1080 here, while Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public enum KeyCode { None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Space, Escape, Return, LeftArrow, RightArrow, UpArrow, DownArrow, Mouse0 }

    /// <summary>Input as typed host commands set it: the pointer in screen pixels, its button, keys.</summary>
    public static class Input
    {
        static bool held, down, up;
        /// <summary>Whether the host has placed the pointer on the screen since the start.</summary>
        internal static bool pointed;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        internal static void Reset() { held = down = up = pointed = false; keysDown.Clear(); mousePosition = Vector3.zero; }
        internal static void EndFrame() { down = up = false; keysDown.Clear(); }
        public static void Press(Vector3 screen) { mousePosition = screen; held = true; down = true; pointed = true; }
        public static void Move(Vector3 screen) { mousePosition = screen; pointed = true; }
        public static void Release(Vector3 screen) { mousePosition = screen; held = false; up = true; pointed = true; }
        public static void Key(KeyCode k) { keysDown.Add(k); }

        /// <summary>
        /// Only button 0 is ever held here, while Unity also tracks the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int b) { return b == 0 && held; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && up; }
        public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
        public static bool GetKeyDown(string name) { return Enum.TryParse(name, true, out KeyCode k) && keysDown.Contains(k); }
        /// <summary>
        /// Always 0 here, while Unity returns the axis value from the input settings.
        /// </summary>
        public static float GetAxis(string axis) { return 0f; }
    }

    /// <summary>An orthographic camera at the origin: 100 screen pixels a world unit, centred on a 1920×1080 screen.
    /// It renders, and the pointer hits, only the layers in its culling mask.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5.4f;
        public int cullingMask = -1;
        public static Camera main
        {
            get
            {
                // When no active camera is tagged MainCamera, one is made at z = -10 here, while
                // Unity returns null.
                foreach (var g in Runtime.AllObjects())
                    if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() != null) return g.GetComponent<Camera>();
                var cam = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
                cam.transform.position = new Vector3(0, 0, -10);
                return cam;
            }
        }
        float Unit { get { return Screen.height / (2f * orthographicSize); } }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / Unit, c.y + (p.y - Screen.height / 2f) / Unit, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) * Unit + Screen.width / 2f, (p.y - c.y) * Unit + Screen.height / 2f, p.z - c.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Ray ScreenPointToRay(Vector3 p) { var w = ScreenToWorldPoint(p); return new Ray(new Vector3(w.x, w.y, transform.position.z), Vector3.forward); }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public static class Resources
    {
        /// <summary>
        /// A missing asset still yields a placeholder here, while Unity returns null.
        /// </summary>
        public static Object Load(string path) { return Assets.Placeholder(typeof(GameObject), path); }
        public static T Load<T>(string path) where T : Object { return Assets.Load<T>(path); }
        public static Object Load(string path, Type type) { return Assets.Placeholder(type, path); }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int a, int b) { } }
    [AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
}
