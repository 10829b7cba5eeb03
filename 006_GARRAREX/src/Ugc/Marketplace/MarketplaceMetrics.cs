/*
 * Sends a listing-previewed metric that carries the item's absolute position across pages and the
 * marketplace's total item count.
 */
using System.Collections.Generic;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using States.Marketplace;

namespace Ugc.Marketplace
{
	public static class MarketplaceMetrics
	{
		public static void MarketplaceListingPreviewed(MarketplaceItem item, int itemLimit, int itemOffset)
		{
			var totalItemCount = GARRAREX.Services.UgcMarketplaceController.GetTotalItemCount();
			// Position across pages, for example itemLimit 20, itemOffset 2 and PagePosition 5
			// give 20 * 2 + 5 = 45.
			var listingPosition = itemLimit * itemOffset + item.ItemDetails.PagePosition;
			
			var properties = new Dictionary<string, object>
			{
				{"store", "app"},
				{"format", ShopUtils.MetricKeys.ItemList},
				{"listing_index", listingPosition},
				{"listing_count", totalItemCount},
			};
			
			MetricsManager.Brivator("marketplace_listing_previewed", properties);
		}
	}
}
