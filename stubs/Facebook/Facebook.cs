// Stand-in for the Facebook SDK (Facebook.Unity): sign-in and graph answers computed from FacebookStandIn's user, no network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Facebook.Unity {
    // The user the stand-in signs in; tests set these (Cancel makes the next logins fail, Error the next
    // inits, logins and refreshes; Validity is how long a session lasts).
    public static class FacebookStandIn {
        public static string UserId = "1000000001";
        public static string Token = "token-fb";
        public static string Name = "Torcedor Facebook";
        public static string Email = "torcedor.fb@example.com";
        public static string Error = null;
        public static bool Cancel = false;
        public static TimeSpan Validity = TimeSpan.FromDays(60);

        // Back to the defaults, SDK not initialised and nobody logged in.
        public static void Reset() {
            UserId = "1000000001";
            Token = "token-fb";
            Name = "Torcedor Facebook";
            Email = "torcedor.fb@example.com";
            Error = null;
            Cancel = false;
            Validity = TimeSpan.FromDays(60);
            FB.initialized = false;
            AccessToken.CurrentAccessToken = null;
        }
    }

    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IAccessTokenRefreshResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { }

    public class AccessToken {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }

        internal AccessToken(string token, string userId, DateTime expiration, IEnumerable<string> permissions) {
            TokenString = token;
            UserId = userId;
            ExpirationTime = expiration;
            Permissions = permissions.ToList();
        }

        public override string ToString() {
            return "AccessToken(user_id=" + UserId + ", expiration=" + ExpirationTime.ToString("s") + ", permissions=" + string.Join(",", Permissions) + ")";
        }
    }

    class Result : IResult, ILoginResult, IAccessTokenRefreshResult, IGraphResult {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }

        static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        public string RawResult { get { return JsonSerializer.Serialize(ResultDictionary, json); } }

        public static Result Ok(Dictionary<string, object> dict) { return new Result { ResultDictionary = dict }; }

        public static Result Fail(string error) {
            return new Result { Error = error, ResultDictionary = new Dictionary<string, object> { { "error", error } } };
        }
    }

    public static class FB {
        internal static bool initialized;

        public static bool IsInitialized { get { return initialized; } }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete) {
            UnityEngine.Host.PostAfterFrames(1, () => {
                initialized = string.IsNullOrEmpty(FacebookStandIn.Error);
                if (onInitComplete != null) onInitComplete();
            });
        }

        /// <summary>
        /// Grants every requested permission at once, with no dialog. The real SDK shows the
        /// Facebook login screen, and its token holds only the permissions the user granted.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
            List<string> perms = permissions == null ? new List<string>() : permissions.ToList();
            Result r;
            if (!initialized) {
                r = Result.Fail("FB.Init has not been called");
            } else if (FacebookStandIn.Cancel) {
                r = new Result { Cancelled = true, ResultDictionary = new Dictionary<string, object> { { "cancelled", true } } };
            } else if (!string.IsNullOrEmpty(FacebookStandIn.Error)) {
                r = Result.Fail(FacebookStandIn.Error);
            } else {
                AccessToken t = new AccessToken(FacebookStandIn.Token, FacebookStandIn.UserId, DateTime.Now + FacebookStandIn.Validity, perms);
                AccessToken.CurrentAccessToken = t;
                r = Result.Ok(TokenDictionary(t));
                r.AccessToken = t;
            }
            Post(callback, r);
        }

        public static void LogOut() {
            AccessToken.CurrentAccessToken = null;
        }

        // Graph requests: "/me" (fields from the "fields" parameter) and "/{id}/picture?redirect=false".
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null) {
            Dictionary<string, string> args = new Dictionary<string, string>();
            string path = query ?? string.Empty;
            int q = path.IndexOf('?');
            if (q >= 0) {
                foreach (string pair in path.Substring(q + 1).Split('&', StringSplitOptions.RemoveEmptyEntries)) {
                    string[] kv = pair.Split('=', 2);
                    args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
                }
                path = path.Substring(0, q);
            }
            if (formData != null) foreach (var kv in formData) args[kv.Key] = kv.Value;
            string[] parts = path.Trim('/').Split('/');

            Result r;
            AccessToken t = AccessToken.CurrentAccessToken;
            // Any method other than GET fails in this stub, unlike the real FB.API, which also
            // sends POST and DELETE requests to the Graph API.
            if (method != HttpMethod.GET) {
                r = Result.Fail("Unsupported method " + method);
            } else if (parts.Length == 1 && parts[0] == "me") {
                if (t == null) {
                    r = Result.Fail("An active access token must be used to query information about the current user.");
                } else {
                    string fields;
                    args.TryGetValue("fields", out fields);
                    r = Result.Ok(Me(t, fields));
                }
            } else if (parts.Length == 2 && parts[1] == "picture" && parts[0].Length > 0) {
                string id = parts[0] == "me" && t != null ? t.UserId : parts[0];
                string type;
                args.TryGetValue("type", out type);
                int size = type == "large" ? 200 : type == "normal" ? 100 : 50;
                string redirect;
                if (args.TryGetValue("redirect", out redirect) && redirect == "false") {
                    r = Result.Ok(new Dictionary<string, object> {
                        { "data", new Dictionary<string, object> {
                            { "height", size }, { "width", size }, { "is_silhouette", false },
                            { "url", "http://server.example/public/img/facebook/" + id + ".png" } } }
                    });
                } else {
                    // Without redirect=false the Graph API answers with the picture itself, which
                    // this stub does not do.
                    r = Result.Fail("The stand-in answers pictures only with redirect=false");
                }
            } else {
                // Any other Graph path fails in this stub, while the real SDK passes every path on
                // to the Graph API.
                r = Result.Fail("Unknown path components: " + path);
            }
            Post(callback, r);
        }

        public static class Mobile {
            // Renews the current user's token for another Validity.
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback) {
                AccessToken old = AccessToken.CurrentAccessToken;
                Result r;
                if (old == null) {
                    r = Result.Fail("No active access token to refresh");
                } else if (!string.IsNullOrEmpty(FacebookStandIn.Error)) {
                    r = Result.Fail(FacebookStandIn.Error);
                } else {
                    AccessToken t = new AccessToken(FacebookStandIn.Token, old.UserId, DateTime.Now + FacebookStandIn.Validity, old.Permissions);
                    AccessToken.CurrentAccessToken = t;
                    r = Result.Ok(TokenDictionary(t));
                    r.AccessToken = t;
                }
                Post(callback, r);
            }
        }

        static Dictionary<string, object> Me(AccessToken t, string fields) {
            Dictionary<string, object> d = new Dictionary<string, object>();
            List<string> wanted = string.IsNullOrWhiteSpace(fields)
                ? new List<string> { "name" }
                : fields.Split(',').Select(f => f.Trim()).Where(f => f.Length > 0).ToList();
            foreach (string f in wanted) {
                if (f == "name") d["name"] = FacebookStandIn.Name;
                // The e-mail comes only with the "email" permission.
                else if (f == "email" && t.Permissions.Contains("email")) d["email"] = FacebookStandIn.Email;
            }
            d["id"] = t.UserId;
            return d;
        }

        static Dictionary<string, object> TokenDictionary(AccessToken t) {
            return new Dictionary<string, object> {
                { "access_token", t.TokenString },
                { "user_id", t.UserId },
                { "expiration_timestamp", new DateTimeOffset(t.ExpirationTime).ToUnixTimeSeconds().ToString() },
                { "permissions", string.Join(",", t.Permissions) }
            };
        }

        static void Post<T>(FacebookDelegate<T> callback, T result) where T : IResult {
            UnityEngine.Host.PostAfterFrames(1, () => { if (callback != null) callback(result); });
        }
    }
}
