namespace Ugc.Marketplace
{
    /// <summary>
    /// The marketplace's error codes, as shown to the player in an error message (its number).
    /// </summary>
    public static class Errors
    {
        /// <summary>Text the marketplace could not get from its service.</summary>
        public enum TextErrors
        {
            /// <summary>The consent text came back empty.</summary>
            MarketplaceConsentTextNull = 1
        }
    }
}
