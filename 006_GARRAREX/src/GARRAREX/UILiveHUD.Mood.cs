using System.Collections;
using Brivator;
using UnityEngine;

namespace GARRAREX
{
	public partial class UILiveHUD
	{
		private const string MoodPrefsKey = "LiveHUD_Mood_";
		private const string MoodUserVariable = "mood";

		/// <summary>
		/// Keeps the mood the player chose for the live avatar, per user, in the player prefs, and
		/// publishes it to the room as the user variable "mood" (the others read it into LifeUserData).
		/// </summary>
		public void SaveMood(eMood mood)
		{
			PlayerPrefs.SetInt(MoodPrefsKey + Services.User.SouqaID, (int)mood);
			PlayerPrefs.Save();
			if (Services.Ref.SmartFoxWrapper.Exists && Services.SmartFoxWrapper.Client != null)
			{
				Services.SmartFoxWrapper.Client.SetUserVariables(new Hashtable { { MoodUserVariable, (int)mood } });
			}
		}
	}
}
