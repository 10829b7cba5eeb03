/*
 * Converts LightingData to and from a JSON object of fog, ambient and lightmap settings. ReadJson
 * walks tokens up to the object's own closing brace, keeping the latest property name and parsing
 * booleans and numbers from their text. Colors and baked lightmap data arrive as string tokens and
 * are handed to the serializer as Color32 and LightmapParamsData[]. WriteJson writes the same
 * keys, with colors going through GARRAREXColorConverter.WriteColorStringRGBA and the lightmap
 * array through the serializer, so a written object reads back through ReadJson.
 */
using Cysharp.Text;
using GARRAREX.Json;
using Brivator.World.Data;
using Newtonsoft.Json;
using System;

namespace Brivator.World.Json
{
    public class LightingDataConverter : JsonConverter
    {
        /// <summary>
        /// Each constant serves both ReadJson and WriteJson, so changing a string changes the key
        /// on both sides, and data stored under the old spelling would no longer be read.
        /// </summary>
        private static class JsonNames
        {
            public const string fog = "Fog";
            public const string fogColor = "FogColor";
            public const string fogMode = "FogMode";
            public const string fogDensity = "FogDensity";
            public const string fogStart = "FogSart";
            public const string fogEnd = "FogEnd";
            public const string ambientLight = "AmbientLight";
            public const string lightmapCount = "LightmapCount";
            public const string giBakedLightmapData = "GI_BakedLightmapData";
        }

        private readonly Type target_type = typeof(LightingData);

        public override bool CanRead { get { return true; } }

        public override bool CanWrite { get { return true; } }

        public override bool CanConvert(Type objectType)
        {
            return objectType == target_type;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var data = (existingValue == null) ? default : (LightingData)existingValue;
            string propertyName = string.Empty;
            // A JSON null returns the existing instance or default without moving the reader; this
            // pairs with WriteJson writing null for a null value.
            if (reader.TokenType == JsonToken.Null)
            {
                return data;
            }
            // Depth is taken on the object's StartObject. Json.NET gives the matching EndObject
            // the same depth, while closing braces of nested values sit deeper and do not end the
            // loop.
            int depth = reader.Depth;
            // Keeps reading until this object's end.
            while (reader.Read())
            {
                if (reader.TokenType == JsonToken.EndObject && reader.Depth == depth)
                {
                    break;
                }
                // Only tokens carrying a value reach the switch. StartObject, StartArray, end
                // tokens and JSON null have no Value and are passed over, so a color or lightmap
                // entry is read only when it appears as a string token.
                if (reader.Value is not null)
                {
                    switch (reader.TokenType)
                    {
                        case JsonToken.PropertyName:
                            propertyName = reader.Value.ToString();
                            break;

                        case JsonToken.Boolean:
                            if (propertyName == JsonNames.fog)
                            {
                                // Parses from the token's text; a boxed true formats as "True",
                                // which bool.Parse accepts.
                                data.fog = bool.Parse(reader.Value.ToString());
                            }
                            break;

                        case JsonToken.Integer:
                        case JsonToken.Float:
                            switch (propertyName)
                            {
                                case JsonNames.fogMode:
                                    data.fogMode = int.Parse(reader.Value.ToString());
                                    break;

                                case JsonNames.lightmapCount:
                                    data.lightmapCount = int.Parse(reader.Value.ToString());
                                    break;

                                case JsonNames.fogDensity:
                                    data.fogDensity = float.Parse(reader.Value.ToString());
                                    break;

                                case JsonNames.fogStart:
                                    data.fogStartDistance = float.Parse(reader.Value.ToString());
                                    break;

                                case JsonNames.fogEnd:
                                    data.fogEndDistance = float.Parse(reader.Value.ToString());
                                    break;
                            }
                            break;

                        default:
                            // Value tokens other than names, booleans and numbers, such as
                            // strings, land here; the serializer turns the current token into a
                            // Color32 or a LightmapParamsData[] through whatever converters it
                            // holds for those types.
                            switch (propertyName)
                            {
                                case JsonNames.fogColor:
                                    data.fogColor = serializer.Deserialize<UnityEngine.Color32>(reader);
                                    break;

                                case JsonNames.ambientLight:
                                    data.ambientLight = serializer.Deserialize<UnityEngine.Color32>(reader);
                                    break;

                                case JsonNames.giBakedLightmapData:
                                    data.giBakedLightmapData = serializer.Deserialize<LightmapParamsData[]>(reader);
                                    break;
                            }
                            break;
                    }
                }
            }
            return data;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            var data = (LightingData)value;
            writer.WriteStartObject();

            writer.WritePropertyName(JsonNames.fog);
            writer.WriteValue(data.fog);

            writer.WritePropertyName(JsonNames.fogColor);
            // The color goes out as a string, which ReadJson's default branch reads back through
            // the serializer.
            GARRAREXColorConverter.WriteColorStringRGBA(writer, data.fogColor);

            writer.WritePropertyName(JsonNames.fogMode);
            writer.WriteValue(data.fogMode);

            writer.WritePropertyName(JsonNames.fogDensity);
            writer.WriteValue(data.fogDensity);

            writer.WritePropertyName(JsonNames.fogStart);
            writer.WriteValue(data.fogStartDistance);

            writer.WritePropertyName(JsonNames.fogEnd);
            writer.WriteValue(data.fogEndDistance);

            writer.WritePropertyName(JsonNames.ambientLight);
            GARRAREXColorConverter.WriteColorStringRGBA(writer, data.ambientLight);

            writer.WritePropertyName(JsonNames.lightmapCount);
            writer.WriteValue(data.lightmapCount);

            writer.WritePropertyName(JsonNames.giBakedLightmapData);
            // The serializer decides the shape of the lightmap array, but ReadJson reads it back
            // only from a single string token, which is what LightmapParamsDataConverter writes
            // for arrays.
            serializer.Serialize(writer, data.giBakedLightmapData);

            writer.WriteEndObject();
        }
    }
}
