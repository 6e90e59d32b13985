// Stand-in for SimpleJSON (Bunny83): a JSON parser and writer with SimpleJSON's node types, indexers, lazy nodes and conversions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public enum JSONNodeType
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
    }

    public abstract class JSONNode
    {
        static readonly KeyValuePair<string, JSONNode>[] NoChildren = new KeyValuePair<string, JSONNode>[0];

        public abstract JSONNodeType Tag { get; }

        public virtual JSONNode this[int aIndex] { get { return null; } set { } }
        public virtual JSONNode this[string aKey] { get { return null; } set { } }

        public virtual string Value { get { return ""; } set { } }
        public virtual int Count { get { return 0; } }

        public virtual bool IsNumber { get { return false; } }
        public virtual bool IsString { get { return false; } }
        public virtual bool IsBoolean { get { return false; } }
        public virtual bool IsNull { get { return false; } }
        public virtual bool IsArray { get { return false; } }
        public virtual bool IsObject { get { return false; } }

        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual void Add(JSONNode aItem) { Add("", aItem); }
        public virtual JSONNode Remove(string aKey) { return null; }
        public virtual JSONNode Remove(int aIndex) { return null; }
        public virtual JSONNode Remove(JSONNode aNode) { return aNode; }
        public virtual JSONNode Clone() { return null; }
        public virtual bool HasKey(string aKey) { return false; }
        public virtual JSONNode GetValueOrDefault(string aKey, JSONNode aDefault) { return aDefault; }

        public virtual IEnumerable<JSONNode> Children { get { yield break; } }
        public IEnumerable<JSONNode> Childs { get { return Children; } }

        public IEnumerable<JSONNode> DeepChildren
        {
            get
            {
                foreach (JSONNode c in Children)
                    foreach (JSONNode d in c.DeepChildren)
                        yield return d;
            }
        }

        public virtual IEnumerable<string> Keys { get { yield break; } }
        public virtual IEnumerable<JSONNode> Values { get { return Children; } }

        // Enumerates key/value pairs; an array's keys are empty strings. foreach (JSONNode n in node) converts each pair to its value.
        public virtual IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<string, JSONNode>>)NoChildren).GetEnumerator();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteToStringBuilder(sb, 0, 0, false);
            return sb.ToString();
        }

        public virtual string ToString(int aIndent)
        {
            StringBuilder sb = new StringBuilder();
            WriteToStringBuilder(sb, 0, aIndent, aIndent > 0);
            return sb.ToString();
        }

        internal abstract void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, bool pretty);

        // ---- typed access ----
        public virtual double AsDouble
        {
            get
            {
                double v;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return v;
                return 0.0;
            }
            set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        public virtual int AsInt
        {
            get { return (int)AsDouble; }
            set { AsDouble = value; }
        }

        public virtual float AsFloat
        {
            get { return (float)AsDouble; }
            set { AsDouble = value; }
        }

        public virtual bool AsBool
        {
            get
            {
                bool v;
                if (bool.TryParse(Value, out v)) return v;
                return !string.IsNullOrEmpty(Value);
            }
            set { Value = value ? "true" : "false"; }
        }

        public virtual long AsLong
        {
            get
            {
                long v;
                if (long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) return v;
                return (long)AsDouble;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual JSONArray AsArray { get { return this as JSONArray; } }
        public virtual JSONObject AsObject { get { return this as JSONObject; } }

        // ---- conversions ----
        public static implicit operator JSONNode(string s) { return s == null ? (JSONNode)JSONNull.CreateOrGet() : new JSONString(s); }
        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
        public static implicit operator JSONNode(double n) { return new JSONNumber(n); }
        public static implicit operator double(JSONNode d) { return d == null ? 0 : d.AsDouble; }
        public static implicit operator JSONNode(float n) { return new JSONNumber(n); }
        public static implicit operator float(JSONNode d) { return d == null ? 0 : d.AsFloat; }
        public static implicit operator JSONNode(int n) { return new JSONNumber(n); }
        public static implicit operator int(JSONNode d) { return d == null ? 0 : d.AsInt; }
        public static implicit operator JSONNode(long n) { return new JSONNumber(n); }
        public static implicit operator long(JSONNode d) { return d == null ? 0L : d.AsLong; }
        public static implicit operator JSONNode(bool b) { return new JSONBool(b); }
        public static implicit operator bool(JSONNode d) { return d == null ? false : d.AsBool; }
        public static implicit operator JSONNode(KeyValuePair<string, JSONNode> aKeyValue) { return aKeyValue.Value; }

        // A JSON null or a missing key compares equal to null, as in SimpleJSON.
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aIsNull = a is JSONNull || ReferenceEquals(a, null) || a is JSONLazyCreator;
            bool bIsNull = b is JSONNull || ReferenceEquals(b, null) || b is JSONLazyCreator;
            if (aIsNull && bIsNull) return true;
            return !aIsNull && a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
        public override int GetHashCode() { return base.GetHashCode(); }

        // ---- writing helpers ----
        internal static string Escape(string aText)
        {
            StringBuilder sb = new StringBuilder(aText.Length + 8);
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("X4"));
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        internal static void Indent(StringBuilder sb, int n)
        {
            sb.Append(' ', n);
        }

        // ---- parsing ----
        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null) return null;
            int i = 0;
            SkipWhite(aJSON, ref i);
            if (i >= aJSON.Length) return null;
            JSONNode node = ParseValue(aJSON, ref i);
            SkipWhite(aJSON, ref i);
            if (i < aJSON.Length) throw new Exception("JSON Parse: unexpected text at " + i);
            return node;
        }

        static void SkipWhite(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
        }

        /// <summary>
        /// A '/' here only starts a bare token. SimpleJSON skips // line comments while its static
        /// allowLineComments flag is on, so JSON text carrying such comments gives a different
        /// result in this stub.
        /// </summary>
        static JSONNode ParseValue(string s, ref int i)
        {
            SkipWhite(s, ref i);
            if (i >= s.Length) throw new Exception("JSON Parse: unexpected end");
            char c = s[i];
            if (c == '{')
            {
                i++;
                JSONObject obj = new JSONObject();
                SkipWhite(s, ref i);
                if (i < s.Length && s[i] == '}') { i++; return obj; }
                while (true)
                {
                    SkipWhite(s, ref i);
                    if (i >= s.Length || s[i] != '\"') throw new Exception("JSON Parse: expected a key at " + i);
                    string key = ParseString(s, ref i);
                    SkipWhite(s, ref i);
                    if (i >= s.Length || s[i] != ':') throw new Exception("JSON Parse: expected ':' at " + i);
                    i++;
                    obj.Add(key, ParseValue(s, ref i));
                    SkipWhite(s, ref i);
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    if (i < s.Length && s[i] == '}') { i++; return obj; }
                    throw new Exception("JSON Parse: expected ',' or '}' at " + i);
                }
            }
            if (c == '[')
            {
                i++;
                JSONArray arr = new JSONArray();
                SkipWhite(s, ref i);
                if (i < s.Length && s[i] == ']') { i++; return arr; }
                while (true)
                {
                    arr.Add(ParseValue(s, ref i));
                    SkipWhite(s, ref i);
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    if (i < s.Length && s[i] == ']') { i++; return arr; }
                    throw new Exception("JSON Parse: expected ',' or ']' at " + i);
                }
            }
            if (c == '\"') return new JSONString(ParseString(s, ref i));
            if (c == '\'')
            {
                // SimpleJSON also accepts single-quoted strings.
                int start = ++i;
                while (i < s.Length && s[i] != '\'') i++;
                string v = s.Substring(start, i - start);
                i++;
                return new JSONString(v);
            }
            int tokStart = i;
            while (i < s.Length && ",]} \t\r\n".IndexOf(s[i]) < 0) i++;
            string token = s.Substring(tokStart, i - tokStart);
            if (token.Length == 0) throw new Exception("JSON Parse: unexpected '" + c + "' at " + i);
            // Only the exact lowercase words are matched. SimpleJSON lowercases a bare token
            // before this test, so True, FALSE or Null become a bool or null there. In this stub
            // they fall through to the number test and end up as JSONString nodes.
            if (token == "true") return new JSONBool(true);
            if (token == "false") return new JSONBool(false);
            if (token == "null") return JSONNull.CreateOrGet();
            double d;
            if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return new JSONNumber(d);
            return new JSONString(token);
        }

        static string ParseString(string s, ref int i)
        {
            i++;
            StringBuilder sb = new StringBuilder();
            while (i < s.Length)
            {
                char c = s[i++];
                if (c == '\"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (i >= s.Length) break;
                char e = s[i++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (i + 4 > s.Length) throw new Exception("JSON Parse: bad \\u escape");
                        sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
                        i += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            throw new Exception("JSON Parse: unterminated string");
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNodeType Tag { get { return JSONNodeType.Array; } }
        public override bool IsArray { get { return true; } }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_List.Count) return new JSONLazyCreator(this);
                return m_List[aIndex];
            }
            set
            {
                if (value == null) value = JSONNull.CreateOrGet();
                if (aIndex < 0 || aIndex >= m_List.Count) m_List.Add(value);
                else m_List[aIndex] = value;
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this); }
            set { if (value == null) value = JSONNull.CreateOrGet(); m_List.Add(value); }
        }

        public override int Count { get { return m_List.Count; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aItem == null) aItem = JSONNull.CreateOrGet();
            m_List.Add(aItem);
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_List.Count) return null;
            JSONNode tmp = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return tmp;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            m_List.Remove(aNode);
            return aNode;
        }

        public override JSONNode Clone()
        {
            JSONArray node = new JSONArray();
            foreach (JSONNode n in m_List) node.Add(n == null ? null : n.Clone());
            return node;
        }

        public override IEnumerable<JSONNode> Children
        {
            get
            {
                foreach (JSONNode n in m_List.ToArray()) yield return n;
            }
        }

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (JSONNode n in m_List.ToArray()) yield return new KeyValuePair<string, JSONNode>(string.Empty, n);
        }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, bool pretty)
        {
            aSB.Append('[');
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0) aSB.Append(',');
                if (pretty) { aSB.AppendLine(); Indent(aSB, aIndent + aIndentInc); }
                m_List[i].WriteToStringBuilder(aSB, aIndent + aIndentInc, aIndentInc, pretty);
            }
            if (pretty && m_List.Count > 0) { aSB.AppendLine(); Indent(aSB, aIndent); }
            aSB.Append(']');
        }
    }

    public class JSONObject : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> m_Dict = new List<KeyValuePair<string, JSONNode>>();

        public override JSONNodeType Tag { get { return JSONNodeType.Object; } }
        public override bool IsObject { get { return true; } }

        int IndexOf(string aKey)
        {
            for (int i = 0; i < m_Dict.Count; i++)
            {
                if (m_Dict[i].Key == aKey) return i;
            }
            return -1;
        }

        public override JSONNode this[string aKey]
        {
            get
            {
                int i = IndexOf(aKey);
                if (i >= 0) return m_Dict[i].Value;
                return new JSONLazyCreator(this, aKey);
            }
            set
            {
                if (value == null) value = JSONNull.CreateOrGet();
                int i = IndexOf(aKey);
                if (i >= 0) m_Dict[i] = new KeyValuePair<string, JSONNode>(aKey, value);
                else m_Dict.Add(new KeyValuePair<string, JSONNode>(aKey, value));
            }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_Dict.Count) return null;
                return m_Dict[aIndex].Value;
            }
            set
            {
                if (value == null) value = JSONNull.CreateOrGet();
                if (aIndex < 0 || aIndex >= m_Dict.Count) return;
                m_Dict[aIndex] = new KeyValuePair<string, JSONNode>(m_Dict[aIndex].Key, value);
            }
        }

        public override int Count { get { return m_Dict.Count; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aItem == null) aItem = JSONNull.CreateOrGet();
            if (aKey != null)
            {
                this[aKey] = aItem;
            }
            else
            {
                m_Dict.Add(new KeyValuePair<string, JSONNode>(Guid.NewGuid().ToString(), aItem));
            }
        }

        public override JSONNode Remove(string aKey)
        {
            int i = IndexOf(aKey);
            if (i < 0) return null;
            JSONNode tmp = m_Dict[i].Value;
            m_Dict.RemoveAt(i);
            return tmp;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Dict.Count) return null;
            JSONNode tmp = m_Dict[aIndex].Value;
            m_Dict.RemoveAt(aIndex);
            return tmp;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            for (int i = 0; i < m_Dict.Count; i++)
            {
                if (ReferenceEquals(m_Dict[i].Value, aNode))
                {
                    m_Dict.RemoveAt(i);
                    return aNode;
                }
            }
            return null;
        }

        public override bool HasKey(string aKey) { return IndexOf(aKey) >= 0; }

        public override JSONNode GetValueOrDefault(string aKey, JSONNode aDefault)
        {
            int i = IndexOf(aKey);
            return i >= 0 ? m_Dict[i].Value : aDefault;
        }

        public override JSONNode Clone()
        {
            JSONObject node = new JSONObject();
            foreach (KeyValuePair<string, JSONNode> n in m_Dict) node.Add(n.Key, n.Value == null ? null : n.Value.Clone());
            return node;
        }

        public override IEnumerable<string> Keys
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> n in m_Dict.ToArray()) yield return n.Key;
            }
        }

        public override IEnumerable<JSONNode> Children
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> n in m_Dict.ToArray()) yield return n.Value;
            }
        }

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (KeyValuePair<string, JSONNode> n in m_Dict.ToArray()) yield return n;
        }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, bool pretty)
        {
            aSB.Append('{');
            for (int i = 0; i < m_Dict.Count; i++)
            {
                if (i > 0) aSB.Append(',');
                if (pretty) { aSB.AppendLine(); Indent(aSB, aIndent + aIndentInc); }
                aSB.Append('\"').Append(Escape(m_Dict[i].Key)).Append('\"');
                aSB.Append(pretty ? " : " : ":");
                m_Dict[i].Value.WriteToStringBuilder(aSB, aIndent + aIndentInc, aIndentInc, pretty);
            }
            if (pretty && m_Dict.Count > 0) { aSB.AppendLine(); Indent(aSB, aIndent); }
            aSB.Append('}');
        }
    }

    public class JSONString : JSONNode
    {
        string m_Data;

        public JSONString(string aData) { m_Data = aData; }

        public override JSONNodeType Tag { get { return JSONNodeType.String; } }
        public override bool IsString { get { return true; } }
        public override string Value { get { return m_Data; } set { m_Data = value; } }
        public override JSONNode Clone() { return new JSONString(m_Data); }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, bool pretty)
        {
            aSB.Append('\"').Append(Escape(m_Data)).Append('\"');
        }

        public override bool Equals(object obj)
        {
            if (base.Equals(obj)) return true;
            string s = obj as string;
            if (s != null) return m_Data == s;
            JSONString s2 = obj as JSONString;
            if (s2 != null) return m_Data == s2.m_Data;
            return false;
        }

        public override int GetHashCode() { return m_Data == null ? 0 : m_Data.GetHashCode(); }
    }

    public class JSONNumber : JSONNode
    {
        double m_Data;

        public JSONNumber(double aData) { m_Data = aData; }

        public JSONNumber(string aData) { Value = aData; }

        public override JSONNodeType Tag { get { return JSONNodeType.Number; } }
        public override bool IsNumber { get { return true; } }

        public override string Value
        {
            get { return m_Data.ToString("R", CultureInfo.InvariantCulture); }
            set
            {
                double v;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) m_Data = v;
            }
        }

        public override double AsDouble { get { return m_Data; } set { m_Data = value; } }
        public override long AsLong { get { return (long)m_Data; } set { m_Data = value; } }
        public override JSONNode Clone() { return new JSONNumber(m_Data); }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, bool pretty)
        {
            aSB.Append(Value);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (base.Equals(obj)) return true;
            JSONNumber s2 = obj as JSONNumber;
            if (s2 != null) return m_Data == s2.m_Data;
            if (obj is double || obj is float || obj is int || obj is long || obj is short || obj is decimal) return Convert.ToDouble(obj) == m_Data;
            return false;
        }

        public override int GetHashCode() { return m_Data.GetHashCode(); }
    }

    public class JSONBool : JSONNode
    {
        bool m_Data;

        public JSONBool(bool aData) { m_Data = aData; }

        public JSONBool(string aData) { Value = aData; }

        public override JSONNodeType Tag { get { return JSONNodeType.Boolean; } }
        public override bool IsBoolean { get { return true; } }
        public override string Value { get { return m_Data ? "true" : "false"; } set { bool v; if (bool.TryParse(value, out v)) m_Data = v; } }
        public override bool AsBool { get { return m_Data; } set { m_Data = value; } }
        public override JSONNode Clone() { return new JSONBool(m_Data); }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, bool pretty)
        {
            aSB.Append(m_Data ? "true" : "false");
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (obj is bool) return m_Data == (bool)obj;
            JSONBool b = obj as JSONBool;
            return b != null && b.m_Data == m_Data;
        }

        public override int GetHashCode() { return m_Data.GetHashCode(); }
    }

    public class JSONNull : JSONNode
    {
        static readonly JSONNull m_StaticInstance = new JSONNull();

        /// <summary>
        /// Always returns the one shared instance. SimpleJSON returns a new JSONNull on each call
        /// when its static reuseSameInstance flag is turned off, and this stub has no such flag.
        /// </summary>
        public static JSONNull CreateOrGet() { return m_StaticInstance; }

        public override JSONNodeType Tag { get { return JSONNodeType.NullValue; } }
        public override bool IsNull { get { return true; } }
        public override string Value { get { return "null"; } set { } }
        public override bool AsBool { get { return false; } set { } }
        public override JSONNode Clone() { return CreateOrGet(); }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return obj is JSONNull;
        }

        public override int GetHashCode() { return 0; }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, bool pretty)
        {
            aSB.Append("null");
        }
    }

    // What a missing key or index gives: reads as null / 0 / "" and turns into a real node in its parent when written to.
    internal class JSONLazyCreator : JSONNode
    {
        JSONNode m_Node;
        readonly string m_Key;

        public override JSONNodeType Tag { get { return JSONNodeType.None; } }

        public JSONLazyCreator(JSONNode aNode)
        {
            m_Node = aNode;
            m_Key = null;
        }

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        T Set<T>(T aVal) where T : JSONNode
        {
            if (m_Key == null) m_Node.Add(aVal);
            else m_Node.Add(m_Key, aVal);
            m_Node = null;
            return aVal;
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this); }
            set { Set(new JSONArray()).Add(value); }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { Set(new JSONObject()).Add(aKey, value); }
        }

        public override void Add(JSONNode aItem) { Set(new JSONArray()).Add(aItem); }
        public override void Add(string aKey, JSONNode aItem) { Set(new JSONObject()).Add(aKey, aItem); }

        public override bool Equals(object obj)
        {
            if (obj == null) return true;
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode() { return 0; }

        public override int AsInt { get { return 0; } set { Set(new JSONNumber(value)); } }
        public override float AsFloat { get { return 0f; } set { Set(new JSONNumber(value)); } }
        public override double AsDouble { get { return 0.0; } set { Set(new JSONNumber(value)); } }
        public override long AsLong { get { return 0L; } set { Set(new JSONNumber(value)); } }
        public override bool AsBool { get { return false; } set { Set(new JSONBool(value)); } }
        public override JSONArray AsArray { get { return Set(new JSONArray()); } }
        public override JSONObject AsObject { get { return Set(new JSONObject()); } }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, bool pretty)
        {
            aSB.Append("null");
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
