// Plain stand-in for part of the Unity engine: Application, Debug, Time (following the host's frames), QualitySettings, JsonUtility.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string lastOpenedUrl;
        public static bool quitRequested;
        public static string persistentDataPath => Host.DataPath;
        public static string dataPath => AppContext.BaseDirectory;
        /// <summary>
        /// Settable here; in Unity this property is read-only.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static string productName { get; set; } = Assembly.GetEntryAssembly()?.GetName().Name ?? "Product";
        public static string identifier { get; set; } = "com.company.product";
        /// <summary>
        /// Only records the URL, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => lastOpenedUrl = url;
        public static void Quit() { quitRequested = true; Host.Quit(); }
        internal static void Reset() { lastOpenedUrl = null; quitRequested = false; targetFrameRate = -1; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard error behind a kind prefix, where Unity's Debug writes to its console
        /// and log.
        /// </summary>
        static void Write(string kind, object m) => Console.Error.WriteLine(kind + (m == null ? "Null" : m.ToString()));
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception e) => Write("Exception: ", e);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
        /// <summary>
        /// Empty here; in the Unity editor, Break pauses play.
        /// </summary>
        public static void Break() { }
    }

    public static class Time
    {
        internal static double timeD;
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)timeD;
        /// <summary>
        /// Same value as time here; in Unity, fixedTime moves in fixed-timestep steps.
        /// </summary>
        public static float fixedTime => (float)timeD;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; deltaTime = dt * timeScale;
            timeD += deltaTime;
        }
        internal static void Reset() { timeD = 0; timeScale = 1; deltaTime = unscaledDeltaTime = 0; frameCount = 0; }
    }

    public static class JsonUtility
    {
        // Unity's rules: public fields and [SerializeField] fields, no properties.
        class Fields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                 .Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization ms) { var p = base.CreateProperty(m, ms); p.Readable = p.Writable = true; return p; }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new Fields(), ReferenceLoopHandling = ReferenceLoopHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace };
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
    }
}
