using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace Brivator
{
	/// <summary>
	/// A gift mail's payload: an item (or several) someone bought for the player, or coins or gems.
	/// </summary>
	public class GiftMessage
	{
		public string Type { get; }
		public string ItemId { get; }
		public string ItemName { get; }
		public string ItemDescription { get; }
		/// <summary>Every item given; the one item when a single item was given.</summary>
		public List<string> ItemList { get; }
		/// <summary>The coins or gems given.</summary>
		public int Amount { get; }

		public GiftMessage(Dictionary<string, object> lData)
		{
			lData.GetValidEntry("type", out string type, "item");
			Type = type;
			lData.GetValidEntry("item_id", out string itemId, string.Empty);
			ItemId = itemId;
			lData.GetValidEntry("item_name", out string itemName, string.Empty);
			ItemName = itemName;
			lData.GetValidEntry("item_description", out string itemDescription, string.Empty);
			ItemDescription = itemDescription;
			lData.GetValidEntry("amount", out int amount, 0);
			Amount = amount;

			ItemList = new List<string>();
			if (lData.GetValidEntry("item_list", out string[] items) && items != null)
			{
				ItemList.AddRange(items);
			}
			if (ItemList.Count == 0 && !string.IsNullOrEmpty(ItemId))
			{
				ItemList.Add(ItemId);
			}
		}

		/// <summary>
		/// The subject of a coins or gems gift: "Gift_Subject_coins" or "Gift_Subject_gems" with the
		/// amount for &lt;AMOUNT&gt;.
		/// </summary>
		public string GenerateSubjectMessage()
		{
			Localisation.AddReplacement("<AMOUNT>", Amount.ToString());
			string subject = Localisation.GetText("Gift_Subject_" + Type);
			Localisation.RemoveReplacement("<AMOUNT>");
			return subject;
		}
	}
}
