// Stand-in for the SimpleJSON library: parses JSON text into nodes read by key or index.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
    // A plain JSONNode is "nothing": a missing key, an index out of range or a JSON null. It equals null.
    public class JSONNode : IEnumerable<JSONNode>
    {
        public virtual JSONNode this[string key] { get => new JSONNode(); set { } }
        public virtual JSONNode this[int index] { get => new JSONNode(); set { } }
        public virtual int Count => 0;
        public virtual string Value { get => ""; set { } }
        public int AsInt => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
        public float AsFloat => float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f;
        public bool AsBool => bool.TryParse(Value, out bool b) ? b : AsInt != 0;
        public JSONClass AsObject => this as JSONClass;
        public JSONArray AsArray => this as JSONArray;
        public virtual IEnumerator<JSONNode> GetEnumerator() { yield break; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => "null";

        static bool IsNothing(object o) => o is null || o.GetType() == typeof(JSONNode);
        public static bool operator ==(JSONNode a, object b) => ReferenceEquals(a, b) || IsNothing(a) && IsNothing(b);
        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => this == obj;
        public override int GetHashCode() => base.GetHashCode();
        public static implicit operator string(JSONNode d) => IsNothing(d) ? null : d.Value;

        internal static string Quote(string s)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in s)
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            return sb.Append('"').ToString();
        }
    }

    public class JSONData : JSONNode
    {
        string value;
        readonly bool isString;
        public JSONData(string value, bool isString) { this.value = value; this.isString = isString; }
        public override string Value { get => value; set => this.value = value; }
        public override string ToString() => isString ? Quote(value) : value;
    }

    public class JSONClass : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();
        public override JSONNode this[string key]
        {
            get { foreach (var kv in items) if (kv.Key == key) return kv.Value; return new JSONNode(); }
            set { int i = items.FindIndex(kv => kv.Key == key); var kv2 = new KeyValuePair<string, JSONNode>(key, value); if (i < 0) items.Add(kv2); else items[i] = kv2; }
        }
        /// <summary>
        /// Only reading by index is overridden; assigning by index to a JSONClass falls to the
        /// empty base setter and does nothing, whereas SimpleJSON replaces the value at that
        /// position.
        /// </summary>
        public override JSONNode this[int index] => index >= 0 && index < items.Count ? items[index].Value : new JSONNode();
        public override int Count => items.Count;
        public override IEnumerator<JSONNode> GetEnumerator() => items.Select(kv => kv.Value).GetEnumerator();
        public override string ToString() => "{" + string.Join(",", items.Select(kv => Quote(kv.Key) + ":" + kv.Value.ToString())) + "}";
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();
        public override JSONNode this[int index]
        {
            get => index >= 0 && index < items.Count ? items[index] : new JSONNode();
            // Always appends, whatever the index; SimpleJSON replaces the item at an index in
            // range and appends only for an index out of range.
            set => items.Add(value);
        }
        public override int Count => items.Count;
        public override IEnumerator<JSONNode> GetEnumerator() => items.GetEnumerator();
        public override string ToString() => "[" + string.Join(",", items) + "]";
    }

    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            int i = 0;
            JSONNode n = Read(text, ref i);
            Skip(text, ref i);
            if (i < text.Length) throw new System.FormatException("JSON: unexpected '" + text[i] + "' at " + i);
            return n;
        }

        static void Skip(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

        static void Expect(string s, ref int i, char c)
        {
            Skip(s, ref i);
            if (i >= s.Length || s[i] != c) throw new System.FormatException("JSON: expected '" + c + "' at " + i);
            i++;
        }

        static JSONNode Read(string s, ref int i)
        {
            Skip(s, ref i);
            if (i >= s.Length) throw new System.FormatException("JSON: unexpected end");
            char c = s[i];
            if (c == '{')
            {
                var o = new JSONClass();
                i++; Skip(s, ref i);
                if (s[i] == '}') { i++; return o; }
                while (true)
                {
                    Skip(s, ref i);
                    string key = ReadString(s, ref i);
                    Expect(s, ref i, ':');
                    o[key] = Read(s, ref i);
                    Skip(s, ref i);
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    Expect(s, ref i, '}');
                    return o;
                }
            }
            if (c == '[')
            {
                var a = new JSONArray();
                i++; Skip(s, ref i);
                if (s[i] == ']') { i++; return a; }
                while (true)
                {
                    a[-1] = Read(s, ref i);
                    Skip(s, ref i);
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    Expect(s, ref i, ']');
                    return a;
                }
            }
            if (c == '"') return new JSONData(ReadString(s, ref i), true);
            int start = i;
            while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.')) i++;
            string word = s.Substring(start, i - start);
            if (word == "null") return new JSONNode();
            if (word == "true" || word == "false" || double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                return new JSONData(word, false);
            // A word that is not null, true, false or a number throws here; SimpleJSON's own
            // parser is lenient and keeps such unquoted text as a value.
            throw new System.FormatException("JSON: unexpected '" + word + "' at " + start);
        }

        static string ReadString(string s, ref int i)
        {
            if (s[i] != '"') throw new System.FormatException("JSON: expected a string at " + i);
            var sb = new StringBuilder();
            for (i++; s[i] != '"'; i++)
            {
                if (s[i] != '\\') { sb.Append(s[i]); continue; }
                char e = s[++i];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 't': sb.Append('\t'); break;
                    case 'r': sb.Append('\r'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u': sb.Append((char)System.Convert.ToInt32(s.Substring(i + 1, 4), 16)); i += 4; break;
                    default: sb.Append(e); break;
                }
            }
            i++;
            return sb.ToString();
        }
    }
}
