using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using Cysharp.Threading.Tasks;
using GARRAREX.WebService;

/// <summary>
/// The rewards placed in rooms ("apartment_rewards" of the configuration: reward name to its
/// settings). On entering a room it asks the server which of them the player has not had yet;
/// those are the ones the room offers, each claimed once through the reward service.
/// </summary>
public class RewardNodeManager
{
	private readonly Dictionary<string, object> m_Rewards = new Dictionary<string, object>();
	private readonly HashSet<string> m_Available = new HashSet<string>();

	public IReadOnlyCollection<string> Available => m_Available;

	public void LoadRewards(Dictionary<string, object> rewards)
	{
		m_Rewards.Clear();
		foreach (KeyValuePair<string, object> reward in rewards)
		{
			m_Rewards[reward.Key] = reward.Value;
		}
	}

	/// <summary>On entering a room: fetches which rewards are still to be had.</summary>
	public void Begin()
	{
		m_Available.Clear();
		if (m_Rewards.Count > 0)
		{
			BeginAsync().Forget();
		}
	}

	private async UniTaskVoid BeginAsync()
	{
		IWebRequest request = await WebServices.RewardListDetails(new List<string>(m_Rewards.Keys).ToArray(), false).ToUniTask();
		if (request.ResponseStatus != eResponseStatus.Successful || !request.ResponseData.GetValidEntry("rewards", out Dictionary<string, object>[] rewards))
		{
			return;
		}

		foreach (Dictionary<string, object> reward in rewards)
		{
			if (reward.GetValidEntry("reward", out string name) && !(reward.GetValidEntry("awarded", out bool awarded) && awarded))
			{
				m_Available.Add(name);
			}
		}
	}

	/// <summary>Claims an offered reward once; the server answers 409 when it was had already.</summary>
	public void Claim(string reward)
	{
		if (m_Available.Remove(reward))
		{
			WebServices.AwardReward(reward, true, false);
		}
	}
}
