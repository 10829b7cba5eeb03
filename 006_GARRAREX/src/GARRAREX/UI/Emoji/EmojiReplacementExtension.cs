using System.Collections.Generic;

namespace GARRAREX.UI.Emoji
{
	public static class EmojiReplacementExtension
	{
		/// <summary>
		/// A new list with the same replacements, for keeping a result apart from a shared list.
		/// </summary>
		public static List<EmojiReplacement> Clone(this List<EmojiReplacement> replacements)
		{
			return replacements == null ? null : new List<EmojiReplacement>(replacements);
		}
	}
}
