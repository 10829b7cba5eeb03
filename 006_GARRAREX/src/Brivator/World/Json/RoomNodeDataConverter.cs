/*
 * Reads and writes RoomNodeData as a flat JSON object of position, rotation, id, path, data,
 * additional data, params and type. Each field has a current and a legacy key name. Reading looks
 * up either name in one shared static dictionary that maps both to the same read function, while
 * writing picks one name set according to writeLegacyJsonFieldNames. ReadJson keeps the latest
 * property name, calls the matched function on the value token, then clears the name. The legacy
 * flag starts true, so default output uses the legacy names, and either form reads back.
 */
using Brivator.World.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Brivator.World.Json
{
    public class RoomNodeDataConverter : JsonConverter
    {
        /// <summary>
        /// Lets WriteJson reach either name set through one variable.
        /// </summary>
        interface IJsonNames
        {
            string position { get; }
            string rotation { get; }
            string id { get; }
            string path { get; }
            string data { get; }
            string additionalData { get; }
            string @params { get; }
            string type { get; }
        }

        class JsonNames : IJsonNames
        {
            public string position => "pos";
            public string rotation => "rot";
            public string id => "id";
            public string path => "path";
            public string data => "data";
            public string additionalData => "additionalData";
            public string @params => "params";
            public string type => "type";
        }

        class LegacyJsonNames : IJsonNames
        {
            public string position => "m_Pos";
            public string rotation => "m_Rot";
            public string id => "m_id";
            public string path => "Path";
            public string data => "m_Data";
            public string additionalData => "m_AdditionalData";
            public string @params => "m_Params";
            public string type => "m_Type";
        }

        delegate void JsonFieldDelegate(JsonReader reader, JsonSerializer serializer, ref RoomNodeData data);

        private readonly Type target_type = typeof(RoomNodeData);

        public bool writeLegacyJsonFieldNames = true;
        public bool writeLegacyJsonFields = true;

        /// <summary>
        /// Single shared instances. m_readFuncs takes key strings from them during static
        /// initialization, so they are declared above it and are initialized first.
        /// </summary>
        private static readonly JsonNames json_names = new JsonNames();
        private static readonly LegacyJsonNames legacy_json_names = new LegacyJsonNames();

        /// <summary>
        /// Every key across both sets is distinct under the dictionary's default case-sensitive
        /// comparer (for example "path" and "Path"), so the initializer never hits a duplicate key.
        /// Lookups are case-sensitive too, so "Pos" matches nothing.
        /// </summary>
        private static readonly Dictionary<string, JsonFieldDelegate> m_readFuncs = new Dictionary<string, JsonFieldDelegate>()
        {
            { json_names.position, ReadPosition },
            { legacy_json_names.position, ReadPosition },

            { json_names.rotation, ReadRotation },
            { legacy_json_names.rotation, ReadRotation },

            { json_names.id, ReadId },
            { legacy_json_names.id, ReadId },

            { json_names.path, ReadPath },
            { legacy_json_names.path, ReadPath },

            { json_names.data, ReadData },
            { legacy_json_names.data, ReadData },

            { json_names.additionalData, ReadAdditionalData },
            { legacy_json_names.additionalData, ReadAdditionalData },

            { json_names.@params, ReadParams },
            { legacy_json_names.@params, ReadParams },

            { json_names.type, ReadType },
            { legacy_json_names.type, ReadType },
        };

        public override bool CanRead { get { return true; } }

        public override bool CanWrite { get { return true; } }

        public override bool CanConvert(Type objectType)
        {
            return objectType == this.target_type;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var data = (existingValue == null) ? default : (RoomNodeData)existingValue;
            string propertyName = string.Empty;
            // Taken while the reader sits on the node's StartObject; the matching EndObject has
            // this depth, while closing braces of nested values sit deeper.
            int startDepth = reader.Depth;
            // Keeps reading until the node's closing brace at the starting depth.
            while (reader.Read())
            {
                if (reader.TokenType == JsonToken.EndObject && reader.Depth == startDepth)
                {
                    break;
                }
                // Track the name so we know what value we are parsing
                if (reader.TokenType == JsonToken.PropertyName)
                {
                    propertyName = reader.Value.ToString();
                    continue;
                }

                // propertyName is cleared after dispatch, so only the property's value is passed to
                // the matched function. Each reader still checks the token type first.
                if (m_readFuncs.TryGetValue(propertyName, out var readFunc))
                {
                    // data is passed by ref so each reader writes into the local that ReadJson
                    // returns, whether RoomNodeData is a struct or a class; a value under an
                    // unknown key is just stepped past.
                    readFunc(reader, serializer, ref data);
                }
                propertyName = string.Empty;
            }
            return data;
        }

        static void ReadPosition(JsonReader reader, JsonSerializer serializer, ref RoomNodeData data)
        {
            // The serializer consumes the whole value and leaves the reader on its last token, so
            // the next Read in ReadJson moves past it.
            data.position = serializer.Deserialize<UnityEngine.Vector3>(reader);
        }

        static void ReadRotation(JsonReader reader, JsonSerializer serializer, ref RoomNodeData data)
        {
            data.rotation = serializer.Deserialize<UnityEngine.Vector3>(reader);
        }

        static void ReadId(JsonReader reader, JsonSerializer serializer, ref RoomNodeData data)
        {
            // A token of any other kind, such as a number or null, leaves id as it was, so "id": 5
            // does not set it; path, data, additionalData and type follow the same rule.
            if (reader.TokenType == JsonToken.String)
            {
                data.id = reader.Value.ToString();
            }
        }

        static void ReadPath(JsonReader reader, JsonSerializer serializer, ref RoomNodeData data)
        {
            if (reader.TokenType == JsonToken.String)
            {
                data.path = reader.Value.ToString();
            }
        }

        static void ReadData(JsonReader reader, JsonSerializer serializer, ref RoomNodeData data)
        {
            if (reader.TokenType == JsonToken.String)
            {
                data.data = reader.Value.ToString();
            }
        }

        static void ReadAdditionalData(JsonReader reader, JsonSerializer serializer, ref RoomNodeData data)
        {
            if (reader.TokenType == JsonToken.String)
            {
                data.additionalData = reader.Value.ToString();
            }
        }

        static void ReadParams(JsonReader reader, JsonSerializer serializer, ref RoomNodeData data)
        {
            // Anything but an array, including null, leaves params unchanged.
            if (reader.TokenType == JsonToken.StartArray)
            {
                var paramList = new List<string>();
                // Stops at the first EndArray; each token in between becomes one entry.
                while (reader.Read() && (reader.TokenType != JsonToken.EndArray))
                {
                    // Numbers and booleans are kept as their text. A JSON null element has no
                    // Value, so it is kept as null.
                    paramList.Add(reader.Value?.ToString());
                }
                // Example: ["a", 3, true, null] becomes { "a", "3", "True", null }, since a boxed
                // bool formats as "True".
                data.@params = paramList.ToArray();
            }
        }

        static void ReadType(JsonReader reader, JsonSerializer serializer, ref RoomNodeData data)
        {
            if (reader.TokenType == JsonToken.String)
            {
                data.type = reader.Value.ToString();
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            IJsonNames json_names;
            // writeLegacyJsonFieldNames starts true, so by default the m_ names and "Path" are
            // written; ReadJson accepts both sets, so either choice reads back.
            if (writeLegacyJsonFieldNames)
            {
                json_names = legacy_json_names;
            }
            else
            {
                json_names = RoomNodeDataConverter.json_names;
            }

            var data = (RoomNodeData)value;
            writer.WriteStartObject();

            writer.WritePropertyName(json_names.position);
            // Vectors go through the serializer here, as ReadPosition and ReadRotation read them
            // back through it.
            serializer.Serialize(writer, data.position);

            writer.WritePropertyName(json_names.rotation);
            serializer.Serialize(writer, data.rotation);

            writer.WritePropertyName(json_names.id);
            // Strings are written as they are; a null id becomes JSON null, which ReadId ignores.
            writer.WriteValue(data.id);

            writer.WritePropertyName(json_names.path);
            writer.WriteValue(data.path);

            writer.WritePropertyName(json_names.data);
            writer.WriteValue(data.data);

            writer.WritePropertyName(json_names.additionalData);
            writer.WriteValue(data.additionalData);

            writer.WritePropertyName(json_names.@params);
            // A null params array is written as JSON null, which ReadParams passes over, leaving
            // the field at its prior value.
            serializer.Serialize(writer, data.@params);

            writer.WritePropertyName(json_names.type);
            writer.WriteValue(data.type);

            writer.WriteEndObject();
        }
    }
}
