using System;
using System.Collections;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Async;
using Inventory.Interfaces;
using ItemCategory;
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// The rules of what an avakin wears: equipping an item in a slot, the slots an item excludes
	/// (a dress hides the legs), the underwear toggle and the allowed skin colours.
	/// </summary>
	public static class EquipmentManager
	{
		/// <summary>The shop tag of items that let the player show or hide the underwear under them.</summary>
		public const string UnderwearToggleTag = "underwear_toggle";

		public static bool DoesItemHaveUnderwearToggleTag(IEquipmentItem item)
		{
			if (item == null)
			{
				return false;
			}
			int code = ShopItem.DefaultLookupTable?.TagMap?.IndexOf(UnderwearToggleTag) ?? -1;
			return code >= 0 && item.ContainsTag(code);
		}

		/// <summary>True when the slot of detail is among the item categories in itemExcludes.</summary>
		public static bool IsItemExcluded(ItemDetails detail, int itemExcludes)
		{
			return detail != null && itemExcludes > 0
				&& Enum.TryParse(detail.SlotName, true, out ItemCategories category) && (int)category != 0
				&& (itemExcludes & (int)category) != 0;
		}

		/// <summary>True when the skin has a colour from the skin colour set (any colour when the set is empty).</summary>
		public static bool ValidateSkinColour(AvakinConfig config)
		{
			Color? skin = config?.GetColour("skin");
			if (!skin.HasValue)
			{
				return false;
			}
			ColorSettings settings = Shop.GetSkinColourSettings();
			if (settings == null || settings.Colours.Count == 0)
			{
				return true;
			}
			Color32 colour = skin.Value;
			foreach (int allowed in settings.Colours)
			{
				Color32 option = ColorSettings.ToColor32(allowed);
				if (option.r == colour.r && option.g == colour.g && option.b == colour.b)
				{
					return true;
				}
			}
			return false;
		}

		public static void ChangeColour(AvakinConfig config, string slot, Color colour)
		{
			config.TryGetDetails(slot).Color = colour;
		}

		/// <summary>Puts the item in the slot, then applies the exclusions (UpdateConfig).</summary>
		public static IEnumerator EquipItem(AvakinConfig config, string slot, ShopItem item)
		{
			ItemDetails details = config.TryGetDetails(slot);
			details.ItemId = item.ID;
			details.BundleName = item.BundleName;
			details.Hidden = false;
			yield return UpdateConfig(config);
		}

		/// <summary>
		/// Hides each item that another worn item excludes and shows the rest. With
		/// RequiresCleaning the emptied slots are dropped and the flag is cleared.
		/// </summary>
		public static IEnumerator UpdateConfig(AvakinConfig config)
		{
			var excludes = new List<int>();
			foreach (ItemDetails details in config.GetDetails())
			{
				if (!details.HasItem || string.IsNullOrEmpty(details.ItemId) || config.CurrentState == AvakinConfig.VisibilityState.Naked && details.Hidden)
				{
					continue;
				}
				Future<ShopItem> request = Services.Shop.GetItemAsync(details.ItemId);
				while (!request.IsDone)
				{
					yield return null;
				}
				ShopItem item = request.IsSuccess ? request.Get() : null;
				if (item != null && item.ItemExcludes > 0)
				{
					excludes.Add(item.ItemExcludes);
				}
			}
			foreach (ItemDetails details in config.GetDetails())
			{
				if (config.CurrentState == AvakinConfig.VisibilityState.Naked && details.Hidden)
				{
					continue;
				}
				details.Hidden = excludes.Exists(mask => IsItemExcluded(details, mask));
			}
			if (config.RequiresCleaning)
			{
				foreach (ItemDetails details in config.GetDetails())
				{
					if (!details.HasItem && !details.HasColour)
					{
						config.Json.ItemDetails.Remove(details.SlotName);
					}
				}
				config.RequiresCleaning = false;
			}
		}
	}
}
