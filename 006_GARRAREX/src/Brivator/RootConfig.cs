using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Inventory;
using Inventory.Interfaces;

namespace Brivator
{
	/// <summary>
	/// The body of an avakin (the stored AvakinBody object): the items of every slot that is not an
	/// outfit slot (skin, head, eyes, body morphs, …). Its outfits name it by Id as their RootId.
	/// </summary>
	public class RootConfig : BaseConfig
	{
		public RootConfig()
		{
		}

		/// <summary>The body slots of config.</summary>
		public RootConfig(AvakinConfig config) : base(config, ValidateRootSlot)
		{
		}

		/// <summary>The body's animations: its items whose bundle is an animation bundle.</summary>
		public List<AnimationDetails> Animations
		{
			get
			{
				return Items.Where(details => details.HasItem && AnimationDetails.IsAnimationBundle(details.BundleName))
					.Select(details => new AnimationDetails(details.SlotName) { ItemId = details.ItemId, BundleName = details.BundleName })
					.ToList();
			}
		}

		/// <summary>Root slots count as body items; every other slot belongs to the outfit.</summary>
		public static bool ValidateRootSlot(string slot)
		{
			return !string.IsNullOrEmpty(slot) && !OutfitConfig.IsOutfitSlot(slot);
		}

		/// <summary>
		/// A body of the items with those ids (unknown ids and outfit items are left out), each with
		/// its default colour. itemDefs, when given, is one entry per id in the same order, in the
		/// config's item form: its colour and placement replace the item's defaults.
		/// </summary>
		public static async UniTask<RootConfig> FromItemIds(IEnumerable<string> itemIds, IEnumerable<Dictionary<string, object>> itemDefs, bool isFemale)
		{
			var config = new RootConfig { Gender = isFemale ? AvakinConfigJson.FEMALE_CHARACTER : AvakinConfigJson.MALE_CHARACTER };
			var items = new List<IEquipmentItem>();
			foreach (string id in itemIds ?? Enumerable.Empty<string>())
			{
				IEquipmentItem item = string.IsNullOrEmpty(id) ? null : await ItemManager.GetEquipmentItem(id);
				items.Add(item != null && ValidateRootSlot(item.SlotName) ? item : null);
			}
			foreach (IEquipmentItem item in items)
			{
				if (item == null)
				{
					continue;
				}
				config.RemoveItem(item.SlotName);
				config.Items.Add(new ItemDetails(item.SlotName) { ItemId = item.ID, BundleName = item.BundleName, Color = item.DefaultColor });
			}
			List<Dictionary<string, object>> defs = itemDefs?.ToList();
			for (int i = 0; defs != null && i < items.Count && i < defs.Count; ++i)
			{
				if (items[i] == null || defs[i] == null)
				{
					continue;
				}
				var def = new Dictionary<string, object>(defs[i]) { [ItemDetails.KEY_SLOT] = items[i].SlotName };
				ItemDetails overrides = ItemDetails.FromJson(def);
				ItemDetails details = config.GetItem(items[i].SlotName);
				if (overrides.HasColour)
				{
					details.Color = overrides.Color;
				}
				if (overrides.HasColourTwo)
				{
					details.ColorTwo = overrides.ColorTwo;
				}
				details.SetDetails(overrides.GetDetails());
			}
			return config;
		}
	}
}
