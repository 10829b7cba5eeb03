using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Fashion
{
	/// <summary>
	/// One row of the star power leaderboard ("rank", "user_id", "star_power", "xp_level").
	/// </summary>
	public class StarPowerEntry
	{
		public int Rank;
		public long UserID;
		public long StarPower;
		public int XPLevel;

		public StarPowerEntry(Dictionary<string, object> data)
		{
			data.GetValidEntry("rank", out Rank);
			data.GetValidEntry("user_id", out UserID);
			data.GetValidEntry("star_power", out StarPower);
			data.GetValidEntry("xp_level", out XPLevel);
		}
	}
}
