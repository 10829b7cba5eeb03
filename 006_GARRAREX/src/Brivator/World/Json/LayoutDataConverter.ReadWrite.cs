/*
 * Moves a LayoutData's dictionary to and from JSON. Reading parses one whole token and keeps it
 * only when it is an object; writing emits the dictionary itself, or null.
 */
using System;
using System.Collections.Generic;
using Brivator.World.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Brivator.World.Json
{
    /// <summary>Reads and writes a LayoutData as its document: a JSON object, or null for none.</summary>
    public partial class LayoutDataConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var layout = existingValue as LayoutData ?? new LayoutData();
            JToken token = JToken.ReadFrom(reader);
            // A null or non-object token leaves the dictionary untouched, so a fresh layout keeps
            // its empty one.
            if (token is JObject document)
            {
                layout.data = document.ToObject<Dictionary<string, object>>(serializer);
            }
            return layout;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (!(value is LayoutData layout) || layout.data == null)
            {
                writer.WriteNull();
                return;
            }
            serializer.Serialize(writer, layout.data);
        }
    }
}
