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
		public int PercentScore;
		public float Stars;
		public string Signature;
		public List<string> ItemIDs;
		public string ClientData;

		/// <summary>
		/// From an entry of the answer's list ("rank", "user_id", "entry_id", "image_uuid", "score",
		/// "percent_score", "stars", "signature", "items", "client").
		/// </summary>
		public LeaderboardEntry(Dictionary<string, object> data)
		{
			data.GetValidEntry("rank", out Rank);
			data.GetValidEntry("user_id", out UserID);
			data.GetValidEntry("entry_id", out EntryID);
			data.GetValidEntry("image_uuid", out ImageUUID);
			data.GetValidEntry("score", out Score);
			data.GetValidEntry("percent_score", out PercentScore);
			data.GetValidEntry("stars", out Stars);
			data.GetValidEntry("signature", out Signature);
			if (data.GetValidEntry("items", out List<object> items))
			{
				ItemIDs = items.ConvertAll(item => item?.ToString());
			}
			data.GetValidEntry("client", out ClientData);
		}

		/// <summary>An entry to fill field by field (a stored place).</summary>
		public LeaderboardEntry()
		{
		}

		/// <summary>The player's own entry at a place.</summary>
		public LeaderboardEntry(ContestEntry entry, int rank)
		{
			Rank = rank;
			UserID = entry.UserID;
			EntryID = entry.EntryID;
			ImageUUID = entry.ImageUUID;
			Score = entry.Score;
		}
	}
}
