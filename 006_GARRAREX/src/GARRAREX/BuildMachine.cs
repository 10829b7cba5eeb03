using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX
{
	/// <summary>
	/// One build machine of the player: the shop item it builds and when it finishes, as the server
	/// lists it ({"id", "item_id", "finish_at" in Unix seconds}).
	/// </summary>
	public class BuildMachine
	{
		public string ID { get; private set; }
		public string ItemId { get; private set; }
		public long FinishAt { get; private set; }

		public static BuildMachine FromData(Dictionary<string, object> data)
		{
			var machine = new BuildMachine();
			data.GetValidEntry("id", out string id);
			data.GetValidEntry("item_id", out string itemId);
			data.GetValidEntry("finish_at", out long finishAt);
			machine.ID = id;
			machine.ItemId = itemId;
			machine.FinishAt = finishAt;
			return machine;
		}

		/// <summary>Built once the finish time has passed.</summary>
		public bool IsFinished(long nowUnixSeconds)
		{
			return nowUnixSeconds >= FinishAt;
		}
	}
}
