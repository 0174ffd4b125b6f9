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

    // An object node holds children; any other node holds its text (a string's value, or the raw JSON of the rest).
    public class JSONNode
    {
        private Dictionary<string, JSONNode> children;
        private string value = "";
        private bool isString;
        // A node read from a missing key joins its parent under that key when it is first assigned.
        private JSONNode parent;
        private string keyInParent;

        internal static JSONNode From(JsonElement element)
        {
            var node = new JSONNode();
            if (element.ValueKind == JsonValueKind.Object)
            {
                node.children = element.EnumerateObject().ToDictionary(p => p.Name, p => From(p.Value));
            }
            else if (element.ValueKind == JsonValueKind.String)
            {
                node.Set(element.GetString(), true);
            }
            else
            {
                node.Set(element.GetRawText(), false);
            }
            return node;
        }

        public JSONNode this[string key]
        {
            get
            {
                JSONNode child = null;
                return children != null && children.TryGetValue(key, out child) ? child : new JSONNode { parent = this, keyInParent = key };
            }
            set
            {
                if (children == null) children = new Dictionary<string, JSONNode>();
                children[key] = value;
                Attach();
            }
        }

        public string Value
        {
            get { return value; }
            set { Set(value, true); }
        }

        public int AsInt
        {
            get { int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n); return n; }
            set { Set(value.ToString(CultureInfo.InvariantCulture), false); }
        }

        public bool AsBool
        {
            get { return bool.TryParse(value, out bool b) && b; }
            set { Set(value ? "true" : "false", false); }
        }

        private void Set(string text, bool asString)
        {
            children = null;
            value = text;
            isString = asString;
            Attach();
        }

        private void Attach()
        {
            if (parent == null) return;
            JSONNode p = parent;
            parent = null;
            p[keyInParent] = this;
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONNode { value = s, isString = true };
        }

        public override string ToString()
        {
            if (children != null) return "{" + string.Join(",", children.Select(c => JsonSerializer.Serialize(c.Key) + ":" + c.Value)) + "}";
            return isString ? JsonSerializer.Serialize(value) : value;
        }
    }
}
