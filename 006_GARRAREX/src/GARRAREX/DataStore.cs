using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// Text the game keeps on the device under a key (JSON the last session stored, such as the
	/// lightning sales), in the player prefs under "DataStore." and the key.
	/// </summary>
	public class DataStore
	{
		private const string k_KeyPrefix = "DataStore.";

		/// <summary>The text kept under key; false, with null, when there is none.</summary>
		public bool TryGetValue(string key, out string value)
		{
			string prefKey = k_KeyPrefix + key;
			value = PlayerPrefs.HasKey(prefKey) ? PlayerPrefs.GetString(prefKey) : null;
			return value != null;
		}
	}
}
