using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Contests
{
	/// <summary>
	/// One item the server refused when validating an outfit for a contest ("item_id") and why
	/// ("reason": not owned, or not allowed in the contest).
	/// </summary>
	public class FailedRequirements
	{
		public enum FailedReason
		{
			NotAllowed,
			NotOwned
		}

		public string ItemID;
		public FailedReason Reason;

		public FailedRequirements(Dictionary<string, object> data)
		{
			data.GetValidEntry("item_id", out ItemID);
			data.GetValidEntry("reason", out string reason, FailedReason.NotAllowed.ToString());
			Enum.TryParse(reason.Replace("_", ""), true, out Reason);
		}
	}
}
