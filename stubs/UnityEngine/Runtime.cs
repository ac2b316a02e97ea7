// Stand-in for Unity's runtime services that Jelly's scripts call: Time, Screen, Input, Application,
// Debug (a log file, as Unity's Player.log), JsonUtility (handed on to Newtonsoft.Json),
// RectTransformUtility and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static float timeScale { get; set; } = 1;
    }

    public static class Screen
    {
        public static int width => 720;

        public static int height => 1280;
    }

    /// <summary>
    /// The mouse follows the pointer events that the player sends through Host.Pointer.
    /// </summary>
    public static class Input
    {
        internal static bool held;
        internal static int downFrame = -1, upFrame = -1;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButton(int button) => button == 0 && held;

        public static bool GetMouseButtonDown(int button) => button == 0 && downFrame == Host.FrameCount;

        public static bool GetMouseButtonUp(int button) => button == 0 && upFrame == Host.FrameCount;
    }

    public static class Application
    {
        static string dataPath;

        /// <summary>
        /// JELLY_DATA_PATH, or a folder under the user's home; fixed for the run at its first use.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string path = Environment.GetEnvironmentVariable("JELLY_DATA_PATH");
                    if (string.IsNullOrEmpty(path))
                    {
                        path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".jelly");
                    }
                    Directory.CreateDirectory(path);
                    dataPath = path;
                }
                return dataPath;
            }
        }

        /// <summary>
        /// The version of the program that runs the game: the player's.
        /// </summary>
        public static string version => (Assembly.GetEntryAssembly() ?? typeof(Application).Assembly).GetName().Version.ToString(3);

        public static void Quit()
        {
            Host.HasQuit = true;
        }
    }

    /// <summary>
    /// Writes to Player.log in the data folder, started anew by each run, so that the console shows
    /// only the screen.
    /// </summary>
    public static class Debug
    {
        static readonly object fileLock = new object();
        static string logPath;

        public static void Log(object message) => Write("", message);

        public static void LogWarning(object message) => Write("Warning: ", message);

        public static void LogError(object message) => Write("Error: ", message);

        static void Write(string level, object message)
        {
            lock (fileLock)
            {
                if (logPath == null)
                {
                    logPath = Path.Combine(Application.persistentDataPath, "Player.log");
                    File.WriteAllText(logPath, string.Empty);
                }
                File.AppendAllText(logPath, DateTime.Now.ToString("HH:mm:ss.fff ") + level + message + Environment.NewLine);
            }
        }
    }

    /// <summary>
    /// Newtonsoft.Json with Unity's rules: public and [SerializeField] fields only, of the types that
    /// Unity serializes, no properties, enums as numbers.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
        };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        class UnityContractResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var properties = new List<JsonProperty>();
                foreach (FieldInfo field in Host.SerializedFields(type))
                {
                    JsonProperty property = CreateProperty(field, memberSerialization);
                    property.Readable = true;
                    property.Writable = true;
                    properties.Add(property);
                }
                return properties;
            }
        }
    }

    /// <summary>
    /// The canvases here are screen-space overlays: screen and world points are the same.
    /// </summary>
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return worldPoint;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}
