using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class InteractionsShowInbox : MetricEventContainer
	{
		// mandatory
		private string Source;

		// Optional fields

		// fluent setters
		public InteractionsShowInbox SetSource ( string value ) { Source = value; parameters["source"] = value; return this;}

		/// <summary>
		/// source is a free string, stored unchecked, and is the only parameter.
		/// </summary>
		public InteractionsShowInbox ( string Source ) : base("interactions_show_inbox")
		{
			SetSource(Source);

		}
	}
}
