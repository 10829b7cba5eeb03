using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX
{
	/// <summary>
	/// One rule a gated scene sets before entry, from an entry of the action's "scene_rules":
	/// its text and image, the shop items that meet it ("items") and whether the player has met
	/// it already ("completed").
	/// </summary>
	public class TravelSceneRequirements
	{
		/// <summary>
		/// Colours for the requirement cells' ticks and arrows, as HTML colour text; a colour left
		/// empty keeps the cell's default.
		/// </summary>
		public class ColourSettings
		{
			public string TickBackgroundColour;
			public string TickColour;
			public string ArrowColour;

			/// <summary>Reads "tick_background_colour", "tick_colour" and "arrow_colour"; null when none is given.</summary>
			public static ColourSettings LoadColours(Dictionary<string, object> data)
			{
				if (data == null)
				{
					return null;
				}
				bool found = data.GetValidEntry("tick_background_colour", out string tickBackground, null);
				found |= data.GetValidEntry("tick_colour", out string tick, null);
				found |= data.GetValidEntry("arrow_colour", out string arrow, null);
				if (!found)
				{
					return null;
				}
				return new ColourSettings
				{
					TickBackgroundColour = tickBackground,
					TickColour = tick,
					ArrowColour = arrow
				};
			}
		}

		public TravelSceneRequirements(Dictionary<string, object> data)
		{
			data.GetValidEntry("text", out string text, string.Empty);
			data.GetValidEntry("image_url", out string imageUrl, null);
			data.GetValidEntry("completed", out bool completed, false);
			Text = text;
			ImageUrl = imageUrl;
			Completed = completed;
			ItemPickerItems = data.GetValidEntry("items", out string[] items, null) ? new List<string>(items) : new List<string>();
		}

		public string Text { get; }
		public string ImageUrl { get; }
		/// <summary>The shop item ids that meet the rule; the item picker offers them.</summary>
		public List<string> ItemPickerItems { get; }
		public bool Completed { get; private set; }

		public bool HasItemPickerItems()
		{
			return ItemPickerItems.Count > 0;
		}

		/// <summary>Checks the rule again: it is met once the player owns one of its items.</summary>
		public void Validate()
		{
			if (HasItemPickerItems())
			{
				Completed = ItemPickerItems.Exists(id => Services.User.IsItemIdOwned(id));
			}
		}
	}
}
