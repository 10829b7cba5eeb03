/*
 * Wraps one marketplace entry, an ID plus its item details, so item-picker, thumbnail and
 * inventory views can show it. The constructor builds one image loader from a URL derived from the
 * ID. Loading, owner locks and releases all go through that loader. The name comes from the
 * details, while category, shop and tag members return fixed values.
 */
using System;
using System.Collections.Generic;
using Inventory.Interfaces;
using GARRAREX.Utils.Extensions;
using Ugc;
using Ugc.Core;
using Ugc.Marketplace;

namespace States.Marketplace
{
    public class MarketplaceItem : IItemPickerItem, IThumbnailItem, IInventoryItem
    {
        private readonly ImageLoader _imageLoader;

        /// <summary>
        /// Reflects the loader's current image; check IsThumbnailLoaded before relying on it.
        /// </summary>
        public UnityEngine.Texture2D Thumbnail => _imageLoader.Image;

        public string ID { get; }
        public UgcItemDetails ItemDetails { get; }

        public string Name => ItemDetails.ItemName;
        public string BundleName => "NOT IMPLEMENTED";
        public bool IsThumbnailLoaded => _imageLoader.IsLoaded;

        // ITagItem
        public IList<int> Tags => new List<int>();

        // IShopItem
        public string BrandID => "NOT IMPLEMENTED";
        public int Level => 0;
        public bool Hidden => false;
        public bool IsDefaultItem => false;

        // ICategoryItem
        public int Category => -1;
        public string CategoryAsString => "NOT IMPLEMENTED";
        public int Subcategory => -1;
        public string SubcategoryAsString => "NOT IMPLEMENTED";
        public int Type => -1;
        public string TypeAsString => "NOT IMPLEMENTED";

        public MarketplaceItem(string itemId, UgcItemDetails itemDetails)
        {
            ID = itemId;
            ItemDetails = itemDetails;
            // The thumbnail URL depends only on the ID, not on the item details.
            var url = Ugc.Core.Utils.ItemThumbnailUrl(ID);
            _imageLoader = new ImageLoader(url);
        }

        public bool AreFeatureRequirementsMet()
        {
            throw new NotImplementedException();
        }

        public void GetThumbnail(
            object owner,
            Action<IThumbnailItem> onFinishedCallback,
            ShopItem.ThumbnailSize size = ShopItem.ThumbnailSize.REGULAR)
        {
            // The size goes to the loader, and once it reports the image the callback gets this
            // item through AttemptInvoke.
            _imageLoader.GetImage(
                owner,
                () => onFinishedCallback.AttemptInvoke(this),
                size);
        }

        public void ReleaseThumbnailLock(object owner)
        {
            _imageLoader.ReleaseThumbnailLock(owner);
        }

        public bool IsLockedBy(object owner)
        {
            return _imageLoader.IsLockedBy(owner);
        }

        /// <summary>
        /// Both parameters are ignored: the single URL built in the constructor is returned for
        /// every size and format.
        /// </summary>
        public string GetThumbnailURL(
            ShopItem.ThumbnailSize size = ShopItem.ThumbnailSize.REGULAR,
            bool asPng = false)
        {
            return _imageLoader.Url;
        }

        public bool ContainsTag(int tagIdx)
        {
            throw new NotImplementedException();
        }

        public string GetActualSubcategory()
        {
            throw new NotImplementedException();
        }
    }
}
