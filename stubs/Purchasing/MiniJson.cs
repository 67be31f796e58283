// Stands in for Unity IAP's MiniJson (UnityEngine.Purchasing.MiniJson); hands on to Newtonsoft.Json.
// Decodes to Dictionary<string, object>, List<object>, string, long, double, bool or null, as MiniJson does.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public static class MiniJson
    {
        /// <summary>null when the text is not JSON.</summary>
        public static object JsonDecode(string json)
        {
            try
            {
                return ToPlain(Parse(json));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        // Strings stay strings (no date guessing).
        internal static JToken Parse(string json)
        {
            if (json == null)
            {
                return null;
            }
            using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            return JToken.Load(reader);
        }

        static object ToPlain(JToken t)
        {
            switch (t?.Type)
            {
                case null:
                case JTokenType.Null:
                    return null;
                case JTokenType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var p in (JObject)t)
                    {
                        dict[p.Key] = ToPlain(p.Value);
                    }
                    return dict;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (var item in t)
                    {
                        list.Add(ToPlain(item));
                    }
                    return list;
                default:
                    return ((JValue)t).Value;
            }
        }
    }
}
