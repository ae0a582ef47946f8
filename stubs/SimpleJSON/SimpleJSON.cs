// Stand-in for SimpleJSON: JSON.Parse and JSONNode, handed on to System.Text.Json.Nodes. Not the real library.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            // Text that is not strict JSON throws a JsonException from System.Text.Json here,
            // while SimpleJSON's own parser reads loosely and takes an unquoted word as a string.
            return new JSONNode(JsonNode.Parse(text));
        }
    }

    // One value of the document. A missing entry is an empty node: Value "", AsInt 0, AsBool false.
    public class JSONNode
    {
        readonly JsonNode node;

        internal JSONNode(JsonNode node)
        {
            this.node = node;
        }

        /// <summary>
        /// These indexers only read in this stub, while SimpleJSON's indexers can also set values.
        /// </summary>
        public JSONNode this[int index]
        {
            get
            {
                JsonArray array = node as JsonArray;
                if (array == null || index < 0 || index >= array.Count)
                {
                    return new JSONNode(null);
                }
                return new JSONNode(array[index]);
            }
        }

        public JSONNode this[string key]
        {
            get
            {
                JsonObject obj = node as JsonObject;
                JsonNode child;
                if (obj == null || !obj.TryGetPropertyValue(key, out child))
                {
                    return new JSONNode(null);
                }
                return new JSONNode(child);
            }
        }

        public int Count
        {
            get
            {
                if (node is JsonArray)
                {
                    return ((JsonArray)node).Count;
                }
                if (node is JsonObject)
                {
                    return ((JsonObject)node).Count;
                }
                return 0;
            }
        }

        // A string as it is, a number or true/false as written; "" for anything else.
        public string Value
        {
            get
            {
                JsonValue value = node as JsonValue;
                if (value == null)
                {
                    return "";
                }
                if (value.GetValueKind() == JsonValueKind.String)
                {
                    return value.GetValue<string>();
                }
                return value.ToJsonString();
            }
        }

        public int AsInt
        {
            get { return (int)AsDouble(); }
        }

        // JSON true, the text "true", or a number other than 0.
        public bool AsBool
        {
            get
            {
                bool parsed;
                if (bool.TryParse(Value, out parsed))
                {
                    return parsed;
                }
                return AsDouble() != 0;
            }
        }

        double AsDouble()
        {
            double number;
            if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return number;
            }
            return 0;
        }
    }
}
