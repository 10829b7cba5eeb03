using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Contests
{
	/// <summary>
	/// What a contest's winners get, as its button shows it: a text ("description") and an icon
	/// ("icon": a res:// sprite, or an http(s):// or cdn:// image).
	/// </summary>
	public class ContestPrize
	{
		public string Description;
		public string Icon;

		public ContestPrize(Dictionary<string, object> data)
		{
			data.GetValidEntry("description", out Description);
			data.GetValidEntry("icon", out Icon);
		}
	}
}
