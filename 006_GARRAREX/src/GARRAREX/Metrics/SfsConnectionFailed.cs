/*
 * Builds the "sfs_connection_failed" metric event with its reason set at construction. Optional
 * area and friend details are added afterwards to the same inherited parameters dictionary.
 */
using System;

namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SfsConnectionFailed : MetricEventContainer
	{

		private void SetReason(string value)
		{
			parameters["reason"] = value;
		}

		public void SetAreaId(long value, string[] areaTags)
		{
			// area_id is written only for positive ids, so zero or a negative id leaves the key
			// absent.
			if (value > 0)
			{
				parameters["area_id"] = value;
			}

			if (areaTags != null)
			{
				// Tags are comma-joined, e.g. {"a","b"} becomes "a,b"; a null array omits the key.
				parameters["area_tags"] = String.Join(",", areaTags);
			}
		}

		public void SetFriendId(long userId)
		{
			parameters["friend_id"] = userId;
		}

		public SfsConnectionFailed(string reason)
			: base("sfs_connection_failed")
		{
			SetReason(reason);
		}
	}
}
