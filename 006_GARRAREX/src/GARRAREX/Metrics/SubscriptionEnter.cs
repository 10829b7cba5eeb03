
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SubscriptionEnter : MetricEventContainer 
	{
		// The source of the UI access point via which the SubscriptionUI was opened
		private string Source;
		// The tier the player is currently subscribed to, No_Sub, Boost or Dream
		private string PlayerTier;
		// Use this method to set the value for source.
		public SubscriptionEnter SetSource(string value) {
			Source = value;
			parameters["source"] = value;
			return this;
		}
		// Use this method to set the value for player_tier.
		public SubscriptionEnter SetPlayerTier(string value) {
			PlayerTier = value;
			parameters["player_tier"] = value;
			return this;
		}

		/// <summary>
		/// Both values are required. player_tier is expected to be No_Sub, Boost or Dream, but that
		/// is not enforced.
		/// </summary>
		public SubscriptionEnter(string Source, string PlayerTier)
			: base("subscription_enter") {
			SetSource(Source);
			SetPlayerTier(PlayerTier);
		}
	}
}
