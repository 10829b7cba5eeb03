using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using JsonFx.Json;
using UnityEngine;

namespace GARRAREX.Utils.Extensions
{
    public static class DictionaryExtension
    {
        /// <summary>True when every key is present with a value that is not null.</summary>
        public static bool HasValidKeys(this IDictionary<string, object> lDictionary, params string[] keys)
        {
            if (lDictionary == null)
            {
                return false;
            }
            foreach (string key in keys)
            {
                if (!lDictionary.TryGetValue(key, out object value) || value == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the entry as a T: a value of another number type or a numeric text is converted,
        /// an enum comes from its name or number, an array or list becomes an array of T's element
        /// type element by element, a Vector2 or Vector3 from [x, y(, z)] or {x, y(, z)}, a Color
        /// from a hex text. A missing, null or unconvertible entry gives lDefault and false.
        /// </summary>
        public static bool GetValidEntry<T>(this IDictionary<string, object> lDictionary, string key, out T value, T defaultValue = default(T))
        {
            value = defaultValue;
            if (lDictionary == null || key == null || !lDictionary.TryGetValue(key, out object lEntry) || lEntry == null)
            {
                return false;
            }

            if (lEntry is T lTyped)
            {
                value = lTyped;
                return true;
            }

            if (TryConvert(lEntry, typeof(T), out object lConverted))
            {
                value = (T)lConverted;
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the key is there with a non-null value.
        /// </summary>
        public static bool HasValidKey<V>(this IDictionary<string, V> lDictionary, string lKey)
        {
            return lDictionary != null && lKey != null && lDictionary.TryGetValue(lKey, out V lValue) && lValue != null;
        }

        /// <summary>
        /// The entry as a T, or lDefault when it is missing or not convertible.
        /// </summary>
        public static T GetTypedValueOrDefault<T>(this IDictionary<string, object> lDictionary, string lKey, T lDefault = default(T))
        {
            return lDictionary.GetValidEntry(lKey, out T lValue, lDefault) ? lValue : lDefault;
        }

        /// <summary>As GetTypedValueOrDefault.</summary>
        public static T GetTypedValue<T>(this IDictionary<string, object> lDictionary, string lKey, T lDefault = default(T))
        {
            return lDictionary.GetTypedValueOrDefault(lKey, lDefault);
        }

        public static bool GetValidVector2(this IDictionary<string, object> lDictionary, string lKey, ref Vector2 lValue)
        {
            if (!lDictionary.GetValidEntry(lKey, out Vector2 lRead))
            {
                return false;
            }
            lValue = lRead;
            return true;
        }

        public static bool GetValidVector2(this IDictionary<string, object> lDictionary, string lKey, out Vector2 lValue, Vector2 lDefault = default(Vector2))
        {
            return lDictionary.GetValidEntry(lKey, out lValue, lDefault);
        }

        public static bool GetValidVector3(this IDictionary<string, object> lDictionary, string lKey, ref Vector3 lValue)
        {
            if (!lDictionary.GetValidEntry(lKey, out Vector3 lRead))
            {
                return false;
            }
            lValue = lRead;
            return true;
        }

        public static bool GetValidVector3(this IDictionary<string, object> lDictionary, string lKey, out Vector3 lValue, Vector3 lDefault = default(Vector3))
        {
            return lDictionary.GetValidEntry(lKey, out lValue, lDefault);
        }

        /// <summary>
        /// A Color from a hex text ("#RRGGBB" or "#RRGGBBAA"); lValue is left as it was when the
        /// entry is missing or not a colour.
        /// </summary>
        public static bool GetValidColor(this IDictionary<string, object> lDictionary, string lKey, ref Color lValue)
        {
            if (!lDictionary.GetValidEntry(lKey, out Color lRead))
            {
                return false;
            }
            lValue = lRead;
            return true;
        }

        /// <summary>
        /// A Vector4 from [x, y, z, w] or {x, y, z, w}; lValue is left as it was otherwise.
        /// </summary>
        public static bool GetValidVector4(this IDictionary<string, object> lDictionary, string lKey, ref Vector4 lValue)
        {
            if (lDictionary == null || !lDictionary.TryGetValue(lKey, out object lEntry) || lEntry == null || !TryReadFloats(lEntry, 4, out float[] lFloats))
            {
                return false;
            }
            lValue = new Vector4(lFloats[0], lFloats[1], lFloats[2], lFloats[3]);
            return true;
        }

        public static bool GetValidFloatArray(this IDictionary<string, object> lDictionary, string lKey, out float[] lValue)
        {
            return lDictionary.GetValidEntry(lKey, out lValue);
        }

        /// <summary>
        /// Casts a value read from JSON to T, converting as GetValidEntry does.
        /// </summary>
        public static bool TryCast<T>(object lEntry, out T lValue)
        {
            lValue = default(T);
            if (lEntry is T lTyped)
            {
                lValue = lTyped;
                return true;
            }
            if (lEntry != null && TryConvert(lEntry, typeof(T), out object lConverted))
            {
                lValue = (T)lConverted;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parses JSON text into a dictionary; text that is empty, malformed or not an object gives
        /// false and null.
        /// </summary>
        public static bool TryGetJsonData(this string lJson, out Dictionary<string, object> lData)
        {
            lData = null;
            if (string.IsNullOrEmpty(lJson))
            {
                return false;
            }
            try
            {
                lData = JsonReader.Deserialize(lJson) as Dictionary<string, object>;
            }
            catch (Exception lException)
            {
                LogService.LogWarning("TryGetJsonData: " + lException.Message);
            }
            return lData != null;
        }

        /// <summary>
        /// JSON text as a dictionary; null when it is not a JSON object.
        /// </summary>
        public static Dictionary<string, object> GetJsonData(this string lJson)
        {
            lJson.TryGetJsonData(out Dictionary<string, object> lData);
            return lData;
        }

        /// <summary>
        /// Whether the text is a JSON object (a message's payload rather than plain text).
        /// </summary>
        public static bool JSONCheck(this string lText)
        {
            return !string.IsNullOrWhiteSpace(lText) && lText.TrimStart().StartsWith("{", StringComparison.Ordinal) && lText.GetJsonData() != null;
        }

        public static string GetJsonString(this IDictionary<string, object> lDictionary)
        {
            return JsonWriter.Serialize(lDictionary);
        }

        public static string GetJsonString(this object lValue)
        {
            return JsonWriter.Serialize(lValue);
        }

        /// <summary>
        /// The dictionary as JSON; false (and null) when there is none or it can't be written.
        /// </summary>
        public static bool GetJsonString(this IDictionary<string, object> lDictionary, out string lJson)
        {
            lJson = null;
            if (lDictionary == null)
            {
                return false;
            }
            try
            {
                lJson = JsonWriter.Serialize(lDictionary);
            }
            catch (Exception)
            {
                return false;
            }
            return !string.IsNullOrEmpty(lJson);
        }

        private static bool TryConvert(object lEntry, Type lType, out object lValue)
        {
            lValue = null;
            try
            {
                Type lTarget = Nullable.GetUnderlyingType(lType) ?? lType;
                if (lTarget.IsInstanceOfType(lEntry))
                {
                    lValue = lEntry;
                    return true;
                }
                if (lTarget.IsEnum)
                {
                    lValue = lEntry is string lName ? Enum.Parse(lTarget, lName, true) : Enum.ToObject(lTarget, lEntry);
                    return true;
                }
                if (lTarget.IsArray && lEntry is IEnumerable lItems && !(lEntry is string) && !(lEntry is IDictionary))
                {
                    Type lElement = lTarget.GetElementType();
                    var lList = new List<object>();
                    foreach (object lItem in lItems)
                    {
                        if (lItem == null || lElement.IsInstanceOfType(lItem))
                        {
                            lList.Add(lItem);
                        }
                        else if (TryConvert(lItem, lElement, out object lConverted))
                        {
                            lList.Add(lConverted);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    Array lArray = Array.CreateInstance(lElement, lList.Count);
                    for (int i = 0; i < lList.Count; i++)
                    {
                        lArray.SetValue(lList[i], i);
                    }
                    lValue = lArray;
                    return true;
                }
                if (lTarget == typeof(Vector2) || lTarget == typeof(Vector3))
                {
                    int lCount = lTarget == typeof(Vector2) ? 2 : 3;
                    if (!TryReadFloats(lEntry, lCount, out float[] lFloats))
                    {
                        return false;
                    }
                    lValue = lCount == 2 ? (object)new Vector2(lFloats[0], lFloats[1]) : new Vector3(lFloats[0], lFloats[1], lFloats[2]);
                    return true;
                }
                if (lTarget == typeof(Color))
                {
                    if (lEntry is string lHex && ColorExtension.TryParseHex(lHex, out Color lColor))
                    {
                        lValue = lColor;
                        return true;
                    }
                    return false;
                }
                if (lEntry is IConvertible && typeof(IConvertible).IsAssignableFrom(lTarget))
                {
                    lValue = Convert.ChangeType(lEntry, lTarget, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception)
            {
                lValue = null;
            }
            return false;
        }

        /// <summary>
        /// The first lCount numbers of [x, y, z, w] or of {x, y, z, w}.
        /// </summary>
        private static bool TryReadFloats(object lEntry, int lCount, out float[] lFloats)
        {
            lFloats = new float[lCount];
            string[] lNames = { "x", "y", "z", "w" };
            var lDictionary = lEntry as IDictionary<string, object>;
            var lList = lDictionary == null ? lEntry as IList : null;
            if (lDictionary == null && (lList == null || lList.Count < lCount))
            {
                return false;
            }
            for (int i = 0; i < lCount; i++)
            {
                object lItem;
                if (lDictionary != null)
                {
                    if (!lDictionary.TryGetValue(lNames[i], out lItem))
                    {
                        return false;
                    }
                }
                else
                {
                    lItem = lList[i];
                }
                if (!(lItem is IConvertible))
                {
                    return false;
                }
                lFloats[i] = Convert.ToSingle(lItem, CultureInfo.InvariantCulture);
            }
            return true;
        }
    }
}
