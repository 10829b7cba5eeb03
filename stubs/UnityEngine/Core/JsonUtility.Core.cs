// Stand-in for UnityEngine.JsonUtility: Unity's rules (public fields and [SerializeField] fields, no properties or dictionaries, top level an object), written with System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            var builder = new StringBuilder();
            if (obj is IList || obj.GetType().IsPrimitive || obj is string)
            {
                // As in the engine: only an object's fields are written; a bare list or value gives an empty object.
                builder.Append("{}");
            }
            else
            {
                WriteObject(builder, obj);
            }
            if (!prettyPrint)
            {
                return builder.ToString();
            }
            using JsonDocument document = JsonDocument.Parse(builder.ToString());
            return JsonSerializer.Serialize(document.RootElement, new JsonSerializerOptions { WriteIndented = true });
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            using JsonDocument document = JsonDocument.Parse(json);
            if (document.RootElement.ValueKind != JsonValueKind.Object)
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            // Any type with a parameterless constructor is created here, including types derived
            // from Object such as MonoBehaviour or ScriptableObject. Unity's FromJson throws
            // ArgumentException for those types and leaves them to FromJsonOverwrite.
            object target = Activator.CreateInstance(type, true);
            if (!(target is IList))
            {
                ReadFields(document.RootElement, target);
            }
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null)
            {
                return;
            }
            using JsonDocument document = JsonDocument.Parse(json);
            ReadFields(document.RootElement, objectToOverwrite);
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type current = type; current != null && current != typeof(object); current = current.BaseType)
            {
                foreach (FieldInfo field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A public readonly field passes this check and is both written and read.
                    // Unity's serializer skips every readonly field, public or not.
                    if (field.IsNotSerialized || field.IsInitOnly && !field.IsPublic)
                    {
                        continue;
                    }
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), true))
                    {
                        yield return field;
                    }
                }
            }
        }

        static bool IsSerializableValue(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializableValue(type.GetElementType());
            }
            // The element type is checked by this same method, so a list or array of lists or
            // arrays counts as serializable in this stub. Unity's serializer skips a field that
            // holds nested collections.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableValue(type.GetGenericArguments()[0]);
            }
            if (typeof(IDictionary).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract)
            {
                return false;
            }
            return type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false);
        }

        static void WriteObject(StringBuilder builder, object obj)
        {
            builder.Append('{');
            bool first = true;
            foreach (FieldInfo field in SerializedFields(obj.GetType()))
            {
                if (!IsSerializableValue(field.FieldType))
                {
                    continue;
                }
                if (!first)
                {
                    builder.Append(',');
                }
                first = false;
                builder.Append(JsonSerializer.Serialize(field.Name)).Append(':');
                WriteValue(builder, field.GetValue(obj), field.FieldType);
            }
            builder.Append('}');
        }

        static void WriteValue(StringBuilder builder, object value, Type type)
        {
            if (type == typeof(string))
            {
                builder.Append(JsonSerializer.Serialize((string)value ?? string.Empty));
            }
            else if (type == typeof(bool))
            {
                builder.Append((bool)value ? "true" : "false");
            }
            else if (type.IsEnum)
            {
                builder.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }
            else if (type.IsPrimitive || type == typeof(decimal))
            {
                builder.Append(type == typeof(char) ? ((int)(char)value).ToString(CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is IList list)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                builder.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0)
                    {
                        builder.Append(',');
                    }
                    WriteValue(builder, list[i], element);
                }
                builder.Append(']');
            }
            else if (value == null)
            {
                // The engine writes a missing object or list as an empty one.
                builder.Append(type.IsArray || typeof(IList).IsAssignableFrom(type) ? "[]" : "{}");
            }
            else
            {
                WriteObject(builder, value);
            }
        }

        static void ReadFields(JsonElement element, object target)
        {
            if (element.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                if (IsSerializableValue(field.FieldType) && element.TryGetProperty(field.Name, out JsonElement value))
                {
                    field.SetValue(target, ReadValue(value, field.FieldType, field.GetValue(target)));
                }
            }
        }

        static object ReadValue(JsonElement element, Type type, object existing)
        {
            if (type == typeof(string))
            {
                return element.ValueKind == JsonValueKind.String ? element.GetString() : element.ValueKind == JsonValueKind.Null ? null : element.GetRawText();
            }
            if (type == typeof(bool))
            {
                return element.ValueKind == JsonValueKind.True;
            }
            if (type.IsEnum)
            {
                return element.ValueKind == JsonValueKind.String ? Enum.Parse(type, element.GetString(), true) : Enum.ToObject(type, element.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return element.ValueKind == JsonValueKind.Number ? Convert.ChangeType(element.GetDouble(), type, CultureInfo.InvariantCulture) : Activator.CreateInstance(type);
            }
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                if (element.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        items.Add(ReadValue(item, elementType, null));
                    }
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(elementType, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            object target = existing ?? Activator.CreateInstance(type, true);
            ReadFields(element, target);
            return target;
        }
    }
}
