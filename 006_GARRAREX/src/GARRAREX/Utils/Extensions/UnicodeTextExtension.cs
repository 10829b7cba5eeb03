using GARRAREX.Utils.Unicode;

namespace GARRAREX.Utils.Extensions
{
	public static class UnicodeTextExtension
	{
		/// <summary>
		/// The text with its \uXXXX escapes turned back into characters (UnicodeUtils.UnescapeUTF16).
		/// </summary>
		public static string UnescapeUTF16(this string text)
		{
			return UnicodeUtils.UnescapeUTF16(text);
		}
	}
}
