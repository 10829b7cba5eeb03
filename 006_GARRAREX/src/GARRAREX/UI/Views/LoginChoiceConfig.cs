using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.UI.Views
{
	/// <summary>
	/// The "LoginChoiceAll" entry: for each entry platform (the build the player runs), the names
	/// of the sign-in buttons the login choice panel shows.
	/// </summary>
	public class LoginChoiceConfig
	{
		public Dictionary<string, string[]> Platforms = new Dictionary<string, string[]>();

		/// <summary>
		/// The entry platform of this build, as the configuration names it: "Amazon",
		/// "GooglePlayGames" or "Android" on Android, "iOS", "Steam" for Steam builds and editors,
		/// else "Web".
		/// </summary>
		public static string GetLoginRestrictedEntryPlatform()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
					return BuildData.Amazon ? "Amazon" : BuildData.GPG ? "GooglePlayGames" : "Android";
				case RuntimePlatform.IPhonePlayer:
					return "iOS";
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.LinuxEditor:
					return "Steam";
				default:
					return BuildData.Steam ? "Steam" : "Web";
			}
		}
	}
}
