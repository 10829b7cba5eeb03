// Stand-in for JsonFx (JsonFx.Json 1.x): JsonReader.Deserialize and JsonWriter.Serialize over Newtonsoft.Json, with
// JsonFx's untyped results (objects as Dictionary<string, object>, arrays as arrays of their most specific common
// element type, numbers as int, long or double) and its JsonName / JsonIgnore attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    /// <summary>
    /// JsonReader reads text through Parse, which keeps date-like strings as strings and throws on
    /// trailing text other than comments; Newtonsoft errors are rethrown as
    /// JsonDeserializationException. ToPlain turns tokens into untyped values: an integer that fits
    /// in int becomes int, otherwise long, and ToArray narrows an array, so [1,2] gives int[],
    /// while [1,"a"] or [1,null] gives object[]. Typed reads and JsonWriter share Settings, where
    /// JsonFxContractResolver applies JsonName and JsonIgnore and JsonFxPlainConverter fills
    /// object-typed members with the same untyped values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Enum | AttributeTargets.Class)]
    public class JsonNameAttribute : Attribute
    {
        public JsonNameAttribute()
        {
        }

        public JsonNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonIgnoreAttribute : Attribute
    {
    }

    public class JsonDeserializationException : Exception
    {
        public JsonDeserializationException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class JsonReader
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new JsonFxContractResolver(),
            NullValueHandling = NullValueHandling.Include,
            Converters = { new JsonFxPlainConverter() }
        };

        private readonly string m_Input;

        public JsonReader(string input)
        {
            m_Input = input;
        }

        public object Deserialize() => Deserialize(m_Input);

        public T Deserialize<T>() => Deserialize<T>(m_Input);

        /// <summary>The JSON text as untyped values.</summary>
        public static object Deserialize(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            try
            {
                return ToPlain(Parse(value));
            }
            catch (JsonException exception)
            {
                throw new JsonDeserializationException(exception.Message, exception);
            }
        }

        public static T Deserialize<T>(string value)
        {
            return (T)Deserialize(value, typeof(T));
        }

        public static object Deserialize(string value, Type type)
        {
            if (type == null || type == typeof(object))
            {
                return Deserialize(value);
            }
            if (string.IsNullOrWhiteSpace(value))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            try
            {
                JToken token = Parse(value);
                if (type == typeof(Dictionary<string, object>) || type == typeof(IDictionary<string, object>))
                {
                    return ToPlain(token);
                }
                return token.ToObject(type, JsonSerializer.Create(Settings));
            }
            catch (JsonException exception)
            {
                throw new JsonDeserializationException(exception.Message, exception);
            }
        }

        /// <summary>The JSON text as tokens, strings kept as strings (JsonFx reads no dates out of strings).</summary>
        private static JToken Parse(string value)
        {
            using (var reader = new JsonTextReader(new StringReader(value)) { DateParseHandling = DateParseHandling.None })
            {
                JToken token = JToken.ReadFrom(reader);
                if (reader.Read() && reader.TokenType != JsonToken.Comment)
                {
                    throw new JsonReaderException("Additional text found in JSON string after parsing content.");
                }
                return token;
            }
        }

        internal static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        dictionary[property.Name] = ToPlain(property.Value);
                    }
                    return dictionary;
                case JTokenType.Array:
                    return ToArray(token.Select(ToPlain).ToList());
                case JTokenType.Integer:
                    long number = token.Value<long>();
                    return number >= int.MinValue && number <= int.MaxValue ? (object)(int)number : number;
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.String:
                case JTokenType.Date:
                case JTokenType.Guid:
                case JTokenType.Uri:
                case JTokenType.TimeSpan:
                    return token.ToString();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                default:
                    return null;
            }
        }

        /// <summary>An array of the elements' common type (int[], string[], Dictionary&lt;string, object&gt;[], ...) or object[].</summary>
        private static Array ToArray(List<object> items)
        {
            Type common = items.Count == 0 || items.Any(i => i == null) ? typeof(object) : items[0].GetType();
            if (items.Any(i => i != null && i.GetType() != common))
            {
                common = typeof(object);
            }
            Array array = Array.CreateInstance(common, items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                array.SetValue(items[i], i);
            }
            return array;
        }
    }

    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, JsonReader.Settings);
        }
    }

    /// <summary>A member or entry typed object takes JsonFx's untyped value (an object as Dictionary&lt;string, object&gt;, an array as an array), as JsonFx gives it.</summary>
    internal sealed class JsonFxPlainConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType) => objectType == typeof(object);

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return JsonReader.ToPlain(JToken.Load(reader));
        }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>Public fields and properties by their JsonName, leaving out JsonIgnore members.</summary>
    internal sealed class JsonFxContractResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            return objectType.GetMembers(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m is FieldInfo || (m is PropertyInfo p && p.GetIndexParameters().Length == 0))
                .ToList();
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            JsonNameAttribute name = member.GetCustomAttribute<JsonNameAttribute>();
            if (name != null && !string.IsNullOrEmpty(name.Name))
            {
                property.PropertyName = name.Name;
            }
            if (member.GetCustomAttribute<JsonIgnoreAttribute>() != null)
            {
                property.Ignored = true;
            }
            if (member is PropertyInfo info)
            {
                property.Readable = info.CanRead;
                property.Writable = info.CanWrite;
            }
            return property;
        }
    }
}
