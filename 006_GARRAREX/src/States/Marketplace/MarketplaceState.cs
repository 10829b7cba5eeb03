namespace States.Marketplace
{
	/// <summary>
	/// Settings of the marketplace screens that the item picker data carries.
	/// </summary>
	public static class MarketplaceState
	{
		/// <summary>Whether item cells of video-tagged items play their video; Disabled (0) does not.</summary>
		public enum VideoState
		{
			Disabled,
			Enabled
		}
	}
}
