// Stand-in for the SimpleJSON library: JSON.Parse and JSONNode with the members the project calls.
// Parsing hands on to System.Text.Json, so malformed text throws.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            using (JsonDocument document = JsonDocument.Parse(text))
            {
                return JSONNode.From(document.RootElement);
            }
        }
    }

    public class JSONNode
    {
        private readonly Dictionary<string, JSONNode> children = new Dictionary<string, JSONNode>();
        private JsonValueKind kind = JsonValueKind.Object;
        private string value = "";
        private JSONNode parent;
        private string keyInParent;

        internal static JSONNode From(JsonElement element)
        {
            var node = new JSONNode { kind = element.ValueKind };
            if (element.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty property in element.EnumerateObject()) node.children[property.Name] = From(property.Value);
            }
            else if (element.ValueKind == JsonValueKind.Array)
            {
                int i = 0;
                foreach (JsonElement item in element.EnumerateArray()) node.children[(i++).ToString()] = From(item);
            }
            else
            {
                node.value = element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
            }
            return node;
        }

        public JSONNode this[string key]
        {
            get { return children.TryGetValue(key, out JSONNode child) ? child : new JSONNode { kind = JsonValueKind.Null, parent = this, keyInParent = key }; }
            set
            {
                children[key] = value;
                if (kind == JsonValueKind.Null) kind = JsonValueKind.Object;
                Attach();
            }
        }

        public JSONNode this[int index]
        {
            get { return this[index.ToString()]; }
        }

        public int Count => children.Count;

        public IEnumerable<string> Keys => children.Keys;

        public string Value
        {
            get { return value; }
            set { Set(JsonValueKind.String, value); }
        }

        public int AsInt
        {
            get { return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) ? n : 0; }
            set { Set(JsonValueKind.Number, value.ToString(CultureInfo.InvariantCulture)); }
        }

        public bool AsBool
        {
            get { return bool.TryParse(value, out bool b) ? b : !string.IsNullOrEmpty(value) && value != "0"; }
            set { Set(value ? JsonValueKind.True : JsonValueKind.False, value ? "true" : "false"); }
        }

        private void Set(JsonValueKind newKind, string newValue)
        {
            kind = newKind;
            value = newValue;
            Attach();
        }

        private void Attach()
        {
            if (parent == null) return;
            if (parent.kind == JsonValueKind.Null) parent.kind = JsonValueKind.Object;
            parent.children[keyInParent] = this;
            parent.Attach();
            parent = null;
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONNode { kind = JsonValueKind.String, value = s };
        }

        public static implicit operator string(JSONNode node)
        {
            return node?.value;
        }

        public override string ToString()
        {
            switch (kind)
            {
                case JsonValueKind.Object:
                    return "{" + string.Join(",", children.Select(c => JsonSerializer.Serialize(c.Key) + ":" + c.Value.ToString())) + "}";
                case JsonValueKind.Array:
                    return "[" + string.Join(",", children.Values) + "]";
                case JsonValueKind.String:
                    return JsonSerializer.Serialize(value);
                case JsonValueKind.Null:
                case JsonValueKind.Undefined:
                    return "null";
                default:
                    return value;
            }
        }
    }
}
