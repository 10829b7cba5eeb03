using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cysharp.Threading.Tasks;
using Inventory;
using Inventory.Interfaces;
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// An outfit (the worn part of an avakin, also a saved look): the items of the outfit slots,
	/// the body it was saved on (RootId), its photo (ImageId) and the slots it leaves out.
	/// </summary>
	public class OutfitConfig : BaseConfig
	{
		public const string KEY_ROOT_ID = "root_id";
		public const string KEY_IMAGE_ID = "image_id";
		public const string KEY_EXCLUDES = "excludes";

		public string RootId { get; set; }
		public string ImageId { get; set; }

		/// <summary>Slots this outfit leaves empty on purpose (the photo shows them bare).</summary>
		public List<string> ExcludedSlots { get; private set; } = new List<string>();

		public bool HiddenUnderwear
		{
			get
			{
				return Properties.TryGetValue(AvakinConfigJson.KEY_HIDDEN_UNDERWEAR, out object value) && string.Equals(Convert.ToString(value, CultureInfo.InvariantCulture), "True", StringComparison.OrdinalIgnoreCase);
			}
			set
			{
				Properties[AvakinConfigJson.KEY_HIDDEN_UNDERWEAR] = value ? "True" : "False";
			}
		}

		public OutfitConfig()
		{
		}

		/// <summary>The outfit slots of config.</summary>
		public OutfitConfig(AvakinConfig config) : base(config, IsOutfitSlot)
		{
		}

		public static bool IsOutfitSlot(string slot)
		{
			return Array.IndexOf(AvakinConfigJson.OutfitSlots, slot) >= 0;
		}

		public void AddExclude(string slot)
		{
			if (!ExcludedSlots.Contains(slot))
			{
				ExcludedSlots.Add(slot);
			}
		}

		public void ClearExcludes()
		{
			ExcludedSlots.Clear();
		}

		public OutfitConfig Clone()
		{
			var clone = new OutfitConfig();
			clone.Deserialise(CreateJsonDictionary());
			clone.Id = Id;
			clone.JWT = JWT;
			return clone;
		}

		public override bool IsSameAs(BaseConfig other)
		{
			return base.IsSameAs(other) && (!(other is OutfitConfig outfit) || outfit.HiddenUnderwear == HiddenUnderwear);
		}

		public override void Deserialise(Dictionary<string, object> data)
		{
			base.Deserialise(data);
			RootId = data.TryGetValue(KEY_ROOT_ID, out object rootId) ? rootId as string : null;
			ImageId = data.TryGetValue(KEY_IMAGE_ID, out object imageId) ? imageId as string : null;
			ExcludedSlots = data.TryGetValue(KEY_EXCLUDES, out object excludes) && excludes is IEnumerable list && !(excludes is string)
				? list.OfType<string>().ToList()
				: new List<string>();
			if (!data.ContainsKey(AvakinConfigJson.KEY_HIDDEN_UNDERWEAR))
			{
				Properties.Remove(AvakinConfigJson.KEY_HIDDEN_UNDERWEAR);
			}
		}

		public override Dictionary<string, object> CreateJsonDictionary()
		{
			Dictionary<string, object> json = base.CreateJsonDictionary();
			if (!string.IsNullOrEmpty(RootId))
			{
				json[KEY_ROOT_ID] = RootId;
			}
			if (!string.IsNullOrEmpty(ImageId))
			{
				json[KEY_IMAGE_ID] = ImageId;
			}
			if (ExcludedSlots.Count > 0)
			{
				json[KEY_EXCLUDES] = ExcludedSlots.Cast<object>().ToList();
			}
			return json;
		}

		public static OutfitConfig FromJson(Dictionary<string, object> json)
		{
			var config = new OutfitConfig();
			config.Deserialise(json);
			return config;
		}

		/// <summary>An outfit of the given items, each in its slot with its default colour.</summary>
		public static OutfitConfig FromItems(IEnumerable<IEquipmentItem> items, bool isFemale)
		{
			var config = new OutfitConfig { Gender = isFemale ? AvakinConfigJson.FEMALE_CHARACTER : AvakinConfigJson.MALE_CHARACTER };
			foreach (IEquipmentItem item in items)
			{
				if (item == null || string.IsNullOrEmpty(item.SlotName))
				{
					continue;
				}
				config.RemoveItem(item.SlotName);
				config.Items.Add(new ItemDetails(item.SlotName) { ItemId = item.ID, BundleName = item.BundleName, Color = item.DefaultColor });
			}
			return config;
		}

		public static UniTask<OutfitConfig> FromItemIds(IEnumerable<string> itemIds, bool isFemale)
		{
			return FromItemIds(itemIds, null, isFemale);
		}

		/// <summary>
		/// An outfit of the items with those ids (unknown ids are left out). itemDefs, when given,
		/// is one entry per id in the same order, in the config's item form: its colour and
		/// placement replace the item's defaults.
		/// </summary>
		public static async UniTask<OutfitConfig> FromItemIds(IEnumerable<string> itemIds, IEnumerable<Dictionary<string, object>> itemDefs, bool isFemale)
		{
			var items = new List<IEquipmentItem>();
			foreach (string id in itemIds ?? Enumerable.Empty<string>())
			{
				items.Add(string.IsNullOrEmpty(id) ? null : await ItemManager.GetEquipmentItem(id));
			}
			OutfitConfig config = FromItems(items, isFemale);
			List<Dictionary<string, object>> defs = itemDefs?.ToList();
			if (defs == null)
			{
				return config;
			}
			for (int i = 0; i < items.Count && i < defs.Count; ++i)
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
				details.ValmetixDepth = overrides.ValmetixDepth;
			}
			return config;
		}
	}
}
