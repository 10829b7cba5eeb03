using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Contests
{
	/// <summary>One place of a contest's leaderboard, as the leaderboard route lists it.</summary>
	public class LeaderboardEntry
	{
		public int Rank;
		public long UserID;
		public long EntryID;
		public string ImageUUID;
		public int Score;
		public float PercentScore;
		public int Stars;

		/// <summary>From an entry of "entries" ("rank", "user_id", "entry_id", "image_uuid", "score", "percent_score", "stars").</summary>
		public LeaderboardEntry(Dictionary<string, object> data)
		{
			data.GetValidEntry("rank", out Rank);
			data.GetValidEntry("user_id", out UserID);
			data.GetValidEntry("entry_id", out EntryID);
			data.GetValidEntry("image_uuid", out ImageUUID);
			data.GetValidEntry("score", out Score);
			data.GetValidEntry("percent_score", out PercentScore);
			data.GetValidEntry("stars", out Stars);
		}
	}
}
