using System.Linq;

using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	/// <summary>
	/// Every instance carries state, contest_id and item_id, because the constructor runs all three
	/// setters.
	/// </summary>
	public class FashionBuyConfirmPressed : MetricEventContainer
	{
		// mandatory
		private bool State; // '1' indicates the button was enabled
		private long ContestId; // id from the Contest ONLY use int64
		private string ItemId; // the item ID clicked

		// Optional fields

		// fluent setters
		public FashionBuyConfirmPressed SetState ( bool value ) { State = value; parameters["state"] = value; return this; }
		public FashionBuyConfirmPressed SetContestId ( long value ) { ContestId = value; parameters["contest_id"] = value; return this;}
		public FashionBuyConfirmPressed SetItemId ( string value ) { ItemId = value; parameters["item_id"] = value; return this;}

		/// <summary>
		/// The name passed to the base is the event name used for tracking, so renaming the class
		/// leaves it unchanged.
		/// </summary>
		public FashionBuyConfirmPressed ( bool State, long ContestId, string ItemId ) : base("fashion_buy_confirm_pressed")
		{
			SetState(State);
			SetContestId(ContestId);
			SetItemId(ItemId);

		}
	}
}
