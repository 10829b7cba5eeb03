using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Async;
using Google.Protobuf;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The shop's item database (Services.Shop): the items, brands and lookup names read from the CDN's database
/// file, and the queries the game runs on them. Requests made before the database is read wait for it.
/// </summary>
/// <remarks>
/// The database file is one JSON object: "Items" (ShopItem messages in protobuf JSON form), "Brands"
/// (objects with "ID", "Name" and "Tag"), the lookup names "Types", "Categories", "Subcategories" and "Tags"
/// (an item's Type, Category, Subcategory and Tags index them), "BundlePaths" and "BundleExtensions" (its
/// BundlePath and BundleExtension index them), "SkinColourSettings" (a ColorSettings message)
/// and "Hierarchy" (objects handed on as raw JSON).
/// </remarks>
public partial class Shop : MonoBehaviour
{
	private static ColorSettings s_SkinColourSettings = new ColorSettings();

	private readonly Dictionary<string, ShopItem> m_Items = new Dictionary<string, ShopItem>();
	private readonly Dictionary<string, ShopItem> m_ItemsByBundleName = new Dictionary<string, ShopItem>();
	private readonly Dictionary<string, ShopItem> m_ItemsByAreaPath = new Dictionary<string, ShopItem>();
	private readonly List<Action> m_WaitingForDatabase = new List<Action>();
	private bool m_Loaded;
	private bool m_Failed;

	public Dictionary<string, BrandItem> BrandIDToBrandItem { get; } = new Dictionary<string, BrandItem>();

	public Dictionary<string, string> BrandNameToBrandID { get; } = new Dictionary<string, string>();

	public Dictionary<string, string> BrandTagToBrandID { get; } = new Dictionary<string, string>();

	public Dictionary<string, int> BrandIDToItemCount { get; } = new Dictionary<string, int>();

	public List<string> HierarchyData { get; } = new List<string>();

	/// <summary>
	/// The shop items of the furniture placed in the apartment the player is in.
	/// </summary>
	public List<ShopItem> ApartmentFurnitureList { get; } = new List<ShopItem>();

	public event Action<List<ShopItem>> m_OnApartmentFurnitureListRefreshedEvent;

	/// <summary>
	/// Features and the highest version of each this client can show; an item that needs another is not shown.
	/// </summary>
	public static Dictionary<string, int> SupportedFeatureVersions { get; } = new Dictionary<string, int>();

	/// <summary>
	/// Reads the downloaded database and calls back with whether it could be read.
	/// </summary>
	public void DatabaseBundleCallback(Action<bool> callback, byte[] data, string url)
	{
		bool success;
		try
		{
			Read(JObject.Parse(Encoding.UTF8.GetString(data ?? Array.Empty<byte>())));
			success = true;
		}
		catch (Exception e) when (e is Newtonsoft.Json.JsonException || e is InvalidProtocolBufferException || e is InvalidCastException)
		{
			LogService.LogError(string.Concat("Shop: the database ", url, " could not be read: ", e.Message));
			success = false;
		}

		m_Loaded = success;
		m_Failed = !success;
		var waiting = m_WaitingForDatabase.ToArray();
		m_WaitingForDatabase.Clear();
		foreach (var action in waiting)
		{
			action();
		}
		callback?.Invoke(success);
	}

	private void Read(JObject database)
	{
		m_Items.Clear();
		m_ItemsByBundleName.Clear();
		m_ItemsByAreaPath.Clear();
		BrandIDToBrandItem.Clear();
		BrandNameToBrandID.Clear();
		BrandTagToBrandID.Clear();
		BrandIDToItemCount.Clear();
		HierarchyData.Clear();

		ShopItem.DefaultLookupTable = new ShopItem.LookupTable
		{
			TypeMap = Names(database["Types"]),
			CategoryMap = Names(database["Categories"]),
			SubcategoryMap = Names(database["Subcategories"]),
			TagMap = { Names(database["Tags"]) },
			BundlePathMap = Names(database["BundlePaths"]),
			BundleExtensionMap = Names(database["BundleExtensions"]),
		};

		var parser = new JsonParser(JsonParser.Settings.Default.WithIgnoreUnknownFields(true));
		foreach (JToken token in database["Items"] as JArray ?? new JArray())
		{
			var item = parser.Parse<ShopItem>(token.ToString(Newtonsoft.Json.Formatting.None));
			AddItem(item);
		}

		foreach (JToken brand in database["Brands"] as JArray ?? new JArray())
		{
			var item = new BrandItem((string)brand["ID"], (string)brand["Name"]);
			BrandIDToBrandItem[item.ID] = item;
			if (!string.IsNullOrEmpty(item.Name))
			{
				BrandNameToBrandID[item.Name] = item.ID;
			}
			string tag = (string)brand["Tag"];
			if (!string.IsNullOrEmpty(tag))
			{
				BrandTagToBrandID[tag] = item.ID;
			}
		}

		var skin = database["SkinColourSettings"];
		s_SkinColourSettings = skin != null ? parser.Parse<ColorSettings>(skin.ToString(Newtonsoft.Json.Formatting.None)) : new ColorSettings();

		foreach (JToken entry in database["Hierarchy"] as JArray ?? new JArray())
		{
			HierarchyData.Add(entry.ToString(Newtonsoft.Json.Formatting.None));
		}
	}

	private static List<string> Names(JToken token)
	{
		return token is JArray array ? array.Select(name => (string)name).ToList() : new List<string>();
	}

	private void AddItem(ShopItem item)
	{
		if (item == null || string.IsNullOrEmpty(item.ID))
		{
			return;
		}
		if (m_Items.TryGetValue(item.ID, out var old) && !string.IsNullOrEmpty(old.BrandID))
		{
			BrandIDToItemCount[old.BrandID]--;
		}
		m_Items[item.ID] = item;
		if (item.AreaParams != null)
		{
			item.AreaParams.AreaPath = item.BundlePathAsString + item.BundleName;
			m_ItemsByAreaPath[item.AreaParams.AreaPath] = item;
		}
		if (item.AnimationParams != null)
		{
			foreach (AnimationItem animationItem in item.AnimationParams.AnimationItems)
			{
				animationItem.ItemBundle = item;
			}
		}
		if (!string.IsNullOrEmpty(item.BundleName))
		{
			m_ItemsByBundleName[item.BundleName] = item;
		}
		// The shop's sections (its database types, as the storefronts name them) that hold new items.
		if (item.New)
		{
			ShopUtils.SectionsWithNewItems.Add(item.TypeAsString);
		}
		if (!string.IsNullOrEmpty(item.BrandID))
		{
			BrandIDToItemCount.TryGetValue(item.BrandID, out int count);
			BrandIDToItemCount[item.BrandID] = count + 1;
		}
	}

	/// <summary>
	/// Runs the query once the database is read; a future of a query on a database that failed to load fails.
	/// </summary>
	private Future<T> WhenLoaded<T>(Func<T> query, Action<Future<T>> callback)
	{
		var future = Future<T>.Create(callback);
		Action run = () =>
		{
			if (future.IsCancelled)
			{
				return;
			}
			if (m_Failed)
			{
				future.Reject(new InvalidOperationException("The shop database failed to load."));
				return;
			}
			future.Resolve(query());
		};

		if (m_Loaded || m_Failed)
		{
			run();
		}
		else
		{
			m_WaitingForDatabase.Add(run);
		}
		return future;
	}

	/// <summary>
	/// The item with this id; null when the database has none.
	/// </summary>
	public ShopItem GetItemSync(string id)
	{
		return id != null && m_Items.TryGetValue(id, out var item) ? item : null;
	}

	public Future<ShopItem> GetItemAsync(string id, Action<Future<ShopItem>> callback = null)
	{
		return WhenLoaded(() => GetItemSync(id), callback);
	}

	public Future<ShopItem> FindByIDAsync(string id)
	{
		return GetItemAsync(id);
	}

	public async UniTask<ShopItem> GetItem(string id)
	{
		var future = GetItemAsync(id);
		await future.ToUniTask();
		return future.Get();
	}

	public ShopItem GetItemByBundleNameSync(string bundleName)
	{
		return bundleName != null && m_ItemsByBundleName.TryGetValue(bundleName, out var item) ? item : null;
	}

	/// <summary>The area item whose scene is at this path, or null.</summary>
	public ShopItem GetItemByAreaPathSync(string areaPath)
	{
		return areaPath != null && m_ItemsByAreaPath.TryGetValue(areaPath, out var item) ? item : null;
	}

	public Future<ShopItem> GetItemByBundleNameAsync(string bundleName)
	{
		return WhenLoaded(() => GetItemByBundleNameSync(bundleName), null);
	}

	/// <summary>
	/// The animation of the item whose bundle name ends with the suffix (such as "_initiate" or
	/// "_receive" for the two sides of a paired animation), else the item's first; null without one.
	/// </summary>
	public Future<AnimationItem> GetAnimationItemAsync(string itemId, string suffix)
	{
		return WhenLoaded(() =>
		{
			var animations = GetItemSync(itemId)?.AnimationParams?.AnimationItems;
			if (animations == null || animations.Count == 0)
			{
				return null;
			}
			return animations.FirstOrDefault(animation => !string.IsNullOrEmpty(suffix) && animation.BundleName.EndsWith(suffix, StringComparison.Ordinal)) ?? animations[0];
		}, null);
	}

	public Future<List<ShopItem>> GetAllItemsAsync()
	{
		return WhenLoaded(() => m_Items.Values.ToList(), null);
	}

	/// <summary>
	/// The items with these ids, in their order; ids the database lacks are left out.
	/// </summary>
	public Future<List<ShopItem>> GetItemsAsync(List<string> ids)
	{
		return WhenLoaded(() => ids.Select(GetItemSync).Where(item => item != null).ToList(), null);
	}

	public async UniTask<List<ShopItem>> GetItemsUniTask(List<string> ids)
	{
		var future = GetItemsAsync(ids);
		await future.ToUniTask();
		return future.Get();
	}

	/// <summary>
	/// The items with this tag index.
	/// </summary>
	public async UniTask<List<ShopItem>> GetItemsWithTag(int tag)
	{
		var future = WhenLoaded(() => m_Items.Values.Where(item => item.ContainsTag(tag)).ToList(), null);
		await future.ToUniTask();
		return future.Get();
	}

	public Future<List<ShopItem>> FindAllAsync(Predicate<ShopItem> predicate)
	{
		return WhenLoaded(() => m_Items.Values.Where(item => predicate(item)).ToList(), null);
	}

	/// <summary>
	/// Walks the area items (apartments and other spaces) of the database.
	/// </summary>
	public IEnumerator<ShopItem> GetAreaShopItemEnumerator()
	{
		int areaType = ShopItemIndex.AreaType.Index();
		return m_Items.Values.Where(item => item.Type == areaType).GetEnumerator();
	}

	/// <summary>Whether the database has an item with this id.</summary>
	public Future<bool> ContainsAsync(string id)
	{
		return WhenLoaded(() => id != null && m_Items.ContainsKey(id), null);
	}

	public Future<bool> ContainsAsync(ShopItem item)
	{
		return WhenLoaded(() => item != null && m_Items.ContainsKey(item.ID), null);
	}

	/// <summary>
	/// Adds an item the server handed over (a gift or purchase the database did not list).
	/// </summary>
	public Future AddAsync(ShopItem item)
	{
		return WhenLoaded(() =>
		{
			AddItem(item);
			return item;
		}, null);
	}

	public BrandItem GetBrandItem(string brandId)
	{
		return brandId != null && BrandIDToBrandItem.TryGetValue(brandId, out var brand) ? brand : null;
	}

	public void AddApartmentFurnitureItem(ShopItem item)
	{
		if (item != null && !ApartmentFurnitureList.Contains(item))
		{
			ApartmentFurnitureList.Add(item);
			m_OnApartmentFurnitureListRefreshedEvent?.Invoke(ApartmentFurnitureList);
		}
	}

	public void ClearApartmentFurnitureList()
	{
		ApartmentFurnitureList.Clear();
		m_OnApartmentFurnitureListRefreshedEvent?.Invoke(ApartmentFurnitureList);
	}

	/// <summary>How many items of each kind the player owns, as the user profile reports them.</summary>
	public class OwnedItemCounts
	{
		public int FemaleClothes;
		public int MaleClothes;
		public int Furniture;
		public int FloorWalls;
		public int Apartments;
		public int Animations;
		public int Petkins;
	}

	/// <summary>Whether this client shows body-morph items: the "BodyMorph" feature has a supported version.</summary>
	public static bool IsBodyMorphFeatureEnabled()
	{
		return SupportedFeatureVersions.TryGetValue("BodyMorph", out int version) && version > 0;
	}

	/// <summary>
	/// Whether this client supports every feature version the requirements name.
	/// </summary>
	public static bool AreFeaturesSupported(FeatureRequirements requirements)
	{
		foreach (var feature in requirements.Features)
		{
			if (!SupportedFeatureVersions.TryGetValue(feature.Feature, out int version) || version < feature.Version)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Whether an item may be offered: not excluded from the shop, shown (or hidden ones allowed) and
	/// needing no feature this client lacks.
	/// </summary>
	public static bool ValidItemToAdd(ShopItem item, bool allowHidden = false)
	{
		return item != null && !item.Exclude && (allowHidden || !item.Hidden) && item.AreFeatureRequirementsMet();
	}

	/// <summary>
	/// The items on sale now (the sales data marks them).
	/// </summary>
	public Future<List<ShopItem>> GetSaleItemsAsync()
	{
		return WhenLoaded(() => m_Items.Values.Where(item => item.OnSale).ToList(), null);
	}

	/// <summary>
	/// The colours an item can be tinted with; a settings without a list offers its default colour alone.
	/// </summary>
	public static List<Color32> GetColourList(ColorSettings settings)
	{
		var list = new List<Color32>();
		if (settings == null)
		{
			return list;
		}
		foreach (int colour in settings.Colours)
		{
			list.Add(ColorSettings.ToColor32(colour));
		}
		if (list.Count == 0)
		{
			list.Add(settings.DefaultColorAsColor32);
		}
		return list;
	}

	/// <summary>
	/// The skin colours the database offers for an avatar.
	/// </summary>
	public static ColorSettings GetSkinColourSettings()
	{
		return s_SkinColourSettings;
	}
}
