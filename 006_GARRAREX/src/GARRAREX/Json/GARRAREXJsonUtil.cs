using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace GARRAREX.Json
{
	public static class GARRAREXJsonUtil
	{
		/// <summary> Checks if a given type is a nullable. </summary>
		/// <param name="t"> The type to verify. </param>
		public static bool IsNullableType( Type t )
		{
			// Compares the open generic definition. For example, int? gives true, while int and
			// List<int> give false.
			return t.IsGenericType && t.GetGenericTypeDefinition() ==
					typeof(System.Nullable<>);
		}

		/// <summary> Gets a custom attribute of a type with the specified parameters. </summary>
		/// <typeparam name="T"> The attribute name. </typeparam>
		public static T GetCustomAttribute<T> ( Type t, bool inherit = true ) where T : Attribute
		{
			var attrs = t.GetCustomAttributes( typeof(T), inherit );
			// Returns null when the attribute is absent instead of throwing.
			if ( attrs.Length == 0 )
				return null;
			// When several attributes match, only the first one that reflection returns is used.
			return attrs[0] as T;
		}

		/// <summary> Gets a custom attribute of a type with the specified parameters. </summary>
		/// <typeparam name="T"> The attribute name. </typeparam>
		public static T GetCustomAttribute<T> ( FieldInfo fInfo, bool inherit = true ) where T : Attribute
		{
			var attrs = fInfo.GetCustomAttributes( typeof(T), inherit );
			if ( attrs.Length == 0 )
				return null;
			return attrs[0] as T;
		}

		/// <summary> Gets the JsonPropertyName for a given field. Returns field name if none is set. </summary>
		/// <param name="fInfo"> Field information. </param>
		/// <returns> Json property name. </returns>
		public static string GetJsonFieldName( FieldInfo fInfo )
		{
			var attr = GetCustomAttribute<JsonPropertyAttribute>( fInfo );
			if ( attr == null || attr.PropertyName == null )
				return fInfo.Name;
			else
				return attr.PropertyName;
		}

		/// <summary> Gets the JsonPropertyName for a given field inside a type. Returns field name if none is set. </summary>
		/// <param name="type"> The type where the field belongs. </param>
		/// <param name="fieldName"> The field name. </param>
		/// <returns> Json property name. </returns>
		public static string GetJsonFieldName( Type type, string fieldName)
		{
			// Type.GetField(string) finds only public fields.
			return GetJsonFieldName( type.GetField(fieldName) );
		}

		/// <summary> Retrieves a list of the json names for each field in the provided type. </summary>
		/// <param name="type"> The container type. </param>
		/// <returns>The list of json names.</returns>
		public static string[] GetJsonFieldNames( Type type )
		{
			var result = new List<string>();
			// Includes public instance and static fields only. Properties and non-public fields
			// are not listed.
			var fields = type.GetFields();
			for ( int i = 0; i < fields.Length; i ++ )
				result.Add( GetJsonFieldName(fields[i]) );

			return result.ToArray();
		}
	}
}
