/*
 * Turns a shop deeplink's path segments and URL into a route type plus category, tab, item and
 * filter fields. EnterCoroutine then pushes either the shop master state or the item picker, built
 * from those fields. LoadParametersofURL must run first: it resets, applies the URL swap table,
 * drops the route segment, pulls out any tab pair, and lets the next section pick the route type.
 * Item ids come from a comma list in the path or from an items= query parameter. SetOrigin's
 * values are not cleared by Reset.
 */
#pragma warning disable 162

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.BundlesService;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using States.ItemPicker;
using UnityEngine;
using Main = GARRAREX.Main;

namespace DeepLinking.Routing
{
    public class ShopHandler : IRouteHandler, IDeeplinkOrigin
    {
        /// <summary>
        /// Chosen by the first section after the route segment. NONE only remains after Reset with
        /// no later load, and EnterCoroutine pushes nothing for it.
        /// </summary>
        enum eRouteType
        {
            NONE = 0,
            DEFAULT,
            CATEGORY,
            ITEM,
            ITEM_SHOP,
            BUNDLE,
            FILTERS,
        }

        private eRouteType m_RouteType;

        /// <summary>
        /// A path segment sets only one of m_ItemId or m_ItemIdList: a lone id goes here and a
        /// comma list goes to m_ItemIdList. The query parser can set both when several items=
        /// parameters appear.
        /// </summary>
        private string m_ItemId;
        private string[] m_ItemIdList;
        private string m_Category;
        private string m_ShopType;
        private string m_ShopSubType;
        private string m_Tab;
        /// <summary>
        /// Set only by SetOrigin and copied into every DeeplinkData that gets pushed.
        /// </summary>
        private Service.eOrigin m_Origin;
        private string m_OriginUrl;

        private string[] m_Filters;

        /// <summary>
        /// Keyed by the complete URL, so only an exact string match is rewritten.
        /// </summary>
        private Dictionary<string, string> SwapDeeplink = new()
        {
            { "avakinlife://shop/category/dog", "avakinlife://shop/category/DomesticatedDog"}
        };

        public string Route
        {
            get { return "shop"; }
        }

        /// <summary>
        /// Push the shop (or the item picker) for the parsed route when the enter coroutine is called
        /// </summary>
        /// <returns></returns>
        public IEnumerator EnterCoroutine()
        {
            // Defers the work by one frame after the coroutine starts.
            yield return null;

            if (!PreRouteActions())
            {
                yield break;
            }

            // Setup Shop DeeplinkData
            State_ShopMaster.DeeplinkData deeplinkData = new()
            {
                Origin = m_Origin,
                OriginUrl = m_OriginUrl,
            };

            // Item entrance opens a single product view; Storefront opens the shop listing.
            switch (m_RouteType)
            {
                case eRouteType.BUNDLE:
                {
                    // One bundle id opens that bundle directly and records a metric. No id, or a
                    // comma list of ids, opens the storefront on the 'bundle' category set during
                    // parsing.
                    if (!string.IsNullOrEmpty(m_ItemId))
                    {
                        deeplinkData.ItemId = m_ItemId;

                        State_ShopMaster.AttachmentData data = new()
                        {
                            EntranceType = ShopUtils.eShopEntranceType.Item,
                            DeeplinkData = deeplinkData
                        };

                        BundleMetrics.RecordEvent(BundleMetrics.DeeplinkedTo, UserStats.IAPBought.ToString());

                        Services.GameStateManager.Push<State_ShopMaster>(data);
                    }
                    else
                    {
                        deeplinkData.Category = m_Category;

                        State_ShopMaster.AttachmentData data = new State_ShopMaster.AttachmentData
                        {
                            EntranceType = ShopUtils.eShopEntranceType.Storefront,
                            DeeplinkData = deeplinkData
                        };


                        Services.GameStateManager.Push<State_ShopMaster>(data);
                    }
                    break;
                }

                // A bare shop link lands here with every field null and the tab empty, so the
                // storefront opens in its default view.
                case eRouteType.DEFAULT:
                case eRouteType.CATEGORY:
                {
                    deeplinkData.Category = m_Category;
                    deeplinkData.ShopType = m_ShopType;
                    deeplinkData.ShopSubtype = m_ShopSubType;
                    deeplinkData.TabId = m_Tab;
                    State_ShopMaster.AttachmentData data = new State_ShopMaster.AttachmentData
                    {
                        EntranceType = ShopUtils.eShopEntranceType.Storefront,
                        DeeplinkData = deeplinkData
                    };


                    Services.GameStateManager.Push<State_ShopMaster>(data);
                    break;
                }

                case eRouteType.ITEM:
                {
                    State_ShopMaster.AttachmentData data = new()
                    {
                        EntranceType = ShopUtils.eShopEntranceType.Item,
                        DeeplinkData = deeplinkData
                    };
                    // A single id opens the shop item view, and a list is resolved to shop items
                    // first. If neither is set, or no key resolves, nothing is pushed.
                    if (!string.IsNullOrEmpty(m_ItemId))
                    {
                        data.DeeplinkData.ItemId = m_ItemId;
                        Services.GameStateManager.Push<State_ShopMaster>(data);
                    }
                    else if (m_ItemIdList is { Length: > 0 })
                    {
                        List<ShopItem> generatingData = ShopUtils.GetItemsFromKeys(m_ItemIdList);
                        if (generatingData.Count != 0)
                        {
                            // One hidden item, or one of area or virtual type, is enough to use
                            // the full shop instead of the item picker. The full shop receives the
                            // original key list, not the resolved items.
                            bool needsFullShop = false;
                            foreach (var itemId in generatingData)
                            {
                                if (itemId.Hidden ||
                                    itemId.Type == ShopItemIndex.AreaType.Index() || 
                                    itemId.Type == ShopItemIndex.VirtualType.Index())
                                {
                                    needsFullShop = true;
                                    break;
                                }
                            }

                            if (needsFullShop)
                            {
                                data.DeeplinkData.ItemIds = new(m_ItemIdList);
                                Services.GameStateManager.Push<State_ShopMaster>(data);
                            }
                            else
                            {
                                Services.PurchaseManager.SetMetricData(PurchaseManager.eScope.ShopItemDeeplink);
                                ItemPickerSetupData itemPickerSetupData =
                                    ShopMultiItemViewItemPickerGenerator.GenerateShopData(generatingData);
                                // The picker opens with the first resolved item selected. If the
                                // generator returns null, nothing is pushed.
                                if (itemPickerSetupData != null && generatingData.Count > 0)
                                {
                                    UIManager.TopBarManager.ToggleVisiblity("IP");
                                    ItemPickerExternalHandler.SetSelected(new()
                                        { generatingData[0].ID });
                                    Services.GameStateManager.Push<State_ItemPicker>(itemPickerSetupData);
                                }
                            }
                        }
                    }

                    break;
                }

                // Same as ITEM, except that a list of ids always goes to the shop master state and
                // no key lookup is made.
                case eRouteType.ITEM_SHOP:
                {
                    State_ShopMaster.AttachmentData data = new()
                    {
                        EntranceType = ShopUtils.eShopEntranceType.Item,
                        DeeplinkData = deeplinkData,
                    };

                    if (!string.IsNullOrEmpty(m_ItemId))
                    {
                        data.DeeplinkData.ItemId = m_ItemId;
                        Services.GameStateManager.Push<State_ShopMaster>(data);
                    }
                    else if (m_ItemIdList is { Length: > 0 })
                    {
                        data.DeeplinkData.ItemIds = new(m_ItemIdList);
                        Services.GameStateManager.Push<State_ShopMaster>(data);
                    }

                    break;
                }

                case eRouteType.FILTERS:
                {
                    // Non-null here because FILTERS is only chosen together with ProcessFilters. A
                    // bare 'filters' link gives an empty list.
                    deeplinkData.Filters = m_Filters.ToList();

                    State_ShopMaster.AttachmentData data = new State_ShopMaster.AttachmentData
                    {
                        EntranceType = ShopUtils.eShopEntranceType.Storefront,
                        DeeplinkData = deeplinkData
                    };

                    Services.GameStateManager.Push<State_ShopMaster>(data);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns false only for the Init and Loading app states. Otherwise it hides the frontend
        /// petkin when in the frontend and terminates any open purchase controller.
        /// </summary>
        private static bool PreRouteActions()
        {
            // Early Out if current app state is loading
            switch (Services.Main.AppState)
            {
                case Main.eAppState.Init:
                case Main.eAppState.Loading:
                    LogService.LogError("Trying to JoinGame While Loading is not possible");
                    return false;

                case Main.eAppState.Frontend:
                    FrontendController.HideFrontendPetkin(false);
                    break;
            }

            if (PurchaseItemController.Instance != null)
            {
                PurchaseItemController.Instance.Terminate();
            }

            return true;
        }

        /// <summary>
        /// Example: [shop, category, tops, tab, sale] drops 'shop' and takes tab 'sale', which
        /// leaves [category, tops]; the route is CATEGORY with category 'tops'. Returns false when
        /// parsing throws, or when an item, item_shop or bundle query yields no ids.
        /// </summary>
        public bool LoadParametersofURL(string[] lPathSegments, string url)
        {
            // Clears fields left by an earlier link, along with the shared shop area and
            // attribution.
            Reset();

            (lPathSegments, url) = ConvertShopDeeplink(lPathSegments, url);

            m_RouteType = eRouteType.DEFAULT;

            // A single segment is the route name alone. An empty array passes this check, and
            // RemoveAt then throws, which the catch below turns into false.
            if (lPathSegments == null || lPathSegments.Length == 1)
            {
                return true;
            }

            try
            {
                List<string> pathSegments = lPathSegments.ToList();
                pathSegments.RemoveAt(0);

                // The tab pair is removed first so it can sit after any section without shifting
                // the section order.
                m_Tab = ProcessShopTab(ref pathSegments);

                if (pathSegments.Count == 0)
                {
                    return true;
                }

                string section = ProcessNextSection(ref pathSegments);

                // Section names match case-insensitively, unlike the tab keyword.
                switch (section.ToLower())
                {
                    case "category":
                    {
                        m_RouteType = eRouteType.CATEGORY;

                        ProcessPathSegments(pathSegments);
                        break;
                    }

                    case "item":
                    {
                        m_RouteType = eRouteType.ITEM;

                        // With no segment left, the ids come from the URL query. Otherwise only
                        // the next segment is parsed as ids, and any later segments are ignored.
                        return pathSegments.Count <= 0 ? ProcessShopItemsQuery(url) : ProcessShopItems(pathSegments);
                    }

                    case "item_shop":
                    {
                        m_RouteType = eRouteType.ITEM_SHOP;

                        return pathSegments.Count <= 0 ? ProcessShopItemsQuery(url) : ProcessShopItems(pathSegments);
                    }

                    case "bundle":
                    {
                        m_RouteType = eRouteType.BUNDLE;
                        // Fixed so that a bundle link without ids still opens the bundle listing.
                        m_Category = "bundle";
                        if (pathSegments.Count > 0)
                        {
                            return ProcessShopItems(pathSegments);
                        }

                        // A URL with no query throws when its leading '?' is removed. It is caught
                        // here so a bare bundle link succeeds, while on item routes the same
                        // failure reaches the outer catch.
                        try
                        {
                            return ProcessShopItemsQuery(url);
                        }
                        catch (System.Exception)
                        {
                            //No deeplink, just open bundle tab
                            return true;
                        }

                    }

                    case "filters":
                    {
                        m_RouteType = eRouteType.FILTERS;

                        ProcessFilters(pathSegments);
                        break;
                    }

                    default:
                    {
                        m_RouteType = eRouteType.DEFAULT;
                        // An unrecognised section is put back and read as the category, so
                        // 'shop/tops/x' gives category 'tops' and shop type 'x'.
                        pathSegments.Insert(0, section);

                        ProcessPathSegments(pathSegments);
                        break;
                    }
                }

                return true;
            }
            catch (System.Exception e)
            {
                LogService.LogError(ZString.Format("Error parsing shop deeplink: {0}", e.Message));
                return false;
            }
        }

        /// <summary>
        /// Only 'tab' or 'Tab' after the first segment counts; at index 0 it stays and is read as a
        /// section. A keyword in last position is removed and yields an empty tab.
        /// </summary>
        private static string ProcessShopTab(ref List<string> segments)
        {
            int tabIndex = segments.FindIndex(x => x == "tab" || x == "Tab");
            if (tabIndex <= 0) return string.Empty;

            string result = string.Empty;

            if (tabIndex + 1 < segments.Count)
            {
                result = segments[tabIndex + 1];
                segments.RemoveAt(tabIndex + 1);
            }

            segments.RemoveAt(tabIndex);
            return result;
        }

        /// <summary>
        /// Parses a deeplink for attribution data and item information
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private bool ProcessShopItemsQuery(string url)
        {
            // Throws for a malformed URL, which leaves the handling to the callers' catch blocks.
            var uri = new System.Uri(url);
            //Original Link, we need to extract query to get info
            string[] extraShopData = uri.Query.Remove(0, 1).Split('&');

            if (extraShopData.Length == 0)
            {
                return false;
            }

            //Setup default data
            m_ItemId = null;
            m_ItemIdList = null;

            // Parameters match by case-sensitive prefix. Unknown ones are logged and skipped.
            for (int x = 0; x < extraShopData.Length; x++)
            {
                string spaceId;
                if (extraShopData[x].StartsWith("attribution="))
                {
                    // If an apartment service exists, its name becomes the scene asset path. The
                    // attribution value becomes the source object id in every case.
                    if (Services.Apartment != null)
                    {
                        spaceId = Services.Apartment.ApartmentName;
                        ShopUtils.SceneAssetPath = spaceId;
                    }

                    spaceId = extraShopData[x].Substring("attribution=".Length);
                    ShopUtils.SourceObjectId = spaceId;
                }
                else if (extraShopData[x].StartsWith("items="))
                {
                    string tmp = extraShopData[x].Substring("items=".Length);

                    string[] itemIdList = tmp.Split(",");
                    // items=a gives m_ItemId 'a', and items=a,b gives a two-element list.
                    if (itemIdList.Length == 1)
                    {
                        m_ItemId = itemIdList[0];
                    }
                    else
                    {
                        m_ItemIdList = itemIdList;
                    }
                }
                else
                {
                    LogService.LogWarning("Unknown extra shop attribute: " + extraShopData[x]);
                }
            }

            // Attribution alone counts as failure, because no item was found.
            return m_ItemIdList != null || m_ItemId != null;
        }

        /// <summary>
        /// Process Shop Items
        ///
        /// Supports strings of the format
        /// "item/id1,id2,id3,id4,id5"
        /// </summary>
        private bool ProcessShopItems(List<string> segments)
        {
            // Only segments[0] is read. 'a,b,c' becomes a three-id list with m_ItemId cleared,
            // while 'a' stays as the single id.
            if (segments.Count == 0)
            {
                return false;
            }

            //setup the first id, handles items with a single ID in the query, without a comma.
            m_ItemId = segments[0];

            //Then split if it's multi item
            if (!m_ItemId.Contains(","))
            {
                return true;
            }
            
            m_ItemIdList = m_ItemId.Split(",");
            m_ItemId = null;

            return true;
        }

        /// <summary>
        /// Fills category, shop type and subtype in that order. Any of them with no segment left
        /// becomes null.
        /// </summary>
        private void ProcessPathSegments(List<string> segments)
        {
            m_Category = ProcessNextSection(ref segments);
            m_ShopType = ProcessNextSection(ref segments);
            m_ShopSubType = ProcessNextSection(ref segments);
        }

        private void ProcessFilters(List<string> segments)
        {
            m_Filters = segments.ToArray();
        }

        /// <summary>
        /// Consumes the head of the list, and returns null rather than throwing when the list is
        /// empty.
        /// </summary>
        private static string ProcessNextSection(ref List<string> segments)
        {
            if (segments.Count == 0)
            {
                return null;
            }

            string section = segments[0];
            segments.RemoveAt(0);
            return section;
        }

        /// <summary>
        /// On a table match the scheme prefix is stripped and the rest is split on '/'. The stored
        /// entry therefore yields [shop, category, DomesticatedDog].
        /// </summary>
        private (string[] paths, string deeplink) ConvertShopDeeplink(string[] paths, string deeplink)
        {
            if (SwapDeeplink.TryGetValue(deeplink, out var newDeeplink))
            {
                deeplink = newDeeplink;
                paths = deeplink.Replace("avakinlife://", "").Split('/');
            }
            return (paths, deeplink);
        }

        public void Reset()
        {
            m_RouteType = eRouteType.NONE;
            m_ItemId = null;
            m_Category = null;
            m_ItemIdList = null;
            m_ShopType = null;
            m_ShopSubType = null;
            m_Tab = null;
            m_Filters = null;
            ShopUtils.ResetAreaAndAttribution();
        }

        /// <summary>
        /// These values survive Reset and stay attached to every later shop entry until set again.
        /// </summary>
        public void SetOrigin(Service.eOrigin origin, string originUrl)
        {
            m_Origin = origin;
            m_OriginUrl = originUrl;
        }
    }
}
