using Brivator;

namespace GARRAREX
{
	/// <summary>
	/// The counters behind the challenges: each challenge names the Stats key it counts and the
	/// count that completes it.
	/// </summary>
	public partial class Stats
	{
		/// <summary>The Stats key the challenge counts; the challenge's name when it names none.</summary>
		public string getChallengeKey(string challengeName)
		{
			Challenge challenge = FindChallenge(challengeName);
			return challenge != null && !string.IsNullOrEmpty(challenge.Stat) ? challenge.Stat : challengeName;
		}

		/// <summary>
		/// The count of key that completes the challenge; 1 when the challenge gives none, so the
		/// progress is never divided by 0.
		/// </summary>
		public int getChallengeValue(string key, string challengeName)
		{
			Challenge challenge = FindChallenge(challengeName);
			return challenge != null && challenge.Target > 0 ? challenge.Target : 1;
		}

		private static Challenge FindChallenge(string challengeName)
		{
			foreach (ChallengeData data in ChallengeManager.ChallengeList)
			{
				foreach (ChallengeTier tier in data.ChallengeTierList)
				{
					foreach (Challenge challenge in tier.Challenges)
					{
						if (challenge.Name == challengeName)
						{
							return challenge;
						}
					}
				}
			}
			return null;
		}
	}
}
