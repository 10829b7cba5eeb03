using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// What the streaming music keeps across sessions: whether this device is still in the first
	/// session after install, which ends once the game has finished initialising.
	/// </summary>
	public static class StreamingMusicController
	{
		private const string k_FirstTimeSessionKey = "StreamingMusic_FirstTimeSession";

		/// <summary>Marks the first session over, for good.</summary>
		public static void ClearFirstTimeSession()
		{
			if (PlayerPrefs.GetInt(k_FirstTimeSessionKey, 1) == 0)
			{
				return;
			}
			PlayerPrefs.SetInt(k_FirstTimeSessionKey, 0);
			PlayerPrefs.Save();
		}
	}
}
