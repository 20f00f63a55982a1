// Stand-in for the SimpleJSON library, which NuGet does not serve: a small replacement on
// System.Text.Json with the members the game calls.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        /// <summary>The parsed value; null for a key or index that is missing.</summary>
        protected readonly JsonElement? element;

        internal JSONNode(JsonElement? element)
        {
            this.element = element;
        }

        /// <summary>The node of the text, or null when the text is not JSON.</summary>
        public static JSONNode Parse(string text)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text))
                {
                    return new JSONNode(doc.RootElement.Clone());
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public JSONNode this[string key]
        {
            get
            {
                return new JSONNode(element?.ValueKind == JsonValueKind.Object && element.Value.TryGetProperty(key, out JsonElement v) ? v : null);
            }
        }

        public JSONNode this[int index]
        {
            get { return new JSONNode(index >= 0 && index < Count ? element.Value[index] : null); }
        }

        public int Count
        {
            get { return element?.ValueKind == JsonValueKind.Array ? element.Value.GetArrayLength() : 0; }
        }

        public string Value
        {
            get { return element?.ValueKind == JsonValueKind.String ? element.Value.GetString() : element?.ToString() ?? ""; }
        }

        public bool AsBool
        {
            get { return element?.ValueKind == JsonValueKind.True; }
        }

        /// <summary>The node as an array; an empty one when it is missing or not an array.</summary>
        public JSONArray AsArray
        {
            get { return new JSONArray(element?.ValueKind == JsonValueKind.Array ? element : null); }
        }

        public override string ToString()
        {
            return element?.GetRawText() ?? "";
        }

        /// <summary>A missing node compares equal to null.</summary>
        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = (object)a == null || a.element == null;
            bool bNull = b == null || (b is JSONNode n && n.element == null);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JsonElement? element) : base(element)
        {
        }
    }
}
