using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using GARRAREX.UI.Framework;
using UnityEngine;

/// <summary>
/// The player's wish list of shop items (Services.WishListManager): the entries the login data hands over
/// ("wishlist_items", item id to when it was added), the limit and the shop switches of the remote
/// configuration's "WishListConfig", and the metric of each change.
/// </summary>
public class WishListManager
{
	private const string ConfigKey = "WishListConfig";

	public static Sprite Icon;
	public static Color IconColour = new Color(1f, 0.36f, 0.56f);

	private readonly List<string> m_ItemIds = new List<string>();
	private readonly List<ShopItem> m_Items = new List<ShopItem>();
	private string m_MetricSource = string.Empty;
	private string m_MetricSecondarySource = string.Empty;

	/// <summary>
	/// The remote configuration's wish list settings; the defaults when it has none.
	/// </summary>
	public WishListConfig Config
	{
		get
		{
			if (Services.Ref.Configuration.Exists && Services.Configuration.GetValue(ConfigKey, out WishListConfig config) && config != null)
			{
				return config;
			}
			return new WishListConfig();
		}
	}

	public bool IsFeatureEnabled => Config.IsEnabled;

	public bool ReachedLimit => m_ItemIds.Count >= Config.Limit;

	/// <summary>
	/// Whether a wish-listed item is new in the shop.
	/// </summary>
	public bool NewItemsAvailable => m_Items.Any(item => item.New);

	/// <summary>
	/// Whether a wish-listed item is on sale.
	/// </summary>
	public bool OnSaleItemsAvailable => m_Items.Any(item => item.ShouldShowOnSale);

	public static bool IsWishListItem(Inventory.Interfaces.IItemPickerItem item)
	{
		var manager = Services.Ref.WishListManager.Exists ? Services.WishListManager : null;
		return manager != null && item != null && manager.m_ItemIds.Contains(item.ID);
	}

	/// <summary>
	/// Takes the login data's entries (item ids as keys, oldest first) and finds their shop items.
	/// </summary>
	public async UniTask LoadEntries(Dictionary<string, object> entries)
	{
		m_ItemIds.Clear();
		m_Items.Clear();
		if (entries == null)
		{
			return;
		}
		m_ItemIds.AddRange(entries.Keys);
		var items = await Services.Shop.GetItemsUniTask(new List<string>(m_ItemIds));
		if (items != null)
		{
			m_Items.AddRange(items.Where(item => m_ItemIds.Contains(item.ID)));
		}
	}

	/// <summary>
	/// Names where the next change is made from, for its metric.
	/// </summary>
	public void SetupMetricsData(string source, string secondarySource)
	{
		m_MetricSource = source ?? string.Empty;
		m_MetricSecondarySource = secondarySource ?? string.Empty;
	}

	/// <summary>
	/// Adds the item unless the feature is off, it is listed already or the list is full.
	/// </summary>
	public bool AddItem(ShopItem item)
	{
		if (item == null || !IsFeatureEnabled || m_ItemIds.Contains(item.ID) || ReachedLimit)
		{
			return false;
		}
		m_ItemIds.Add(item.ID);
		m_Items.Add(item);
		// The shop a viewer goes back to updates or drops the changed item's cell (State_Shop.CheckItemsChanged).
		ShopUtils.DirtyItems.Add(item);
		SendMetric(item, WishlistItems.ActionAdd);
		return true;
	}

	public bool RemoveItem(ShopItem item)
	{
		if (item == null || !m_ItemIds.Remove(item.ID))
		{
			return false;
		}
		m_Items.RemoveAll(listed => listed.ID == item.ID);
		ShopUtils.DirtyItems.Add(item);
		SendMetric(item, WishlistItems.ActionRemove);
		return true;
	}

	private void SendMetric(ShopItem item, string action)
	{
		new WishlistItems(m_MetricSource, m_MetricSecondarySource).SetItemId(item.ID).SetAction(action).Send();
	}

	/// <summary>
	/// Tells the player the item went onto or off the wish list, in a tooltip at the given place.
	/// </summary>
	public static void ShowFeedback(bool added, RectTransform rect = null)
	{
		string text = Brivator.Localisation.GetText(added ? "Wishlist_Added_Tooltip" : "Wishlist_Removed_Tooltip");
		LogService.Log(text);
		if (rect != null)
		{
			Panel_TextTooltip.Spawn(rect, null, string.Empty, text);
		}
	}
}
