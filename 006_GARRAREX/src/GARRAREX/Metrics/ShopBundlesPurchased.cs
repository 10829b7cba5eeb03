
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class ShopBundlesPurchased : MetricEventContainer 
	{
		// Refers to price banding of the bundle being displayed; A/B test
		private string PriceBanding;
		// True if bundle shown in grid
		private bool ShowGridBundle;
		// A unique ID for the bundle
		private string BundleId;
		// How much the bundle cost
		private long BundleCost;
		// How many items are in the bundle when purchased
		private long ItemsIncluded;
		// Which UI panel this Bundle was shown in.
		private string Source;
		// Use this method to set the value for price_banding.
		public ShopBundlesPurchased SetPriceBanding(string value) {
			// Setters return this, e.g. new
			// ShopBundlesPurchased(...).SetItemsIncluded(3).SetSource(panel).
			PriceBanding = value;
			parameters["price_banding"] = value;
			return this;
		}
		// Use this method to set the value for show_grid_bundle.
		public ShopBundlesPurchased SetShowGridBundle(bool value) {
			ShowGridBundle = value;
			parameters["show_grid_bundle"] = value;
			return this;
		}
		// Use this method to set the value for bundle_id.
		public ShopBundlesPurchased SetBundleId(string value) {
			BundleId = value;
			parameters["bundle_id"] = value;
			return this;
		}
		// Use this method to set the value for bundle_cost.
		public ShopBundlesPurchased SetBundleCost(long value) {
			BundleCost = value;
			parameters["bundle_cost"] = value;
			return this;
		}
		// Use this method to set the value for items_included.
		public ShopBundlesPurchased SetItemsIncluded(long value) {
			ItemsIncluded = value;
			parameters["items_included"] = value;
			return this;
		}
		// Use this method to set the value for source.
		public ShopBundlesPurchased SetSource(string value) {
			Source = value;
			parameters["source"] = value;
			return this;
		}

		/// <summary>
		/// The four constructor arguments are always sent. items_included and source appear only
		/// after their setters run. A debug test event sends bundle_cost and items_included as
		/// 12345.
		/// </summary>
		public ShopBundlesPurchased(string PriceBanding, bool ShowGridBundle, string BundleId, long BundleCost)
			: base("shop_bundles_purchased") {
			SetPriceBanding(PriceBanding);
			SetShowGridBundle(ShowGridBundle);
			SetBundleId(BundleId);
			SetBundleCost(BundleCost);
		}
	}
}
