using System.Linq;

using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FeedMarketFeedPurchase : MetricEventContainer
	{
		// mandatory
		private string ContentfulId; // The ID from the purchaseable item in Contentful

		// Optional fields

		// fluent setters
		public FeedMarketFeedPurchase SetContentfulId ( string value ) { ContentfulId = value; parameters["contentful_id"] = value; return this;}

		/// <summary>
		/// contentful_id is the only parameter, and the constructor sets it, so every instance
		/// carries it.
		/// </summary>
		public FeedMarketFeedPurchase ( string ContentfulId ) : base("feed_market_feed_purchase")
		{
			SetContentfulId(ContentfulId);

		}
	}
}
