/*
 * Reads a reward notice (global flag, type, reward ids, raiser id) from a parsed dictionary.
 * SaveCache writes it back using the same keys and nesting, so the constructor can read a cached
 * copy again.
 */
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using Brivator;

namespace Brivator
{
	public class RewardMessage
	{
		private bool m_Global;
		private string m_SouqaId = "";
		private string m_Type = "";
		private List<string> m_RewardList;

		public bool Global
		{
			get => m_Global;
			private set => m_Global = value;
		}

		public string SouqaId
		{
			get => m_SouqaId;
			private set => m_SouqaId = value;
		}

		public string Type
		{
			get => m_Type;
			private set => m_Type = value;
		}

		public List<string> RewardList
		{
			get => m_RewardList;
			private set => m_RewardList = value;
		}

		public RewardMessage(Dictionary<string, object> lData)
		{
			// global
			lData.GetValidEntry("global", out m_Global, false);

			// type
			lData.GetValidEntry("type", out m_Type, null);

			// reward_list
			if (lData.HasValidKey("reward_list"))
			{
				// The array cast works only when the stored array's runtime type is string[]. An
				// empty array leaves RewardList null.
				object[] rewardList = (object[])lData["reward_list"];
				if (rewardList.Length > 0)
				{
					m_RewardList = new List<string>((string[])rewardList);
				}
			}
			// store raiser souqa_id for display
			if (lData.HasValidKey("raiser"))
			{
				// The raiser entry must be a nested dictionary, and only its souqa_id is kept.
				Dictionary<string, object> raiserInfo = (Dictionary<string, object>)lData["raiser"];
				if (raiserInfo != null && raiserInfo.Count > 0)
				{
					raiserInfo.GetValidEntry("souqa_id", out m_SouqaId, null);
				}
			}
		}

		public Dictionary<string, object> SaveCache()
		{
			// A null RewardList is stored as a null reward_list value.
			Dictionary<string, object> msgData = new Dictionary<string, object>
			{
				{ "global", m_Global },
				{ "type", m_Type },
				{ "reward_list", m_RewardList?.ToArray() },
				{ "raiser", new Dictionary<string, object> { { "souqa_id", m_SouqaId } } },
			};
			return msgData;
		}
	}
}
