using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Contests
{
	/// <summary>
	/// A contest's leaderboard (global or the player's friends): its places in rank order, and the
	/// player's own place once their entry has been added.
	/// </summary>
	public class Leaderboard
	{
		public int ContestID { get; }
		public List<LeaderboardEntry> EntryList { get; } = new List<LeaderboardEntry>();
		public LeaderboardEntry UserEntry { get; private set; }
		public bool ContainsUser => UserEntry != null;
		public int Count => EntryList.Count;

		/// <summary>From the leaderboard answer's list of that type ("global_leaderboard", "friend_leaderboard").</summary>
		public Leaderboard(int contestId, string type, Dictionary<string, object> response)
		{
			ContestID = contestId;
			if (response != null && response.GetValidEntry(type, out Dictionary<string, object>[] entries))
			{
				foreach (Dictionary<string, object> entry in entries)
				{
					EntryList.Add(new LeaderboardEntry(entry));
				}
			}
			EntryList.Sort((a, b) => a.Rank.CompareTo(b.Rank));
		}

		/// <summary>From the stored places.</summary>
		public Leaderboard(int contestId, List<FashionLeaderboardService.FashionLeaderboardUserEntry> entries)
		{
			ContestID = contestId;
			foreach (FashionLeaderboardService.FashionLeaderboardUserEntry entry in entries)
			{
				EntryList.Add(new LeaderboardEntry
				{
					Rank = entry.Rank,
					UserID = entry.UserID,
					EntryID = entry.EntryID,
					ImageUUID = entry.ImageUUID,
					Score = entry.Score,
					PercentScore = entry.PercentScore,
					Stars = entry.Stars,
					Signature = entry.Signature,
					ItemIDs = entry.ItemIDs,
					ClientData = entry.ClientData,
				});
			}
		}

		public LeaderboardEntry GetIndex(int index)
		{
			return index >= 0 && index < EntryList.Count ? EntryList[index] : null;
		}

		/// <summary>
		/// Finds the player's entry on the board; on the friends' board, an entry not listed is
		/// added in the place its score earns.
		/// </summary>
		public void AddUserEntry(ContestEntry entry, bool friends)
		{
			if (entry == null)
			{
				return;
			}

			UserEntry = EntryList.Find(place => place.EntryID == entry.EntryID);
			if (UserEntry != null || !friends)
			{
				return;
			}

			int index = EntryList.FindIndex(place => place.Score < entry.Score);
			if (index < 0)
			{
				index = EntryList.Count;
			}
			UserEntry = new LeaderboardEntry(entry, index + 1);
			EntryList.Insert(index, UserEntry);
			for (int i = index + 1; i < EntryList.Count; i++)
			{
				EntryList[i].Rank = i + 1;
			}
		}

		/// <summary>Drops the places of players who are no longer friends (the player's own stays).</summary>
		public void RemoveOldFriends()
		{
			EntryList.RemoveAll(place => place != UserEntry && !Brivator.FriendsManager.IsFriend(place.UserID));
			for (int i = 0; i < EntryList.Count; i++)
			{
				EntryList[i].Rank = i + 1;
			}
		}
	}
}
