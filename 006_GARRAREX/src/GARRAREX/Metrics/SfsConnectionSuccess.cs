/*
 * Builds the "sfs_connection_success" metric event. Area and friend details are added after
 * construction through the two setters.
 */
using System;

namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SfsConnectionSuccess : MetricEventContainer
	{

		public void SetAreaId(long value, string[] areaTags)
		{
			// Unlike the failure event, area_id is always written, even when it is zero or
			// negative.
			parameters["area_id"] = value;

			if (areaTags != null)
			{
				parameters["area_tags"] = String.Join(",", areaTags);
			}
		}

		public void SetFriendId(long value)
		{
			parameters["friend_id"] = value;
		}

		public SfsConnectionSuccess()
			: base("sfs_connection_success")
		{
			
		}
	}
}
