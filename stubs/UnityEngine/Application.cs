// Stand-in for Unity: not the engine, only the members the game calls.
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English, Japanese, Unknown }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        static string dataPath_;
        /// <summary>Where PlayerPrefs and the game's own files live; UNITY_PERSISTENT_DATA_PATH sets it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath_ == null)
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    dataPath_ = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                        ?? Path.Combine(home, ".config", "unity3d", "Garvetra", "DraggablePuzzle");
                    Directory.CreateDirectory(dataPath_);
                }
                return dataPath_;
            }
            set { dataPath_ = value; Directory.CreateDirectory(value); }
        }
        public static string dataPath { get { return AppContext.BaseDirectory; } }

        /// <summary>
        /// Starts at 60 in this stub, while Unity's default is -1.
        /// </summary>
        public static int targetFrameRate { get; set; } = 60;

        /// <summary>The game's build version (Assembly-CSharp's Version, x.y.z).</summary>
        public static string version
        {
            get
            {
                Version v = Assembly.Load("Assembly-CSharp").GetName().Version;
                return v.Major + "." + v.Minor + "." + v.Build;
            }
        }

        /// <summary>From LANG: ja* is Japanese.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                if (lang.StartsWith("ja")) return SystemLanguage.Japanese;
                if (lang.StartsWith("en") || lang == "" || lang.StartsWith("C")) return SystemLanguage.English;
                return SystemLanguage.Unknown;
            }
        }

        /// <summary>Real reachability unless the host sets it (the tests set it).</summary>
        public static NetworkReachability? reachabilityOverride;
        public static NetworkReachability internetReachability
        {
            get
            {
                if (reachabilityOverride.HasValue) return reachabilityOverride.Value;
                return NetworkInterface.GetIsNetworkAvailable()
                    ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            }
        }

        /// <summary>
        /// This stub only logs the URL, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[OpenURL] " + url); }

        /// <summary>
        /// This stub logs and sets a request flag instead of ending the player as Unity does.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("[Quit]");
            Engine.QuitRequested = true;
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        internal static void ResetHandlers() { logMessageReceived = null; }
    }

    public static class Debug
    {
        /// <summary>Where log lines go (standard output; a test may catch them).</summary>
        public static TextWriter Output = Console.Out;

        static void Write(string prefix, object message, string stackTrace, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Output.WriteLine(prefix + text);
            Application.Log(text, stackTrace, type);
        }

        public static void Log(object message) { Write("", message, "", LogType.Log); }
        public static void LogError(object message) { Write("[Error] ", message, "", LogType.Error); }
        public static void LogException(Exception exception)
        {
            Write("[Exception] ", exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }
    }

    public static class Time
    {
        static int frames;

        public static float time { get { return frames * Engine.FrameTime; } }
        /// <summary>
        /// This stub returns a fixed frame length, while Unity measures each frame.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime; } }

        internal static void Advance(int frameCount) { frames = frameCount; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 750 by 1334 in this stub, while Unity reports the real screen.
        /// </summary>
        public static int width { get { return 750; } }
        public static int height { get { return 1334; } }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }

    /// <summary>The Android bridge: the one plug-in the game reaches (the toast) writes its call to the log.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[Android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
        public void Dispose() { }
    }
}
