/*
 * Chooses how to turn an untyped value into a requested target type. Values already of that type
 * pass through, enums go to the enum converter, numbers and numeric strings are converted with
 * System.Convert, and types registered in the static map go to their converters. Strings come from
 * ToString. Any other target yields null, which callers treat as a failed conversion. The map is
 * filled once in the static constructor, and every lookup matches the exact type.
 */
using System;
using System.Collections.Generic;
using Experimental.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace Experimental
{
    public static class DataConverterStore
    {
        private static readonly Dictionary<Type, IDataTypeConverter> s_ConverterMap = new Dictionary<Type, IDataTypeConverter>();

        static DataConverterStore()
        {
            Register(typeof(Color), new ColorTypeConverter());
            Register(typeof(Color32), new Color32Converter());
            Register(typeof(Vector2), new VectorTwoConverter());
            Register(typeof(Vector3), new VectorThreeConverter());
            Register(typeof(Vector4), new VectorFourConverter());
            Register(typeof(Rect), new RectConverter());
            // Registered under System.Enum itself; Decode finds it through a concrete enum's
            // BaseType.
            Register(typeof(Enum), new EnumConverter());

            Register(typeof(IDictionary<string, object>), new IDictionaryConverter());
            Register(typeof(IList<string>), new IListConverter<string>());
            Register(typeof(IList<object>), new IListConverter<object>());
            Register(typeof(IList<int>), new IListConverter<int>());
            Register(typeof(IList<float>), new IListConverter<float>());
            // Interface and concrete list types are registered separately because lookups match
            // the exact type, not assignability.
            Register(typeof(List<string>), new IListConverter<string>());
            Register(typeof(List<object>), new IListConverter<object>());
            Register(typeof(List<int>), new IListConverter<int>());
            Register(typeof(List<float>), new IListConverter<float>());


            Register(typeof(UnityAction<Dictionary<string, object>>), new UnityActionConverter());

            Register(typeof(string[]), new ArrayConverter<string>());
            Register(typeof(int[]), new ArrayConverter<int>());
            Register(typeof(float[]), new ArrayConverter<float>());
        }

        private static void Register(Type lType, IDataTypeConverter lDataConverter)
        {
            // The indexer replaces any converter already registered for the type, so the last
            // registration wins.
            s_ConverterMap[lType] = lDataConverter;
        }

        /// <summary>
        /// Decodes the provided untyped value back to its concrete type
        /// </summary>
        /// <param name="lType">Type used to determine the target type to decode to</param>
        /// <param name="lLocalEventHandler">Allows unity events to execute with local data context</param>
        public static object Decode(Type lType, object lValue, Action<string, IDictionary<string, object>> lLocalEventHandler = null)
        {
            object decodedValue = null;

            // The value must not be null, because GetType is called on it first; DataBinding
            // replaces null with a default before calling.
            if (lValue.GetType() == lType)
            {
                decodedValue = lValue;
            }
            else if (lType.IsEnum)
            {
                if (s_ConverterMap.TryGetValue(lType.BaseType, out var dataTypeConverter))
                {
                    decodedValue = (dataTypeConverter as EnumConverter)!.Convert(lValue, lType);
                }
            }
            else if (IsNumericType(lType) && IsNumericType(lValue.GetType()))
            {
                // Convert rounds to the nearest even number, so 3.7 becomes 4 and 2.5 becomes 2
                // when decoded to int. A value outside the target's range throws OverflowException
                // here.
                decodedValue = Convert.ChangeType(lValue, lType);
            }
            else if (IsNumericType(lType) && lValue is string)
            {
                try
                {
                    var converted = Convert.ChangeType(lValue, lType);
                    if (converted != null)
                    {
                        decodedValue = converted;
                    }
                }
                catch (FormatException e)
                {
                    // fails silently since contains unexpected point (data userid would be int but data is string)
                }
            }
            else if (lType == typeof(IDictionarySerializable))
            {
            }
            else if (s_ConverterMap.TryGetValue(lType, out var dataConverter))
            {
                decodedValue = dataConverter.Decode(lValue, lLocalEventHandler);
            }
            else if (lType == typeof(string))
            {
                decodedValue = lValue.ToString();
            }

            return decodedValue;
        }

        public static bool IsNumericType(Type lType)
        {
            // Bool and char are excluded, and Nullable types report TypeCode.Object, so int? is
            // not treated as numeric.
            switch (Type.GetTypeCode(lType))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Single:
                    return true;
                default:
                    return false;
            }
        }
    }
}
