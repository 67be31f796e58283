// Stands in for the SimpleJSON library (JSON.Parse, JSONNode); hands on to Newtonsoft.Json.
// Only what the game calls: parse, look up a key, read a value as a string.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            if (json == null)
            {
                return null;
            }
            using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            return new JSONNode(JToken.Load(reader));
        }
    }

    public class JSONNode
    {
        readonly JToken token;

        internal JSONNode(JToken token)
        {
            this.token = token;
        }

        /// <summary>null when there is no such key (SimpleJSON's missing node reads as null).</summary>
        public JSONNode this[string key]
        {
            get
            {
                var t = (token as JObject)?[key];
                return t == null ? null : new JSONNode(t);
            }
        }

        /// <summary>A string as is, a number or bool as its JSON text, an object or array as compact JSON.</summary>
        public string Value
        {
            get
            {
                switch (token.Type)
                {
                    case JTokenType.String:
                        return (string)token;
                    case JTokenType.Null:
                        return null;
                    default:
                        return token.ToString(Formatting.None);
                }
            }
        }

        public static implicit operator string(JSONNode node)
        {
            return node?.Value;
        }
    }
}
