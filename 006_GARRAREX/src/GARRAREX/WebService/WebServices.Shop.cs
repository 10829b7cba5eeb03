using System.Collections.Generic;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		/// <summary>
		/// Buys a shop item, for the player or as a gift to recipientSouqaId. The server checks the
		/// balance (402 with the balances when short) and ownership (409 "owned"); a purchase answers
		/// the balances after it.
		/// </summary>
		public static IWebRequest PurchaseItem(ShopItem item, string recipientSouqaId, string signature, Dictionary<string, object> extraData, string convertSignature = null)
		{
			var parameters = new Dictionary<string, object>
			{
				{ "item_id", item.ID },
				{ "extra_data", extraData },
			};
			if (!string.IsNullOrEmpty(recipientSouqaId))
			{
				parameters["recipient"] = recipientSouqaId;
			}
			if (!string.IsNullOrEmpty(signature))
			{
				parameters["signature"] = signature;
			}
			if (!string.IsNullOrEmpty(convertSignature))
			{
				parameters["convert_signature"] = convertSignature;
			}
			// The answer holds the balances after the purchase, which the player's balance takes; the answer to his own
			// purchase also the items bought ("items"), which he then owns.
			var request = new WebRequest("shop/1/item/1/purchase", parameters, Session_JSON);
			if (string.IsNullOrEmpty(recipientSouqaId))
			{
				request.OnResponse += ReadInventory;
			}
			else
			{
				request.OnResponse += ReadBalance;
			}
			return SubmitRequest(request);
		}

		/// <summary>
		/// Asks what it costs in crowns to make up the coins an item lacks: the reply carries
		/// "crowns", "coins" and the "signature" that PurchaseItem's convertSignature takes.
		/// </summary>
		public static IWebRequest GetCurrencyConvertQuote(ShopItem item, int coinCost, string recipientSouqaId)
		{
			var parameters = new Dictionary<string, object>
			{
				{ "item_id", item.ID },
				{ "coins", coinCost },
			};
			if (!string.IsNullOrEmpty(recipientSouqaId))
			{
				parameters["recipient"] = recipientSouqaId;
			}
			return Submit("shop/1/currency/1/convert_quote", parameters);
		}
	}
}
