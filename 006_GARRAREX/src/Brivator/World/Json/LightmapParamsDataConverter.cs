/*
 * Packs lightmap parameters into comma-separated strings. Each entry is six fields: renderer path,
 * lightmap index and the four scale-offset components. A whole array or list is one string with
 * all entries joined by commas. CanConvert claims the single type, its array and any IList of it,
 * and ReadJson and WriteJson branch on the type to the matching helper. Floats are formatted and
 * parsed with the invariant culture, so a decimal point never turns into a comma that would break
 * the split.
 */
using Cysharp.Text;
using GARRAREX.Json;
using Brivator.World.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Brivator.World.Json
{
    public class LightmapParamsDataConverter : JsonConverter
    {
        private readonly Type target_type = typeof(LightmapParamsData);
        private readonly Type array_type = typeof(LightmapParamsData[]);
        private readonly Type list_type = typeof(IList<LightmapParamsData>);

        public override bool CanRead { get { return true; } }

        public override bool CanWrite { get { return true; } }

        public override bool CanConvert(Type objectType)
        {
            // Arrays also implement IList<T>, so LightmapParamsData[] passes the third test as
            // well. ReadJson checks for the array type first and sends it to ReadArray, because
            // ReadList's Activator.CreateInstance needs a parameterless constructor, which array
            // types lack.
            return objectType == target_type || objectType == array_type || list_type.IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (objectType == target_type)
            {
                return ReadSingle(reader, objectType, existingValue, serializer);
            }
            else if (objectType == array_type)
            {
                return ReadArray(reader, objectType, existingValue, serializer);
            }
            else if (list_type.IsAssignableFrom(objectType))
            {
                return ReadList(reader, objectType, existingValue, serializer);
            }
            // Any other type yields null.
            return null;
        }

        /// <summary>
        /// Reads six consecutive tokens starting at startIndex, so all six must exist. Each
        /// TryParse writes 0 on failure, so a bad number becomes 0 instead of throwing. Example:
        /// "a,2,0.5,0.5,0,0" gives path "a", index 2 and scale-offset (0.5, 0.5, 0, 0).
        /// </summary>
        private LightmapParamsData Parse(string[] tokens, int startIndex)
        {
            var data = new LightmapParamsData
            {
                rendererPath = tokens[startIndex]
            };

            int.TryParse(tokens[startIndex + 1], out data.lightmapIndex);
            float.TryParse(tokens[startIndex + 2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out data.lightmapScaleOffset.x);
            float.TryParse(tokens[startIndex + 3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out data.lightmapScaleOffset.y);
            float.TryParse(tokens[startIndex + 4], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out data.lightmapScaleOffset.z);
            float.TryParse(tokens[startIndex + 5], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out data.lightmapScaleOffset.w);

            return data;
        }

        private LightmapParamsData ReadSingle(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The reader must sit on a string token. Because fields are recovered by splitting on
            // commas, a rendererPath reads back intact only if it has no comma.
            var dataString = (string)reader.Value;
            var tokens = dataString.Split(',');
            return Parse(tokens, 0);
        }

        private object ReadArray(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var dataString = (string)reader.Value;
            // An empty string yields no entries; splitting "" would give one empty token, and
            // Parse would then index past it.
            var tokens = dataString.Length == 0 ? new string[0] : dataString.Split(',');
            var list = new List<LightmapParamsData>();
            // Steps six tokens per entry: twelve tokens give entries at indexes 0 and 6.
            for (int tokenIndex = 0; tokenIndex < tokens.Length; tokenIndex += 6)
            {
                list.Add(Parse(tokens, tokenIndex));
            }
            return list.ToArray();
        }

        private object ReadList(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var dataString = (string)reader.Value;
            var tokens = dataString.Length == 0 ? new string[0] : dataString.Split(',');
            // The concrete list type is built through its parameterless constructor and filled
            // here; any existingValue is not used.
            var list = (IList<LightmapParamsData>)Activator.CreateInstance(objectType);
            for (int tokenIndex = 0; tokenIndex < tokens.Length; tokenIndex += 6)
            {
                list.Add(Parse(tokens, tokenIndex));
            }
            return list;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Branches on the value's runtime type, so a list or array passed as object still
            // reaches WriteArray.
            var objectType = value.GetType();
            if (objectType == target_type)
            {
                WriteSingle(writer, value, serializer);
            }
            else if (objectType == array_type || list_type.IsAssignableFrom(objectType))
            {
                WriteArray(writer, value, serializer);
            }
        }

        private void WriteSingle(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var data = (LightmapParamsData)value;
            // Formatted with the invariant culture so 0.5 is written as "0.5", never with a comma
            // that Split would cut in two.
            var dataString = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5}", data.rendererPath, data.lightmapIndex, data.lightmapScaleOffset.x, data.lightmapScaleOffset.y, data.lightmapScaleOffset.z, data.lightmapScaleOffset.w);
            writer.WriteValue(dataString);
        }

        private void WriteArray(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var data = value as IList<LightmapParamsData>;
            var dataString = new StringBuilder();
            for (int tokenIndex = 0; tokenIndex < data.Count; tokenIndex++)
            {
                if (tokenIndex > 0)
                {
                    // The separator goes only between entries, so n entries give exactly 6n
                    // fields. An empty list writes "", which ReadArray and ReadList turn back into
                    // zero entries.
                    dataString.Append(",");
                }
                dataString.AppendFormat(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5}", data[tokenIndex].rendererPath, data[tokenIndex].lightmapIndex, data[tokenIndex].lightmapScaleOffset.x, data[tokenIndex].lightmapScaleOffset.y, data[tokenIndex].lightmapScaleOffset.z, data[tokenIndex].lightmapScaleOffset.w);
            }
            writer.WriteValue(dataString.ToString());
        }
    }
}
