using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FeedNavBarPressed : MetricEventContainer
	{
		// mandatory
		private string Category; // The category of the item pressed. (SOCIAL, APP_CONTENT, etc.)

		// Optional fields

		// fluent setters
		public FeedNavBarPressed SetCategory ( string value ) { Category = value; parameters["category"] = value; return this;}

		/// <summary>
		/// The category string is stored unchanged. Nothing here checks it against SOCIAL,
		/// APP_CONTENT or other expected values.
		/// </summary>
		public FeedNavBarPressed ( string Category ) : base("feed_nav_bar_pressed")
		{
			SetCategory(Category);

		}
	}
}
