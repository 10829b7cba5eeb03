using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Contests
{
	/// <summary>A player's entry in a contest: its photo and the score the votes gave it.</summary>
	public class ContestEntry
	{
		public long EntryID;
		public long UserID;
		public string ImageUUID;
		public int Score;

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
