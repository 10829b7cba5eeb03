using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.FTUE
{
	/// <summary>
	/// The actions an FTUE avatar may react with ("reactions": "female" and "male" lists of action
	/// ids), one picked at random each time.
	/// </summary>
	public class AnimationReactions
	{
		private readonly string[] m_Female = new string[0];
		private readonly string[] m_Male = new string[0];

		public AnimationReactions(Dictionary<string, object> config)
		{
			if (config.GetValidEntry("reactions", out Dictionary<string, object> reactions))
			{
				reactions.GetValidEntry("female", out m_Female, new string[0]);
				reactions.GetValidEntry("male", out m_Male, new string[0]);
			}
		}

		/// <summary>
		/// A random reaction for the gender; empty when it has none.
		/// </summary>
		public string GetRandomReaction(bool isFemale)
		{
			string[] reactions = isFemale ? m_Female : m_Male;
			return reactions.Length == 0 ? string.Empty : reactions[UnityEngine.Random.Range(0, reactions.Length)];
		}
	}
}
