namespace GARRAREX.ConfigurationClasses
{
	/// <summary>
	/// The "ChatColours" configuration: the chat colours a player can pick, as RRGGBB hex texts.
	/// </summary>
	public class ChatColours
	{
		public string[] presets = new string[0];
	}
}
