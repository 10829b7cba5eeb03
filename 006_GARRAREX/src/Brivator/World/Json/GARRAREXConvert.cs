/*
 * Turns an enumerable source into an AreaData by wrapping it in a CSharpJsonReader and
 * deserializing with a serializer that has AreaDataConverter registered.
 */
using System.Collections.Generic;
using GARRAREX.Json;
using Brivator.World.Data;
using Newtonsoft.Json;

namespace Brivator.World.Json
{
    // The protobuf AreaData of the global namespace would otherwise be found first.
    using AreaData = Brivator.World.Data.AreaData;

    public static class GARRAREXConvert
    {
        /// <summary>
        /// Built once and shared by every call, so its converter list is fixed for the life of the
        /// program.
        /// </summary>
        private static JsonSerializer m_areaDataSerializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            Converters = new List<JsonConverter>
            {
                new AreaDataConverter()
            }
        });

        public static AreaData ReadAreaData(System.Collections.IEnumerable data)
        {
            using (var reader = new CSharpJsonReader(data))
            {
                // The using block disposes the reader whether deserialization returns or throws.
                return m_areaDataSerializer.Deserialize<AreaData>(reader);
            }
        }
    }
}
