/*
 * Builds a flash-sale list from a JSON array, resolving each entry's shop item through an awaited
 * lookup before reading its price and expiry. The list coroutine yields each item's own coroutine
 * in turn, so items resolve one after another. It keeps only items whose shop item resolved and is
 * neither hidden nor a bundle. It then sets ExpiryDate from the earliest end time among them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

#region FlashSaleData
namespace GARRAREX.Sales
{
	public partial class FlashSaleData
	{
		public const string JsonKey = "recommendations";

		public List<FlashSaleItem> List { get; private set; }
		public bool HasList => List is { Count: > 0 };


		public bool EnableSuccessQuestion => m_EnableSuccessQuestion;

		public DateTime? ExpiryDate { get; private set; }

		public string OriginItemId { get; private set; }

		private bool m_EnableSuccessQuestion = true;

		public IEnumerator InitialiseAsync(Dictionary<string, object> data, string originItemId, string overrideJsonKey = null)
		{
			if (string.IsNullOrEmpty(overrideJsonKey))
			{
				overrideJsonKey = JsonKey;
			}

			// When the key is missing, List and ExpiryDate stay null and HasList is false.
			if (data == null || data.Count <= 0 || !data.GetValidEntry(overrideJsonKey, out Dictionary<string, object>[] saleData))
			{
				yield break;
			}

			OriginItemId = originItemId;
			List = new List<FlashSaleItem>();

			// Holds the smallest EndTime of kept items. A missing exp (-1) always wins this
			// minimum and so triggers the fallback expiry.
			var endTime = long.MaxValue;

			for (var i = 0; i < saleData.Length; i++)
			{
				var item = new FlashSaleItem();
				yield return item.InitialiseAsync(i, saleData[i]);

				// Items with a null ShopItem (no itemID or a failed lookup) fail this pattern and
				// are skipped.
				if (item.ShopItem is { Hidden : false, IsBundle : false })
				{
					List.Add(item);

					if (item.EndTime < endTime)
					{
						endTime = item.EndTime;
					}
				}
			}

			// Defaults to true when the entry is missing.
			data.GetValidEntry("enable_success_question", out m_EnableSuccessQuestion, true);
			if (endTime == -1 || endTime == long.MaxValue)
			{
				// With no usable end time, the sale expires 300 seconds after server time.
				ExpiryDate = WebServices.ServerTime.AddSeconds(300);
			}
			else
			{
				// endTime is read as Unix seconds.
				ExpiryDate = new DateTime(1970, 1, 1).AddSeconds(endTime);
			}
		}
	}

	public class FlashSaleItem
	{
		public ShopItem ShopItem       { get; private set; }
		public string   Signature      { get; private set; }
		public string   ImageOverride  { get; private set; }
		private int     Index          { get; set; }
		public int      SalePrice      { get; private set; }
		public int      SalePercentage { get; private set; }
		public Dictionary<string, object> ExtraData { get; private set; }
		public long EndTime { get; private set; }


		public IEnumerator InitialiseAsync(int index, Dictionary<string, object> json)
		{
			if (json is not { Count: > 0 })
			{
				yield break;
			}

			Index = index;

			if (!json.GetValidEntry("itemID", out string strData))
			{
				yield break;
			}

			var shopItemFuture = Services.Shop.GetItemAsync(strData);

			yield return shopItemFuture;
			ShopItem = shopItemFuture.Get();

			if (ShopItem == null)
			{
				LogService.LogError(ZString.Format("Error : FlashSaleData : missing item could not find item id: {0}", strData));
				yield break;
			}

			if (json.GetValidEntry("signature", out strData))
			{
				Signature = strData;
			}

			if (json.GetValidEntry("image_override", out strData))
			{
				ImageOverride = strData;
			}

			if (json.GetValidEntry("price", out Dictionary<string, object> priceData))
			{
				// The first non-zero of coins, gems or crowns is taken, and Math.Abs makes
				// negative amounts positive.
				if (priceData.GetValidEntry("coins", out int price) && price != 0 ||
				    priceData.GetValidEntry("gems", out price) && price != 0  ||
				    priceData.GetValidEntry("crowns", out price) && price != 0)
				{
					SalePrice = Math.Abs(price);
				}
				else
				{
					LogService.LogError(ZString.Format("Error : FlashSaleData : missing sale price for item {0}", ShopItem.ID));
					SalePrice = 0;
				}

				// Integer cast truncates, e.g. Cost 200 and SalePrice 150 give (1 - 0.75) * 100 =
				// 25.
				SalePercentage = (int)((1 - ((float)SalePrice / ShopItem.Cost)) * 100);
			}

			if (json.GetValidEntry("extra_data", out Dictionary<string, object> extraData))
			{
				ExtraData = extraData;
			}

			if (json.GetValidEntry("exp", out long expTime))
			{
				EndTime = expTime;
			}
			else
			{
				LogService.LogError(ZString.Format("Error : FlashSaleData : missing end time for item {0}", ShopItem.ID));
				// -1 marks a missing expiry for the list's fallback.
				EndTime = -1;
			}
		}
	}
}
#endregion FlashSaleData
