// Stand-in for the SmartFox client library's data helpers (SmartFoxClientAPI.Util): turns the JSON of
// the stand-in protocol into the plain .NET values the game reads (Dictionary<string, object> for
// "json" extension responses, Hashtable for room and user variables) and back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SmartFoxClientAPI.Util
{
    public static class SFSJson
    {
        /// <summary>
        /// Objects become Dictionary&lt;string, object&gt;; arrays become Dictionary&lt;string, object&gt;[]
        /// when every element is an object, else object[]; whole numbers become int when they fit,
        /// else long.
        /// </summary>
        public static object ToValue(JToken lToken)
        {
            switch (lToken)
            {
                case null:
                    return null;
                case JObject obj:
                    return ToDictionary(obj);
                case JArray array:
                    var items = array.Select(ToValue).ToArray();
                    if (items.Length > 0 && items.All(i => i is Dictionary<string, object>))
                        return items.Cast<Dictionary<string, object>>().ToArray();
                    return items;
                case JValue value:
                    switch (value.Type)
                    {
                        case JTokenType.Integer:
                            long l = value.Value<long>();
                            return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
                        case JTokenType.Float:
                            return value.Value<double>();
                        case JTokenType.Null:
                        case JTokenType.Undefined:
                            return null;
                        default:
                            return value.Value;
                    }
                default:
                    return lToken.ToString();
            }
        }

        public static Dictionary<string, object> ToDictionary(JObject lObject)
        {
            var result = new Dictionary<string, object>();
            if (lObject == null)
                return result;
            foreach (var property in lObject.Properties())
                result[property.Name] = ToValue(property.Value);
            return result;
        }

        public static Hashtable ToHashtable(JObject lObject)
        {
            var result = new Hashtable();
            if (lObject == null)
                return result;
            foreach (var property in lObject.Properties())
                result[property.Name] = ToValue(property.Value);
            return result;
        }

        /// <summary>Hashtables, dictionaries, lists and arrays of plain values to JSON.</summary>
        public static JToken FromValue(object lValue)
        {
            switch (lValue)
            {
                case null:
                    return JValue.CreateNull();
                case JToken token:
                    return token;
                case string s:
                    return new JValue(s);
                case IDictionary dictionary:
                    var obj = new JObject();
                    foreach (DictionaryEntry entry in dictionary)
                        obj[Convert.ToString(entry.Key, System.Globalization.CultureInfo.InvariantCulture)] = FromValue(entry.Value);
                    return obj;
                case IEnumerable list:
                    var array = new JArray();
                    foreach (var item in list)
                        array.Add(FromValue(item));
                    return array;
                case Enum e:
                    return new JValue(e.ToString());
                default:
                    return JToken.FromObject(lValue);
            }
        }
    }
}
