// Stand-in for the SimpleJSON package: the node types the scripts use, with parse and print so SIS
// data can be stored. A missing key gives a node that compares equal to null, casts to a null string
// and reads 0 / false.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        public virtual string Value { get { return ""; } }
        /// <summary>
        /// Setting a key on a node that is not a JSONClass, including the node read for a missing
        /// key, is lost here. In SimpleJSON, the lazy creator would add the missing object to its
        /// parent.
        /// </summary>
        public virtual JSONNode this[string key] { get { return new JSONLazyCreator(); } set { } }
        public virtual int AsInt { get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; } }
        public virtual bool AsBool { get { bool v; return bool.TryParse(Value, out v) ? v : AsInt != 0; } }

        public static implicit operator string(JSONNode d) { return ReferenceEquals(d, null) || d is JSONLazyCreator ? null : d.Value; }
        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = ReferenceEquals(a, null) || a is JSONLazyCreator;
            if (b == null || b is JSONLazyCreator) return aNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object o) { return this == o; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static JSONNode Parse(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json)) return From(doc.RootElement);
        }
        static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass c = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) c[p.Name] = From(p.Value);
                    return c;
                case JsonValueKind.String: return new JSONData(e.GetString());
                case JsonValueKind.True: return new JSONData(true);
                case JsonValueKind.False: return new JSONData(false);
                default: return new JSONData(e.GetRawText(), true);
            }
        }
        internal static string Quote(string s) { return JsonSerializer.Serialize(s); }
    }

    public class JSONData : JSONNode
    {
        string data;
        readonly bool raw;
        public JSONData(string v) { data = v; }
        public JSONData(float v) { data = v.ToString(CultureInfo.InvariantCulture); raw = true; }
        public JSONData(int v) { data = v.ToString(CultureInfo.InvariantCulture); raw = true; }
        public JSONData(bool v) { data = v ? "true" : "false"; raw = true; }
        internal JSONData(string v, bool raw) { data = v; this.raw = raw; }
        public override string Value { get { return data; } }
        public override string ToString() { return raw ? data : Quote(data); }
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();
        public override JSONNode this[string key]
        {
            get { JSONNode n; return dict.TryGetValue(key, out n) ? n : new JSONLazyCreator(); }
            set { dict[key] = value; }
        }
        public void Remove(string key) { dict.Remove(key); }
        public override string ToString()
        {
            return "{" + string.Join(",", dict.Select(p => Quote(p.Key) + ":" + p.Value.ToString())) + "}";
        }
    }

    /// <summary>What a missing key reads as.</summary>
    public class JSONLazyCreator : JSONNode
    {
        public override string ToString() { return ""; }
    }
}
