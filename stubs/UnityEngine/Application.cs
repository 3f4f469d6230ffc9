// Stand-in for Unity's Application, Debug, Time, Screen, SystemInfo and Resources on a phone (no rendering).
using System;
using System.IO;

namespace UnityEngine {

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Application {
        static string persistent, cache;

        public static string version { get { return Host.Version; } }
        /// <summary>
        /// This is a fixed name, where Unity returns the bundle identifier set for the build.
        /// </summary>
        public static string identifier { get { return "com.standin.app"; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath { get { Ensure(); return persistent; } }
        public static string temporaryCachePath { get { Ensure(); return cache; } }

        static void Ensure() {
            if (persistent == null) SetFolders(Path.Combine(Path.GetTempPath(), "unity-standin"));
        }
        internal static void SetFolders(string dataFolder) {
            persistent = Path.Combine(Path.GetFullPath(dataFolder), "persistent");
            cache = Path.Combine(Path.GetFullPath(dataFolder), "cache");
            Directory.CreateDirectory(persistent);
            Directory.CreateDirectory(cache);
        }

        /// <summary>
        /// The address is only recorded and logged. Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) {
            lock (Host.urls) Host.urls.Add(url);
            Debug.Log("[OpenURL] " + url);
        }

        public static void Quit() { Engine.quitRequested = true; }
    }

    public static class Debug {
        static readonly object gate = new object();

        static void Write(string text) {
            lock (gate) Console.WriteLine(text);
            lock (Host.logs) Host.logs.Add(text);
        }
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write(Text(message)); }
        public static void LogWarning(object message) { Write("WARNING: " + Text(message)); }
        public static void LogError(object message) { Write("ERROR: " + Text(message)); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
    }

    public static class Time {
        public static float time { get { return (float)Engine.frameTime; } }
        public static float deltaTime { get { return (float)Engine.deltaTime; } }
        public static float realtimeSinceStartup { get { return (float)Engine.Now; } }
    }

    public static class Screen {
        /// <summary>
        /// These can be set here. Unity's Screen.width and height are read-only and report the real
        /// display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;

        internal static void Reset() {
            width = 1080; height = 1920; fullScreen = true; orientation = ScreenOrientation.Portrait;
            autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
        }
    }

    public static class SystemInfo {
        public static string deviceModel { get { return "Stand-in Phone"; } }
        public static string operatingSystem { get { return "Android OS (" + Environment.OSVersion.VersionString + ")"; } }
    }

    public static class Resources {
        public static AsyncOperation UnloadUnusedAssets() { GC.Collect(); return new AsyncOperation(); }
    }

    public class AsyncOperation : YieldInstruction { }
}
