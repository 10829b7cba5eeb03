using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX
{
	/// <summary>
	/// One item that can be sent to another player (a gift, a paired animation) or picked for a mini
	/// game, read from the key-value document the server or the shop builds for it.
	/// </summary>
	public class InteractionDocument
	{
		/// <summary>The numbers are the document types the server sends (2 is a paired animation).</summary>
		public enum Type
		{
			Gift = 1,
			Animation = 2,
			MiniGameItem = 3,
		}

		private const string CoinsCostType = "coins";
		private const string GemsCostType = "gems";

		public readonly Type type;
		public readonly Dictionary<string, object> data;
		public readonly string id;
		public readonly string title;
		public readonly string description;
		public readonly string openVerb;
		public readonly string tooltip;
		public readonly string freeCostText;
		public readonly int itemCost;
		public readonly string itemCostType;
		public readonly int wrapCost;
		public readonly string wrapCostType;
		public readonly bool wrappable;
		public readonly bool enabled;
		/// <summary>The item's picture: its folder (imgDir) and file (img); no picture without a folder.</summary>
		public readonly WebPImage image;
		/// <summary>The picture's address (folder and file); null without one.</summary>
		public readonly string imageUrl;

		/// <summary>Whether the picker offers it ("pick").</summary>
		public bool pickable => enabled;

		/// <summary>Gifts and animations go to the other player through the server; mini-game items are only picked.</summary>
		public bool CreatesServerInteraction => type != Type.MiniGameItem;

		public InteractionDocument(Type documentType, Dictionary<string, object> document)
		{
			type = documentType;
			data = document ?? new Dictionary<string, object>();
			data.GetValidEntry("id", out id);
			if (!data.GetValidEntry("name", out title))
			{
				data.GetValidEntry("title", out title);
			}
			data.GetValidEntry("desc", out description);
			data.GetValidEntry("openVerb", out openVerb);
			data.GetValidEntry("tooltip", out tooltip);
			data.GetValidEntry("freeCostText", out freeCostText);
			data.GetValidEntry("pick", out enabled, true);

			// The price is either "coins" alone or a "cost" object with coins and gems; the
			// currency with a price set is the one charged.
			itemCostType = CoinsCostType;
			if (data.GetValidEntry("cost", out Dictionary<string, object> cost))
			{
				cost.GetValidEntry(CoinsCostType, out itemCost);
				if (itemCost == 0 && cost.GetValidEntry(GemsCostType, out int gems) && gems > 0)
				{
					itemCost = gems;
					itemCostType = GemsCostType;
				}
			}
			else
			{
				data.GetValidEntry(CoinsCostType, out itemCost);
			}

			data.GetValidEntry("wrappable", out wrappable);
			data.GetValidEntry("wrapCost", out wrapCost);
			data.GetValidEntry("wrapCostType", out wrapCostType, CoinsCostType);

			if (data.GetValidEntry("imgDir", out string imageDirectory) && !string.IsNullOrEmpty(imageDirectory))
			{
				data.GetValidEntry("img", out string imageFile, string.Empty);
				imageUrl = imageDirectory + imageFile;
				image = new WebPImage(imageUrl);
			}
		}
	}
}
