/*
 * Describes one thumbnail request: the fetched UGC outfit item, its capture config, a gender flag
 * derived from the item and a callback taking image bytes and a MIME type. Jobs are built only
 * through Setup, which fetches the item on the main thread and returns null when the id does not
 * resolve to a UgcOutfitItem. ApplyExclusions and RemoveExclusions are called as a pair around
 * rendering, the second writing back the ItemExcludes value captured at construction.
 */
using System;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Inventory;
using GARRAREX;
using Ugc.Core;
using Ugc.Utils;

namespace Ugc.Thumbnail
{
	public class OutfitItemJob : IQueueJob
	{
		public readonly string ItemId;
		public readonly UgcOutfitItem UgcOutfitItem;
		public readonly ThumbnailConfig ThumbnailConfig;
		public readonly bool IsFemale;
		public readonly Action<byte[], string> OnComplete;

		/// <summary>
		/// Snapshot of ItemExcludes taken at construction. When RemoveHead is set, RemoveExclusions
		/// writes it back, replacing any change made to the item in between.
		/// </summary>
		private readonly int _itemExcludes;

		private OutfitItemJob(string itemId,
			UgcOutfitItem ugcOutfitItem,
			ThumbnailConfig thumbnailConfig,
			Action<byte[], string> onComplete = null)
		{
			ItemId = itemId;
			UgcOutfitItem = ugcOutfitItem;
			ThumbnailConfig = thumbnailConfig;
			IsFemale = UgcOutfitItem.Gender == ShopItem.eGender.FEMALE;
			OnComplete = onComplete;
			_itemExcludes = UgcOutfitItem.ItemExcludes;
		}

		/// <summary>
		/// When RemoveHead is set, three bits are ORed into ItemExcludes and existing bits are
		/// kept. For example, 0 becomes 1288 (8 + 256 + 1024), and a second call changes nothing.
		/// </summary>
		public void ApplyExclusions()
		{
			if (ThumbnailConfig.RemoveHead)
			{
				UgcOutfitItem.ItemExcludes = UgcOutfitItem.ItemExcludes | 8;
				UgcOutfitItem.ItemExcludes = UgcOutfitItem.ItemExcludes | 256;
				UgcOutfitItem.ItemExcludes = UgcOutfitItem.ItemExcludes | 1024;
			}
		}

		public void RemoveExclusions()
		{
			if (ThumbnailConfig.RemoveHead)
			{
				UgcOutfitItem.ItemExcludes = _itemExcludes;
			}
		}

		/// <summary>
		/// A null result means the item could not be fetched as a UGC outfit item.
		/// </summary>
		public static async UniTask<OutfitItemJob> Setup(string itemId, ThumbnailConfig thumbnailConfig,
			Action<byte[], string> onComplete = null)
		{
			await UniTask.SwitchToMainThread();
			if (await ItemManager.GetItem(itemId) is not UgcOutfitItem ugcOutfitItem)
			{
				LogService.LogError($"Failed to fetch UGC Outfit Item: {itemId}");
				return null;
			}

			return new OutfitItemJob(itemId, ugcOutfitItem, thumbnailConfig, onComplete);
		}
	}
}
