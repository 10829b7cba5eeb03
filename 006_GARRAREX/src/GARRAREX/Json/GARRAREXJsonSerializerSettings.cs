using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GARRAREX.Json
{
	public static class GARRAREXJsonSerializerSettings
	{
    	/// <summary> Retrieves the default settings for the library. </summary>
		public static JsonSerializerSettings Default { get; private set; }

		/// <summary>
		/// Runs once per app domain. Default is a single shared instance, so any change to its
		/// converters affects every caller.
		/// </summary>
		static GARRAREXJsonSerializerSettings()
		{
			GARRAREXJsonSerializerSettings.Default = new JsonSerializerSettings();
			GARRAREXJsonSerializerSettings.Default.Converters.Add( new IsoDateTimeConverter() );
			// This is the Newtonsoft.Json.Converters StringEnumConverter, not
			// GARRAREXStringEnumConverter.
			GARRAREXJsonSerializerSettings.Default.Converters.Add( new StringEnumConverter() );
		}
	}
}
