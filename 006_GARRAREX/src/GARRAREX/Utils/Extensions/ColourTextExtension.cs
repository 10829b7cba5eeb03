using UnityEngine;

namespace GARRAREX.Utils.Extensions
{
	public static class ColourTextExtension
	{
		/// <summary>
		/// An RRGGBB hex text (a leading '#' is skipped) as an opaque colour (GARRAREXTools.ParseColor).
		/// </summary>
		public static Color ParseColor(this string hex)
		{
			return GARRAREXTools.ParseColor(hex.TrimStart('#'), 0);
		}
	}
}
