// Stand-in for Unity's assets and plain components: Texture/Texture2D (PNG size only), Sprite, ScreenCapture, Camera, AudioSource, AnimationCurve.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {

    public class Texture : Object {
        [SerializeField] internal int m_Width, m_Height;
        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }
    }

    public sealed class Texture2D : Texture {
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }

        // Reads the size from a PNG header; anything else fails and leaves Unity's 8x8 placeholder size.
        public bool LoadImage(byte[] data) {
            if (Png.TryReadSize(data, out int w, out int h)) { m_Width = w; m_Height = h; return true; }
            m_Width = 8; m_Height = 8;
            return false;
        }
    }

    public sealed class Sprite : Object {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        /// <summary>
        /// The pivot and pixelsPerUnit are ignored, so the sprite keeps only its texture, rect and
        /// a name.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
            if ((object)texture == null) throw new ArgumentNullException(nameof(texture));
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public static class ScreenCapture {
        // Writes a blank PNG of the screen's size; as the engine, it makes no folder: into a missing one nothing is written.
        public static void CaptureScreenshot(string filename) {
            if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(filename)))) return;
            File.WriteAllBytes(filename, Png.Blank(Screen.width, Screen.height));
        }
    }

    public sealed class Camera : Behaviour {
        [SerializeField] Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        // The first active and enabled Camera of the loaded objects.
        public static Camera main {
            get {
                // Any enabled Camera can be returned here, whatever its tag. Unity returns only a
                // camera tagged MainCamera.
                foreach (Object o in Engine.FindAll(typeof(Camera))) if (((Camera)o).enabled) return (Camera)o;
                return null;
            }
        }
    }

    public sealed class AudioSource : Behaviour { }

    [Serializable]
    public struct Keyframe {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
        // Straight lines between keys, held flat before the first and after the last.
        public float Evaluate(float time) {
            // Between keys this draws a straight line. Unity interpolates with each key's
            // tangents, so the two agree only for straight-tangent curves such as those made by
            // Linear.
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++) {
                if (time > keys[i].time) continue;
                Keyframe a = keys[i - 1], b = keys[i];
                return b.time <= a.time ? b.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
            }
            return keys[keys.Length - 1].value;
        }
    }

    internal static class Png {
        internal static bool TryReadSize(byte[] d, out int width, out int height) {
            width = height = 0;
            byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (d == null || d.Length < 24) return false;
            for (int i = 0; i < 8; i++) if (d[i] != sig[i]) return false;
            if (d[12] != 'I' || d[13] != 'H' || d[14] != 'D' || d[15] != 'R') return false;
            width = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
            height = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
            return width > 0 && height > 0;
        }

        // A white 8-bit greyscale PNG.
        internal static byte[] Blank(int width, int height) {
            width = Math.Max(1, width); height = Math.Max(1, height);
            var ms = new MemoryStream();
            ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            Put(ihdr, 0, width); Put(ihdr, 4, height);
            ihdr[8] = 8; ihdr[9] = 0;
            Chunk(ms, "IHDR", ihdr);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true)) {
                var row = new byte[width + 1];
                for (int i = 1; i <= width; i++) row[i] = 255;
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            Chunk(ms, "IDAT", raw.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        static void Put(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data) {
            var head = new byte[4]; Put(head, 0, data.Length); s.Write(head);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body);
            Put(head, 0, (int)Crc(body)); s.Write(head);
        }

        static uint Crc(byte[] data) {
            uint c = 0xFFFFFFFF;
            foreach (byte x in data) {
                c ^= x;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xFFFFFFFF;
        }
    }
}
