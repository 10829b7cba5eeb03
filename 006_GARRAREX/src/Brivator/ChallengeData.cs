using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace Brivator
{
	/// <summary>
	/// One project's challenges ("AvakinLife", "Global"), in tiers; the server sends them as
	/// { "project", "tiers": [ { "challenges": [ { "name", "completed", "stat", "target" } ] } ] }.
	/// </summary>
	public class ChallengeData
	{
		public string ProjectName { get; }
		public List<ChallengeTier> ChallengeTierList { get; } = new List<ChallengeTier>();

		public ChallengeData(string projectName, Dictionary<string, object> data)
		{
			ProjectName = projectName;
			if (data.GetValidEntry("tiers", out Dictionary<string, object>[] tiers))
			{
				foreach (Dictionary<string, object> tier in tiers)
				{
					ChallengeTierList.Add(new ChallengeTier(tier));
				}
			}
		}
	}

	public class ChallengeTier
	{
		public List<Challenge> Challenges { get; } = new List<Challenge>();

		public ChallengeTier(Dictionary<string, object> data)
		{
			if (data.GetValidEntry("challenges", out Dictionary<string, object>[] challenges))
			{
				foreach (Dictionary<string, object> challenge in challenges)
				{
					if (challenge.GetValidEntry("name", out string name))
					{
						challenge.GetValidEntry("completed", out bool completed, false);
						challenge.GetValidEntry("stat", out string stat, null);
						challenge.GetValidEntry("target", out int target, 0);
						Challenges.Add(new Challenge(name, completed) { Stat = stat, Target = target });
					}
				}
			}
		}
	}

	public class Challenge
	{
		public string Name { get; }
		public bool Completed { get; set; }
		/// <summary>The Stats key the challenge counts ("stat"); null when the server gave none.</summary>
		public string Stat { get; set; }
		/// <summary>The count that completes the challenge ("target"); 0 when the server gave none.</summary>
		public int Target { get; set; }

		public Challenge(string name, bool completed)
		{
			Name = name;
			Completed = completed;
		}
	}
}
