// Replacement for the SimpleJSON library, over System.Text.Json: only what src/ calls. A missing key
// or index gives a node that equals null, reads as 0/false/"", and can be indexed further.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonElement element;
        readonly bool present;

        JSONNode(JsonElement element, bool present) { this.element = element; this.present = present; }
        static readonly JSONNode Missing = new JSONNode(default, false);
        internal static JSONNode From(JsonElement e) { return new JSONNode(e, true); }

        bool IsNull { get { return !present || element.ValueKind == JsonValueKind.Null || element.ValueKind == JsonValueKind.Undefined; } }

        public JSONNode this[int index]
        {
            get
            {
                if (present && element.ValueKind == JsonValueKind.Array && index >= 0 && index < element.GetArrayLength()) return From(element[index]);
                return Missing;
            }
        }

        public JSONNode this[string key]
        {
            get { return present && element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement v) ? From(v) : Missing; }
        }

        public int Count
        {
            get
            {
                if (!present) return 0;
                if (element.ValueKind == JsonValueKind.Array) return element.GetArrayLength();
                if (element.ValueKind == JsonValueKind.Object) { int n = 0; foreach (var _ in element.EnumerateObject()) n++; return n; }
                return 0;
            }
        }

        public string Value
        {
            get
            {
                if (IsNull) return string.Empty;
                switch (element.ValueKind)
                {
                    case JsonValueKind.String: return element.GetString();
                    case JsonValueKind.True: return "true";
                    case JsonValueKind.False: return "false";
                    // For an array or object this stub gives the raw JSON text, unlike SimpleJSON,
                    // whose Value and string conversion give an empty string there.
                    default: return element.GetRawText();
                }
            }
        }

        public double AsDouble
        {
            get
            {
                if (IsNull) return 0;
                if (element.ValueKind == JsonValueKind.Number) return element.GetDouble();
                if (element.ValueKind == JsonValueKind.True) return 1;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
            }
        }
        public long AsLong { get { return present && element.ValueKind == JsonValueKind.Number && element.TryGetInt64(out long l) ? l : (long)AsDouble; } }
        public int AsInt { get { return (int)AsLong; } }
        public float AsFloat { get { return (float)AsDouble; } }
        public bool AsBool { get { return element.ValueKind == JsonValueKind.True || (!IsNull && element.ValueKind != JsonValueKind.False && (Value == "true" || AsDouble != 0)); } }

        public static implicit operator string(JSONNode node) { return ReferenceEquals(node, null) || node.IsNull ? null : node.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsNull;
            if (b == null) return aNull;
            if (aNull) return b is JSONNode n && n.IsNull;
            // Two non-null nodes compare by their JSON text, and a node compared with any other
            // object compares by its Value, unlike SimpleJSON, which compares nodes by reference.
            return b is JSONNode other ? a.ToString() == other.ToString() : a.Value == b.ToString();
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return ToString().GetHashCode(); }
        public override string ToString() { return present ? element.GetRawText() : string.Empty; }
    }

    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json)) return JSONNode.From(doc.RootElement.Clone());
        }
    }
}
