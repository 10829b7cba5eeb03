using System;

namespace GARRAREX.Chat
{
	/// <summary>
	/// What a system chat line adds: the server's warning it reports. A "passive_" warning is only
	/// shown, it does not interrupt the player.
	/// </summary>
	public class ChatSystemData
	{
		private const string PassivePrefix = "passive_";

		public enum eServerWarnings
		{
			None,
			Flood,
			Muted,
			Censored,
			Kicked,
			Other,
		}

		public eServerWarnings ServerWarning { get; }
		public bool Passive { get; }

		public ChatSystemData(string serverWarning)
		{
			string warning = serverWarning ?? string.Empty;
			Passive = warning.StartsWith(PassivePrefix, StringComparison.OrdinalIgnoreCase);
			if (Passive)
			{
				warning = warning.Substring(PassivePrefix.Length);
			}

			if (string.IsNullOrEmpty(warning))
			{
				ServerWarning = eServerWarnings.None;
			}
			else if (Enum.TryParse(warning, true, out eServerWarnings parsed))
			{
				ServerWarning = parsed;
			}
			else
			{
				ServerWarning = eServerWarnings.Other;
			}
		}
	}
}
