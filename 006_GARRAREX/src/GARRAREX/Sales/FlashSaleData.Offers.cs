using System;

namespace GARRAREX.Sales
{
	public partial class FlashSaleData
	{
		/// <summary>
		/// The special offers answer (ServerManagerRestKeys.GetSpecialOffers) as JsonUtility reads
		/// it: {"data": {"sales": [...]}}. Empty, not null, when the answer has none.
		/// </summary>
		public SpecialOffers data = new SpecialOffers();
	}

	/// <summary>The "data" of a special offers answer.</summary>
	[Serializable]
	public class SpecialOffers
	{
		public SpecialOffer[] sales = new SpecialOffer[0];
	}

	/// <summary>One special offer: the item on sale, its signature and picture, and when it ends (Unix seconds).</summary>
	[Serializable]
	public class SpecialOffer
	{
		public string itemID;
		public string signature;
		public string image_override;
		public long exp;
	}

	/// <summary>A special offer as the lightning sale state is given it, with the scope that asked for it.</summary>
	public class LightningSale
	{
		public FlashSale.eScope scope;
		public SpecialOffer sale;
	}
}
