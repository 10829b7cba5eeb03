namespace GARRAREX
{
	/// <summary>
	/// The tags that group the log's lines by system (LogService.Log(tag, message)).
	/// </summary>
	public static class LogSystems
	{
		public const string Chat = "Chat";
	}
}
