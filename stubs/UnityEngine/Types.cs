// Stand-in for the Unity engine (a host program, not rebuilt): value types, time, input, logging,
// PlayerPrefs (kept in a JSON file, as Unity keeps them between runs) and the other statics src/ calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
        public static float Distance(Vector3 a, Vector3 b) { Vector3 d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        /// <summary>
        /// All fields are zero here, so w is 0, while Unity's identity has w equal to 1.
        /// </summary>
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static float Clamp(float v, float min, float max) { return Math.Max(min, Math.Min(max, v)); }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) { return min >= max ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Output("[log] " + message); }
        public static void LogWarning(object message) { Engine.Output("[warning] " + message); }
        public static void LogError(object message) { Engine.Output("[error] " + message); }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt) { unscaledDeltaTime = dt; deltaTime = dt * timeScale; time += deltaTime; frameCount++; }
        internal static void Reset() { deltaTime = 0; time = 0; timeScale = 1; frameCount = 0; }
    }

    public static class Input
    {
        static bool held, down, up;
        public static Vector3 mousePosition;
        /// <summary>
        /// Only button 0 can ever read as pressed in this stub, while Unity also reports the right
        /// and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        /// <summary>The host's press/release of mouse button 0.</summary>
        public static void Press() { held = true; down = true; }
        public static void Release() { held = false; up = true; }
        internal static void EndFrame() { down = up = false; }
        internal static void Reset() { held = down = up = false; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
    /// <summary>
    /// Width and height are fixed at 1280 by 720 here, rather than read from the display as in
    /// Unity.
    /// </summary>
    public static class Screen { public static int sleepTimeout; public static int width = 1280, height = 720; }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>The host sets this to take the machine offline.</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// This only prints the address, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Engine.Output("[open] " + url); }
        public static void Quit() { Engine.Quit(); }
    }

    /// <summary>Kept in a JSON file (Path), read once and written on every change.</summary>
    public static class PlayerPrefs
    {
        public static string Path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-client-playerprefs.json");
        static Dictionary<string, JsonElement> values;

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(Path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Path)) : new Dictionary<string, JsonElement>();
                return values;
            }
        }
        /// <summary>Forgets what was read, so the next call reads Path again.</summary>
        public static void Reload() { values = null; }
        /// <summary>
        /// Every set rewrites the whole file at once, while Unity writes PlayerPrefs to disk on
        /// Save or when the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); Save(); }
        public static void Save() { File.WriteAllText(Path, JsonSerializer.Serialize(Values)); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static string GetString(string key, string fallback = "")
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : fallback;
        }
        public static int GetInt(string key, int fallback = 0)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : fallback;
        }
        public static float GetFloat(string key, float fallback = 0)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : fallback;
        }
    }

    public class Texture : Object { public int width, height; }
    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; alive = true; }
    }
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, alive = true, name = texture.name + " " + rect.width + "x" + rect.height };
        }
        public Sprite() { alive = true; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        /// <summary>
        /// Play, SetTrigger, SetBool and SetInteger do nothing in this stub, where Unity drives the
        /// animation state machine.
        /// </summary>
        public void Play(string state) { }
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
        public void SetInteger(string name, int value) { }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// This returns any active camera, or makes a new one, whereas Unity returns the first
        /// enabled camera tagged MainCamera, or null.
        /// </summary>
        public static Camera main { get { return UnityEngine.Object.FindObjectOfType<Camera>() ?? new GameObject("Main Camera").AddComponent<Camera>(); } }
        /// <summary>
        /// Both conversions return the point unchanged, with none of the projection that Unity's
        /// camera applies.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tip) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>The build settings: scene 0 "LogIn", scene 1 "TaiXiu", then the card tables.</summary>
        public static readonly List<string> BuildScenes = new List<string> { "LogIn", "TaiXiu", "ThreeTrees", "XiDach" };
        internal static string active = "LogIn";
        public static void LoadScene(int index) { Engine.pendingScene = BuildScenes[index]; }
        public static void LoadScene(string name) { Engine.pendingScene = name; }
        public static Scene GetActiveScene() { return new Scene { name = active, buildIndex = BuildScenes.IndexOf(active) }; }
    }
}

// Namespaces that src/ names in `using` only; a namespace needs a type to exist in an assembly.
namespace UnityEngine.Networking { internal static class NamespaceOnly { } }
namespace UnityEngine.Purchasing { internal static class NamespaceOnly { } }
namespace Coffee.UIEffects { internal static class NamespaceOnly { } }
