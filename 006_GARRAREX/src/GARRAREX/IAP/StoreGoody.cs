/*
 * Collects what a store transaction grants the player from CMS dictionaries and turns it into
 * claim-screen entries. Setup reads a "type" and a "value" dictionary and routes the value to one
 * handler per give type, while SetupSubscription reads the monetary, xp_boost and items keys
 * straight from subscription data. Both can be called repeatedly, and each call adds to the same
 * state. Currency collects in one Wallet, experience in a second, item IDs in a list, a fallback
 * balance in a summed struct and an XP boost as a whole percentage. GenerateAwardData reads that
 * state, resolves item IDs through the shop service and builds an ordered list of claim entries.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.IAP
{
    /// <summary>
    /// This class is a central place to handle what we give the player when we do store transactions
    /// The data file we pass over from CMS will contain the key:"type" with one of the eGiveType enums below and
    /// the key:"value" with a dictionary of string:object, object containing all sorts of data for the given type
    /// </summary>
    /// <remarks>
    /// Examples:
    /// From the Shopping rules document:
    ///     type:0, value: crowns: 10000, coins: 5000
    /// From the Item rules document - item_rewards:
    ///     type:1, value: items_list[{0} -> {value}]     {value} should be a list of strings, the strings can either be representing
    ///     the 'type' of item, or the uniqueID to reference a item. If it's a 'type', we will reference a shopitem in the services
    ///     (either current, or older versions). since possibly many actual items share the the uniqueID
    /// </remarks>
    public class StoreGoody
    {
        /// <summary>
        /// Wallet key that the AgeVerification property reads, as a currency like any other.
        /// </summary>
        private const string AgeVerificationCurrency = "AgeVerificationVoucher";

        /// <summary>
        /// Numeric values are what the CMS "type" key holds; 2 to 4 have no member, so such a type
        /// falls through Setup's switch and only the fallback balance is read.
        /// </summary>
        private enum eGiveType
        {
            giveOutMonetary, // 0, currency etc.
            giveOutItem, // 1, 'in-game' items
            giveOutXp = 5,
            giveOutXpBoost = 6,
            giveOutCraftCoins = 7
        }

        /// <summary>
        /// The grants the debug menu builds, as their "type" values: an item bought gives out its
        /// items, a bonus to the inventory its xp.
        /// </summary>
        public enum eType
        {
            /// <summary>
            /// Values equal the matching give types, so a debug grant built with these routes
            /// through the same Setup switch cases.
            /// </summary>
            ItemBought = (int)eGiveType.giveOutItem,
            BonusInventory = (int)eGiveType.giveOutXp
        }

        /// <summary>
        /// Read from the "modificator" key of the item value data; a missing key leaves NONE, which
        /// makes HandleItems store nothing.
        /// </summary>
        private enum eModificator
        {
            NONE, //no need to define, but we know we don't do anything should we encounter this value
            ALL, // all items are given (this is what we generally do)
            ONE // open up the menu to select the item we want - this is what we do for 'mystery' item boxes etc.
        }

        public int Crowns => m_Wallet.Crowns;
        public int Coins => m_Wallet.Coins;
        public int Gems => m_Wallet.Gems;
        public int BuildNormal => m_Wallet.NormalBoostTokens;
        public int BuildSuper => m_Wallet.SuperBoostTokens;
        public int AgeVerification => m_Wallet.GetValue(AgeVerificationCurrency);
        /// <summary>
        /// Stays null until an item handler first stores IDs, so readers should go through
        /// HasItems, which treats null as empty.
        /// </summary>
        public List<string> Items { get; private set; }

        public int AvakinXp => m_Xp.GetValue("avakinlife");
        public List<string> CurrencyKeys => m_Wallet.GetStoredKeys();

        // Expose data for external components to process, if needed.
        public Dictionary<string, int> CurrencyData => m_Wallet.GetData();
        public Dictionary<string, int> XPData => m_Xp.GetData();
        /// <summary>
        /// Two separate wallets keep currency and experience apart, so an XP key never appears in
        /// CurrencyKeys or on the currency claim entries.
        /// </summary>
        private readonly Wallet m_Wallet = new();
        private readonly Wallet m_Xp = new();

        public bool HasItems => Items is { Count: > 0 };
        public FallbackCurrency FallbackCurrencyData { get; private set; }

        /// <summary>
        /// Null means no boost; it is only set to a positive percentage, and a later boost replaces
        /// the value rather than adding to it.
        /// </summary>
        private int? m_XpBoost;
        public struct FallbackCurrency
        {
            public int Crowns;
            public int Gems;
            public int Coins;

            /// <summary>
            /// Any of the three keys that is missing or unreadable becomes 0, so a partial
            /// dictionary still yields a usable value.
            /// </summary>
            public static FallbackCurrency FromDictionary(Dictionary<string, object> dict)
            {
                return new FallbackCurrency
                {
                    Crowns = (dict.GetValidEntry("crowns", out int crowns) ? crowns : 0),
                    Gems = (dict.GetValidEntry("gems", out int gems) ? gems : 0),
                    Coins = (dict.GetValidEntry("coins", out int coins) ? coins : 0)
                };
            }

            /// <summary>
            /// Lets HandleFallbackCurrency accumulate with +=; the struct's default is all zeros,
            /// so the first addition just copies the parsed values.
            /// </summary>
            public static FallbackCurrency operator +(FallbackCurrency a, FallbackCurrency b)
            {
                return new FallbackCurrency()
                {
                    Crowns = a.Crowns + b.Crowns, Gems = a.Gems + b.Gems, Coins = a.Coins + b.Coins
                };
            }
        }

        /// <summary>
        /// Sets up this store good with the passed in data
        /// </summary>
        /// <param name="data">The data, hopefully passed in with 2 keys 'type' and 'value'</param>
        public void Setup(Dictionary<string, object> data)
        {
            // Without a "value" dictionary the method returns before the fallback balance is read,
            // so nothing at all is recorded.
            if (!data.GetValidEntry("value", out Dictionary<string, object> valueData, null))
            {
                return;
            }

            // A missing "type" key resolves to giveOutMonetary, so untyped data is treated as
            // currency.
            switch (GetGiveType(data))
            {
                case eGiveType.giveOutMonetary:
                    HandleMonetary(valueData);
                    break;
                case eGiveType.giveOutItem:
                    HandleItems(valueData);
                    break;
                case eGiveType.giveOutXp:
                    HandleXp(valueData);
                    break;
                case eGiveType.giveOutXpBoost:
                    HandleXpBoost(valueData);
                    break;
                case eGiveType.giveOutCraftCoins:
                    HandleCraftCoins(valueData);
                    break;
            }

            // Runs after every give type, so fallback_balance can sit beside currency, items or XP
            // in the same value dictionary.
            HandleFallbackCurrency(valueData);
        }

        /// <summary>
        /// Sets a store good depending on shop rules for subscriptions.
        /// </summary>
        /// <param name="data"></param>
        public void SetupSubscription(Dictionary<string, object> data)
        {
            // The keys are checked independently, so one subscription dictionary can grant
            // currency, a boost and items together.
            if (data.ContainsKey("monetary"))
            {
                HandleMonetary(data);
            }
            
            if (data.ContainsKey("xp_boost"))
            {
                HandleXpBoostSubs(data);
            }

            if (data.ContainsKey("items"))
            {
                HandleItemsSubs(data);
            }
        }

        public bool HasValue(string valueType)
        {
            return GetValue(valueType) > 0;
        }

        /// <summary>
        /// Only reads the currency wallet; XP keys return whatever that wallet reports for an
        /// unknown key.
        /// </summary>
        public int GetValue(string valueType)
        {
            return m_Wallet.GetValue(valueType);
        }

        /// <summary>
        /// Any cost type other than the four listed throws ArgumentOutOfRangeException instead of
        /// returning 0.
        /// </summary>
        public int GetShopCostTypeValue(ShopItem.Types.eCostType costType)
        {
            return costType switch
            {
                ShopItem.Types.eCostType.Crowns => Crowns,
                ShopItem.Types.eCostType.Coins => Coins,
                ShopItem.Types.eCostType.Gems => Gems,
                ShopItem.Types.eCostType.Free => 0,
                _ => throw new ArgumentOutOfRangeException(nameof(costType), costType, null)
            };
        }

        private void HandleCraftCoins(IDictionary<string, object> data)
        {
            // Both levels must be present: craft_coins must hold an expected_monetary dictionary,
            // otherwise nothing is added.
            if (!data.GetValidEntry("craft_coins", out Dictionary<string, object> craftCoins, null)
                || !craftCoins.GetValidEntry("expected_monetary", out Dictionary<string, object> monetary))
            {
                return;
            }

            // Increment is called once per key, with the key and the whole dictionary, so the
            // wallet looks up each amount itself.
            foreach (var pair in monetary)
            {
                m_Wallet.Increment(pair.Key, monetary);
            }
        }

        private void HandleFallbackCurrency(IDictionary<string, object> data)
        {
            if (!data.GetValidEntry("fallback_balance", out Dictionary<string, object> fallbackCurrency))
            {
                return;
            }

            // Summed rather than assigned, so repeated Setup calls build a running fallback total.
            FallbackCurrencyData += FallbackCurrency.FromDictionary(fallbackCurrency);
        }

        private void HandleMonetary(IDictionary<string, object> data)
        {
            if (!data.GetValidEntry("monetary", out Dictionary<string, object> monetary))
            {
                return;
            }

            // Same per-key Increment pattern as the craft coins, reading the "monetary" dictionary
            // instead.
            foreach (var pair in monetary)
            {
                m_Wallet.Increment(pair.Key, monetary);
            }
        }

        private void HandleItems(IDictionary<string, object> data)
        {
            if (data == null || data.Count == 0)
            {
                return;
            }

            // The modificator is read before items_list, but it only matters once a list is found.
            var modificator = GetModificator(data);
            if (!data.GetValidEntry("items_list", out string[] items))
            {
                return;
            }

            switch (modificator)
            {
                case eModificator.ALL:
                    // ALL appends without checking for duplicates, unlike the subscription path.
                    if (Items == null)
                    {
                        Items = new List<string>(items);
                    }
                    else
                    {
                        Items.AddRange(items);
                    }

                    break;
                // ONE is logged as an error and its items are dropped, and NONE matches no case,
                // so neither changes Items.
                case eModificator.ONE:
                    LogService.LogError("Error: StoreGoody, we currently don't handle this type", null,
                        "C:\\Users\\FentaVel\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\IAP\\StoreGoody.cs");
                    break;
            }
        }

        private void HandleItemsSubs(IDictionary<string, object> data)
        {
            // Each entry of "items" is a dictionary; only its unique_id string is used.
            if (!data.GetValidEntry("items", out Dictionary<string, object>[] items) || items == null || items.Length == 0)
            {
                return;
            }

            // Sized to the incoming count when the list is created here; an existing list is
            // reused.
            Items ??= new List<string>(items.Length);

            foreach (var item in items)
            {
                item.GetValidEntry("unique_id", out string uniqueId, null);

                // Entries without a unique_id are skipped and IDs already present are not added
                // again, so subscription items stay unique.
                if (!string.IsNullOrEmpty(uniqueId) && !Items.Contains(uniqueId))
                {
                    Items.Add(uniqueId);
                }
            }
        }

        private void HandleXp(IDictionary<string, object> data)
        {
            if (!data.GetValidEntry("xp", out Dictionary<string, object> xp))
            {
                return;
            }

            // The xp dictionary keys feed the XP wallet; AvakinXp reads only the "avakinlife" key
            // from it.
            foreach (var pair in xp)
            {
                m_Xp.Increment(pair.Key, xp);
            }
        }

        /// <summary>
        /// The multiplier is a factor of the base, turned into a whole bonus percentage: 1.5
        /// becomes 150, minus 100 gives 50, stored as 50.
        /// </summary>
        private void HandleXpBoost(IDictionary<string, object> data, string key = "multiplier")
        {
            if (data.GetValidEntry(key, out float boostMultiplier, 0.0f))
            {
                boostMultiplier *= 100.0f;
                boostMultiplier -= 100.0f; // 100% + 10% = 110%, remove 100 for actual bonus value
                // A factor of 1.0 or less gives zero or a negative bonus, which is ignored so an
                // earlier boost survives.
                if (boostMultiplier > 0)
                {
                    // The cast truncates any fraction toward zero.
                    m_XpBoost = (int)boostMultiplier;
                }
            }
        }

        private void HandleXpBoostSubs(IDictionary<string, object> data)
        {
            // The boost applies only when xp_boost is a non-empty dictionary whose boost_enabled
            // flag reads as true; a missing flag counts as false.
            if (data.GetValidEntry("xp_boost", out Dictionary<string, object> xpBoost) && xpBoost != null
                                                                                       && xpBoost.Count > 0
                                                                                       && xpBoost
                                                                                           .GetValidEntry(
                                                                                               "boost_enabled",
                                                                                               out bool boostEnabled,
                                                                                               false) && boostEnabled)
            {
                // Subscription data names the factor "boost_factor", so the shared handler is
                // given that key in place of "multiplier".
                HandleXpBoost(xpBoost, "boost_factor");
            }
        }

        private static eGiveType GetGiveType(IDictionary<string, object> data)
        {
            var giveType = eGiveType.giveOutMonetary;

            if (data.GetValidEntry("type", out int givenType))
            {
                try
                {
                    // A cast to an enum does not check range, so an unlisted number becomes an
                    // eGiveType value that no Setup case handles.
                    giveType = (eGiveType)givenType;
                }
                catch (Exception e)
                {
                    LogService.Log("IAP", ZString.Format("StoreGoodies - modificator type:({0}) - Exception:({1})", givenType, e.Message));
                }
            }

            return giveType;
        }

        private static eModificator GetModificator(IDictionary<string, object> data)
        {
            var modificator = eModificator.NONE;

            if (data.GetValidEntry("modificator", out int givenModificator))
            {
                try
                {
                    // As with the give type, an out-of-range number yields an unnamed eModificator
                    // that HandleItems ignores.
                    modificator = (eModificator)givenModificator;
                }
                catch (Exception e)
                {
                    LogService.Log("IAP", ZString.Format("StoreGoodies - modificator type:({0}) - Exception:({1})", givenModificator, e.Message));
                }
            }

            return modificator;
        }

        /// <summary>
        /// Entries come out in a fixed order: currencies, XP, XP boost, one entry per bundle, one
        /// grouped entry for plain items, then one per badge.
        /// </summary>
        public List<BaseClaimData> GenerateAwardData(BaseClaimData.RewardUI settingsCurrency = null, bool includeXp = true, bool isSubscription = false, string backgroundURL = "")
        {
            List<BaseClaimData> awardData = new List<BaseClaimData>();
            // A background URL switches most entries to a white background and brighter effects;
            // without it they use black.
            var hasBackground = !string.IsNullOrEmpty(backgroundURL);

            // The default settings, with an empty message, are only used by the non-subscription
            // currency entries.
            if (settingsCurrency == null)
            {
                settingsCurrency = new BaseClaimData.RewardUI
                {
                    MessageText = string.Empty
                };
            }
            
            foreach (var key in CurrencyKeys)
            {
                var definition = Wallet.GetDefinition(key);

                // Currencies with no definition, or not flagged for the award screen, are left out
                // in both modes.
                if (definition == null || !definition.DisplayOnAwardScreen)
                {
                    continue;
                }

                // Subscription currencies are shown as badge-style entries with a localised
                // message, and zero amounts are skipped; the other branch adds an entry for any
                // listed key, whatever its value.
                if (isSubscription)
                {
                    var value = GetValue(key);

                    if (value <= 0) continue;

                    // The template's {VALUE} gets the amount with group separators, e.g. 12500 as
                    // "12,500" under a culture that uses commas, and {CURRENCY} the currency's
                    // localised name.
                    var message =
                        LocalisationKeys.RewardAlreadyClaimed.Localise()
                            .Replace("{VALUE}", value.ToString("N0"))
                            .Replace("{CURRENCY}", definition.Localisation);

                    var currencyData = new BaseClaimData.RewardUI
                    {
                        MessageText = message,
                        ImageURL = definition.LargeIconPath,
                        BaseImageURL = definition.LargeIconPath,
                        EffectColour = Color.white,
                        ImageDimension = 500
                    };

                    BadgeClaimData claimData = new BadgeClaimData(AvakinXp, currencyData)
                    {
                        BackgroundURL = backgroundURL,
                        BackgroundColor = hasBackground ? Color.white : Color.black,
                        ShadowType = BaseClaimData.Shadow.Glow
                    };
                    awardData.Add(claimData);
                }
                else
                {

                    var claimData = new CurrencyClaimData(key, GetValue(key), settingsCurrency)
                    {
                        ShowCurrencyBalance = true,
                        BackgroundURL = backgroundURL,
                        BackgroundColor = string.IsNullOrEmpty(backgroundURL) ? Color.black : Color.white,
                        ShadowType = BaseClaimData.Shadow.Shadow
                    };

                    awardData.Add(claimData);
                }
            }

            // Add in XP
            if (includeXp && AvakinXp > 0)
            {
                var xpUI = new BaseClaimData.RewardUI
                {
                    MessageText = ZString.Format("{0} Xp", Brivator.Localisation.ConvertNumber(AvakinXp)),
                    ImageURL = "cdn://content/rewards/xp/Icon_XP_256px.webp",
                    BaseImageURL = "cdn://content/rewards/xp/Icon_XP_256px.webp",
                    EffectColour = hasBackground ? Color.white : UI.UIUtils.GetColourFromHTML(Color.white, "#1FD7FF"),
                    ImageDimension = 600
                };

                var claimData = new BadgeClaimData(AvakinXp, xpUI)
                {
                    BackgroundURL = backgroundURL,
                    BackgroundColor = hasBackground ? Color.white : Color.black,
                    ShadowType = hasBackground ? BaseClaimData.Shadow.Shadow : BaseClaimData.Shadow.None
                };

                awardData.Add(claimData);
            }

            // The boost entry uses the stored whole percentage, e.g. 50, in the localised booster
            // message.
            if (includeXp == true && m_XpBoost != null && m_XpBoost > 0)
            {
                var xpBoosterUI = new BaseClaimData.RewardUI
                {
                    MessageText = LocalisationKeys.RewardXpBooster.Localise().Replace("{VALUE}", m_XpBoost.Value.ToString()),
                    ImageURL = "cdn://content/subscriptions/vip_xp01_512.webp",
                    BaseImageURL = "cdn://content/subscriptions/vip_xp01_512.webp",
                    EffectColour = hasBackground ? Color.white : UI.UIUtils.GetColourFromHTML(Color.white, "#1FD7FF"),
                    ImageDimension = 600
                };

                var claimData = new BadgeClaimData(AvakinXp, xpBoosterUI)
                {
                    BackgroundURL = backgroundURL,
                    BackgroundColor = hasBackground ? Color.white : Color.black,
                    ShadowType = hasBackground ? BaseClaimData.Shadow.Shadow : BaseClaimData.Shadow.None
                };

                awardData.Add(claimData);
            }

            // Without item IDs the currency and XP entries are returned as they are.
            if (!HasItems)
            {
                return awardData;
            }

            List<ShopItem> items = new List<ShopItem>();
            List<ShopItem> badges = new List<ShopItem>();
            List<ShopItem> bundles = new List<ShopItem>();
            for (var i = 0; i < Items.Count; i++)
            {
                // IDs the shop service cannot resolve are skipped without any entry.
                ShopItem item = Services.Shop.GetItemSync(Items[i]);
                if (item == null)
                {
                    continue;
                }

                // Badge category is checked first, so a badge that is also a bundle is shown as a
                // badge.
                if (item.Category == ShopItemIndex.BadgeCategory.Index())
                {
                    badges.Add(item);
                }
                else if (item.IsBundle)
                {
                    bundles.Add(item);
                }
                else
                {
                    items.Add(item);
                }
            }

            if (bundles.Count > 0)
            {
                // Each bundle gets its own claim entry, wrapped in a one-element list.
                foreach (ShopItem bundle in bundles)
                {
                    var bundleItemList = new List<ShopItem>();
                    bundleItemList.Add(bundle);
                    ShopClaimData claimData = new ShopClaimData(bundleItemList, null)
                    {
                        BackgroundURL = backgroundURL,
                        BackgroundColor = string.IsNullOrEmpty(backgroundURL) ? Color.black : Color.white
                    };
                    awardData.Add(claimData);
                }
            }

            if (items.Count > 0)
            {
                // All plain items share a single claim entry.
                ShopClaimData claimData = new ShopClaimData(items, null)
                {
                    BackgroundURL = backgroundURL,
                    BackgroundColor = string.IsNullOrEmpty(backgroundURL) ? Color.black : Color.white
                };
                awardData.Add(claimData);
            }

            if (badges.Count > 0)
            {
                foreach (ShopItem badge in badges)
                {
                    var badgeUI = new BaseClaimData.RewardUI()
                    {
                        MessageText = badge.Description,
                        ImageURL = badge.BadgeItemData.Levels[0].ImageUrl,
                        BaseImageURL = badge.BadgeItemData.Levels[0].ImageUrl,
                        EffectColour = hasBackground ? Color.white : UI.UIUtils.GetColourFromHTML(Color.white, "#7F52F2"),
                        ImageDimension = 400
                    };

                    BadgeClaimData claimData = new BadgeClaimData(badge, badgeUI)
                    {
                        BackgroundURL = backgroundURL,
                        BackgroundColor = string.IsNullOrEmpty(backgroundURL) ? Color.black : Color.white,
                        ShadowType = hasBackground ? BaseClaimData.Shadow.Shadow : BaseClaimData.Shadow.None
                    };
                    awardData.Add(claimData);
                }
            }
            return awardData;
        }
    }
}
