using System.Collections.Generic;

namespace GARRAREX.Utils.Extensions
{
	/// <summary>
	/// A localisation key held as text, read through Brivator.Localisation.
	/// </summary>
	public static class LocalisationExtension
	{
		public static string Localise(this string lKey)
		{
			return Brivator.Localisation.GetText(lKey);
		}

		/// <summary>
		/// The key's text with lSource replaced by lReplacement.
		/// </summary>
		public static string LocaliseWithReplacement(this string lKey, string lSource, string lReplacement)
		{
			return Brivator.Localisation.GetTextWithReplacements(lKey, new KeyValuePair<string, string>(lSource, lReplacement));
		}
	}
}
