using Brivator;
using UnityEngine;

namespace GARRAREX
{
	public partial class UILiveHUD
	{
		private const string MoodPrefsKey = "LiveHUD_Mood_";

		/// <summary>Keeps the mood the player chose for the live avatar, per user, in the player prefs.</summary>
		public void SaveMood(eMood mood)
		{
			PlayerPrefs.SetInt(MoodPrefsKey + Services.User.SouqaID, (int)mood);
			PlayerPrefs.Save();
		}
	}
}
