using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace GARRAREX.Json
{
	/// <summary> Forces a custom converter(s) to be used during serialization. </summary>
	public class JsonConverterContractResolver : DefaultContractResolver
	{
		/// <summary>
		/// This list is enumerated again on every cache miss. The first converter in list order
		/// that accepts a type wins, so list more specific converters first.
		/// </summary>
		protected IEnumerable<JsonConverter> m_jsonConvertersList;
		/// <summary>
		/// Results are cached per type, including a null result, so each type is scanned only once
		/// per resolver.
		/// </summary>
		protected Dictionary<Type,JsonConverter> m_jsonConvertersMap = 
				new Dictionary<Type, JsonConverter>();

		/// <summary> Creates a contract resolver with a given list of converters. </summary>
		/// <param name="jsonConverters"> The converter to be used. </param>
		public JsonConverterContractResolver( IEnumerable<JsonConverter> jsonConverters )
		{
			this.m_jsonConvertersList = jsonConverters;
		}

		/// <summary> Gets the json converter that works with a given type. </summary>
		private JsonConverter GetConverter( Type type )
		{ 
			JsonConverter converter;
			if ( !this.m_jsonConvertersMap.TryGetValue(type, out converter) )
			{
				foreach ( var candidateConverter in this.m_jsonConvertersList )
				{
					if ( candidateConverter != null && candidateConverter.CanConvert(type) )
					{
						this.m_jsonConvertersMap[type] = candidateConverter;
						return candidateConverter;
					}
				}
				// A miss is cached as null, so later lookups of this type skip the scan.
				this.m_jsonConvertersMap[type] = null;
				return null;
			}
			return converter;
		}

		/// <summary> Creates a json property for a supplied member. </summary>
		/// <param name="member"> The given member info for the property. </param>
		/// <param name="memberSerialization"> The member serialization mode. </param>
		/// <returns> The json property, null for Unity classes. </returns>
		protected override JsonProperty CreateProperty( MemberInfo member, MemberSerialization memberSerialization )
		{
			// ignore unity stuff
			if ( member.DeclaringType == typeof(MonoBehaviour) || 
			     member.DeclaringType == typeof(Behaviour) ||
			     member.DeclaringType == typeof(Component) ||
			     member.DeclaringType == typeof(UnityEngine.Object) )
				return null;
			else
				return base.CreateProperty( member, memberSerialization );
		}

		/// <summary> Resolve the json converter for a given type. </summary>
		/// <param name="type"> The type of the object to convert. </param>
		/// <returns> A matching converter or a default in case of fail. </returns>
		protected override JsonConverter ResolveContractConverter( Type type )
		{
			JsonConverter converter;
			if (!this.m_jsonConvertersMap.TryGetValue(type, out converter))
			{
				foreach (var candidateConverter in this.m_jsonConvertersList)
				{
					if (candidateConverter != null && candidateConverter.CanConvert(type))
					{
						this.m_jsonConvertersMap[type] = candidateConverter;
						return candidateConverter;
					}
				}

				// If no listed converter matches, the base result is used, for example a
				// [JsonConverter] attribute on the type. That result is cached too, even when it
				// is null.
				return this.m_jsonConvertersMap[type] = base.ResolveContractConverter(type);
			}
			return converter;
		}
	}
}
