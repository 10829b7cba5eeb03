namespace Ugc.Marketplace.Errors
{
	/// <summary>
	/// The codes shown in the marketplace's error texts (the "&lt;ERROR&gt;" of ErrorInitialising)
	/// when a text it needs could not be had.
	/// </summary>
	public enum TextErrors
	{
		None = 0,
		MarketplaceConsentTextNull = 1,
	}
}
