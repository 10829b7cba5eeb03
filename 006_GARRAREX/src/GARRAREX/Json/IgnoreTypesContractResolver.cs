/*
 * Leaves out of serialization every member declared directly by one of the types given at
 * construction, and lets the default resolver build all other members.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Reflection;

namespace GARRAREX.Json
{
	public class IgnoreTypesContractResolver : DefaultContractResolver
	{
		private Type[] m_ignoreTypes;

		public IgnoreTypesContractResolver( Type[] ignoreTypes )
		{
			this.m_ignoreTypes = ignoreTypes;
		}

		protected override JsonProperty CreateProperty( MemberInfo member, MemberSerialization memberSerialization )
		{
			for ( int i = 0; i < this.m_ignoreTypes.Length; i++ )
			{
				// The match is exact: members a subclass declares itself are kept, even when its
				// base type is listed.
				if ( member.DeclaringType == this.m_ignoreTypes[i] )
					return null;
			}

			return base.CreateProperty( member, memberSerialization );
		}
	}
}
