/*
 * Describes a template set, the shared base of template variants, built from a parsed JSON
 * dictionary. It holds the id, item type, tags, shop type, category and subcategory with their
 * display strings, and the bundle it loads from. ExtractArchive reads the first .json entry of a
 * zip and builds an OutfitTemplateSet for outfit items or a plain TemplateSet otherwise. The
 * constructor logs each missing or mistyped field and carries on, so a set can end up with null
 * strings, zero keys or an empty bundle.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Utils.Extensions;

namespace Ugc.Core
{
    public class TemplateSet
    {
        public readonly string Id;
        public readonly ItemType ItemType;
        public readonly string BundleName;
        public readonly ByteData Bundle;

        public readonly List<int> Tags;
        /// <summary>
        /// Fixed values shared by every template set, which UgcItem reports as its brand, level,
        /// hidden and default-item values.
        /// </summary>
        public const string BrandID = "";
        public const int Level = 0;
        public const bool Hidden = false;
        public const bool IsDefaultItem = false;

        public readonly int Type;
        public readonly string TypeAsString;
        public readonly int Category;
        public readonly string CategoryAsString;
        public readonly int Subcategory;
        public readonly string SubcategoryAsString;
        
        protected TemplateSet(IReadOnlyDictionary<string, object> setData, string templateSetUrl = null)
        {
            // A missing id is logged and leaves Id null, and construction continues.
            if (setData.TryGetValue("id", out object id))
            {
                Id = id.ToString();
            }
            else
            {
                LogService.LogError(
                    "Template set does not contain valid 'id' field");
            }

            ItemType = FindItemType(setData);
            
            // Tags must be exactly an int array; any other shape is logged and gives an empty tag
            // list.
            if (setData.TryGetValue("tags", out object tags) &&
                tags is int[] tagsList)
            {
                Tags = new List<int>(tagsList);
            }
            else
            {
                LogService.LogError(
                    ZString.Concat(
                        "Template set does not contain valid 'tags' field: ",
                        Id));
                Tags = new List<int>();
            }

            
            if (setData.TryGetValue("type", out object type) &&
                type is int typeKey)
            {
                Type = typeKey;
                // Each int key is turned into its display string through the default shop lookup
                // table's maps.
                TypeAsString = ShopItem.DefaultLookupTable.TypeMap[Type];
            }
            else
            {
                LogService.LogError(
                    ZString.Concat(
                        "Template set does not contain valid 'type' field: ",
                        Id));
            }

            if (setData.TryGetValue("category", out object category) &&
                category is int catKey)
            {
                Category = catKey;
                CategoryAsString = ShopItem.DefaultLookupTable.CategoryMap[Category];
            }
            else
            {
                LogService.LogError(
                    ZString.Concat(
                        "Template set does not contain valid 'category' field: ",
                        Id));
            }

            if (setData.TryGetValue("subcategory", out object subcategory) &&
                subcategory is int subKey)
            {
                Subcategory = subKey;
                // A negative subcategory such as -1 reuses the category string instead of a map
                // lookup.
                SubcategoryAsString = Subcategory >= 0 ? 
                    ShopItem.DefaultLookupTable.SubcategoryMap[Subcategory] : 
                    CategoryAsString;
            }
            else
            {
                LogService.LogError(
                    ZString.Concat(
                        "Template set does not contain valid 'subcategory' field: ",
                        Id));
            }

            // This step must run after the category and subcategory steps, because the bundle name
            // and cache path are built from their strings.
            if (setData.TryGetValue("bundle", out object bundle))
            {
                string bundleEntry = bundle.ToString();
                var bundleSplit = bundleEntry.Split('_');
                // Only the second '_'-separated segment of the entry is kept. For the entry
                // 'a_b_c' and subcategory 'Hats', BundleName is 'Hats_b'. An entry with no '_'
                // throws out of the constructor.
                BundleName = ZString.Concat(SubcategoryAsString, "_", bundleSplit[1]);
                // For category 'Clothes' this gives 'Avakin/Clothes/Hats/Hats_b.Clothes'.
                string cachePath = ZString.Concat("Avakin/", CategoryAsString, "/", SubcategoryAsString, "/", BundleName, ".", CategoryAsString);
                // A set read from an archive addresses its bundle by the archive URL plus a file
                // name derived from the entry; otherwise a URL is built from the entry alone.
                if (templateSetUrl != null)
                {
                    string bundleCachePath = Utils.BundleFilename(bundleEntry);
                    this.Bundle = new ByteData(cachePath, templateSetUrl, bundleCachePath);
                }
                else
                {
                    string url = Utils.BundleUrl(bundleEntry);
                    this.Bundle = new ByteData(cachePath, url);
                }
            }
            else
            {
                this.Bundle = new ByteData();
                LogService.LogError(
                    ZString.Concat(
                        "Template set does not contain valid 'bundle' field: ", 
                        Id));
            }
        }

        public bool ContainsTag(int tagIdx)
        {
            return Tags.Contains(tagIdx);
        }

        private static ItemType FindItemType(IReadOnlyDictionary<string, object> setData)
        {
            // Enum.TryParse matches enum names case-sensitively and also accepts numeric strings.
            // A missing or unparseable item_type falls back to OUTFIT.
            if (setData.TryGetValue("item_type", out var itemType) &&
                Enum.TryParse(itemType.ToString(), out ItemType type))
            {
                return type;
            }
            return Core.ItemType.OUTFIT;
        }
        
        public static TemplateSet ExtractArchive(
            string templateSetUrl,
            ZipArchive templateSetArchive)
        {
            Dictionary<string, object> itemJSON = null;
            foreach (var entry in templateSetArchive.Entries)
            {
                // Only the first entry whose name ends in .json is read, and any later JSON
                // entries are ignored.
                if (entry.Name.EndsWith(".json"))
                {
                    itemJSON = Utils.GetJson(Utils.ExtractZipEntry(entry), templateSetUrl);
                    break;
                }
            }
            if (itemJSON != null)
            {
                if (FindItemType(itemJSON) == ItemType.OUTFIT)
                {
                    return new OutfitTemplateSet(itemJSON, templateSetUrl);
                }
                return new TemplateSet(itemJSON, templateSetUrl);
            }
            // Returns null when no JSON entry is found or when Utils.GetJson returns null.
            return null;
        }
    }
}
