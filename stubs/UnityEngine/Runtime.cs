// Stand-in for the Unity engine's runtime services: Application, Debug, PlayerPrefs (kept in a file under
// Application.persistentDataPath), Resources (objects the host registers under a path), WWW on local files,
// and the attributes the scripts carry. Written from the game's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor,
        WindowsEditor,
        Android,
        IPhonePlayer
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// The project's Assets folder; by default under the working directory.
        /// </summary>
        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Assets");

        /// <summary>
        /// Where PlayerPrefs and the game's files live; by default in the user's local application data.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "unity-stand-in", "Game");

        /// <summary>
        /// The scripts know the editors and Android; this stand-in runs as the Windows editor would.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;

        /// <summary>
        /// The URL is only logged and nothing is opened, unlike Unity, which hands the URL to the
        /// operating system.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        internal static void RaiseLog(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static class Debug
    {
        /// <summary>
        /// Host: whether log lines are also written to the console.
        /// </summary>
        public static bool WriteToConsole { get; set; } = true;

        private static readonly object consoleLock = new object();

        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null", string.Empty);
        /// <summary>
        /// The context object is ignored here; in Unity it links the console entry to that object.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null", string.Empty);
        public static void LogError(object message, Object context) => LogError(message);

        public static void LogException(Exception exception) =>
            Write(LogType.Exception, $"{exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? string.Empty);

        private static void Write(LogType type, string message, string stackTrace)
        {
            if (WriteToConsole)
            {
                lock (consoleLock)
                {
                    var prefix = type == LogType.Log ? string.Empty : type + ": ";
                    Console.WriteLine(prefix + message);
                    if (type == LogType.Exception)
                        Console.WriteLine(stackTrace);
                }
            }
            Application.RaiseLog(message, stackTrace, type);
        }
    }

    /// <summary>
    /// Key-value settings written through to a file under Application.persistentDataPath.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FILE_NAME = "PlayerPrefs.txt";
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, FILE_NAME);

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, string>();
                    if (File.Exists(loadedFrom))
                    {
                        foreach (var line in File.ReadAllLines(loadedFrom).Where(x => x.Contains('\t')))
                        {
                            var tab = line.IndexOf('\t');
                            values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                        }
                    }
                }
                return values;
            }
        }

        /// <summary>
        /// Values are stored as text with no type, so a key written with SetString("7") reads back
        /// as 7 from GetInt, and GetString returns an int key's digits; Unity keeps each key's type
        /// and answers the default value when the types differ.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var value) && int.TryParse(value, out var result) ? result : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value ?? string.Empty);

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        /// <summary>
        /// Each Set rewrites the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        private static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, Values.Select(x => Escape(x.Key) + "\t" + Escape(x.Value)));
        }

        private static string Escape(string text) => text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        private static string Unescape(string text)
        {
            var builder = new StringBuilder();
            for (var i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                {
                    i++;
                    builder.Append(text[i] == 't' ? '\t' : text[i] == 'n' ? '\n' : text[i] == 'r' ? '\r' : text[i]);
                }
                else
                {
                    builder.Append(text[i]);
                }
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// Resources.Load answers the objects the host registered under a path, as a Resources folder would.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        /// <summary>
        /// Host: makes obj loadable under path.
        /// </summary>
        public static void Register(string path, Object obj) => registered[path] = obj;

        internal static void Clear() => registered.Clear();

        public static Object Load(string path) => registered.TryGetValue(path, out var obj) && obj ? obj : null;

        public static T Load<T>(string path) where T : Object
        {
            var obj = Load(path);
            switch (obj)
            {
                case T found:
                    return found;
                case GameObject gameObject:
                    return typeof(Component).IsAssignableFrom(typeof(T)) ? (T)(object)gameObject.GetComponent(typeof(T)) : null;
                case Component component when typeof(T) == typeof(GameObject):
                    return (T)(object)component.gameObject;
                case Component component when typeof(Component).IsAssignableFrom(typeof(T)):
                    return (T)(object)component.GetComponent(typeof(T));
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Reads a local file URL (file://...) at once; other URLs answer an error, as there is no network here.
    /// </summary>
    public class WWW : IDisposable
    {
        /// <summary>
        /// The file is read in full inside the constructor, and isDone is true from the start,
        /// unlike Unity's WWW, which loads in the background until isDone turns true.
        /// </summary>
        public WWW(string url)
        {
            this.url = url;
            const string filePrefix = "file://";
            if (url != null && url.StartsWith(filePrefix, StringComparison.OrdinalIgnoreCase))
            {
                var path = url.Substring(filePrefix.Length);
                if (File.Exists(path))
                    bytes = File.ReadAllBytes(path);
                else
                    error = "Cannot open file: " + path;
            }
            else
            {
                error = "No network in this stand-in: " + url;
            }
        }

        public string url { get; }
        public bool isDone => true;
        public string error { get; }
        public byte[] bytes { get; }
        public string text => bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes);

        public void Dispose()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is thrown away, unlike Unity, whose HeaderAttribute keeps it in a header
        /// field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute()
        {
        }

        public SpaceAttribute(float height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DisallowMultipleComponent : Attribute
    {
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
            this.oldName = oldName;
        }

        public string oldName { get; }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>
    /// Only declared so that the namespace exists; the scripts read files through UnityEngine.WWW.
    /// </summary>
    public static class UnityWebRequest
    {
    }
}
