using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Brivator;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.ConfigurationClasses {
    /// <summary>
    /// Finds banner and flag presentation for shop items by tag. The first enabled entry whose tag
    /// the item carries wins, so list order sets priority.
    /// </summary>
    public class ShopItemCellConfig {
        /// <summary>
        /// Banner preset for disabled banners
        /// </summary>
        public static readonly BannerEntry DefaultBanner = new BannerEntry { Enabled = false };
        
        /// <summary>
        /// Banner setup for ShopItemCells and ShopItemViewers
        /// </summary>
        public List<BannerEntry> BannerSetup;
        
        /// <summary>
        /// Flag setup for ShopItemCells
        /// </summary>
        public List<FlagEntry> FlagSetup;

        /// <summary>
        /// Flag preset for disabled flags
        /// </summary>
        public static readonly FlagEntry DefaultFlag = new FlagEntry { Enabled = false };
        
        /// <summary>
        /// Reads the ShopItemCell entry on every call, and logs a warning and returns null when it
        /// is missing.
        /// </summary>
        private static ShopItemCellConfig GetRestrictEntry() {
            if (Services.Configuration.GetValue<ShopItemCellConfig>("ShopItemCell", out var config)) {
                return config;
            }
            LogService.LogWarning("Error: ShopItemBanners - missing restricted entry");
            return null;
        }
        
        /// <summary>
        /// Returns null for a null item, a missing config or an empty banner list. With itemViewer
        /// set, only entries marked ItemView qualify; otherwise any matching entry does.
        /// </summary>
        public static BannerEntry GetBannerTag(ShopItem item, bool itemViewer) {
            if (item == null) {
                return null;
            }
            
            var config = GetRestrictEntry();
            
            if (config?.BannerSetup == null || config.BannerSetup.Count == 0) {
                return null;
            }

            // Entries are tested in list order, and the first one passing both filters is
            // returned.
            return config.BannerSetup.Where(entry => entry.IsMatch(item)).FirstOrDefault(entry => {
                // Make sure item viewer banners aren't shown on cells
                return !itemViewer || entry.ItemView;
            });
        }

        /// <summary>
        /// Returns the first enabled flag whose tag the item carries. Returns null when the item,
        /// the config or the flag list is missing.
        /// </summary>
        public static FlagEntry GetFlagTag(ShopItem item) {
            if (item == null) {
                return null;
            }
            
            var config = GetRestrictEntry();
            
            if (config?.FlagSetup == null || config.FlagSetup.Count == 0) {
                return null;
            }

            return config.FlagSetup.FirstOrDefault(entry => entry.IsMatch(item));
        }

        /// <summary>
        /// A banner bound to one shop tag; its display values are resolved on the first IsMatch
        /// call.
        /// </summary>
        public class BannerEntry {
            /// <summary>
            /// Controls whether the banner is enabled or not
            /// </summary>
            public bool Enabled;
            
            /// <summary>
            /// Controls whether the banner can be shown in the item viewer or not
            /// </summary>
            public bool ItemView;

            /// <summary>
            /// Control whether banner text is forced to be uppercase or not
            /// </summary>
            public bool LocaUppercase;

            /// <summary>
            /// The loca key for the text of the banner
            /// </summary>
            public string Loca;
            
            /// <summary>
            /// The loca key for the text color
            /// </summary>
            public string LocaColor;

            /// <summary>
            /// The color of the banner
            /// </summary>
            public string Color;
            
            /// <summary>
            /// The tag this banner shows for
            /// </summary>
            public string Tag;

            /// <summary>
            /// Null until Initialise runs. If the tag resolves to no index it stays null, and each
            /// IsMatch call runs Initialise again.
            /// </summary>
            private int? TagIndex { get; set; }
            public Color BannerColor { get; private set; }
            public string BannerText { get; private set; }
            public Color BannerTextColor { get; private set; }

            /// <summary>
            /// Resolves the tag index, banner colour and text. Loca is used as raw text when it is
            /// not a localised key, uppercased if LocaUppercase is set. An empty LocaColor gives
            /// white text.
            /// </summary>
            private void Initialise() {
                TagIndex = ShopItemIndex.Get(Tag, ShopItemIndex.eType.Tag).Index();
                BannerColor = Color.FromHexString();

                if (Brivator.Localisation.IsKeyLocalised(Loca)) {
                    BannerText = LocaUppercase
                        ? Brivator.Localisation.GetText(Loca).ToUpper()
                        : Brivator.Localisation.GetText(Loca);
                } else {
                    BannerText = LocaUppercase
                        ? Loca.ToUpper()
                        : Loca;
                }

                BannerTextColor = string.IsNullOrEmpty(LocaColor)
                    ? UnityEngine.Color.white
                    : LocaColor.FromHexString();
            }

            /// <summary>
            /// Disabled entries return false before any initialisation, so localisation and tag
            /// lookups run only for enabled entries.
            /// </summary>
            public bool IsMatch(ShopItem item) {
                if (!Enabled) {
                    return false;
                }
                
                if (!TagIndex.HasValue) {
                    Initialise();
                }
                
                return TagIndex != null && item != null && item.ContainsTag((int)TagIndex);
            }
        } 
        
        /// <summary>
        /// Uses the same lazy tag matching as BannerEntry, with only an icon colour to resolve.
        /// </summary>
        public class FlagEntry {
            /// <summary>
            /// Controls whether the flag is enabled or not
            /// </summary>
            public bool Enabled;
            
            /// <summary>
            /// The icon uri of the flag
            /// </summary>
            public string Icon;
            
            /// <summary>
            /// The color of the flag
            /// </summary>
            public string Color;
            
            /// <summary>
            /// The tag this flag shows for
            /// </summary>
            public string Tag;

            private int? TagIndex { get; set; }
            public Color IconColor { get; private set; }

            private void Initialise() {
                TagIndex = ShopItemIndex.Get(Tag, ShopItemIndex.eType.Tag).Index();
                IconColor = Color.FromHexString();
            }

            public bool IsMatch(ShopItem item) {
                if (!Enabled) {
                    return false;
                }
                
                if (!TagIndex.HasValue) {
                    Initialise();
                }
                
                return TagIndex != null && item != null && item.ContainsTag((int)TagIndex);
            }
        } 
    }
}
