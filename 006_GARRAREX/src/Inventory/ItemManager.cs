using System.Collections.Generic;
using Brivator;
using Cysharp.Threading.Tasks;
using GARRAREX;
using Inventory.Interfaces;
using Ugc.Core;

namespace Inventory
{
	/// <summary>
	/// Finds items by id whichever store holds them: the player-made (UGC) items from the UGC item
	/// controller, every other item from the shop's catalogue.
	/// </summary>
	public static class ItemManager
	{
		/// <summary>The item with this id, or null.</summary>
		public static async UniTask<IItemPickerItem> GetItem(string itemId)
		{
			if (string.IsNullOrEmpty(itemId))
			{
				return null;
			}

			if (Ugc.Core.Utils.IsUgcItem(itemId))
			{
				return await Services.UgcItemController.GetItem(itemId);
			}

			return await Services.Shop.GetItem(itemId);
		}

		/// <summary>The equipment item with this id, or null (also for an item that is not equipment).</summary>
		public static async UniTask<IEquipmentItem> GetEquipmentItem(string itemId)
		{
			return await GetItem(itemId) as IEquipmentItem;
		}

		/// <summary>The equipment items of these details, in their order; unknown ids are left out.</summary>
		public static async UniTask<List<IEquipmentItem>> GetEquipmentItems(List<ItemDetails> details)
		{
			var result = new List<IEquipmentItem>(details.Count);
			foreach (ItemDetails detail in details)
			{
				IEquipmentItem item = await GetEquipmentItem(detail.ItemId);
				if (item != null)
				{
					result.Add(item);
				}
			}

			return result;
		}

		/// <summary>The items an avatar's configuration wears, in its order; unknown ids are left out.</summary>
		public static async UniTask<List<IItemPickerItem>> GetConfigItems(AvakinConfig config)
		{
			var result = new List<IItemPickerItem>();
			foreach (ItemDetails detail in config.GetDetails())
			{
				IItemPickerItem item = await GetItem(detail.ItemId);
				if (item != null)
				{
					result.Add(item);
				}
			}

			return result;
		}

		/// <summary>Every item of the shop's catalogue and the player's own UGC items.</summary>
		public static async UniTask<ICollection<IItemPickerItem>> GetAllItems()
		{
			var future = Services.Shop.GetAllItemsAsync();
			await future.ToUniTask();

			var result = new List<IItemPickerItem>(future.Get());
			foreach (UgcItem item in await Services.UgcItemController.GetOwnedItems())
			{
				if (item != null)
				{
					result.Add(item);
				}
			}

			return result;
		}
	}
}
