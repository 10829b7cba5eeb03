namespace GARRAREX.UI.Emoji
{
	/// <summary>
	/// One emoji found in a text by EmojiHandler: where its characters stood in the raw text, where
	/// its placeholder stands in the processed text (counting all and only printable characters),
	/// the glyph it is drawn over, and the emoji itself (null when the sequence was invalid).
	/// </summary>
	public struct EmojiReplacement
	{
		public int RawPosition;
		public int Position;
		public int PrintableCharPosition;
		public int RenderPosition;
		public int CharCount;
		public bool Invalid;
		public EmojiData Emoji;
	}
}
