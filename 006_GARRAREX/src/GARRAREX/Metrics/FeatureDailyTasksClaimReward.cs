using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FeatureDailyTasksClaimReward : MetricEventContainer
	{
		
		// Optional fields
		public enum eClaimType
		{
			/// <summary>
			/// claim_type is sent as the member name, not the number, so renaming a member changes
			/// the reported value.
			/// </summary>
			task = 0,
			daily = 1,
			weekly = 2
		}

		// fluent setters
		private void SetClaimId ( string value ) { parameters["claim_id"] = value; }
		private void SetClaimType ( string value ) { parameters["claim_type"] = value; }
		private void SetInstanceId ( string value ) 
		{ 
			// A null or empty instance id leaves instance_id out entirely instead of sending a
			// blank.
			if (!string.IsNullOrEmpty(value))
			{
				parameters["instance_id"] = value;
			}
		}

		public FeatureDailyTasksClaimReward ( string claimId, string instanceId, eClaimType claimType ) : base("feature_daily_tasks_claim_reward")
		{
			SetClaimId(claimId);
			SetInstanceId(instanceId);
			SetClaimType(claimType.ToString());
		}
	}
}
