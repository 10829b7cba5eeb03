using System.Collections.Generic;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		/// <summary>The player's XP by type ("xp"), each with its level and level bounds, and the XP types' definitions.</summary>
		public static IWebRequest GetXP()
		{
			return Submit("xp/1/xp/1/get", null);
		}

		/// <summary>Awards the XP of one reward category (a purchase, a gift, a photo); answers as GetXP.</summary>
		public static IWebRequest AddXP(string category)
		{
			return Submit("xp/1/xp/1/add", new Dictionary<string, object> { { "category", category } });
		}
	}
}
