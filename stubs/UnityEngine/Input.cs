// Stand-in for Unity's Input on a phone: keys pressed by the host, no touches, location off or a host-given fix.
using System;
using System.Collections.Generic;

namespace UnityEngine {

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319 }
    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo {
        public float latitude { get; internal set; }
        public float longitude { get; internal set; }
        public float altitude { get; }
        public float horizontalAccuracy { get; internal set; }
        public double timestamp { get; internal set; }
    }

    public class LocationService {
        bool enabled;
        float latitude, longitude;
        double fixTime;

        public bool isEnabledByUser { get { return enabled; } }
        public LocationServiceStatus status { get; private set; } = LocationServiceStatus.Stopped;
        public LocationInfo lastData {
            get {
                if (status != LocationServiceStatus.Running) return new LocationInfo();
                return new LocationInfo { latitude = latitude, longitude = longitude, horizontalAccuracy = 10f, timestamp = fixTime };
            }
        }
        public void Start() { Start(10f, 10f); }
        /// <summary>
        /// Both arguments are ignored, and the status goes straight to Running, or to Failed when
        /// the host has location off. Unity first reports Initializing.
        /// </summary>
        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) {
            status = enabled ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
        }
        public void Stop() { status = LocationServiceStatus.Stopped; }

        internal void Set(bool on, float lat, float lon) {
            enabled = on; latitude = lat; longitude = lon;
            fixTime = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            if (!on && status == LocationServiceStatus.Running) status = LocationServiceStatus.Failed;
            if (on && status == LocationServiceStatus.Failed) status = LocationServiceStatus.Stopped;
        }
    }

    public static class Input {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static LocationService location { get; private set; } = new LocationService();
        public static int touchCount { get { return 0; } }
        public static bool GetKeyDown(KeyCode key) { lock (pressed) return down.Contains(key); }
        /// <summary>
        /// Always false for any button. Unity reports the button's state, and on phones it
        /// simulates button 0 from touches by default.
        /// </summary>
        public static bool GetMouseButton(int button) { return false; }

        internal static void Press(KeyCode key) { lock (pressed) pressed.Add(key); }
        internal static void BeginFrame() {
            lock (pressed) { down.Clear(); down.UnionWith(pressed); pressed.Clear(); }
        }
        internal static void Reset() {
            lock (pressed) { pressed.Clear(); down.Clear(); }
            location = new LocationService();
        }
    }
}
