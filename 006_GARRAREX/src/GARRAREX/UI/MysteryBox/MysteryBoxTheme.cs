using UnityEngine;

namespace GARRAREX.UI.MysteryBox
{
	/// <summary>
	/// The look of the mystery box screen, from the "MysteryBox" config (its Theme entry, reveal
	/// delay and new items), read when asked so a config change shows on the next reward.
	/// </summary>
	public class MysteryBoxTheme : MonoBehaviour
	{
		public ConfigurationClasses.MysteryBox MysteryBoxData => ConfigurationClasses.MysteryBox.GetConfig();
	}
}
