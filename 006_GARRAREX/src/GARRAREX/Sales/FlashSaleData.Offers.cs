using System;
using System.Collections.Generic;
using GARRAREX.Utils;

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

	/// <summary>One special offer: the item on sale, its signature, sale price and picture, and when it ends (Unix seconds).</summary>
	[Serializable]
	public class SpecialOffer
	{
		public string itemID;
		public string signature;
		public string image_override;
		public long exp;
		public SpecialOfferPrice price;
	}

	/// <summary>A special offer's sale price, in the item's currency (the others 0).</summary>
	[Serializable]
	public class SpecialOfferPrice
	{
		public int coins;
		public int gems;
		public int crowns;
	}

	/// <summary>
	/// A special offer as the lightning sale state is given it, with the scope that asked for it: the sale data of its
	/// one item, read as a purchase's "recommendations" are.
	/// </summary>
	public class LightningSale : FlashSaleData
	{
		public FlashSale.eScope scope;

		/// <summary>The offer, read into the sale data as it is set.</summary>
		public SpecialOffer sale
		{
			set
			{
				var offer = new Dictionary<string, object> { { "itemID", value.itemID }, { "signature", value.signature }, { "image_override", value.image_override }, { "exp", value.exp } };
				if (value.price != null)
				{
					offer["price"] = new Dictionary<string, object> { { "coins", value.price.coins }, { "gems", value.price.gems }, { "crowns", value.price.crowns } };
				}
				// Read to its end at once (the wrapper steps into its nested routines): the shop's item lookups it waits on are
				// answered at once, the item database being loaded before a sale is asked for (one still pending stops it there).
				new RecursiveIteratorWrapper(InitialiseAsync(new Dictionary<string, object> { { JsonKey, new[] { offer } } }, null)).MoveNext();
			}
		}
	}
}
