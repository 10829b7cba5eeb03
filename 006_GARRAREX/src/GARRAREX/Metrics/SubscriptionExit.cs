
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SubscriptionExit : MetricEventContainer 
	{
		// The source of the UI access point via which the SubscriptionUI was opened
		private string Source;
		// The tier the player is currently subscribed to, No_Sub, Boost or Dream
		private string PlayerTier;
		// The tier the player tapped on to potentially purchase, No_Sub, Boost or Dream
		private string TierInteractedWith;
		// Use this method to set the value for source.
		public SubscriptionExit SetSource(string value) {
			Source = value;
			parameters["source"] = value;
			return this;
		}
		// Use this method to set the value for player_tier.
		public SubscriptionExit SetPlayerTier(string value) {
			PlayerTier = value;
			parameters["player_tier"] = value;
			return this;
		}
		// Use this method to set the value for tier_interacted_with.
		public SubscriptionExit SetTierInteractedWith(string value) {
			TierInteractedWith = value;
			parameters["tier_interacted_with"] = value;
			return this;
		}

		/// <summary>
		/// All three values are required. Both tier values are expected to be No_Sub, Boost or
		/// Dream, but that is not enforced.
		/// </summary>
		public SubscriptionExit(string Source, string PlayerTier, string TierInteractedWith)
			: base("subscription_exit") {
			SetSource(Source);
			SetPlayerTier(PlayerTier);
			SetTierInteractedWith(TierInteractedWith);
		}
	}
}
