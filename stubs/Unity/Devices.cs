// Stand-in for Unity's devices and platform services (Application, Screen, ScreenCapture, Debug,
// PlayerPrefs, Input, Cursor, audio, sprites, renderers, Animator, Canvas, Gizmos, attributes).
// Not Unity: each device call writes one line through Application.logMessageReceived.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, WebGLPlayer }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum AnimatorUpdateMode { Normal, UnscaledTime }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-stand-in");
        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        public static string version { get; set; } = "1.0.0";
        public static string productName { get; set; } = "Game";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string absoluteURL { get; set; } = string.Empty;

        /// <summary>
        /// The stack trace handed to logMessageReceived is always an empty string in this stub,
        /// while Unity passes the trace of the logging call.
        /// </summary>
        internal static void Log(string line, LogType type = LogType.Log) => logMessageReceived?.Invoke(line, string.Empty, type);

        public static void OpenURL(string url) => Log($"url: open {url}");

        public static void Quit()
        {
            Log("application: quit");
            quitting?.Invoke();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log($"debug: {message}");
        public static void LogError(object message) => Application.Log($"error: {message}", LogType.Error);
        public static void LogException(Exception exception) => Application.Log($"exception: {exception}", LogType.Exception);
    }

    public static class Screen
    {
        private static bool isFullScreen = true;
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;

        public static bool fullScreen
        {
            get => isFullScreen;
            set
            {
                isFullScreen = value;
                Application.Log($"screen: fullscreen {(value ? "on" : "off")}");
            }
        }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank PNG of the screen size times superSize, at a path relative to the
        /// working folder.</summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int scale = Math.Max(1, superSize), w = Screen.width * scale, h = Screen.height * scale;
            using (var file = File.Create(filename))
            {
                file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                var header = new MemoryStream();
                header.Write(BigEndian(w)); header.Write(BigEndian(h));
                header.Write(new byte[] { 8, 2, 0, 0, 0 });
                Chunk(file, "IHDR", header.ToArray());
                var pixels = new MemoryStream();
                using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
                {
                    var row = new byte[1 + w * 3];
                    for (int y = 0; y < h; y++) zlib.Write(row);
                }
                Chunk(file, "IDAT", pixels.ToArray());
                Chunk(file, "IEND", Array.Empty<byte>());
            }
            Application.Log($"screenshot: {filename} ({w}x{h})");
        }

        private static byte[] BigEndian(int value) => BitConverter.GetBytes(value).Reverse().ToArray();

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(BigEndian(data.Length));
            s.Write(typed);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BigEndian((int)~crc));
        }
    }

    /// <summary>Kept as lines of key and value in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath) return values;
                loadedFrom = FilePath;
                values = File.Exists(FilePath)
                    ? File.ReadAllLines(FilePath).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;

        /// <summary>
        /// Each SetInt rewrites the whole file at once in this stub, whereas Unity keeps changes in
        /// memory until PlayerPrefs.Save or application quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }

    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public class Sprite : Object
    {
        /// <summary>Stand-in for rect.size: the sprite's size in pixels.</summary>
        public Vector2 size = new Vector2(64, 64);
    }

    public class Material : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        private void Print(string what)
        {
            // An inactive or disabled source logs nothing at all here, while Unity logs a warning
            // that a disabled audio source can't play.
            if (isActiveAndEnabled) Application.Log($"audio {name}: {what}");
        }

        public void Play()
        {
            Print($"play {clip?.name}");
        }

        public void Stop()
        {
            Print($"stop {clip?.name}");
        }

        public void PlayOneShot(AudioClip oneShot) => Print($"play one shot {oneShot?.name}");
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipX;
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    /// <summary>Parameters and triggers; the host may attach to a trigger the animation event that
    /// the clip fires at its end.</summary>
    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        [NonSerialized] private Dictionary<int, List<(float, Action)>> events = new Dictionary<int, List<(float, Action)>>();
        public string lastTrigger;
        /// <summary>An unscaled animator's clips play on while Time.timeScale is zero.</summary>
        public AnimatorUpdateMode updateMode;

        public static int StringToHash(string name)
        {
            // Ids come from this stub's own string hash and need not equal the values Unity gives
            // for the same name.
            int hash = name.Aggregate(17, (h, c) => unchecked(h * 31 + c));
            names[hash] = name;
            return hash;
        }

        public void SetFloat(int id, float value) => floats[id] = value;
        public float GetFloat(int id) => floats.TryGetValue(id, out float v) ? v : 0f;

        public void SetTrigger(int id)
        {
            // An id never passed through StringToHash throws KeyNotFoundException here, unlike
            // Unity, which only logs a warning that the parameter does not exist.
            lastTrigger = names[id];
            if (isActiveAndEnabled && events.TryGetValue(id, out var list))
                foreach (var (seconds, action) in list) Engine.StartCoroutine(this, FireAfter(seconds, action));
        }

        /// <summary>Stand-in for an animation event: the given time after the trigger, the clip
        /// calls the action.</summary>
        public void AddTriggerEvent(string trigger, float time, Action animationEvent)
        {
            int id = StringToHash(trigger);
            if (!events.ContainsKey(id)) events[id] = new List<(float, Action)>();
            events[id].Add((time, animationEvent));
        }

        private System.Collections.IEnumerator FireAfter(float seconds, Action action)
        {
            if (updateMode == AnimatorUpdateMode.UnscaledTime) yield return new WaitForSecondsRealtime(seconds);
            else yield return new WaitForSeconds(seconds);
            action();
        }
    }

    /// <summary>Editor-only drawing: nothing to draw in a player.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>
        /// This stub accepts any name and always returns true, while Unity returns false for a name
        /// that isn't an exposed mixer parameter.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            Application.Log($"mixer: {name} = {value} dB");
            return true;
        }
    }
}

namespace Unity.Collections
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class ReadOnlyAttribute : Attribute { }
}
