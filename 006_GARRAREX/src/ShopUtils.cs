/*
 * Static shop helpers and shared shop state. ShopConfiguration runs as a configuration listener
 * for "ShopFrontend_V2". It fills ShopFrontendData and ShopConfig once. The deeplink, index and
 * type-name lookups read ShopFrontendData without a null check, so they need that listener to have
 * succeeded first. Those lookups turn frontend entries into State_Shop.AttachmentData, building
 * the Brands, Bundles, Sales and Wishlist categories locally when the category data lacks them.
 * The rest reloads scrollers, runs an expiry countdown coroutine, opens product links with a
 * metric, checks gifting rules, scans bundle items for new or sale flags, and parses configuration
 * dictionaries into small data classes.
 */
using GARRAREX;
using GARRAREX.BundlesService;
using GARRAREX.UI;
using GARRAREX.Async;
using GARRAREX.Utils;
using GARRAREX.Metrics;
using GARRAREX.WebService;
using Cysharp.Text;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using ZString = Cysharp.Text.ZString;
using Cysharp.Threading.Tasks;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Color = UnityEngine.Color;
using static GARRAREX.Configuration;
using static GARRAREX.LocalisationKeys;
using GARRAREX.UI.Components;
using Brivator;
using static ShopUtils;

public static class ShopUtils
{
	public static readonly string[] DefaultItemPickerFileNames = new string[]
	{
		"AnimationsItemPicker.json",
		"AreasItemPicker.json",
		"BeautyItemPicker.json",
		"FurnitureItemPicker.json",
		"ItemPicker.json",
		"PetkinsItemPicker.json",
		"ClothingItemPicker.json"
	};

	public static readonly string UnknownCategory = "unknown";
	public static bool UseCategoryCells = true;
	/// <summary>
	/// Frontend entry ids are compared ordinally against these in GetStateShopDataByIndex, so the
	/// casing in configuration must match exactly.
	/// </summary>
	public static readonly string CategoryIDSearch = "Search";
	public static readonly string CategoryIDClothing = "Clothing";
	public static readonly string CategoryIDBeauty = "Beauty";
	public static readonly string CategoryIDAnimations = "Animations";
	public static readonly string CategoryIDMarketplace = "Marketplace";
	public static readonly string CategoryIDPetkins = "Petkins";
	public static readonly string CategoryIDApartments = "Apartments";
	public static readonly string CategoryIDFurniture = "Furniture";
	public static readonly string CategoryIDNew = "New";
	public static readonly string CategoryIDSales = "Sales";
	/// <summary>
	/// Being const rather than static readonly, this and CategoryIDBundles can be used as switch
	/// case labels and attribute arguments.
	/// </summary>
	public const string CategoryIDWishlist = "Wishlist";
	public static readonly string CategoryIDBrands = "Brands";
	public const string CategoryIDBundles = "Bundles";
	public static readonly string CategoryIDSubscription = "Subscription";
	public static readonly string CategoryIDAvacoins = "Avacoins";
	public static readonly string CategoryIDGolemLocal = "Local";
	/// <summary>
	/// Deeplink of the frontend entry that hosts brand pages. GetStateShopDataByDeeplinkID looks it
	/// up again when the incoming id turns out to be a brand name.
	/// </summary>
	public static readonly string BrandDeeplinkID = "brands";

	/// <summary>
	/// Cleared together with SourceObjectId by ResetAreaAndAttribution.
	/// </summary>
	public static string SceneAssetPath;
	public static string SourceObjectId;

	/// <summary>
	/// Keyed by filter id, the shape DynamicFilter.ParseDynamicFilters returns.
	/// </summary>
	public static Dictionary<string, DynamicFilter> DynamicFilters;
	public static Dictionary<string, ShopSettings> CurrentFilters;
	public static string ActiveShopId;
	/// <summary>
	/// Stays null until ShopConfiguration first gets a non-empty frontend list. After that it is
	/// never rebuilt here.
	/// </summary>
	public static ShopFrontendRestrictedEntryData ShopFrontendData = null;

	/// <summary>
	/// Section keys queried by HasNewItems. HasClassicItems and HasVIPItems use the two sets below
	/// in the same way. Nothing in this class adds to them.
	/// </summary>
	public static readonly HashSet<string> SectionsWithNewItems = new HashSet<string>();

	public static readonly HashSet<string> SectionsWithClassicItems = new HashSet<string>();

	public static readonly HashSet<string> SectionsWithVIPItems = new HashSet<string>();

	// Generically used for invaliding already cached items
	public static HashSet<ShopItem> DirtyItems = new HashSet<ShopItem>();

	public static HashSet<int> ShopPrimaryColours = new HashSet<int>();
	public static HashSet<int> ShopMaterials = new HashSet<int>();
	public static HashSet<int> ShopPatterns = new HashSet<int>();
	public static HashSet<int> ShopBrands = new HashSet<int>();

	// custom tags for different shops

	// subscription
	public const string SubscriptionShopItemTag = "FEATURE_Export_Subscription";
	// classic
	public const string ClassicShopItemTag = "FEATURE_Export_Classic";
	// interactive
	public const string InteractiveItemTag = "LEGACY_interactive_object";
	// brands
	public const string ScoopBrandTag = "BRANDS_Scoop";

	private static ShopShareData m_ShareSettings;
	public static ShopConfigData ShopConfig;
	/// <summary>
	/// Created lazily on first read with sharing disabled, so callers never see null.
	/// </summary>
	public static ShopShareData ShareSettings => m_ShareSettings ?? (m_ShareSettings = new ShopShareData(false));

	/// <summary>
	/// Set only to true, by ProcessBundleItemsStatusAsync, and cleared there only when it gets no
	/// bundle data.
	/// </summary>
	public static bool NewBundleItemsAvailable { get; private set; } = false;

	public static bool SaleBundleItemsAvailable { get; private set; } = false;

	/// <summary>
	/// For any key containing "bundle" in any casing, such as "BundlesTab", the answer comes from
	/// NewBundleItemsAvailable and the section set is not consulted.
	/// </summary>
	public static bool HasNewItems(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return false;
		}

		if (key.Contains("bundle", StringComparison.OrdinalIgnoreCase))
		{
			return NewBundleItemsAvailable;
		}

		return SectionsWithNewItems.Contains(key);
	}

	public static bool HasClassicItems(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return false;
		}

		return SectionsWithClassicItems.Contains(key);
	}

	/// <summary>
	/// Unlike the other Has methods, sale state comes from SalesData rather than a local section
	/// set.
	/// </summary>
	public static bool HasSaleItems(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return false;
		}

		return Brivator.SalesData.GetSaleActiveOnType(key);
	}

	public static bool HasVIPItems(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return false;
		}

		return SectionsWithVIPItems.Contains(key);
	}

	/// <summary>
	/// The value argument is not read. The frontend data is fetched again from
	/// Services.Configuration.
	/// </summary>
	public static void ShopConfiguration(string value, ValueOverrideLevel level)
	{
		Services.Configuration.GetValue("ShopFrontend_V2", out ShopFrontend frontendData);
		// An empty or missing frontend list returns before the listener is removed, so this runs
		// again on the next change to the key.
		if(frontendData.Frontend == null || frontendData.Frontend.Length == 0)
		{
			DebugAssert.Message("Shop Frontend Restricted Entry is empty or null. Please check the configuration for ShopFrontend.");
			return;
		}

		if (ShopFrontendData == null)
		{
			// Categories are deserialised before the entry list is built, because
			// GetStateShopDataByIndex resolves entries through ItemPickerCategoryData.
			ItemPickerCategoryData.DeserialiseCategories(frontendData.Categories);
			ShopFrontendData = new ShopFrontendRestrictedEntryData(frontendData.Frontend);
		}

		if (ShopConfig == null)
		{
			ShopConfig = new ShopConfigData(frontendData.Config);
		}

		// Layout initialisation needs the subscription settings. If they have not arrived yet, it
		// is deferred to the one-shot SubscriptionSettings listener.
		if (Services.Configuration.HasValue("SubscriptionSettings"))
		{
			ShopFrontendLayout.InitialiseConfig();
		}
		else
		{
			Services.Configuration.AddListener("SubscriptionSettings", SubscriptionSettings);
		}

		// Reached only after a successful parse, so later changes to ShopFrontend_V2 no longer
		// reload the shop frontend.
		Services.Configuration.RemoveListener("ShopFrontend_V2", ShopConfiguration);
	}

	/// <summary>
	/// One-shot listener: initialises the layout, then unregisters itself so later subscription
	/// changes do not initialise it again.
	/// </summary>
	public static void SubscriptionSettings(string value, ValueOverrideLevel level)
	{
		ShopFrontendLayout.InitialiseConfig();
		Services.Configuration.RemoveListener("SubscriptionSettings", SubscriptionSettings);
	}

	private static State_Shop.AttachmentData GetStateShopDataByDBTypeName(string name)
	{
		// IndexOfDBTypeName returns -1 when no entry has this type name, which becomes null here.
		int index = ShopFrontendData.IndexOfDBTypeName(name);
		if (index == -1)
		{
			return null;
		}

		return GetStateShopDataByIndex(index);
	}

	/// <summary>
	/// Resolves a deeplink id in three stages, returning at the first hit. First a frontend entry
	/// with that deeplink, then a brand name, then any category id mapped to its top-level frontend
	/// entry. A null deeplinkData is replaced with a fresh instance so each stage can attach extra
	/// detail to it.
	/// </summary>
	public static State_Shop.AttachmentData GetStateShopDataByDeeplinkID(string id, State_ShopMaster.DeeplinkData deeplinkData)
	{
		if (deeplinkData == null)
		{
			deeplinkData = new State_ShopMaster.DeeplinkData();
		}

		int index = ShopFrontendData.IndexOfDeeplink(id);
		// A matching entry whose category cannot be resolved gives null from
		// GetStateShopDataByIndex, and the search then falls through to the brand and category
		// stages.
		if (index != -1)
		{
			State_Shop.AttachmentData attachmentData = GetStateShopDataByIndex(index);
			if (attachmentData != null)
			{
				attachmentData.DeeplinkData = deeplinkData;
				return attachmentData;
			}
		}

		// Both the name-to-id and id-to-item maps must hold the brand. The page itself comes from
		// the entry whose deeplink is BrandDeeplinkID, with the brand attached so that page opens
		// on it.
		if (Services.Shop.BrandNameToBrandID.TryGetValue(id, out string brandID) && Services.Shop.BrandIDToBrandItem.TryGetValue(brandID, out BrandItem brandItem))
		{
			State_Shop.AttachmentData attachmentData = GetStateShopDataByDeeplinkID(BrandDeeplinkID, deeplinkData);
			deeplinkData.BrandItem = brandItem;
			attachmentData.DeeplinkData = deeplinkData;
			return attachmentData;
		}

		ItemPickerCategory category = ItemPickerCategoryData.GetCategory(id);
		if (category != null)
		{
			// Climbs to the root category. For example, a sub-category whose parent is Clothing
			// resolves to the Clothing entry, while deeplinkData keeps the sub-category so the
			// page can open on it.
			ItemPickerCategory topCategory = category;
			while (topCategory.Parent != null)
			{
				topCategory = topCategory.Parent;
			}

			index = ShopFrontendData.IndexOf(topCategory.Id);
			if (index != -1)
			{
				State_Shop.AttachmentData attachmentData = GetStateShopDataByIndex(index);
				deeplinkData.ItemPickerCategory = category;
				attachmentData.DeeplinkData = deeplinkData;
				return attachmentData;
			}
		}

		// after all those checks, if we haven't found anything yet, return null
		return null;
	}

	/// <summary>
	/// The index must be valid for ShopFrontendData.Entries, otherwise the list indexer throws. The
	/// returned data copies the entry's search type, header icon, colour, localisation and sidebar
	/// texts, and useClose is always true.
	/// </summary>
	public static State_Shop.AttachmentData GetStateShopDataByIndex(int index)
	{
		string categoryId = ShopFrontendData.Entries[index].Id;
		string dbTypeName = ShopFrontendData.Entries[index].DBTypeName;

		ItemPickerCategory category = ItemPickerCategoryData.GetCategory(categoryId);
		if (category == null)
		{
			// The four built-in fallbacks are built only when the category data has no category
			// with this id. Any other unknown id yields null.
			if (categoryId.Equals(CategoryIDBrands, StringComparison.Ordinal))
			{
				category = GenerateBrandsCategory();
			}
			else if (categoryId.Equals(CategoryIDBundles, StringComparison.Ordinal))
			{
				// Bundles gets an item-id category with only its id and key set here.
				category = new ItemIdsItemPickerCategory
				{
					Id = CategoryIDBundles,
					Key = CategoryIDBundles
				};
			}
			else if (categoryId.Equals(CategoryIDSales, StringComparison.Ordinal))
			{
				category = new SaleItemPickerCategory(ItemPickerCategoryData.CategoryType.AllTag)
				{
					Id = CategoryIDSales
				};
			}
			else if (categoryId.Equals(CategoryIDWishlist, StringComparison.Ordinal))
			{
				category = new WishListItemPickerCategory
				{
					Id = CategoryIDWishlist
				};
			}
		}

		if (category == null)
		{
			return null;
		}

		return new State_Shop.AttachmentData
		{
			ItemPickerCategory = category,
			SearchType = ShopFrontendData.Entries[index].SearchType,
			HeaderIconPath = ShopFrontendData.Entries[index].Icon,
			HeaderIconColor = ShopFrontendData.Entries[index].IconColor,
			HeaderLocaKey = ShopFrontendData.Entries[index].Localisation,
			SidebarLoca = ShopFrontendData.Entries[index].SidebarLoca,
			SidebarSubLoca = ShopFrontendData.Entries[index].SidebarSubLoca,
			useClose = true,
			Id = categoryId,
			DbTypesName = dbTypeName,
		};
	}

	/// <summary>
	/// Builds a folder category with one child per brand that has items. A theme category is added
	/// as an extra child when the current theme supplies both a category name and tags.
	/// Background-tagged items and the area, virtual, background and badge item types are excluded
	/// from the folder.
	/// </summary>
	private static ItemPickerCategory GenerateBrandsCategory()
	{
		FolderItemPickerCategory brandsCategory = new FolderItemPickerCategory()
		{
			Id = CategoryIDBrands,
			Key = CategoryIDBrands
		};

		List<int> excludedTags = new List<int>()
		{
			ShopItem.DefaultLookupTable.TagMap.IndexOf("FEATURE_Export_Category_background")
		};
		brandsCategory.SetExcludeTags(excludedTags);

		List<int> excludedTypes = new List<int>()
		{
			ShopItemIndex.AreaType.Index(),
			ShopItemIndex.VirtualType.Index(),
			ShopItemIndex.BackgroundCategory.Index(),
			ShopItemIndex.BadgeCategory.Index(),
		};
		brandsCategory.SetExcludeType(excludedTypes);

		Theme.ShopData themeShopData = Services.ThemeManager.CurrentTheme.Shop;
		// Both a non-empty category name and at least one tag are needed. Otherwise no theme
		// category is added.
		if (!themeShopData.Category.IsNullOrEmpty() && themeShopData.Tags.Count > 0)
		{
			ItemPickerCategory specialBrandCategory = new MultiTagItemPickerCategory(themeShopData.Tags.ToArray())
			{
				Id = themeShopData.Category,
				Key = themeShopData.Category,
				LocalisationOverrideDelegate = themeShopData.GetBrandLocalisation
			};
			brandsCategory.AddChild(specialBrandCategory, false);
		}

		// Matched against brand-name keys with List.Contains, so only an exact "apartment" key is
		// skipped.
		List<string> excludeBrands = new List<string>()
		{
			"apartment",
		};

		// brands with no items dont get added
		foreach (var keyValuePair in Services.Shop.BrandNameToBrandID.Where(keyValuePair => !excludeBrands.Contains(keyValuePair.Key)))
		{
			// Brands with no count entry or a count of zero are skipped, and so are brands that
			// have a count but no BrandItem.
			if (!Services.Shop.BrandIDToItemCount.TryGetValue(keyValuePair.Value, out int count) || count == 0)
			{
				continue;
			}

			if (Services.Shop.BrandIDToBrandItem.TryGetValue(keyValuePair.Value, out BrandItem brandItem))
			{
				brandsCategory.AddChild(new BrandItemPickerCategory(brandItem), false);
			}
		}

		// Children are ordered by their localised text, ignoring case, so insertion order does not
		// decide the display order.
		brandsCategory.SortChildren((a, itemPickerCategory) =>
			string.Compare(a.GetLocalisedText(), itemPickerCategory.GetLocalisedText(), StringComparison.OrdinalIgnoreCase));

		return brandsCategory;
	}

	/// <summary>
	/// Each call gets a new Guid id, so every search result is its own category. All of them share
	/// the Search key.
	/// </summary>
	public static State_Shop.AttachmentData GetSearchStateShopData(SwagSE.SearchResult results, SwagSE.eSearchType searchType, string headerIconPath, string headerKey)
	{
		SearchItemPickerCategory category = new SearchItemPickerCategory(results)
		{
			Id = Guid.NewGuid().ToString(),
			Key = CategoryIDSearch,
		};

		return new State_Shop.AttachmentData
		{
			ItemPickerCategory = category,
			SearchType = searchType,
			HeaderIconPath = headerIconPath,
			HeaderLocaKey = headerKey,
		};
	}

	/// <summary>
	/// The Single and Grid variants differ only in the scroll data type. Reload with 0f resets the
	/// scroll position, while the KeepPos variants keep the current one.
	/// </summary>
	public static void ReloadSingleScroller(GARRAREXEnhancedScroller scroller, List<iEnhancedScrollerCellInformation> data)
	{
		scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
		scroller.Reload(data.Count, 0f);
	}

	public static void ReloadSingleScrollerKeepPos(GARRAREXEnhancedScroller scroller, List<iEnhancedScrollerCellInformation> data)
	{
		scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
		scroller.ReloadKeepPosition(data.Count);
	}

	public static void ReloadSingleScrollerJumpToPos(GARRAREXEnhancedScroller scroller, List<iEnhancedScrollerCellInformation> data, int index, float cellOffset)
	{
		scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
		scroller.ReloadKeepPosition(data.Count);

		// The jump happens only for an index above 0. Index 0 stays at the kept position. The jump
		// uses a linear 0.4-second tween with the given cell offset.
		if (index > 0)
		{
			scroller.JumpToData(index, 0f, cellOffset, EnhancedUI.EnhancedScroller.EnhancedScroller.TweenType.linear, 0.4f, true);
		}
	}

	public static void ReloadGridScroller(GARRAREXEnhancedScroller scroller, List<iEnhancedScrollerCellInformation> data)
	{
		scroller.ScrollData<GARRAREXGridScrollData>().AddCellInformation(data);
		scroller.Reload(data.Count, 0f);
	}

	public static void ReloadGridScrollerKeepPos(GARRAREXEnhancedScroller scroller, List<iEnhancedScrollerCellInformation> data)
	{
		scroller.ScrollData<GARRAREXGridScrollData>().AddCellInformation(data);
		scroller.ReloadKeepPosition(data.Count);
	}

	/// <summary>
	/// Null slots in the array are skipped rather than throwing.
	/// </summary>
	public static void SetGameObjectsActive(bool state, GameObject[] gameObjects)
	{
		for (int i = 0; i < gameObjects.Length; i++)
		{
			if (gameObjects[i] != null)
			{
				gameObjects[i].SetActive(state);
			}
		}
	}

	/// <summary>
	/// Coroutine in three stages. More than 7 days left: hide the objects and wait until 7 remain.
	/// More than 1 day: show a days-left text and wait until 1 remains. Then show hh:mm:ss every
	/// frame until time runs out. Remaining time is reduced by real elapsed time from
	/// realtimeSinceStartup after each wait. Expiry 9 days away waits about 2 days, shows 7 days,
	/// waits about 6 days, then counts down from 24:00:00.
	/// </summary>
	public static System.Collections.IEnumerator UpdateExpiryTime(long expiry, GameObject[] gameObjects, GARRAREXTextMeshProUGUI txtTimeLimit)
	{
		float timestamp = Time.realtimeSinceStartup;
		// Measured against the server clock, not the device clock. A past expiry skips every stage
		// and shows the LastChance text at once.
		TimeSpan remaining = UnixTime.SecondsToDateTimeUTC(expiry).Subtract(WebServices.ServerTime);

		if (remaining.TotalDays > 7)
		{
			SetGameObjectsActive(false, gameObjects);

			yield return new WaitForSeconds((float)remaining.Subtract(TimeSpan.FromDays(7)).TotalSeconds);
			remaining = remaining.Subtract(TimeSpan.FromSeconds(Time.realtimeSinceStartup - timestamp));
			timestamp = Time.realtimeSinceStartup;
		}

		SetGameObjectsActive(true, gameObjects);

		if (remaining.TotalDays > 1)
		{
			// Days are rounded up, so 2.3 days left shows 3.
			txtTimeLimit.text = FeedDaysLeft.LocaliseWithReplacement("<TIME>", ((int)Math.Ceiling(remaining.TotalDays)).ToString());
			yield return new WaitForSeconds((float)remaining.Subtract(TimeSpan.FromDays(1)).TotalSeconds);
			remaining = remaining.Subtract(TimeSpan.FromSeconds(Time.realtimeSinceStartup - timestamp));
			timestamp = Time.realtimeSinceStartup;
		}

		while (remaining.TotalMilliseconds > 0)
		{
			// Days are folded into the hour field, so 1 day 2 hours 5 minutes shows 26:05:00.
			txtTimeLimit.text = ZString.Format("{0}:{1}:{2}",
				(remaining.Hours + remaining.Days * 24).ToString("00"),
				remaining.Minutes.ToString("00"),
				remaining.Seconds.ToString("00"));
			yield return null;
			remaining = remaining.Subtract(TimeSpan.FromSeconds(Time.realtimeSinceStartup - timestamp));
			timestamp = Time.realtimeSinceStartup;
		}

		txtTimeLimit.text = Localisation.GetText("LastChance");
	}

	/// <summary>
	/// Does nothing when the item is null or has no product URL. The brand is resolved before any
	/// popup so the callback can report it in the metric.
	/// </summary>
	public static void HandleProductURL(ShopItem item, bool lShowConfirm, string lLocaMessage = "NavigateToAdvert")
	{
		if (item == null || string.IsNullOrEmpty(item.ProductURL))
		{
			return;
		}

		LogService.Log(ZString.Format("Linked to External Item : {0}", item.ProductURL), null);

		BrandItem brand = Services.Shop.GetBrandItem(item.ID);

		if (lShowConfirm)
		{
			// With confirmation, the URL opens and the metric fires only inside the delegate
			// handed to the popup, not when the popup is shown.
			PopupController.ShowMessage(PopupDataFactory.eButtonType.CancelOK, Localisation.GetText("OpenURL"), Localisation.GetText(lLocaMessage), delegate
			{
				Application.OpenURL(item.ProductURL);
				FireExternalItemLinkEvent(item, brand);
			}, null, true);
		}
		else
		{
			Application.OpenURL(item.ProductURL);
			FireExternalItemLinkEvent(item, brand);
		}
	}

	/// <summary>
	/// Missing gifting configuration blocks gifting, and disabled requirements allow it. Otherwise
	/// a player with an in-app purchase passes when bypass_with_purchase is set, and everyone else
	/// needs a level at or above the configured one. For example, required level 5 and player level
	/// 5 passes.
	/// </summary>
	public static bool AreGiftingRequirementsMet()
	{
		Services.Configuration.GetValue("GiftingRequirements", out GiftingRequirements requirements);

		if (requirements == null)
		{
			return false;
		}

		if (!requirements.enabled)
		{
			return true;
		}

		if (requirements.bypass_with_purchase)
		{
			if (Services.UserStats.IAPBought)
			{
				return true;
			}
		}
		return Services.XPManager.Level >= requirements.level;
	}

	/// <summary>
	/// Empty or null input clears NewBundleItemsAvailable and returns. Otherwise both flags can
	/// only be raised here, so a true value from an earlier call stays true.
	/// </summary>
	public static async UniTask ProcessBundleItemsStatusAsync(List<GARRAREX.BundlesService.BundleServiceData> bundleServiceData)
	{
		if (bundleServiceData == null || bundleServiceData.Count == 0)
		{
			NewBundleItemsAvailable = false;
			return;
		}

		// Select is lazy, so each item lookup starts only when the loop reaches it. Items are
		// fetched and awaited one at a time in list order.
		foreach (Future<ShopItem> itemFuture in bundleServiceData.Select(entry => Services.Shop.FindByIDAsync(entry.ItemID)))
		{
			await itemFuture.ToUniTask();
			ShopItem item = itemFuture.Get();

			// Owned items are ignored. A null item enters the branch but sets nothing.
			if (item == null || !item.IsOwned)
			{
				if (item != null && item.New)
				{
					NewBundleItemsAvailable = true;
				}

				if (item != null && item.OnSale)
				{
					SaleBundleItemsAvailable = true;
				}

				// Stops early once a new item is found and either no sale is running or a sale
				// item has also been found.
				if (NewBundleItemsAvailable && (!Brivator.SalesData.HasSaleItems || SaleBundleItemsAvailable))
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Looks items up synchronously and keeps those that exist, pass Shop.ValidItemToAdd and are
	/// not default items. The input order is kept, duplicates included, and every rejected key is
	/// logged.
	/// </summary>
	public static List<ShopItem> GetItemsFromKeys(string[] shopIds)
	{
		List<ShopItem> validItems = new List<ShopItem>();
		ShopItem shopItem = null;
		for (int i = 0; i < shopIds.Length; i++)
		{
			shopItem = Services.Shop.GetItemSync(shopIds[i]);
			if (shopItem != null && Shop.ValidItemToAdd(shopItem, true) && !shopItem.IsDefaultItem)
			{
				validItems.Add(shopItem);
			}
			else
			{
				LogService.Log("not valid shop item", null);
			}
		}

		return validItems;
	}

	/// <summary>
	/// The brand is optional. Without it the metric is sent with only the item id.
	/// </summary>
	public static void FireExternalItemLinkEvent(ShopItem shopItem, BrandItem brandItem)
	{
		ShopExternalItemLinkPressed metric = new ShopExternalItemLinkPressed(shopItem.ID);

		if (brandItem != null)
		{
			metric.SetBrandItem(brandItem.Name);
		}

		metric.Send();
	}

	public static string GetScenePath()
	{
		// Falls back to "unknown_area" when the client, current area or its header is null.
		if (Services.LifeClient != null && Services.LifeClient.m_CurrentArea != null && Services.LifeClient.m_CurrentArea.header != null)
		{
			return Services.LifeClient.m_CurrentArea.header.scenePath;
		}

		return "unknown_area";
	}

	public static void ResetAreaAndAttribution()
	{
		SceneAssetPath = null;
		SourceObjectId = null;
	}

	public class DynamicFilter
	{
		public string Id;
		public string Tag;
		public string Loca;
		public string IconPath;

		public DynamicFilter(string id, string tag, string loca, string iconPath)
		{
			Id = id;
			Tag = tag;
			Loca = loca;
			IconPath = iconPath;
		}

		/// <summary>
		/// Null input gives an empty dictionary. Missing keys default to empty strings. Entries
		/// that share an id collapse to the last one, because the indexer assignment overwrites.
		/// </summary>
		public static Dictionary<string, DynamicFilter> ParseDynamicFilters(Dictionary<string, object>[] jsonData)
		{
			if (jsonData == null)
			{
				return new Dictionary<string, DynamicFilter>();
			}

			string[] ids = new string[jsonData.Length];
			string[] tags = new string[jsonData.Length];
			string[] locas = new string[jsonData.Length];
			string[] iconPaths = new string[jsonData.Length];

			for (int i = 0; i < jsonData.Length; i++)
			{
				jsonData[i].GetValidEntry("id", out string id, string.Empty);
				ids[i] = id;

				jsonData[i].GetValidEntry("Tag", out string tag, string.Empty);
				tags[i] = tag;

				jsonData[i].GetValidEntry("Loca", out string loca, string.Empty);
				locas[i] = loca;

				jsonData[i].GetValidEntry("Icon", out string iconPath, string.Empty);
				iconPaths[i] = iconPath;
			}

			Dictionary<string, DynamicFilter> dynamicFilters = new Dictionary<string, DynamicFilter>();

			for (int i = 0; i < ids.Length; i++)
			{
				dynamicFilters[ids[i]] = new DynamicFilter(ids[i], tags[i], locas[i], iconPaths[i]);
			}

			return dynamicFilters;
		}
	}

	/// <summary>
	/// Per-shop filter and sort state, kept in CurrentFilters.
	/// </summary>
	public class ShopSettings
	{
		public List<string> RestrictedFilters = new List<string>();
		public List<string> RequiredFilters = new List<string>();
		public List<string> ExcludedFilters = new List<string>();
		public HashSet<int> ColorFilterHash = new HashSet<int>();
		public HashSet<int> MaterialFilterHash = new HashSet<int>();
		public HashSet<int> PatternFilterHash = new HashSet<int>();
		public HashSet<int> BrandFilterHash = new HashSet<int>();
		public bool FilterHashSet { get; set; } = false;
		public ABFilterState ABOwnedState = ABFilterState.DEFAULT;
		public BaseItemPickerData.OwnedState OwnedStatus = BaseItemPickerData.OwnedState.Unowned;
		public SortType ShopSortingType = SortType.Default;
		public ABFilterState ABCurrencyState = ABFilterState.DEFAULT;
		public List<ShopItem.Types.eCostType> CurrencyFilters = new List<ShopItem.Types.eCostType>();
		public ShopItem.Types.eCostType CurrencyFilter = ShopItem.Types.eCostType.None;
		public HashSet<string> DynamicFilters = new HashSet<string>();
		public bool CurrencyOverride = false;
		public bool SaleTabOverride = false;

		public HashSet<string> FilterNames = new HashSet<string>();
		/// <summary>
		/// Gives 0 when FilterNames is null.
		/// </summary>
		public int FilterCount => FilterNames?.Count ?? 0;

		public bool Sale = false;
		public bool New = false;
		public bool LevelLock = false;
		public bool Subscription = false;
		public bool Classic = false;
		public bool Interactive = false;
		public bool ColorSelect = false;
		public bool Currency = false;
		public bool Ownership = false;
		public bool Color = false;
		public bool Brand = false;
		public bool Material = false;
		public bool Pattern = false;

		/// <summary>
		/// The three filter lists are copied by reference, so later edits to them show up in both
		/// objects. FilterNames and DynamicFilters are copied element by element into this object's
		/// own sets. The colour, material, pattern and brand hash sets, owned state, sort type,
		/// ABOwnedState, CurrencyFilters and the Subscription, Classic, Interactive, ColorSelect
		/// and FilterHashSet values are left as they were.
		/// </summary>
		public void CopyFilterValues(ShopSettings other)
		{
			this.RestrictedFilters = other.RestrictedFilters;
			this.RequiredFilters = other.RequiredFilters;
			this.ExcludedFilters = other.ExcludedFilters;
			this.ABCurrencyState = other.ABCurrencyState;
			this.CurrencyFilter = other.CurrencyFilter;
			this.CurrencyOverride = other.CurrencyOverride;
			this.SaleTabOverride = other.SaleTabOverride;
			this.Sale = other.Sale;
			this.New = other.New;
			this.Currency = other.Currency;
			this.Ownership = other.Ownership;
			this.Color = other.Color;
			this.Brand = other.Brand;
			this.Material = other.Material;
			this.Pattern = other.Pattern;
			this.LevelLock = other.LevelLock;

			// Reuses the existing set when there is one, so other holders of this instance's set
			// see the new contents.
			if (this.FilterNames == null)
			{
				this.FilterNames = new HashSet<string>();
			}
			else
			{
				this.FilterNames.Clear();
			}

			foreach (string filterName in other.FilterNames)
			{
				this.FilterNames.Add(filterName);
			}

			if (this.DynamicFilters == null)
			{
				this.DynamicFilters = new HashSet<string>();
			}
			else
			{
				this.DynamicFilters.Clear();
			}

			foreach (string dynamicFilter in other.DynamicFilters)
			{
				this.DynamicFilters.Add(dynamicFilter);
			}
		}
	}

	/// <summary>
	/// Frontend entries kept in configuration order, which the index lookups and
	/// GetShopFrontendCategoryData rely on.
	/// </summary>
	public class ShopFrontendRestrictedEntryData
	{
		public List<FrontendEntry> Entries { get; }
		public int Length => this.Entries.Count;
		/// <summary>
		/// Recounted with LINQ on every read.
		/// </summary>
		public int TopRowCount => this.Entries.Count(x => x.UseTopRow);

		public ShopFrontendRestrictedEntryData(Dictionary<string, object>[] jsonData)
		{
			this.Entries = new List<FrontendEntry>(jsonData.Length);
			foreach (Dictionary<string, object> entry in jsonData)
			{
				this.Entries.Add(new FrontendEntry(entry));
			}
		}

		/// <summary>
		/// The index must be valid for Entries. The entry and flags are passed straight to the
		/// ShopFrontendCategoryData constructor.
		/// </summary>
		public ShopFrontendCategoryData GetShopFrontendCategoryData(int index, State_Shop.AttachmentData attachmentData = null, bool isSale = false, bool isNew = false, ShopFrontendCategoryData.HasExpiringOffersDelegate hasExpiringOffers = null)
		{
			return new ShopFrontendCategoryData(this.Entries[index], attachmentData, isSale, isNew, hasExpiringOffers);
		}

		/// <summary>
		/// The three IndexOf methods return the first entry whose field equals the argument under
		/// ordinal string equality, or -1 when none does.
		/// </summary>
		public int IndexOf(string index)
		{
			return this.Entries.FindIndex(x => x.Id == index);
		}

		public int IndexOfDBTypeName(string dbTypeName)
		{
			return this.Entries.FindIndex(x => x.DBTypeName == dbTypeName);
		}

		public int IndexOfDeeplink(string deeplink)
		{
			return this.Entries.FindIndex(x => x.Deeplink == deeplink);
		}

		public class FrontendEntry
		{
			public string Id { get; }
			public string Placement { get; }
			public string Localisation { get; }
			public string Image { get; }
			public string Icon { get; }
			public Color IconColor { get; } = Color.white;
			public bool UseTopRow { get; }
			public SwagSE.eSearchType SearchType { get; }
			public string Deeplink { get; }
			public string SidebarLoca { get; }
			public string SidebarSubLoca { get; }
			public string DBTypeName { get; }

			/// <summary>
			/// Missing string keys become empty strings. The image name is turned into a full
			/// content URL only when present. The icon colour stays white unless a non-empty hex
			/// string is given. The search text is mapped through SwagSE.GetSearchType.
			/// </summary>
			public FrontendEntry(Dictionary<string, object> jsonData)
			{
				jsonData.GetValidEntry("id", out string id, string.Empty);
				this.Id = id;

				jsonData.GetValidEntry("placement", out string placement, string.Empty);
				this.Placement = placement;

				jsonData.GetValidEntry("loca", out string loca, string.Empty);
				this.Localisation = loca;

				jsonData.GetValidEntry("image", out string image, string.Empty);
				this.Image = !string.IsNullOrEmpty(image) ? Globals.ContentDataURL(image) : string.Empty;

				jsonData.GetValidEntry("icon", out string icon, string.Empty);
				this.Icon = icon;

				if (jsonData.GetValidEntry("icon_color", out string iconColor, null) && !string.IsNullOrEmpty(iconColor))
				{
					this.IconColor = iconColor.FromHexString();
				}

				jsonData.GetValidEntry("top", out bool useTopRow, false);
				this.UseTopRow = useTopRow;

				jsonData.GetValidEntry("search", out string searchType, string.Empty);
				this.SearchType = SwagSE.GetSearchType(searchType);

				jsonData.GetValidEntry("deeplink", out string deeplink, string.Empty);

				this.Deeplink = deeplink;

				jsonData.GetValidEntry("sidebar", out string sidebarLoca, string.Empty);
				this.SidebarLoca = sidebarLoca;

				jsonData.GetValidEntry("sidebar_sub", out string sidebarSubLoca, string.Empty);
				this.SidebarSubLoca = sidebarSubLoca;

				jsonData.GetValidEntry("dbtype", out string dbTypeName, string.Empty);
				this.DBTypeName = dbTypeName;
			}
		}
	}

	public class ShopShareData
	{
		public readonly bool shareEnabled;

		public ShopShareData(bool enabled)
		{
			this.shareEnabled = enabled;
		}
	}

	public class ShopConfigData
	{
		public string shopType;
		public int extraApartments;

		/// <summary>
		/// Missing keys leave shopType empty and extraApartments at 0.
		/// </summary>
		public ShopConfigData(Dictionary<string, object> data)
		{
			data.GetValidEntry("shopType", out string s, string.Empty);
			shopType = s;

			data.GetValidEntry("extraApartments", out int i, 0);
			extraApartments = i;
		}
	}

	public enum SortType
	{
		Default,
		HighToLow,
		LowToHigh,
		AToZ,
		ZToA,
		NewToOld,
		OldToNew,
	}


	public enum eShopEntranceType
	{
		None,
		Item,
		Storefront,
	}

	/// <summary>
	/// Parameter names for shop analytics events, such as item id, filters, sort and wishlist
	/// actions.
	/// </summary>
	public static class MetricKeys
	{
		public static readonly string ItemID = "item_id";
		public static readonly string ItemIndex = "item_index";
		public static readonly string ItemCount = "item_count";

		public static readonly string RewardType = "reward_type";
		public static readonly string ShopType = "type";
		public static readonly string ShopSubType = "subtype";
		public static readonly string Category = "category";
		public static readonly string Source = "source";
		public static readonly string Tab = "tab";
		public static readonly string SortType = "sort";
		public static readonly string Filters = "filters";
		public static readonly string FilterDynamic = "filter_dynamic";
		public static readonly string FilterOwnership = "filter_ownership";
		public static readonly string FilterCurrency = "filter_currency";
		public static readonly string FilterSale = "filter_sale";
		public static readonly string FilterNew = "filter_new";
		public static readonly string FilterColor = "filter_color";
		public static readonly string FilterBrand = "filter_brand";
		public static readonly string FilterMaterial = "filter_material";
		public static readonly string FilterPattern = "filter_pattern";
		public static readonly string FilterClassic = "filter_classic";
		public static readonly string FilterLevelLock = "filter_levelLock";
		public static readonly string FilterColorSelect = "filter_color_select";
		public static readonly string FilterInteractive = "filter_interactive";

		public static readonly string NewFlag = "new_flag";
		public static readonly string RecommendationFlag = "recommendation_flag";
		public static readonly string RecommendationIndex = "recommendation_index";
		public static readonly string Action = "action";
		public static readonly string InstanceId = "instance_id";
		public static readonly string CurrentPriceUSD = "current_price_usd";
		public static readonly string ExternalItemId = "external_item_id";
		public static readonly string SelectedColour = "selected_colour";
		public static readonly string SelectedSize = "selected_size";
		public static readonly string OutOfStock = "out_of_stock";

		public static readonly string ItemList = "list";
		public static readonly string Carousel = "carousel";
		public static readonly string Bundle = "bundle";
		public static readonly string PreviewItem = "preview_item";

		public static readonly string BuyItemButton = "buy_item_button";

		public static readonly string AddToWishlist = "add_to_wishlist";
		public static readonly string RemoveFromWishlist = "remove_from_wishlist";
	}
}
