using Cysharp.Text;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine;

namespace GARRAREX.Json
{
	/// <summary> Custom serializer for enum types. </summary>
	public class GARRAREXStringEnumConverter : JsonConverter
	{
		/// <summary> enum(string) => value map </summary>
		[ThreadStatic]
		private static Dictionary<Type, Dictionary<string, object>> m_fromValueMap =
				new Dictionary<Type, Dictionary<string, object>>();

		/// <summary> enum(value) => string map </summary>
		[ThreadStatic]
		private static Dictionary<Type, Dictionary<object, string>> m_toValueMap = new Dictionary<Type, Dictionary<object, string>>();

		/// <summary> Whether the converter works with a given type. </summary>
		/// <param name="objectType"> The object type to check. </param>
		/// <returns> True if the comparison succeeds, false otherwise. </returns>
		public override bool CanConvert( Type objectType )
		{
			// Nullable<E> is unwrapped, so both E and E? are accepted.
			Type t = (GARRAREXJsonUtil.IsNullableType(objectType)) ?
						  Nullable.GetUnderlyingType( objectType ) :
						   objectType;

			return t.IsEnum;
		}

		/// <summary> Reads an enum value from a given json object. </summary>
		/// <param name="reader"> The reader to be used. </param>
		/// <param name="objectType"> The enum type. </param>
		/// <param name="existingValue"> The defalt value of the enum. </param>
		/// <param name="serializer"> The serializer calling this reader. </param>
		/// <returns> A value of type objectType. </returns>
		public override System.Object ReadJson( JsonReader reader, Type objectType, System.Object existingValue, JsonSerializer serializer )
		{
			bool isNullableType = GARRAREXJsonUtil.IsNullableType( objectType );
			Type enumType = isNullableType ? Nullable.GetUnderlyingType( objectType ) : objectType;
			InitMap( enumType );

			if ( reader.TokenType == JsonToken.String )
			{
				// Surrounding spaces are trimmed, and the lookup map ignores case. For example, "
				// red " matches a constant named Red.
				var enumText = reader.Value.ToString().Trim();
				var result = FromValue( enumType, enumText );

				if ( result != null )
					return result;
			}
			else if ( reader.TokenType == JsonToken.Integer )
			{
				int intValue = Convert.ToInt32( reader.Value );
				// This cast requires an enum whose underlying type is int.
				int[] validValues = (int[])Enum.GetValues( enumType );
				if ( validValues.Contains(intValue) )
					return Enum.Parse( enumType, intValue.ToString(), true );
			}

			// Failed reading enum; return the default value for the type.
			if ( !isNullableType )
			{
				// When recovering from failing to parse an enum, we will return:
				// 1) Default attribute value
				// 2) Zero Value (if not found returns 0)
				// 3) throws exception

				var defaultValueAttribute = GARRAREXJsonUtil.GetCustomAttribute<DefaultValueAttribute>( enumType, true );
				// The fallback order is [DefaultValue] on the enum type first, then a constant
				// equal to 0, then an exception.
				if ( defaultValueAttribute != null )
					return defaultValueAttribute.Value;

				int[] validValues = (int[])Enum.GetValues( enumType );
				if ( validValues.Contains(0) )
					return Enum.Parse( enumType, "0" );

				string errMessage = ZString.Format( "Attempting to deserialize unknown enum value \"{0}\" to type \"{1}\" where no default value is specified",
											reader.Value, enumType.Name);
				throw new JsonSerializationException( errMessage );
			}
			
			// A nullable enum that cannot be read becomes null instead of falling back to a
			// default.
			return null;
		}

		/// <summary> Dumps an enum value as a string based on its json map. </summary>
		/// <param name="writer"> The writer to be used. </param>
		/// <param name="value"> The enum value to serialize. </param>
		/// <param name="serializer"> A reference to the serializer calling this converter. </param>
		public override void WriteJson( JsonWriter writer, System.Object value, JsonSerializer serializer )
		{
			if ( value == null )
			{
				writer.WriteNull();
			    return;
			}

			Enum e = (Enum)value;
			string result = e.ToString("G");
			// "G" formatting yields a digit or a minus sign only when the value has no named
			// constant, so such values are written as numbers.
			if ( char.IsNumber(result[0]) || result[0] == '-' )
			{
				writer.WriteValue( value );
			    return;
			}

			Type enumType = e.GetType();
			InitMap( enumType );

			// Every named constant has an entry once InitMap has run for its type. A combination
			// of flags is written as its mapped names joined by commas.
			string strValue = m_toValueMap[enumType].ContainsKey( value ) ?
							  ToValue( enumType, value ) :
							  string.Join( ", ", result.Split( new[] { ", " }, StringSplitOptions.None )
									.Select( n => ToValue( enumType, Enum.Parse( enumType, n ) ) ) );
			writer.WriteValue( strValue );
		}

		/// <summary> Initializes the map for a given type. </summary>
		/// <param name="enumType"> Performs only if the type has never been called again. </param>
		private void InitMap( Type enumType )
		{
			if ( m_fromValueMap == null )
				m_fromValueMap = new Dictionary<Type, Dictionary<string, object>>();
			if ( m_toValueMap == null )
				m_toValueMap = new Dictionary<Type, Dictionary<object, string>>();

			if ( m_fromValueMap.ContainsKey( enumType ) )
				return;

			// Name lookups ignore case, so "Red" and "RED" resolve to the same constant.
			var fmap = new Dictionary<string, object>( StringComparer.InvariantCultureIgnoreCase );
			var tmap = new Dictionary<object, string>();
			// The public static fields of an enum are its named constants.
			var enumValues = enumType.GetFields( BindingFlags.Static | BindingFlags.Public );
			System.String name;
			System.Object constant;
			EnumMemberAttribute attr;
			for ( int i = 0; i < enumValues.Length; i ++ )
			{
				name = enumValues[i].Name;
				// Boxed enum values compare by value. When two names share a value, tmap keeps the
				// one that comes later in field order.
				constant = Enum.Parse( enumType, name, true );
				attr = GARRAREXJsonUtil.GetCustomAttribute<EnumMemberAttribute>(enumValues[i]);
				// Store the Value and constant into from map
				if ( attr != null )
				{
					var newValue = attr.Value;
					// When reading, both the [EnumMember] value and the plain name map back to the
					// constant, but writing uses the [EnumMember] value.
					fmap[ newValue ] = constant;
					tmap[constant] = newValue;
				}
				else
					tmap[constant] = name;

				fmap[name] = constant;
			}

			m_fromValueMap[enumType] = fmap;
			m_toValueMap[enumType] = tmap;
		}

		/// <summary> Converts a constant value from a string value using the given enum type. </summary>
		/// <param name="enumType"> The enum type. </param>
		/// <param name="obj"> The enum constant. </param>
		/// <returns> The corresponding map value or an exception. </returns>
		private string ToValue(Type enumType, System.Object obj)
		{
			// Throws KeyNotFoundException when the value has no entry.
			return m_toValueMap[enumType][obj];
		}

		/// <summary> Converts an enum constant from a given string value. </summary>
		/// <param name="enumType"> The enum type. </param>
		/// <param name="value"> The string value which represents the enum constant. </param>
		/// <returns> The object instance that represents the const. </returns>
		private System.Object FromValue(Type enumType, string value)
		{
			System.Object result = null;
			// A missing entry leaves the result null, which ReadJson treats as a failed read.
			m_fromValueMap[enumType].TryGetValue(value, out result);
			return result;
		}
	}
}
