/*
 * Json.NET converter that claims only the exact LayoutData type, not subclasses, and reports that
 * it can both read and write.
 */
using Brivator.World.Data;
using Newtonsoft.Json;
using System;

namespace Brivator.World.Json
{
    public partial class LayoutDataConverter : JsonConverter
    {
        private readonly Type target_type = typeof(LayoutData);

        public override bool CanRead { get { return true; } }

        public override bool CanWrite { get { return true; } }

        public override bool CanConvert(Type objectType)
        {
            return objectType == target_type;
        }
    }
}
