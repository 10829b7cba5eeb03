/*
 * Json.NET converter for Unity's Vector2, Vector3, Vector4 and Quaternion. Every read goes through
 * ReadVector4, which accepts either an object with x/y/z/w keys or a positional array, as the
 * DeserializeFormat flags allow. The smaller types then keep only their leading components. Writes
 * choose a WriteVector overload by exact runtime type, and that overload emits either shape. The
 * static helpers can be called directly with a reader positioned on the opening token, while
 * ReadJson and WriteJson use the instance's ReadFormats and WriteFormat.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace GARRAREX.Json
{
    public class GARRAREXVectorConverter : JsonConverter
    {
        /// <summary>
        /// These are bit flags tested with &amp;. Object is 1 and Array is 2, while Any is -1, so
        /// every bit is set and both shapes pass the checks in ReadVector4.
        /// </summary>
        [Flags]
        public enum DeserializeFormat
        {
            Object = 1 << 0,
            Array = 1 << 1,
            Any = -1,
        }

        /// <summary>
        /// A plain choice, not flags: each write emits exactly one of the two shapes.
        /// </summary>
        public enum SerializeFormat
        {
            Object,
            Array,
        }

        /// <summary>
        /// Cached Type objects, compared for exact equality in CanConvert, ReadJson and WriteJson.
        /// </summary>
        private static readonly Type vector2_type = typeof(Vector2);
        private static readonly Type vector3_type = typeof(Vector3);
        private static readonly Type vector4_type = typeof(Vector4);
        private static readonly Type quaternion_type = typeof(Quaternion);

        public DeserializeFormat ReadFormats { get; set; }
        public SerializeFormat WriteFormat { get; set; }

        public override bool CanRead => true;
        public override bool CanWrite => true;

        /// <summary>
        /// By default both input shapes are accepted and output is an array, so Vector3(1,2,3) is
        /// written as a three-element array.
        /// </summary>
        public GARRAREXVectorConverter()
        {
            ReadFormats = DeserializeFormat.Any;
            WriteFormat = SerializeFormat.Array;
        }

        public GARRAREXVectorConverter(DeserializeFormat readFormats, SerializeFormat writeFormat)
        {
            ReadFormats = readFormats;
            WriteFormat = writeFormat;
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == vector2_type ||
                   objectType == vector3_type ||
                   objectType == vector4_type ||
                   objectType == quaternion_type;
        }

        /// <summary>
        /// Dispatches on the requested type, reads a full Vector4 and narrows it. Any other type
        /// yields null.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (objectType == vector2_type) return ReadVector2(reader, ReadFormats);
            if (objectType == vector3_type) return ReadVector3(reader, ReadFormats);
            if (objectType == vector4_type) return ReadVector4(reader, ReadFormats);
            if (objectType == quaternion_type) return ReadQuaternion(reader, ReadFormats);
            return null;
        }

        /// <summary>
        /// The reader must sit on StartObject or StartArray, and that shape must be enabled in
        /// readFormats. For example, with readFormats = Object the input [1,2] throws
        /// JsonException, and so does a bare number or null under any flags.
        /// </summary>
        public static Vector4 ReadVector4(JsonReader reader, DeserializeFormat readFormats = DeserializeFormat.Any)
        {
            if (reader.TokenType == JsonToken.StartObject && (readFormats & DeserializeFormat.Object) == DeserializeFormat.Object)
            {
                return ReadVectorObject(reader);
            }
            else if (reader.TokenType == JsonToken.StartArray && (readFormats & DeserializeFormat.Array) == DeserializeFormat.Array)
            {
                return ReadVectorArray(reader);
            }
            else
            {
                throw new JsonException("Unsupported json vector format");
            }
        }

        /// <summary>
        /// Reads key/value pairs until EndObject and leaves the reader on that token. Keys are
        /// lowercased, so "X" and "x" both set x. Unknown keys are skipped and absent components
        /// stay 0, so {"y":2} gives (0,2,0,0).
        /// </summary>
        private static Vector4 ReadVectorObject(JsonReader reader)
        {
            Vector4 vector = new Vector4();
            string currentKey = string.Empty;

            while (reader.Read() && reader.TokenType != JsonToken.EndObject)
            {
                if (reader.TokenType == JsonToken.PropertyName)
                {
                    // This only remembers the key; the next token read is its value.
                    currentKey = reader.Value.ToString().ToLower();
                    continue;
                }

                switch (currentKey)
                {
                    case "x":
                        // A JSON null leaves Value null, so ToString throws, and non-numeric text
                        // makes float.Parse throw.
                        vector.x = float.Parse(reader.Value.ToString());
                        break;
                    case "y":
                        vector.y = float.Parse(reader.Value.ToString());
                        break;
                    case "z":
                        vector.z = float.Parse(reader.Value.ToString());
                        break;
                    case "w":
                        vector.w = float.Parse(reader.Value.ToString());
                        break;
                    default:
                        break;
                }
            }
            return vector;
        }

        /// <summary>
        /// Fills components by position until EndArray, so [1,2] gives (1,2,0,0). Elements past the
        /// fourth are read but ignored.
        /// </summary>
        private static Vector4 ReadVectorArray(JsonReader reader)
        {
            Vector4 vector = new Vector4();
            int i = 0;
            while (reader.Read() && reader.TokenType != JsonToken.EndArray)
            {
                switch (i)
                {
                    case 0:
                        vector.x = float.Parse(reader.Value.ToString());
                        break;
                    case 1:
                        vector.y = float.Parse(reader.Value.ToString());
                        break;
                    case 2:
                        vector.z = float.Parse(reader.Value.ToString());
                        break;
                    case 3:
                        vector.w = float.Parse(reader.Value.ToString());
                        break;
                    default:
                        break;
                }
                // The index is counted for every element, so it matches the element's position in
                // the array.
                i++;
            }
            return vector;
        }

        /// <summary>
        /// Drops z and w, so {"x":1,"y":2,"z":3} yields (1,2).
        /// </summary>
        public static Vector2 ReadVector2(JsonReader reader, DeserializeFormat readFormats = DeserializeFormat.Any)
        {
            Vector4 vector = ReadVector4(reader, readFormats);
            return new Vector2(vector.x, vector.y);
        }

        public static Vector3 ReadVector3(JsonReader reader, DeserializeFormat readFormats = DeserializeFormat.Any)
        {
            Vector4 vector = ReadVector4(reader, readFormats);
            return new Vector3(vector.x, vector.y, vector.z);
        }

        /// <summary>
        /// Missing components stay 0, so a three-element array gives w = 0 rather than the identity
        /// rotation (0,0,0,1).
        /// </summary>
        public static Quaternion ReadQuaternion(JsonReader reader, DeserializeFormat readFormats = DeserializeFormat.Any)
        {
            Vector4 vector = ReadVector4(reader, readFormats);
            return new Quaternion(vector.x, vector.y, vector.z, vector.w);
        }

        /// <summary>
        /// Picks the overload by exact runtime type and applies WriteFormat; a value of any other
        /// type writes nothing.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Type valueType = value.GetType();

            if (valueType == vector2_type)
            {
                WriteVector(writer, (Vector2)value, WriteFormat);
            }
            else if (valueType == vector3_type)
            {
                WriteVector(writer, (Vector3)value, WriteFormat);
            }
            else if (valueType == vector4_type)
            {
                WriteVector(writer, (Vector4)value, WriteFormat);
            }
            else if (valueType == quaternion_type)
            {
                WriteVector(writer, (Quaternion)value, WriteFormat);
            }
        }

        /// <summary>
        /// Unlike the instance default, these static helpers default to Object form. Object form
        /// writes lowercase keys, which ReadVectorObject reads back, and Array form writes
        /// components in x, y order, matching ReadVectorArray.
        /// </summary>
        public static void WriteVector(JsonWriter writer, Vector2 vector, SerializeFormat writeFormat = SerializeFormat.Object)
        {
            switch (writeFormat)
            {
                case SerializeFormat.Object:
                    writer.WriteStartObject();
                    writer.WritePropertyName("x");
                    writer.WriteValue(vector.x);
                    writer.WritePropertyName("y");
                    writer.WriteValue(vector.y);
                    writer.WriteEndObject();
                    break;
                case SerializeFormat.Array:
                    writer.WriteStartArray();
                    writer.WriteValue(vector.x);
                    writer.WriteValue(vector.y);
                    writer.WriteEndArray();
                    break;
            }
        }

        /// <summary>
        /// Same layout with z added, so (1,2,3) in Object form becomes {"x":1.0,"y":2.0,"z":3.0}.
        /// </summary>
        public static void WriteVector(JsonWriter writer, Vector3 vector, SerializeFormat writeFormat = SerializeFormat.Object)
        {
            switch (writeFormat)
            {
                case SerializeFormat.Object:
                    writer.WriteStartObject();
                    writer.WritePropertyName("x");
                    writer.WriteValue(vector.x);
                    writer.WritePropertyName("y");
                    writer.WriteValue(vector.y);
                    writer.WritePropertyName("z");
                    writer.WriteValue(vector.z);
                    writer.WriteEndObject();
                    break;
                case SerializeFormat.Array:
                    writer.WriteStartArray();
                    writer.WriteValue(vector.x);
                    writer.WriteValue(vector.y);
                    writer.WriteValue(vector.z);
                    writer.WriteEndArray();
                    break;
            }
        }

        public static void WriteVector(JsonWriter writer, Vector4 vector, SerializeFormat writeFormat = SerializeFormat.Object)
        {
            switch (writeFormat)
            {
                case SerializeFormat.Object:
                    writer.WriteStartObject();
                    writer.WritePropertyName("x");
                    writer.WriteValue(vector.x);
                    writer.WritePropertyName("y");
                    writer.WriteValue(vector.y);
                    writer.WritePropertyName("z");
                    writer.WriteValue(vector.z);
                    writer.WritePropertyName("w");
                    writer.WriteValue(vector.w);
                    writer.WriteEndObject();
                    break;
                case SerializeFormat.Array:
                    writer.WriteStartArray();
                    writer.WriteValue(vector.x);
                    writer.WriteValue(vector.y);
                    writer.WriteValue(vector.z);
                    writer.WriteValue(vector.w);
                    writer.WriteEndArray();
                    break;
            }
        }

        /// <summary>
        /// Writes the raw components in x, y, z, w order, which is the order ReadQuaternion reads,
        /// with no normalising.
        /// </summary>
        public static void WriteVector(JsonWriter writer, Quaternion quat, SerializeFormat writeFormat = SerializeFormat.Object)
        {
            switch (writeFormat)
            {
                case SerializeFormat.Object:
                    writer.WriteStartObject();
                    writer.WritePropertyName("x");
                    writer.WriteValue(quat.x);
                    writer.WritePropertyName("y");
                    writer.WriteValue(quat.y);
                    writer.WritePropertyName("z");
                    writer.WriteValue(quat.z);
                    writer.WritePropertyName("w");
                    writer.WriteValue(quat.w);
                    writer.WriteEndObject();
                    break;
                case SerializeFormat.Array:
                    writer.WriteStartArray();
                    writer.WriteValue(quat.x);
                    writer.WriteValue(quat.y);
                    writer.WriteValue(quat.z);
                    writer.WriteValue(quat.w);
                    writer.WriteEndArray();
                    break;
            }
        }
    }
}
