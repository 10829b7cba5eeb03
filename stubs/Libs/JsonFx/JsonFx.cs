// Stand-in for JsonFx (JsonFx.Json 1.x): JsonReader.Deserialize and JsonWriter.Serialize on Newtonsoft.Json.
// Untyped reading gives Dictionary<string, object> for objects, arrays typed by their elements when those are all
// of one reference type (else object[]), int or long for whole numbers, double for the rest. Typed reading and
// writing use public fields and properties under their [JsonName], skipping [JsonIgnore]; enums are written by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Enum | AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false)]
    public class JsonNameAttribute : Attribute
    {
        public JsonNameAttribute() { }
        public JsonNameAttribute(string jsonName) { Name = jsonName; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class JsonIgnoreAttribute : Attribute
    {
    }

    public class JsonDeserializationException : ArgumentException
    {
        public JsonDeserializationException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class JsonSerializationException : InvalidOperationException
    {
        public JsonSerializationException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>Members as JsonFx sees them: public fields and properties, named by JsonName, without JsonIgnore.</summary>
    internal sealed class JsonFxContractResolver : DefaultContractResolver
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new JsonFxContractResolver(),
            Converters = { new StringEnumConverter() },
            Formatting = Formatting.None,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public).Cast<MemberInfo>()
                .Concat(objectType.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetIndexParameters().Length == 0))
                .Where(m => !m.IsDefined(typeof(JsonIgnoreAttribute), true))
                .ToList();
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty p = base.CreateProperty(member, memberSerialization);
            var name = member.GetCustomAttribute<JsonNameAttribute>(true);
            if (name != null && !string.IsNullOrEmpty(name.Name)) p.PropertyName = name.Name;
            p.Ignored = false;
            if (member is PropertyInfo pi) p.Writable = pi.CanWrite && pi.GetSetMethod() != null;
            return p;
        }
    }

    public class JsonReader
    {
        public static object Deserialize(string value) => Deserialize(value, 0, null);

        public static T Deserialize<T>(string value) => (T)Deserialize(value, 0, typeof(T));

        public static object Deserialize(string value, Type type) => Deserialize(value, 0, type);

        public static object Deserialize(string value, int start, Type type)
        {
            if (string.IsNullOrEmpty(value)) return type != null && type.IsValueType ? Activator.CreateInstance(type) : null;
            JToken token;
            try
            {
                using (var reader = new JsonTextReader(new System.IO.StringReader(value.Substring(start))) { DateParseHandling = DateParseHandling.None })
                {
                    token = JToken.ReadFrom(reader);
                }
            }
            catch (Newtonsoft.Json.JsonReaderException e)
            {
                throw new JsonDeserializationException(e.Message, e);
            }
            object plain = ToPlain(token);
            if (type == null || type == typeof(object) || (plain != null && type.IsInstanceOfType(plain))) return plain;
            try
            {
                return token.ToObject(type, JsonSerializer.Create(JsonFxContractResolver.Settings));
            }
            catch (Newtonsoft.Json.JsonException e)
            {
                throw new JsonDeserializationException(e.Message, e);
            }
        }

        /// <summary>A JSON value as JsonFx gives it untyped.</summary>
        internal static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = ToPlain(p.Value);
                    return dict;
                case JTokenType.Array:
                    object[] items = token.Select(ToPlain).ToArray();
                    Type common = items.Length > 0 && items[0] != null ? items[0].GetType() : null;
                    if (common == null || common.IsValueType || items.Any(i => i == null || i.GetType() != common)) return items;
                    Array typed = Array.CreateInstance(common, items.Length);
                    Array.Copy(items, typed, items.Length);
                    return typed;
                case JTokenType.Integer:
                    var big = ((JValue)token).Value;
                    if (big is long l) return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
                    return Convert.ToDouble(big);
                case JTokenType.Float:
                    return Convert.ToDouble(((JValue)token).Value);
                case JTokenType.Boolean:
                    return (bool)token;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value?.ToString();
            }
        }
    }

    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            try
            {
                return JsonConvert.SerializeObject(value, JsonFxContractResolver.Settings);
            }
            catch (Newtonsoft.Json.JsonException e)
            {
                throw new JsonSerializationException(e.Message, e);
            }
        }
    }
}
