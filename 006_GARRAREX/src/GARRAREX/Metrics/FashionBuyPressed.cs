using System.Linq;

using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	/// <summary>
	/// Carries the same contest_id and item_id keys as FashionBuyConfirmPressed, but no state.
	/// </summary>
	public class FashionBuyPressed : MetricEventContainer
	{
		// mandatory
		private long ContestId; // id from the Contest ONLY use int64
		private string ItemId; // the item ID clicked

		// Optional fields

		// fluent setters
		public FashionBuyPressed SetContestId ( long value ) { ContestId = value; parameters["contest_id"] = value; return this;}
		public FashionBuyPressed SetItemId ( string value ) { ItemId = value; parameters["item_id"] = value; return this;}

		/// <summary>
		/// Both keys are written here. The setters only change a value afterwards.
		/// </summary>
		public FashionBuyPressed ( long ContestId, string ItemId ) : base("fashion_buy_pressed")
		{
			SetContestId(ContestId);
			SetItemId(ItemId);

		}
	}
}
