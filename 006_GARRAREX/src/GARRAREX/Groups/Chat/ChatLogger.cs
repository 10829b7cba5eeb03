using System;
using ChatClient;

namespace GARRAREX.Groups.Chat
{
	/// <summary>
	/// Writes the group chat client's log to the game's log. Debug lines are written for developer
	/// accounts only.
	/// </summary>
	public class ChatLogger : ILogger
	{
		private const string Tag = "GroupChat";

		private readonly bool m_IsDeveloper;

		public ChatLogger(bool isDeveloper)
		{
			m_IsDeveloper = isDeveloper;
		}

		public void Log(LogLevel level, string msg, Exception exc = null)
		{
			string text = exc != null ? msg + " : " + exc : msg;
			switch (level)
			{
				case LogLevel.Debug:
					if (m_IsDeveloper)
					{
						LogService.Log(Tag, text);
					}
					break;
				case LogLevel.Info:
					LogService.Log(Tag, text);
					break;
				case LogLevel.Warn:
					LogService.LogWarning(Tag, text);
					break;
				default:
					LogService.LogError(Tag, text);
					break;
			}
		}
	}
}
