using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GARRAREX.Json.Converters
{
    public class NestedObjectConverter : CustomCreationConverter<Dictionary<string, object>>
    {
        public override Dictionary<string, object> Create(Type objectType)
        {
            return new Dictionary<string, object>();
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(object) || base.CanConvert(objectType);
        }

        // in case of StringEnumConverter is /before/ this converter in the list
        // the default (enum) converter has claimed il the integer/string inside the json
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JsonToken tokenType = reader.TokenType;
            switch (tokenType)
            {
                case JsonToken.Null:
                case JsonToken.StartObject:
                    // default action
                    return base.ReadJson(reader, objectType, existingValue, serializer);
                default:
                    // last chance
                    return serializer.Deserialize(reader);
            }
        }
    }
}
