// Stand-in for Unity's runtime services: Time (simulated, a frame is 1/60 s), Input and Screen
// (fed by the example), Application, Debug (the log on standard output), and the working
// replacements PlayerPrefs (a file under persistentDataPath), JsonUtility (Unity's rules through
// Newtonsoft.Json) and Resources (registered prefabs, then the files under Resources/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameLength = 1f / 60f;
        static float scaledDelta;
        static bool inFixed;
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Returns simulated unscaled time, 1/60 s per frame, not the wall-clock seconds Unity
        /// reports.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : scaledDelta; } }
        public static float unscaledDeltaTime { get { return FrameLength; } }

        internal static void Advance()
        {
            frameCount++;
            unscaledTime += FrameLength;
            scaledDelta = FrameLength * timeScale;
            time += scaledDelta;
        }
        internal static void BeginFixed() { inFixed = true; fixedTime += fixedDeltaTime; }
        internal static void EndFixed() { inFixed = false; }
    }

    /// <summary>
    /// These five keys are numbered 0 to 4, whereas in Unity Return is 13, Escape 27, Space 32 and
    /// S 115, so integer casts of key codes do not match.
    /// </summary>
    public enum KeyCode { None, Escape, S, Space, Return }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static bool mouse, mouseWas, mouseDown;
        public static Vector3 mousePosition { get; private set; }

        /// <summary>The example's touch: where the finger is and whether it is down.</summary>
        public static void SetMouse(Vector3 position, bool down) { mousePosition = position; mouse = down; }
        /// <summary>The example's key: held for the next frame.</summary>
        public static void PressKey(KeyCode key) { keys.Add(key); }

        internal static void BeginFrame()
        {
            mouseDown = mouse && !mouseWas;
            mouseWas = mouse;
            keysDown.Clear();
            keysDown.UnionWith(keys);
        }
        internal static void EndFrame() { keys.Clear(); }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseWas; }
        /// <summary>The example's one finger, while it is down.</summary>
        public static int touchCount { get { return mouseWas ? 1 : 0; } }
        /// <summary>
        /// Any index gives a Touch with only fingerId set, while Unity's Touch also carries
        /// position and phase.
        /// </summary>
        public static Touch GetTouch(int index) { return new Touch { fingerId = index }; }
    }

    public struct Touch
    {
        public int fingerId;
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    /// <summary>
    /// Hungarian comes last here, so every name from Icelandic on has a number one lower than in
    /// Unity, where Hungarian follows Hebrew.
    /// </summary>
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic, Indonesian, Italian, Japanese,
        Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak,
        Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown, Hungarian
    }

    public static class Application
    {
        /// <summary>A setting: where PlayerPrefs is kept (tests point it at a fresh folder).</summary>
        public static string persistentDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "crossbar-game");
        /// <summary>
        /// Fixed to English, while Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>
        /// OpenURL and CaptureScreenshot only log a line: no URL is opened, no file is written and
        /// superSize is ignored. Quit logs and then asks Engine to stop.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { Debug.Log("Application.Quit"); Engine.RequestQuit(); }
        public static void CaptureScreenshot(string file, int superSize) { Debug.Log("Screenshot saved: " + file); }
    }

    public static class Debug
    {
        /// <summary>Every line logged, in order; the example also prints each.</summary>
        public static readonly List<string> Lines = new List<string>();
        public static bool Echo = true;
        static void Write(string line)
        {
            Lines.Add(line);
            if (Echo) Console.WriteLine(line);
        }
        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(Exception e) { Write("Exception: " + e); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = System.IO.File.Exists(File)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
                        : new Dictionary<string, string>();
                return values;
            }
        }
        public static string GetString(string key, string fallback = "") { return Values.TryGetValue(key, out string v) ? v : fallback; }
        public static void SetString(string key, string value) { Values[key] = value; }
        /// <summary>
        /// Both types share one string store, so GetInt parses whatever SetString saved, while
        /// Unity keeps ints and strings apart and GetInt gives the fallback for a string key.
        /// </summary>
        public static int GetInt(string key, int fallback = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : fallback; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        /// <summary>
        /// Nothing reaches disk until Save is called, while Unity also writes PlayerPrefs when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }

    /// <summary>Unity's serialization rules, shared by JsonUtility and the scene copy.</summary>
    public static class Serialization
    {
        public static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized
                && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType);
        }

        public static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
            return t.IsSerializable && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        internal class Resolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var fields = new List<MemberInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    fields.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => IsSerialized(f) && !typeof(Object).IsAssignableFrom(f.FieldType)));
                return fields;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Serialization.Resolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };
        public static string ToJson(object o) { return ToJson(o, false); }
        public static string ToJson(object o, bool pretty) { return JsonConvert.SerializeObject(o, pretty ? Formatting.Indented : Formatting.None, settings); }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
        public static object FromJson(string json, Type type) { return JsonConvert.DeserializeObject(json, type, settings); }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public byte[] bytes { get; private set; }
        public TextAsset(string text) { this.text = text; bytes = System.Text.Encoding.UTF8.GetBytes(text); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The scene's prefab under a Resources path; it becomes an asset, outside the scene.</summary>
        public static GameObject Register(string path, GameObject prefab)
        {
            prefabs[path] = Engine.MakeAsset(prefab);
            prefab.transform.SetParent(null, false);
            return prefab;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            string key = path + "|" + (type == typeof(Sprite) ? "sprite" : "");
            if (loaded.TryGetValue(key, out Object cached)) return cached;
            string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault(f => !f.EndsWith(".meta")) : null;
            if (file == null) return null;
            Object asset;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".json":
                case ".txt":
                    asset = new TextAsset(File.ReadAllText(file));
                    break;
                case ".png":
                    byte[] png = File.ReadAllBytes(file);
                    // Only width and height are read from the PNG header; the pixels are not
                    // decoded, unlike Unity's texture assets.
                    var texture = new Texture2D(BigEndian(png, 16), BigEndian(png, 20));
                    texture.name = Path.GetFileName(path);
                    asset = type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : texture;
                    break;
                case ".wav":
                    byte[] wav = File.ReadAllBytes(file);
                    int channels = BitConverter.ToInt16(wav, 22), rate = BitConverter.ToInt32(wav, 24), bits = BitConverter.ToInt16(wav, 34);
                    int data = BitConverter.ToInt32(wav, 40);
                    // The clip takes its length, channel count and rate from the WAV header; no
                    // samples are loaded into it.
                    asset = AudioClip.Create(Path.GetFileName(path), data / (channels * bits / 8), channels, rate, false);
                    break;
                default:
                    return null;
            }
            asset.name = Path.GetFileName(path);
            return loaded[key] = asset;
        }

        static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
    }
}
