namespace Brivator
{
	/// <summary>
	/// A player's subscription tier (VIP). Invalid marks a product that names no tier; None is a
	/// player with no subscription known; Free, the tiers below the paid ones.
	/// </summary>
	public enum eSubscriptionTier
	{
		Invalid = -1,
		None = 0,
		Free = 1,
		Tier1 = 2,
		Tier2 = 3,
		Tier3 = 4,
	}
}
