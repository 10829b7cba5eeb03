/*
 * Serves the UGC marketplace: it loads marketplace settings from configuration, fetches pages of
 * items and buys items through the marketplace web endpoint. Init runs InitRestrictedEntries once,
 * filling the page limit, category data, ownership colours, style-tag switch, terms language map
 * and account linking options, with a default for anything absent. The getters that need those
 * settings call Init first. FetchItems posts tag, sort and paging parameters, records the reported
 * total for page counting and replaces the cached item list through UgcItemDetails. PurchaseItem
 * posts the item and its price, then triggers an item refresh and a wallet update.
 */
using System;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using GARRAREX.Utils.Extensions;
using States.ItemPicker;
using States.Marketplace;
using UnityEngine;
using GARRAREX.WebService;
using UnityEngine.Networking;
using UnityEngine.UIElements;
using WebRequest = GARRAREX.WebService.WebRequest;

namespace Ugc.Marketplace
{
    [ServiceImplementation]
    public class UgcMarketplaceController
    {
        public const string CurrencyType = "craft_coins";
        public const string IAPTag = "craft_coin_packs";

        // The items currently in cache and ready for 'rendering'
        private List<MarketplaceItem> _items = new();

        private const string shopSubTypePrefix = "SHOPSUBTYPE_";
        private const string shopTypePrefix = "SHOPTYPE_";
        
        /// <summary>
        /// Any status of 400 or above is treated as a failed request by the fetch and terms calls.
        /// </summary>
        private const int HttpErrorRange = 400;

        private int _itemPageLimit = -1;        // The number of marketplace items that can be displayed per page on screen, there may be more in cache (acts as -1 is uninitialised)
        private int _totalItemCount;            // Contains all the item from a fetch request, including those outside of item page limit
        private string _currentItemId;
        
        public enum PurchaseState
        {
            Success, GenericError, NotAvailable
        }
        
        public readonly MarketplaceAccountLinking AccountLinking = new();
        public readonly MarketplaceWallet Wallet = new();
        
        private Dictionary<string, object> _categoryData;
        private Color _ownedColour;
        private Color _unownedColour;
            
        /// <summary>
        /// Maps the user's locale to the Accept-Language value sent with the terms request. Because
        /// the map is static, changes made to it during Init last for the whole process.
        /// </summary>
        private static readonly Dictionary<string, string> _termsConditionsLanguages =
            new()
            {
                {"en-GB", "en"},
                {"en-US", "en"},
                {"fr-FR", "fr"},
                {"es-ES", "es"},
                {"it-IT", "it"},
                {"de-DE", "de"},
                {"ja-JP", "ja"},
                {"ru-RU", "ru"},
                {"ko-KR", "ko"},
                {"pt-PT", "pt"},
                {"id-ID", "id"},
                {"zh-CN", "zh-CN"},
                {"zh-HK", "zh-TW"},
                {"ar-SA", "ar"}
            };
        
        /// <summary>
        /// Fallback category tree, parsed only when configuration supplies no categories
        /// dictionary. Each entry's Keys list names child entries by their Id.
        /// </summary>
        const string marketplaceCategoryJson =
            "{\"Categories\":" +
            "[{\"Id\": \"TypeMarketplace\",\"Key\": \"Avakin\",\"Keys\":[\"Dress_M\",\"Outfit_M\",\"Top_M\",\"Bottoms_M\",\"Swimwear_M\",\"Accessory_M\"],\"Exclude\":[\"FEATURE_Export_Category_animation\"],\"Type\": \"0\"}," +
            "{\"Id\": \"SubAll_M\",\"Key\": \"all\",\"Type\": \"2\"},"+
            "{\"Id\": \"Dress_M\",\"Key\": \"SHOPTYPE_dress\",\"Keys\":[\"DressParty_M\",\"DressEvening_M\",\"SubAll_M\"],\"Type\": \"3\",\"Gender\": 2}," +
            "{\"Id\": \"DressParty_M\",\"Key\": \"SHOPSUBTYPE_party\",\"Type\": \"3\"}," +
            "{\"Id\": \"DressEvening_M\",\"Key\": \"SHOPSUBTYPE_evening\",\"Type\": \"3\"}," +
            "{\"Id\": \"Outfit_M\",\"Key\": \"SHOPTYPE_outfit\",\"Keys\":[\"OutfitStyledOutfits_M\",\"SubAll_M\"],\"Type\": \"3\"}," +
            "{\"Id\": \"OutfitStyledOutfits_M\",\"Key\": \"SHOPSUBTYPE_styled_outfits\",\"Type\": \"3\"}," +
            "{\"Id\": \"Top_M\",\"Key\": \"SHOPTYPE_top\",\"Keys\":[\"TopJacket_M\",\"TopSweater_M\",\"TopTShirts_M\",\"TopShirts_M\",\"TopCroppedTop_M\",\"SubAll_M\"],\"Type\": \"3\"}," +
            "{\"Id\":\"TopJacket_M\",\"Key\":\"SHOPSUBTYPE_jacket\",\"Type\":\"3\"},"+
            "{\"Id\":\"TopSweater_M\",\"Key\": \"SHOPSUBTYPE_sweater\",\"Type\": \"3\"}," +
            "{\"Id\": \"TopTShirts_M\",\"Key\": \"SHOPSUBTYPE_t_shirt\",\"Type\": \"3\"}," +
            "{\"Id\": \"TopShirts_M\",\"Key\": \"SHOPSUBTYPE_shirts\",\"Type\": \"3\"}," +
            "{\"Id\": \"TopCroppedTop_M\",\"Key\": \"SHOPSUBTYPE_cropped_top\",\"Type\": \"3\",\"Gender\": 2}," +
            "{\"Id\": \"Bottoms_M\",\"Key\": \"SHOPTYPE_bottoms\",\"Keys\":[\"BottomsSkirts_M\",\"BottomsJeans_M\",\"BottomsShorts_M\",\"BottomsTrousers_M\",\"SubAll_M\"],\"Type\": \"3\",\"AltIcon\": true}," +
            "{\"Id\": \"BottomsSkirts_M\",\"Key\": \"SHOPSUBTYPE_skirts\",\"Type\": \"3\",\"Gender\": 2}," +
            "{\"Id\":\"BottomsJeans_M\",\"Key\":\"SHOPSUBTYPE_jeans\",\"Type\":\"3\"}," +
            "{\"Id\":\"BottomsShorts_M\",\"Key\":\"SHOPSUBTYPE_shorts\",\"Type\":\"3\"}," +
            "{\"Id\": \"BottomsTrousers_M\",\"Key\": \"SHOPSUBTYPE_trousers\",\"Type\": \"3\"}," +
            "{\"Id\":\"Swimwear_M\",\"Key\":\"SHOPTYPE_swimwear\",\"Type\":\"3\",\"AltIcon\":true}," +
            "{\"Id\": \"Accessory_M\",\"Key\": \"SHOPTYPE_accessory\",\"Keys\":[\"AccessoryWings_M\",\"SubAll_M\"],\"Type\": \"3\"}," +
            "{\"Id\": \"AccessoryWings_M\",\"Key\": \"SHOPSUBTYPE_wings\",\"Type\": \"3\"}" +
            "]}";
        
        private const string marketplaceKey = "marketplace";
        private const string categoriesKey = "categories";
        private const string itemPageLimitKey = "item_page_limit";
        private const string termsConditionsLanguageKey = "terms_languages";
        private const string ownedColourKey = "owned_colour";
        private const string unownedColourKey = "unowned_colour";
        private const string enableStyleTagKey = "enable_style_tag";
        private const string showUnlinkAccountBtnKey = "show_unlink_account_btn";
        private const string accountLinkingEnabledKey = "accouhnt_linking_enabled";
        private const string cashoutUrlKey = "cashout_url";
        private const string showCashoutBtnKey = "show_cashout_btn";

        /// <summary>
        /// Guards Init so configuration is read only once; a later change in configuration is not
        /// picked up.
        /// </summary>
        private bool _isInit;

        public bool EnableStyleTag { get; private set; }

        public void Init()
        {
            if (_isInit)
            {
                return;
            }
            InitRestrictedEntries();
            _isInit = true;
        }
        
        private void InitRestrictedEntries()
        {
            GARRAREX.Services.Configuration.GetValue("Avacraft", out Dictionary<string, object> avacraftData);

            // Starting from an empty dictionary means that a missing or non-dictionary marketplace
            // entry makes every setting below fall back to its default.
            Dictionary<string, object> marketplaceEntry = new();
            if (avacraftData.TryGetValue(marketplaceKey, out var marketplaceEntryObj) && marketplaceEntryObj is Dictionary<string, object> marketplace)
             {
                marketplaceEntry = marketplace;
             }

            // Each setting is used only when its value has exactly the expected type (int, bool,
            // string or dictionary). A value of any other type gets the default, which here is a
            // page limit of 100.
            if(marketplaceEntry.TryGetValue(itemPageLimitKey, out var itemPageLimitObj) && itemPageLimitObj is int itemPageLimit)
            {
                _itemPageLimit = itemPageLimit;
            }
            else
            {
                _itemPageLimit = 100;
            }

            if (marketplaceEntry.TryGetValue(categoriesKey, out var categoryDataObj) && categoryDataObj is Dictionary<string, object> categoriesData)
            {
                _categoryData = categoriesData;
            }
            else
            {
                // Else leave categoryData null it will fault when use deserialize
                try
                {
                    // A parse failure is logged rather than thrown, and _categoryData then stays
                    // null.
                    _categoryData = JsonReader.Deserialize<Dictionary<string, object>>(marketplaceCategoryJson);
                }
                catch (Exception e)
                {
                    LogService.LogError("Marketplace default categories restricted entry JSON is malformed: " + e.Message);
                }
            }

            if (marketplaceEntry.TryGetValue(ownedColourKey, out var ownedColourObj) && ownedColourObj is string ownedColourString)
            {
                // A hex string from configuration is turned into a Color by the FromHexString
                // extension.
                _ownedColour = ownedColourString.FromHexString();
            }
            else
            {
                _ownedColour = new Color(0.8039f, 0.8509f, 0.8745f);
            }
            
            if (marketplaceEntry.TryGetValue(unownedColourKey, out var unownedColourObj) && unownedColourObj is string unownedColourString)
            {
                _unownedColour = unownedColourString.FromHexString();
            }
            else
            {
                _unownedColour = Color.white;
            }

            if(marketplaceEntry.TryGetValue(termsConditionsLanguageKey, out var languagesObj) && languagesObj is Dictionary<string, object> languages)
            {
                foreach (KeyValuePair<string, object> kvp in languages)
                {
                    // Configured pairs are merged into the static map, so a configured locale
                    // replaces a built-in pair with the same key and new locales are added.
                    _termsConditionsLanguages[kvp.Key] = Convert.ToString(kvp.Value);
                }
            }

            if(marketplaceEntry.TryGetValue(enableStyleTagKey, out var enableStyleObj) && enableStyleObj is bool enableStyle)
            {
                EnableStyleTag = enableStyle;
            }
            else
            {
                EnableStyleTag = true;
            }

            if (marketplaceEntry.TryGetValue(showUnlinkAccountBtnKey, out var showUnlinkBtnObj) && showUnlinkBtnObj is bool showUnlinkBtn)
            {
                AccountLinking.ShowUnlinkAccountBtn = showUnlinkBtn;
            }
            else
            {
                AccountLinking.ShowUnlinkAccountBtn = true;
            }

            // When no cashout URL is configured, CashoutUrl keeps whatever value it already had.
            if (marketplaceEntry.TryGetValue(cashoutUrlKey, out var cashoutUrlValue) && cashoutUrlValue is string cashoutUrl)
            {
                AccountLinking.CashoutUrl = cashoutUrl;
            }
            
            if(marketplaceEntry.TryGetValue(showCashoutBtnKey, out var showCashoutBtnObj) && showCashoutBtnObj is bool showCashoutBtn)
            {
                AccountLinking.ShowCashoutBtn = showCashoutBtn;
            }
            else
            {
                AccountLinking.ShowCashoutBtn = true;
            }

            // Account linking defaults to disabled, unlike the button switches above, which
            // default to shown.
            if (marketplaceEntry.TryGetValue(accountLinkingEnabledKey, out var accountLinkingEnabledObj) && accountLinkingEnabledObj is bool accountLinkingEnabled)
             {
                 AccountLinking.Enabled = accountLinkingEnabled;
             }
             else
             {
                 AccountLinking.Enabled = false;
             }
        }
        
        /// <summary>
        /// Runs the request off the main thread and always returns on the main thread. A failed
        /// request returns the existing cached list unchanged and leaves the total count as it was.
        /// </summary>
        public async UniTask<List<MarketplaceItem>> FetchItems(List<string> tags, SortState sortState, int itemPageLimit, int itemPageOffset, MarketplaceItem currentItem = null)
        {
            await UniTask.SwitchToThreadPool();
            var responseDict = await FetchMarketplaceItems(tags, sortState, itemPageLimit, itemPageOffset);
            if (responseDict == null)
            {
                await UniTask.SwitchToMainThread();
                return _items;
            }

            // Pull out the item total from the response before we get the item data, it may exceed the local item limit (i.e. every page button needs to be 'render-able')
            if (responseDict.TryGetValue("result_total", out var responseItemTotal))
            {
                // The total covers all matching items, not just this page, and GetMaxPages divides
                // it by the page limit. When the total is absent, the previous total stays.
                _totalItemCount = Convert.ToInt32(responseItemTotal);
            }

            // The current item was 'selected for viewing', if the item ID has changed then update the current item
            if (currentItem != null && _currentItemId != currentItem.ID)
            {
                _currentItemId = currentItem.ID;
            }

            // Clearing empties the list object handed out by the previous call before it is
            // replaced, so callers still holding that list see it empty. When data is missing,
            // this cleared list is what is returned.
            _items.Clear();
            if (responseDict.TryGetValue("data", out var marketplaceItems) && marketplaceItems is Dictionary<string, object>[] items)
            {
                _items = UgcItemDetails.ExtractItemData(items);
            }
            else
            {
                LogService.LogWarning("UGC Marketplace request for marketplace items returned no items");
            }
            await UniTask.SwitchToMainThread();
            LogService.Log("Successfully set up marketplace items");
            return _items;
        }

        /// <summary>
        /// Maps a picker category to the tag sent to the fetch. An "all" category uses its parent's
        /// key, so the all entry under SHOPTYPE_top yields SHOPTYPE_top. A key containing SHOPTYPE_
        /// or SHOPSUBTYPE_ is used as is, and anything else gives an empty string.
        /// </summary>
        public string GetCategoryTagName(ItemPickerCategory category)
        {
            if (category.Key == "all")
            {
                return category.Parent.Key;
            }
            else if (category.Key.Contains(shopTypePrefix) || category.Key.Contains(shopSubTypePrefix))
            {
                return category.Key;
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Init must run first so that _categoryData is loaded. Clearing it afterwards means a
        /// second call passes null to the deserialiser, since Init will not reload it.
        /// </summary>
        public void DeserialiseItemPickerCategories()
        {
            Init();
            ItemPickerCategoryData.Deserialise(_categoryData);
            _categoryData = null;  // No longer needed
        }

        /// <summary>
        /// Removes id from the ID set of each sibling category of category, skipping the all
        /// category. categoryData is keyed by the subtype name without its prefix.
        /// </summary>
        public void RemoveItemFromCategory(ItemPickerCategory category, string id, Dictionary<string, HashSet<string>> categoryData)
        {
            var siblingCategories = category.Parent.ChildrenCategories;
            foreach (var siblingCategory in siblingCategories)
            {
                if (siblingCategory is AllTagItemPickerCategory) continue;
                
                // Drops the 12 characters of SHOPSUBTYPE_, so SHOPSUBTYPE_jeans becomes jeans.
                // Each non-all sibling key needs at least that many characters, or Remove throws.
                var siblingCategoryKey = siblingCategory.Key.Remove(0, shopSubTypePrefix.Length);
                if (categoryData.TryGetValue(siblingCategoryKey, out var itemIDs))
                {
                    foreach (var itemID in itemIDs)
                    {
                        if (id != itemID) continue;
                    
                        categoryData[siblingCategoryKey].Remove(id); 
                        // Leaving the loop straight after Remove stops it from enumerating a
                        // HashSet that was just modified, which would throw.
                        break;
                    }  
                }
            }
        }

        public ItemPickerCategory GetCategories()
        {
            // TypeMarketplace is the Id of the root entry in the default category JSON.
            return (ItemPickerCategoryData.GetCategory("TypeMarketplace"));
        }
        
        public static string GetDisplayName(string userId)
        {
            LogService.LogError("UGC Marketplace has not implemented 'GetDisplayName'");
            return null;
        }
        
        public (Color owned, Color unowned) GetOwnershipColours()
        {
            // Init is called first so that the colours hold their configured or default values.
            Init();
            return (_ownedColour, _unownedColour);
        }

        public int GetItemPageLimit()
        {
            Init();
            return _itemPageLimit;
        }

        /// <summary>
        /// Relies on _itemPageLimit having been set by Init, since it is -1 until then. For
        /// example, 250 items with a limit of 100 give 2.5, which rounds up to 3 pages, and no
        /// items give 0.
        /// </summary>
        public int GetMaxPages()
        {
            if (_totalItemCount == 0) return 0;
            return Mathf.CeilToInt((float) _totalItemCount / _itemPageLimit);
        }

        public int GetTotalItemCount()
        {
            return _totalItemCount;
        }
        
        private string GetSortName(SortState sortState)
        {
            // A leading minus sorts in descending order, and any unlisted state falls back to
            // newest first.
            return sortState switch
            {
                SortState.ShopNewtoOld =>
                    // newest to oldest
                    "-date_added",
                    SortState.ShopOldtoNew =>
                    // oldest to newest
                    "date_added",
                    SortState.ShopHighLow =>
                    // most expensive to least
                    "-price",
                    SortState.ShopLowHigh =>
                    // least expensive to most
                    "price",
                _ =>
                    // default
                    "-date_added"
            };
        }

        /// <summary>
        /// Returns the parsed response dictionary, or null for any status of 400 or above.
        /// </summary>
        private async UniTask<Dictionary<string, object>> FetchMarketplaceItems(IEnumerable<string> tags,
            SortState sortState, int pageItemLimit, int pageItemOffset)
        {
            // Tags are sent as one comma-separated string, so SHOPTYPE_top and SHOPSUBTYPE_jacket
            // become "SHOPTYPE_top,SHOPSUBTYPE_jacket". An empty list sends an empty string.
            var tagsString = string.Join(",", tags);
            var sortByString = GetSortName(sortState);
            
            var url = ZString.Concat(Globals.UgcMarketplaceEndpoint, "/browse-marketplace");

            // limit and offset page through the results, and the other fixed values go out
            // unchanged with every browse request.
            var parameters = new Dictionary<string, object>
            {
                { "use_bitwise_operation", true },
                { "monetization_options", 11 },
                { "revenue_type", 2 },
                { "stock", 1 },
                { "tags", tagsString },
                { "sort_by", sortByString },
                { "limit", pageItemLimit },
                { "offset", pageItemOffset }
            };

            var request = new WebRequest(url, parameters, eWebRequestType.RawJSONContent | eWebRequestType.Microservice, eHTTPMethod.POST);
            request.AddHeader("Content-Type", "application/json");
            
            WebServices.SubmitRequest(request, WebServices.eRequestChannel.Ugc);
            await request.UniTask;

            if (request.StatusCode >= HttpErrorRange)
            {
                LogService.LogError(ZString.Concat("UGC Marketplace request for items failed: ", request.StatusCode));
                return null;
            }
            
            return request.ResponseData;
        }

        /// <summary>
        /// Static, so it reads only the static language map. The user's locale must be a key in
        /// that map, or the indexer throws before any request is made.
        /// </summary>
        public static async UniTask<Dictionary<string, object>> GetTermsConditions()
        {
            var url = ZString.Concat(Globals.UgcMarketplaceEndpoint, "/modio-terms");

            var parameters = new Dictionary<string, object>();

            var request = new WebRequest(url, parameters, eWebRequestType.RawJSONContent | eWebRequestType.Microservice);
            request.AddHeader("Accept-Language", _termsConditionsLanguages[GARRAREX.Services.User.Locale]);
            
            WebServices.SubmitRequest(request, WebServices.eRequestChannel.Ugc);
            await request.UniTask;
            
            if (request.StatusCode >= HttpErrorRange)
            {
                LogService.LogError(ZString.Concat("UGC Marketplace request for terms and conditions failed: ", request.StatusCode));
                return null;
            }
            
            return request.ResponseData;
        }

        /// <summary>
        /// The price sent is the cost stored on the item's details. Success is returned only after
        /// the item refresh notification and the wallet balance update have both finished, in that
        /// order.
        /// </summary>
        public async UniTask<PurchaseState> PurchaseItem(MarketplaceItem item)
        {
            var priceNumberToRefund = item.ItemDetails.Cost;
            var url = ZString.Concat(Globals.UgcMarketplaceEndpoint, "/purchase-item");

            Dictionary<string, object> parameters = new()
            {
                { "item_id", item.ID },
                { "price", priceNumberToRefund }
            };
            
            WebRequest request = new(url, parameters, eWebRequestType.RawJSONContent | eWebRequestType.Microservice, eHTTPMethod.POST);
            
            WebServices.SubmitRequest(request, WebServices.eRequestChannel.Ugc);
            await request.UniTask;

            // Only exactly 200 is success. 304 means the item is already owned, and anything else
            // is a generic error logged with the first x-norravik-error header value or UNKNOWN.
            if (request.StatusCode != 200)
            {
                if (request.StatusCode == 304)
                {
                    LogService.LogError(ZString.Format("UGC Marketplace failed to purchase item '{0}' with status code {1} indicating it is already bought", item.ID, request.StatusCode));
                    return PurchaseState.NotAvailable;
                }

                const string msg = "UGC Marketplace failed to purchase item '{0}' with status code {1} and error: '{2}'";
                var errorCode = request.ResponseHeaders.TryGetValue("x-norravik-error", out var errorCodes) && errorCodes.Count > 0 ? errorCodes[0] : "UNKNOWN";
                LogService.LogError(ZString.Format(msg, item.ID, request.StatusCode, errorCode));
                return PurchaseState.GenericError;
            }

            LogService.Log(ZString.Concat("UGC Marketplace succeeded to purchase item: ", item.ID));
            
            await GARRAREX.Services.UgcItemController.NotifyRefreshRequired(isPublicItemRefreshRequired: true);
            
            await Wallet.UpdateBalance();
            return PurchaseState.Success;
        }
    }
}
