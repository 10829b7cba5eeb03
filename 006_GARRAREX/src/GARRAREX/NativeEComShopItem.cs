using System;
using System.Collections.Generic;
using System.Linq;

namespace GARRAREX
{
    /// <summary>
    /// Because this is a struct, every assignment, return or .Value read yields a copy. SetVariants
    /// and the lazily created mappings affect only the variable they are called on. Copies made
    /// after a mapping exists share its dictionary.
    /// </summary>
    public struct NativeEComShopItem
    {
        /// <summary> The Unique ID of the said item</summary>
        [Newtonsoft.Json.JsonProperty("itemId")]
        public ulong ItemId;

        /// <summary> The Unique Offer ID of the said item, Required to initiate purchase </summary>
        [Newtonsoft.Json.JsonProperty("offerId")]
        public string OfferId;

        /// <summary> The Cost of the said item, This is the price you should use when showing off the cost of the item </summary>
        [Newtonsoft.Json.JsonProperty("salePrice")]
        public decimal SalePrice;

        [Newtonsoft.Json.JsonProperty("name")] public string Name;

        /// <summary> The Url of the Image of the Item, You can use this to download the image file. </summary>
        [Newtonsoft.Json.JsonProperty("largeImage")]
        public string ImageURL
        {
            get => _imageURL;
            set
            {
                bool parsed = Uri.TryCreate(value, UriKind.Absolute, out Uri root);
                if (parsed)
                {
                    _imageURL = root.GetLeftPart(UriPartial.Path);
                }
            }
        }

        private string _imageURL;

        [Newtonsoft.Json.JsonProperty("shortDescription")]
        public string ShortDescription;

        /// <summary> If this item has colour variations, These would be the other item ids </summary>
        [Newtonsoft.Json.JsonProperty("variants")]
        public List<ulong> VariantIds;

        /// <summary> Attributes of the item, Colour, Size etc etc.. </summary>
        [Newtonsoft.Json.JsonProperty("attributes")]
        public NativeEComShopItemAttributes Attributes;

        /// <summary> Whichever sizes are available for this item, This overlaps with the stock value. </summary>
        [Newtonsoft.Json.JsonProperty("size")] public string Size;

        /// <summary> Whichever colour this variation is of, This is not a name of the colour, Just a hex code </summary>
        [Newtonsoft.Json.JsonProperty("color")]
        public string Colour;

        /// <summary> The Current Stock level of this item </summary>
        [Newtonsoft.Json.JsonProperty("stock")]
        public string Stock;


        #region Local Mapping

        /// <summary> A dictionary that maps size of clothing to an sorted list of colours in that clothing size </summary>
        public Dictionary<string, SortedSet<NativeEComShopItem?>> ItemSizeMapping
        {
            get
            {
                // Created on first read. A copy taken before this keeps a null field and builds
                // its own dictionary.
                if (_itemSizeMapping == null)
                {
                    _itemSizeMapping =
                        new Dictionary<string, SortedSet<NativeEComShopItem?>>();
                }

                return _itemSizeMapping;
            }
        }

        /// <summary> A dictionary that maps colour of clothing to an sorted list of sizes in that colour </summary>
        public Dictionary<string, SortedSet<NativeEComShopItem?>> ItemColourMapping
        {
            get
            {
                if (_itemColourMapping == null)
                {
                    _itemColourMapping =
                        new Dictionary<string, SortedSet<NativeEComShopItem?>>();
                }

                return _itemColourMapping;
            }
        }

        /// <summary>
        /// Null on a default or freshly deserialised item until the mapping property is first read.
        /// </summary>
        [JetBrains.Annotations.CanBeNull] private Dictionary<string, SortedSet<NativeEComShopItem?>> _itemSizeMapping;
        [JetBrains.Annotations.CanBeNull] private Dictionary<string, SortedSet<NativeEComShopItem?>> _itemColourMapping;

        #endregion

        /// <summary> The flag to use when figuring out if this is an invalid shop item</summary>
        public static NativeEComShopItem NoItemFound { get; } = new NativeEComShopItem
            {
                ItemId = ulong.MaxValue,
                OfferId = "Offer Id Not Found",
                SalePrice = 0.0m,
                Name = "Name Not Found",
                ImageURL = "Image Not Found",
                ShortDescription = "Short Description Not Found",
                VariantIds = new List<ulong> { 0 },
                Stock = "No Stock Found",
                Attributes = new NativeEComShopItemAttributes
                {
                    ActualColor = "Colour Not Found",
                    ClothingSize = "Clothing Size Not Found"
                }
            };

        /// <summary>
        /// Reads only Attributes. The top-level Colour and Size fields, used as fallbacks when
        /// building the mappings, don't count here.
        /// </summary>
        public bool HasColourAttributes => Attributes.ActualColor != null;

        public bool HasSizeAttributes => Attributes.ClothingSize != null;

        /// <summary>
        /// Null until SetVariants runs. ItemIdOfVariantWithColour, ItemIdOfVariantWithSize and
        /// AllVariants need it set.
        /// </summary>
        private List<NativeEComShopItem?> _Variants;


        public bool HasVariantIds()
        {
            return VariantIds != null && VariantIds.Count > 0;
        }

        /// <summary>
        /// The list is kept by reference and its entries are added to the existing mappings. A
        /// second call adds to the old buckets rather than replacing them, and later edits to the
        /// list show in lookups but not in the mappings.
        /// </summary>
        public void SetVariants(List<NativeEComShopItem?> variants)
        {
            _Variants = variants;
            GenerateVariantIndices();
        }

        private void GenerateVariantIndices()
        {
            if (_Variants == null)
            {
                return;
            }

            foreach (NativeEComShopItem? shopItem in _Variants)
            {
                GenerateColourSizeVariant(shopItem);
            }
        }

        private void GenerateColourSizeVariant(NativeEComShopItem? shopItem)
        {
            if (shopItem == null)
            {
                return;
            }

            // Attribute values win over the top-level Size and Colour fields. A variant missing
            // either is logged and left out of both mappings, though it stays in _Variants.
            string size = shopItem.Value.Attributes.ClothingSize ?? shopItem.Value.Size;
            string colour = shopItem.Value.Attributes.ActualColor ?? shopItem.Value.Colour;

            if (size == null || colour == null)
            {
                LogService.Log("NativeEComShopItem_Extensions::GenerateColourSizeVariant", null);
                return;
            }

            if (ItemSizeMapping.ContainsKey(size))
            {
                ItemSizeMapping[size].Add(shopItem);
            }
            else
            {
                // Each size bucket is ordered by colour and each colour bucket by size. SortedSet
                // keeps only the first of any items its comparer ranks equal, so such variants
                // leave one entry in that bucket.
                ItemSizeMapping[size] = new SortedSet<NativeEComShopItem?>(new NativeEComColourComparer())
                {
                    shopItem
                };
            }

            if (ItemColourMapping.ContainsKey(colour))
            {
                ItemColourMapping[colour].Add(shopItem);
            }
            else
            {
                ItemColourMapping[colour] = new SortedSet<NativeEComShopItem?>(new NativeEComSizeComparer())
                {
                    shopItem
                };
            }
        }


        /// <summary>
        /// Never returns null. An unknown size gives a new one-element set holding NoItemFound, so
        /// callers test for ItemId == ulong.MaxValue. A known size returns the live bucket, and
        /// changing it alters the mapping. Size must not be null, as Dictionary.ContainsKey throws
        /// on a null key.
        /// </summary>
        public SortedSet<NativeEComShopItem?> GetItemsWithSize(string size)
        {
            if (ItemSizeMapping == null || ItemSizeMapping.Count == 0 || !ItemSizeMapping.ContainsKey(size))
            {
                return new SortedSet<NativeEComShopItem?>
                {
                    NoItemFound
                };
            }

            SortedSet<NativeEComShopItem?> items = ItemSizeMapping[size];
            if (items == null)
            {
                items = new SortedSet<NativeEComShopItem?>
                {
                    NoItemFound
                };
            }

            return items;
        }

        /// <summary>
        /// Same contract as GetItemsWithSize, keyed by colour.
        /// </summary>
        public SortedSet<NativeEComShopItem?> GetItemsWithColour(string colour)
        {
            if (ItemColourMapping == null || ItemColourMapping.Count == 0 || !ItemColourMapping.ContainsKey(colour))
            {
                return new SortedSet<NativeEComShopItem?>
                {
                    NoItemFound
                };
            }

            SortedSet<NativeEComShopItem?> items = ItemColourMapping[colour];
            if (items == null)
            {
                items = new SortedSet<NativeEComShopItem?>
                {
                    NoItemFound
                };
            }

            return items;
        }


        public ulong ItemIdOfVariantWithColour(string colour)
        {
            // Matches the top-level Colour exactly and case-sensitively, not
            // Attributes.ActualColor as the mapping does. The first match in list order wins, and
            // every non-null variant reached needs Colour set, or Equals throws.
            foreach (NativeEComShopItem? variant in _Variants)
            {
                if (variant != null && variant.Value.Colour.Equals(colour))
                {
                    return variant.Value.ItemId;
                }
            }

            return ulong.MaxValue;
        }

        public ulong ItemIdOfVariantWithSize(string size)
        {
            // As above, on the top-level Size field.
            foreach (NativeEComShopItem? variant in _Variants)
            {
                if (variant != null && variant.Value.Size.Equals(size))
                {
                    return variant.Value.ItemId;
                }
            }

            return ulong.MaxValue;
        }

        /// <summary> Attempts to get a item Id of a variant with the 2 attributes outlined, If it doesnt exist, returns ulong.MaxValue.</summary>
        public ulong ItemIdOfVariantWithAttributes(string colour, string size)
        {
            if (_Variants == null)
            {
                return ulong.MaxValue;
            }

            // Both Attributes fields must be non-null on every non-null variant reached before a
            // match.
            foreach (NativeEComShopItem? variant in _Variants)
            {
                if (variant != null && variant.Value.Attributes.ActualColor.Equals(colour) &&
                    variant.Value.Attributes.ClothingSize.Equals(size))
                {
                    return variant.Value.ItemId;
                }
            }

            return ulong.MaxValue;
        }

        /// <summary>
        /// Returns a copy of the stored variant, or NoItemFound when there are no variants or none
        /// has the id.
        /// </summary>
        public NativeEComShopItem VariantWithId(ulong itemId)
        {
            if (_Variants == null)
            {
                return NoItemFound;
            }

            foreach (NativeEComShopItem? variant in _Variants)
            {
                if (variant != null && variant.Value.ItemId.Equals(itemId))
                {
                    return variant.Value;
                }
            }

            return NoItemFound;
        }

        public IEnumerable<NativeEComShopItem?> AllVariants(bool includeSelf = true)
        {
            if (includeSelf)
            {
                // The stored list is returned as is, null if SetVariants was never called.
                return _Variants;
            }

            // A lambda inside a struct can't capture this, so ItemId is copied to a local first.
            // Entries must be non-null, since .Value is read on each, and the filter runs only
            // when the result is enumerated.
            ulong id = ItemId;
            return _Variants.Where(variant => variant.Value.ItemId != id);
        }

        public bool IsAvailable()
        {
            // Only the exact, case-sensitive text "Available" counts. A null Stock throws.
            return Stock.Equals("Available");
        }

        /// <summary> Checks if the item has any missing properties </summary>
        public bool IsValid()
        {
            // Stops at the first missing field and logs only that one. ImageURL is also null when
            // the JSON value wasn't an absolute URL, because the setter drops it.
            if (OfferId == null)
            {
                LogService.Log("NativeEComShopItem OfferId is null", null);
                return false;
            }

            if (Name == null)
            {
                LogService.Log("NativeEComShopItem Name is null", null);
                return false;
            }

            if (ImageURL == null)
            {
                LogService.Log("NativeEComShopItem ImageURL is null", null);
                return false;
            }

            if (ShortDescription == null)
            {
                LogService.Log("NativeEComShopItem ShortDescription is null", null);
                return false;
            }

            return true;
        }
    }
}
