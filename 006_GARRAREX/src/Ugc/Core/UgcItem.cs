/*
 * Wraps a user-made item for the item picker. Its template variant supplies the bundle, tags and
 * shop classification, a list of materials supplies the paint, and an ImageLoader handles the
 * thumbnail. Load and Unload cascade over the bundle, the AO texture and every material.
 * AwaitLoading starts loading and then waits until none of them is still in the LOADING state.
 */
using System;
using System.Collections.Generic;
using Inventory.Interfaces;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Ugc.Core
{
    public class UgcItem : IItemPickerItem
    {
        public string ID { get; }
        public string Name { get; }
        public string BundleName => TemplateVariant.BundleName;
        
        public readonly List<Material> Materials;
        public readonly TemplateVariant TemplateVariant;
        
        public Texture2D Thumbnail => _imageLoader.Image;
        public bool IsThumbnailLoaded => _imageLoader.IsLoaded;
        public IList<int> Tags => TemplateVariant.TemplateSet.Tags;
        /// <summary>
        /// These return the constants shared by every TemplateSet, so all UGC items report the same
        /// brand, level, hidden and default-item values.
        /// </summary>
        public string BrandID => TemplateSet.BrandID;
        public int Level => TemplateSet.Level;
        public bool Hidden => TemplateSet.Hidden;
        public bool IsDefaultItem => TemplateSet.IsDefaultItem;
        public int Category => TemplateVariant.TemplateSet.Category;
        public string CategoryAsString => TemplateVariant.TemplateSet.CategoryAsString;
        public int Subcategory => TemplateVariant.TemplateSet.Subcategory;
        public string SubcategoryAsString => TemplateVariant.TemplateSet.SubcategoryAsString;
        public int Type => TemplateVariant.TemplateSet.Type;
        public string TypeAsString => TemplateVariant.TemplateSet.TypeAsString;

        private bool _isLoaded;
        
        private readonly ImageLoader _imageLoader;

        protected UgcItem(string id, string name, List<Material> materials, TemplateVariant templateVariant, bool isLoadThumbnail = true)
        {
            ID = id;
            // Debug clients append the last six characters of the id: id 'item_0123456789' with
            // name 'Hat' shows as 'Hat [456789]'. An id shorter than six characters throws here.
            Name = User.DebugClient ? 
                ZString.Format("{0} [{1}]", name, id.Substring(id.Length - 6)) : name;
            Materials = materials;
            TemplateVariant = templateVariant;
            // With thumbnails turned off, the loader gets a fixed placeholder URL instead of the
            // item's thumbnail URL.
            _imageLoader = new ImageLoader(isLoadThumbnail
                                                        ? Utils.ItemThumbnailUrl(ID)
                                                        : "avacraft://placeholder");
        }
        
        public void Load()
        {
            TemplateVariant.Bundle.Load();
            TemplateVariant.AoTexture.Load();
            foreach (var material in Materials)
            {
                material.Load();
            }
        }
        
        public void Unload()
        {
            TemplateVariant.Bundle.Unload();
            TemplateVariant.AoTexture.Unload();
            foreach (var material in Materials)
            {
                material.Unload();
            }
        }
        
        public async UniTask AwaitLoading()
        {
            Load();
            // WaitUntil re-checks the condition on each player-loop update and ends once the
            // variant and every material report complete, which includes failed loads.
            await UniTask.WaitUntil(() =>
            {
                return TemplateVariant.IsLoadingComplete() && Materials.TrueForAll(material => material.IsLoadingComplete());
            });
        }
        
        
        public async UniTask AwaitBundleLoading()
        {
            // Only the bundle is loaded here, and the AO texture and materials are left untouched.
            TemplateVariant.Bundle.Load();
            await UniTask.WaitWhile(() => TemplateVariant.Bundle.Status == LoadStatus.LOADING);
        }

        public bool ContainsTag(int tagIdx)
        {
            return TemplateVariant.TemplateSet.ContainsTag(tagIdx);
        }

        public bool AreFeatureRequirementsMet()
        {
            return true;
        }

        public void GetThumbnail(object owner, Action<IThumbnailItem> onFinishedCallback, ShopItem.ThumbnailSize size = ShopItem.ThumbnailSize.REGULAR)
        {
            // The callback is wrapped so that it receives this item. The owner object is also the
            // key for the thumbnail lock that ReleaseThumbnailLock and IsLockedBy check.
            _imageLoader.GetImage(owner, () => { onFinishedCallback.AttemptInvoke(this); } , size);
        }

        public void ReleaseThumbnailLock(object owner)
        {
            _imageLoader.ReleaseThumbnailLock(owner);
        }

        public bool IsLockedBy(object owner)
        {
            return _imageLoader.IsLockedBy(owner);
        }

        public string GetThumbnailURL(ShopItem.ThumbnailSize size = ShopItem.ThumbnailSize.REGULAR, bool asPng = false)
        {
            // Returns the loader's single URL whatever size or format is requested.
            return _imageLoader.Url;
        }

        public string GetActualSubcategory()
        {
            return TemplateVariant.TemplateSet.SubcategoryAsString;
        }

        public override string ToString()
        {
            return ZString.Concat("{ id: ", ID, ", name: ", Name, ", bundle_name: ", BundleName, ", template_id: ", TemplateVariant.ID, " }");
        }
    }
}
