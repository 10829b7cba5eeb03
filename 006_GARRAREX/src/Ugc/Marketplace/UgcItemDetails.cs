/*
 * Turns raw marketplace browse results into MarketplaceItem objects. ExtractItemData walks each
 * result and parses its embedded metadata JSON for the item ID. It then builds a UgcItemDetails
 * from the result plus that metadata. The constructor reads fixed fields and groups the item's
 * tags by prefix through ExtractItemTags. Results without a usable metadata blob or a string item
 * ID are skipped.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using GARRAREX.Utils;
using States.Marketplace;
using UnityEngine;

namespace Ugc.Marketplace
{
    public class UgcItemDetails
    {
        public readonly string ItemId;
        public readonly string ItemName;
        public readonly HashSet<string> Gender;
        public readonly HashSet<string> ShopType;
        public readonly HashSet<string> ShopSubType;
        public readonly int PagePosition;
        public readonly string Description;
        public readonly int Cost;
        public readonly DateTime ListingDate;
        public readonly HashSet<string> Tags;
        public readonly HashSet<string> Colours;
        public readonly HashSet<string> Style;
        
        public string UserId { get; set; }

        /// <summary>
        /// itemData must hold date_added, name, summary, price and tags, and itemMetaData must hold
        /// the user ID key. A missing key throws from the dictionary indexer, and ExtractItemData
        /// does not catch it, so one such result stops the whole extraction.
        /// </summary>
        private UgcItemDetails(string itemId, Dictionary<string, object> itemData, Dictionary<string, object> itemMetaData, int pagePosition)
        {
            ItemId = itemId;
            // date_added is converted to a 64-bit integer before the UnixTime helper turns it into
            // a local DateTime.
            ListingDate = UnixTime.SecondsToDateTimeLocal(Convert.ToInt64(itemData["date_added"]));
            ItemName = itemData["name"].ToString();
            Description = itemData["summary"].ToString();
            Cost = Convert.ToInt32(itemData["price"]);

            UserId = itemMetaData["avakin_user_id"].ToString();
            
            PagePosition = pagePosition;
            var itemTags = ExtractItemTags(itemData);
            
            // Each set holds the full tag strings for that prefix, or is null when the item has no
            // tag with it. For example, tags GENDER_female and SHOPTYPE_dress give Gender
            // {GENDER_female}, ShopType {SHOPTYPE_dress} and a null ShopSubType.
            Gender = itemTags.GetValueOrDefault("GENDER");
            ShopType = itemTags.GetValueOrDefault("SHOPTYPE");
            ShopSubType = itemTags.GetValueOrDefault("SHOPSUBTYPE");
            Colours = itemTags.GetValueOrDefault("PRIMARYCOLOUR");
            Style = itemTags.GetValueOrDefault("STYLE");
            
            Tags = null;
        }

        public static List<MarketplaceItem> ExtractItemData(Dictionary<string, object>[] marketplaceItems)
        {
            List<MarketplaceItem> items = new List<MarketplaceItem>();
            // i counts only the items actually added, so skipped results leave no gaps in
            // PagePosition. With results A, B (no blob) and C, A gets 0 and C gets 1.
            var i = 0;
            foreach (var marketplaceItem in marketplaceItems)
            {
                // Extract the item metadata from the JSON blob
                var itemMetadataBlob = marketplaceItem.TryGetValue("metadata_blob", out var metadataBlobValue) ? metadataBlobValue as string : null;
                if (itemMetadataBlob == null) continue;
                
                // Parse the item metadata JSON blob
                var itemMetaData = JsonReader.Deserialize<Dictionary<string, object>>(itemMetadataBlob);

                // Extract the item ID from the metadata blob, ignore if the ID does not exist
                if (itemMetaData == null || itemMetaData.TryGetValue("item_id", out var itemId) == false) continue;
                if (itemId is not string itemIdString) continue;
                
                // Build the full UgcItemDetails metadata object
                var itemDetails = new UgcItemDetails(itemIdString, marketplaceItem, itemMetaData, i);

                // Build the marketplace item and add it to the list
                var item = new MarketplaceItem(itemIdString, itemDetails);
                items.Add(item);
                i++;
            }
            
            return items;
        }

        private static Dictionary<string, HashSet<string>> ExtractItemTags(Dictionary<string, object> itemData)
        {
            Dictionary<string, HashSet<string>> itemTags = new();
            
            // Anything other than an array of dictionaries yields an empty map, which leaves every
            // tag set on the item null.
            var tags = itemData["tags"] as Dictionary<string, object>[];
            if (tags != null)
            {
                foreach (var tag in tags)
                {
                    if (tag.TryGetValue("name", out var tagName))
                    {
                        if (tagName is not string tagString) continue;
                            
                        // The key is the text before the first underscore, so SHOPSUBTYPE_t_shirt
                        // is filed under SHOPSUBTYPE. A tag with no underscore becomes its own
                        // key.
                        var tagKey = tagString.Split('_')[0];
                        if (!itemTags.ContainsKey(tagKey))
                            itemTags.Add(tagKey, new HashSet<string>());
                        itemTags[tagKey].Add(tagString);
                    }   
                }
            }
            return itemTags;
        }
    }
}
