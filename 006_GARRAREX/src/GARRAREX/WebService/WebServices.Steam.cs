using System.Collections.Generic;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		/// <summary>Asks Steam to start a purchase of the item; nothing here takes payments, so the server answers unpaid.</summary>
		public static IWebRequest SteamInitPurchase(string currencyCode, string countryCode, string languageCode, IAP.SteamStore.SteamItem item, string signature)
		{
			return Submit("steam/1/steam/1/init_purchase", new Dictionary<string, object>
			{
				{ "currency", currencyCode },
				{ "country", countryCode },
				{ "language", languageCode },
				{ "sku", item.sku.ToString() },
				{ "signature", signature },
			});
		}
	}
}
