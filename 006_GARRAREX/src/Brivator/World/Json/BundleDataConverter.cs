/*
 * Converts BundleData to and from a JSON object with two parts: a nested RoomData object (path,
 * shader flag, three version numbers and pathfinding bytes) and a sibling RoomNode array. ReadJson
 * scans tokens and keeps the last property name. It hands the RoomData object to ReadRoomDataJson
 * and the RoomNode array to the serializer, so RoomNodeData goes through whatever converter the
 * serializer holds for it. WriteJson emits the same layout, so its output reads back field for
 * field. The pathfinding bytes travel as a JSON array of numbers.
 */
using Brivator.World.Data;
using Newtonsoft.Json;
using System;

namespace Brivator.World.Json
{
    public class BundleDataConverter : JsonConverter
    {
        /// <summary>
        /// Public key strings used by both ReadJson and WriteJson, so changing one renames that key
        /// in both directions.
        /// </summary>
        public static class JsonNames
        {
            public const string roomData = "RoomData";
            public const string roomNodes = "RoomNode";
            public const string path = "Path";
            public const string allowDynamicShaderReplacement = "m_AllowDynamicShaderReplacement";
            public const string dateVersion = "m_DateVersion";
            public const string majorVersion = "m_MajorVersion";
            public const string minorVersion = "m_MinorVersion";
            public const string pathfindingData = "m_Paths";
        }

        private readonly Type target_type = typeof(BundleData);

        public override bool CanRead { get { return true; } }

        public override bool CanWrite { get { return true; } }

        public override bool CanConvert(Type objectType)
        {
            return objectType == this.target_type;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Starts from the caller's existing instance when one is passed, otherwise from
            // default(BundleData), and fills members in place.
            BundleData data = (existingValue == null) ? default : (BundleData)existingValue;
            string propertyName = string.Empty;
            // The loop stops only when reader.Read returns false, so it consumes every token left
            // in the input rather than stopping at the end of this object.
            while (reader.Read())
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // The name is not cleared after its value, so it stays in force until the
                        // next PropertyName token.
                        propertyName = reader.Value.ToString();
                        break;

                    case JsonToken.StartObject:
                        if (propertyName == JsonNames.roomData)
                        {
                            // ReadRoomDataJson takes over the reader and returns on the RoomData
                            // closing brace, so this loop resumes with the next sibling property.
                            data = ReadRoomDataJson(reader, serializer, data);
                        }
                        break;

                    case JsonToken.StartArray:
                        if (propertyName == JsonNames.roomNodes)
                        {
                            // The serializer consumes the whole array and leaves the reader on its
                            // EndArray.
                            data.roomNodes = serializer.Deserialize<RoomNodeData[]>(reader);
                        }
                        break;
                }
            }
            return data;
        }

        BundleData ReadRoomDataJson(JsonReader reader, JsonSerializer serializer, BundleData data)
        {
            string propertyName = string.Empty;
            while (reader.Read())
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // Track the name so we know what value we are parsing
                        propertyName = reader.Value.ToString();
                        break;

                    case JsonToken.String:
                        if (propertyName == JsonNames.path)
                        {
                            data.path = reader.Value.ToString();
                        }
                        break;

                    case JsonToken.Boolean:
                        if (propertyName == JsonNames.allowDynamicShaderReplacement)
                        {
                            data.allowDynamicShaderReplacement = bool.Parse(reader.Value.ToString());
                        }
                        break;

                    case JsonToken.Integer:
                    case JsonToken.Float:
                        // Integer and Float tokens share this branch; each version number is set
                        // by parsing the token's text with int.Parse.
                        switch (propertyName)
                        {
                            case JsonNames.dateVersion:
                                data.dateVersion = int.Parse(reader.Value.ToString());
                                break;

                            case JsonNames.majorVersion:
                                data.majorVersion = int.Parse(reader.Value.ToString());
                                break;

                            case JsonNames.minorVersion:
                                data.minorVersion = int.Parse(reader.Value.ToString());
                                break;
                        }
                        break;

                    case JsonToken.StartArray:
                        if (propertyName == JsonNames.pathfindingData)
                        {
                            // The serializer reads the whole m_Paths array and leaves the reader
                            // on its EndArray, so its elements never reach this switch.
                            var serializedPathData = serializer.Deserialize<short[]>(reader);

                            // Convert the file from it's short back to a byte array
                            data.pathfindingData = new byte[serializedPathData.Length];
                            for (int index = 0; index < serializedPathData.Length; index++)
                            {
                                // The cast keeps the low 8 bits in C#'s default unchecked context:
                                // 200 stays 200, while 256 would become 0 and -1 would become 255.
                                // Values written by WriteJson lie in 0 to 255, so they come back
                                // unchanged.
                                data.pathfindingData[index] = (byte)serializedPathData[index];
                            }
                        }
                        break;

                    case JsonToken.EndObject:
                        // Returns at the first EndObject token this loop sees, handing the reader
                        // back to ReadJson positioned on it.
                        return data;
                }
            }

            return data;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is null)
            {
                // A null value is written as a JSON null.
                writer.WriteNull();
                return;
            }

            var data = (BundleData)value;
            writer.WriteStartObject();

            // RoomData is written as a nested object and RoomNode as its sibling, matching the two
            // names ReadJson checks at StartObject and StartArray.
            writer.WritePropertyName(JsonNames.roomData);
            writer.WriteStartObject();

            writer.WritePropertyName(JsonNames.path);
            writer.WriteValue(data.path);

            writer.WritePropertyName(JsonNames.allowDynamicShaderReplacement);
            writer.WriteValue(data.allowDynamicShaderReplacement);

            writer.WritePropertyName(JsonNames.dateVersion);
            writer.WriteValue(data.dateVersion);

            writer.WritePropertyName(JsonNames.majorVersion);
            writer.WriteValue(data.majorVersion);

            writer.WritePropertyName(JsonNames.minorVersion);
            writer.WriteValue(data.minorVersion);

            writer.WritePropertyName(JsonNames.pathfindingData);
            // Each byte is widened to short so Json.NET writes a JSON array of numbers. A byte[]
            // would be written as a base64 string, which the StartArray case in ReadRoomDataJson
            // would not pick up. For example, bytes {7, 200} become [7,200]. A null array is
            // written as null, and on read that token leaves pathfindingData as it was.
            serializer.Serialize(writer, data.pathfindingData == null ? null : Array.ConvertAll(data.pathfindingData, b => (short)b), typeof(short[]));

            writer.WriteEndObject();

            writer.WritePropertyName(JsonNames.roomNodes);
            // Each element goes through whatever converter the serializer holds for RoomNodeData.
            serializer.Serialize(writer, data.roomNodes);

            writer.WriteEndObject();
        }
    }
}
