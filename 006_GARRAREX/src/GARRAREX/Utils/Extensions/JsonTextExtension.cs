using System.Collections.Generic;

namespace GARRAREX.Utils.Extensions
{
	public static class JsonTextExtension
	{
		/// <summary>
		/// JSON object text (an avakin's config, say) as a dictionary; null when it is not a JSON
		/// object.
		/// </summary>
		public static Dictionary<string, object> ToDictionary(this string json)
		{
			return json.GetJsonData();
		}
	}
}
