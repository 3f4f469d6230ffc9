// Stand-in for UnityEngine.Video: Prepare checks that the url's file exists, Play ends on a later frame; nothing is decoded.
using System.IO;

namespace UnityEngine.Video {

    public sealed class VideoPlayer : Behaviour {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        [SerializeField] string m_Url = "";
        public string url { get { return m_Url; } set { m_Url = value ?? ""; isPrepared = false; } }
        public ushort controlledAudioTrackCount { get; set; }
        public bool isPrepared { get; private set; }
        bool isPlaying;
        int playId;

        public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }

        string FilePath { get { return m_Url.StartsWith("file://") ? m_Url.Substring(7) : m_Url; } }

        // prepareCompleted on the next frame when the url is an existing file, else errorReceived.
        public void Prepare() {
            string path = FilePath;
            Host.PostAfterFrames(1, () => {
                if (destroyed) return;
                if (path.Length > 0 && File.Exists(path)) {
                    isPrepared = true;
                    prepareCompleted?.Invoke(this);
                } else {
                    errorReceived?.Invoke(this, "Cannot read file " + path);
                }
            });
        }

        // Plays for a couple of frames, then loopPointReached (unless stopped or restarted first).
        public void Play() {
            if (!isPrepared) Prepare();
            isPlaying = true;
            int id = ++playId;
            Host.PostAfterFrames(2, () => {
                if (destroyed || !isPlaying || id != playId) return;
                loopPointReached?.Invoke(this);
            });
        }
        public void Stop() { isPlaying = false; isPrepared = false; }
    }
}
