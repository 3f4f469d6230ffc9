// Stand-in for Unity's WWW and WWWForm over HttpClient (which honours the process's proxy settings): GET, or POST x-www-form-urlencoded.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {

    public class WWWForm {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data {
            get {
                var sb = new StringBuilder();
                foreach (var f in fields) {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public class WWW {
        static HttpClient client;
        static readonly object gate = new object();

        readonly Task<Result> request;
        Result result;

        class Result { public byte[] bytes; public string error; }

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get { return result?.error; } }
        public byte[] bytes { get { return result?.bytes ?? new byte[0]; } }
        public string text { get { return result?.bytes == null ? "" : Encoding.UTF8.GetString(result.bytes); } }
        /// <summary>
        /// progress is only 0 or 1 here and turns to 1 when Poll sees the request finished; Unity's
        /// WWW reports fractional progress while the download runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        /// <summary>
        /// Stays 0 until Poll has seen the request complete, where Unity's WWW counts bytes as they
        /// arrive.
        /// </summary>
        public int bytesDownloaded { get { return result?.bytes?.Length ?? 0; } }
        // A new texture each time, as Unity does; data that is not a PNG gives the 8x8 placeholder.
        public Texture2D texture {
            get {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, WWWForm form) : this(url, form.data) { }
        public WWW(string url, byte[] postData) {
            this.url = url;
            HttpClient http = Client();
            request = Task.Run(() => Send(http, url, postData));
            lock (Engine.pendingWww) Engine.pendingWww.Add(this);
        }

        static HttpClient Client() {
            lock (gate) {
                if (client == null) client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
                return client;
            }
        }

        internal static void ResetClient() {
            lock (gate) { client?.Dispose(); client = null; }
        }

        static async Task<Result> Send(HttpClient http, string url, byte[] postData) {
            try {
                HttpResponseMessage resp;
                if (postData == null) {
                    resp = await http.GetAsync(url);
                } else {
                    var content = new ByteArrayContent(postData);
                    content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    resp = await http.PostAsync(url, content);
                }
                using (resp) {
                    byte[] body = await resp.Content.ReadAsByteArrayAsync();
                    string err = resp.IsSuccessStatusCode ? null : (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    return new Result { bytes = body, error = err };
                }
            } catch (Exception e) {
                return new Result { bytes = null, error = e.InnerException?.Message ?? e.Message };
            }
        }

        // Called on the frame thread at the start of a frame: a finished request becomes visible.
        internal void Poll() {
            if (isDone || !request.IsCompleted) return;
            result = request.Result;
            isDone = true;
        }
    }
}
