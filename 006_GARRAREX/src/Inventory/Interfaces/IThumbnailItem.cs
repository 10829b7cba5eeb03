/*
 * Thumbnail contract keyed by owner. GetThumbnail takes an owner and reports back through a
 * callback with a size that defaults to REGULAR. ReleaseThumbnailLock and IsLockedBy act per
 * owner, and URLs are built per size, optionally as PNG.
 */
using System;
using UnityEngine;

namespace Inventory.Interfaces
{
    public interface IThumbnailItem : IInventoryItem
    {
        Texture2D Thumbnail { get; }
        bool IsThumbnailLoaded { get; }

        void GetThumbnail(object owner, Action<IThumbnailItem> onFinishedCallback,
            ShopItem.ThumbnailSize size = ShopItem.ThumbnailSize.REGULAR);

        void ReleaseThumbnailLock(object owner);

        bool IsLockedBy(object owner);

        string GetThumbnailURL(ShopItem.ThumbnailSize size = ShopItem.ThumbnailSize.REGULAR, bool asPng = false);
    }
}
