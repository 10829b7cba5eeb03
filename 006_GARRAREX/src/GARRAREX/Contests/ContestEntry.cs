using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Contests
{
	/// <summary>
	/// A player's entry in a contest: its photo and the score the votes gave it (a leaderboard
	/// entry with no place yet).
	/// </summary>
	public class ContestEntry : LeaderboardEntry
	{
		/// <summary>From the server's entry ("entry_id", "user_id", "image_uuid", "score").</summary>
		public ContestEntry(Dictionary<string, object> data)
		{
			data.GetValidEntry("entry_id", out EntryID);
			data.GetValidEntry("user_id", out UserID);
			data.GetValidEntry("image_uuid", out ImageUUID);
			data.GetValidEntry("score", out Score);
		}
	}
}
