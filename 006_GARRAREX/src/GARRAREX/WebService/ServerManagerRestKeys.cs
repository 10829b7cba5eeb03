namespace GARRAREX.WebService
{
	/// <summary>The routes RestClient requests are built for.</summary>
	public static class ServerManagerRestKeys
	{
		/// <summary>The special offers (lightning sales) for a scope and device.</summary>
		public const string GetSpecialOffers = "shop/1/offer/1/special";
	}
}
