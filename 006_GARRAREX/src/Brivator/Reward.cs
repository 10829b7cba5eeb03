using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace Brivator
{
	/// <summary>
	/// One entry of the reward list ("reward", "coins", "gems", "awarded"): a named reward, what it
	/// gives and whether the player already has it.
	/// </summary>
	public class Reward
	{
		public string m_ID;
		public int m_Coins;
		public int m_Gems;
		public bool m_Awarded;

		public Reward(Dictionary<string, object> data)
		{
			data.GetValidEntry("reward", out m_ID);
			data.GetValidEntry("coins", out m_Coins);
			data.GetValidEntry("gems", out m_Gems);
			data.GetValidEntry("awarded", out m_Awarded);
		}
	}
}
