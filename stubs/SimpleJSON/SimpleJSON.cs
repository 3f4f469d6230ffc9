// Stand-in for the SimpleJSON library: JSON reading on System.Text.Json with the semantics the app relies on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON {
    public static class JSON {
        // Null when the text is not JSON.
        public static JSONNode Parse(string text) {
            if (string.IsNullOrWhiteSpace(text)) return null;
            try {
                using (JsonDocument doc = JsonDocument.Parse(text)) {
                    return JSONNode.Wrap(doc.RootElement.Clone());
                }
            } catch (JsonException) {
                return null;
            }
        }
    }

    // A node of a parsed document; a node without an element stands for a missing key and == null.
    public class JSONNode {
        internal readonly JsonElement? el;

        internal JSONNode(JsonElement? element) { el = element; }

        internal static JSONNode Wrap(JsonElement e) {
            return e.ValueKind == JsonValueKind.Array ? new JSONArray(e) : new JSONNode(e);
        }

        internal virtual bool Missing { get { return el == null; } }
        JsonValueKind Kind { get { return el.HasValue ? el.Value.ValueKind : JsonValueKind.Undefined; } }

        public JSONNode this[string key] {
            get {
                if (Kind == JsonValueKind.Object && el.Value.TryGetProperty(key, out JsonElement v)) return Wrap(v);
                return new JSONNode(null);
            }
        }

        public virtual JSONNode this[int index] {
            get {
                // An object indexed by position gives a missing node here. SimpleJSON's JSONObject
                // returns the value at that position.
                if (Kind == JsonValueKind.Array && index >= 0 && index < el.Value.GetArrayLength()) return Wrap(el.Value[index]);
                return new JSONNode(null);
            }
        }

        public virtual int Count {
            get {
                switch (Kind) {
                    case JsonValueKind.Array: return el.Value.GetArrayLength();
                    case JsonValueKind.Object: int n = 0; foreach (var p in el.Value.EnumerateObject()) n++; return n;
                    default: return 0;
                }
            }
        }

        // Text of a value: strings unquoted, numbers and true/false/null as written; "" for containers and missing keys.
        public string Value {
            get {
                switch (Kind) {
                    case JsonValueKind.String: return el.Value.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                    case JsonValueKind.Null: return el.Value.GetRawText();
                    default: return string.Empty;
                }
            }
        }

        public int AsInt {
            get {
                string v = Value.Trim();
                if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
                if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)
                    && d >= int.MinValue && d <= int.MaxValue) return (int)d;
                return 0;
            }
        }

        public bool AsBool {
            get {
                if (Kind == JsonValueKind.Null) return false;
                string v = Value.Trim();
                if (bool.TryParse(v, out bool b)) return b;
                return v.Length > 0;
            }
        }

        // The array, or an empty one for anything else (a missing key included).
        public JSONArray AsArray {
            // Anything that is not an array gives a new empty array here. SimpleJSON's AsArray
            // gives null for a string, number or object. Only a missing key also gets an empty
            // array there.
            get { return this as JSONArray ?? new JSONArray(null); }
        }

        // The JSON text; strings keep their quotes.
        public override string ToString() {
            if (Missing) return string.Empty;
            StringBuilder sb = new StringBuilder();
            Write(el.Value, sb);
            return sb.ToString();
        }

        static void Write(JsonElement e, StringBuilder sb) {
            switch (e.ValueKind) {
                case JsonValueKind.Object:
                    sb.Append('{');
                    bool first = true;
                    foreach (JsonProperty p in e.EnumerateObject()) {
                        if (!first) sb.Append(',');
                        first = false;
                        Quote(p.Name, sb);
                        sb.Append(':');
                        Write(p.Value, sb);
                    }
                    sb.Append('}');
                    break;
                case JsonValueKind.Array:
                    sb.Append('[');
                    int i = 0;
                    foreach (JsonElement item in e.EnumerateArray()) {
                        if (i++ > 0) sb.Append(',');
                        Write(item, sb);
                    }
                    sb.Append(']');
                    break;
                case JsonValueKind.String:
                    Quote(e.GetString(), sb);
                    break;
                default:
                    sb.Append(e.GetRawText());
                    break;
            }
        }

        // Escapes only what JSON requires, so '/', '+' and accents stay as they are.
        static void Quote(string s, StringBuilder sb) {
            sb.Append('"');
            foreach (char c in s) {
                switch (c) {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        public static implicit operator string(JSONNode node) {
            // A missing key converts to "" here, because `is null` checks only the reference.
            // SimpleJSON's conversion tests `== null`, so a missing key, or a JSON null, becomes a
            // null string there.
            return node is null ? null : node.Value;
        }

        // Compared with null: true for a missing key. Compared with a string: compares Value.
        public static bool operator ==(JSONNode a, string b) {
            // Only a missing key counts as null here. A key that holds a JSON null has an element,
            // so `node == null` is false for it. In SimpleJSON such a null value compares equal to
            // null.
            if (b is null) return a is null || a.Missing;
            return !(a is null) && a.Value == b;
        }

        public static bool operator !=(JSONNode a, string b) { return !(a == b); }

        public static bool operator ==(JSONNode a, object b) {
            if (b is string s) return a == s;
            bool aNull = a is null || a.Missing;
            if (b is null) return aNull;
            if (b is JSONNode n && n.Missing) return aNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class JSONArray : JSONNode {
        internal JSONArray(JsonElement? element) : base(element) { }

        internal override bool Missing { get { return false; } }

        public IEnumerator<JSONNode> GetEnumerator() {
            if (el.HasValue) {
                foreach (JsonElement item in el.Value.EnumerateArray()) yield return Wrap(item);
            }
        }
    }
}
