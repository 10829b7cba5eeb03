using System.Collections.Generic;
using States.Marketplace;

/// <summary>
/// The items bought this session, newest first, by kind: furniture (and paint and wall
/// hangings), everything else from the shop, and marketplace items. A kind is dirty from a
/// purchase until its ids are read again, so the screens that list them know to rebuild.
/// </summary>
public class RecentPurchases
{
	public enum eRecentType
	{
		Furniture,
		Shop,
		Marketplace
	}

	private readonly Dictionary<eRecentType, List<string>> m_ItemIds = new Dictionary<eRecentType, List<string>>();
	private readonly HashSet<eRecentType> m_Dirty = new HashSet<eRecentType>();

	public bool IsDirty(eRecentType type)
	{
		return m_Dirty.Contains(type);
	}

	/// <summary>The ids of one kind, newest first; reading them clears the kind's dirty mark.</summary>
	public List<string> GetItemIds(eRecentType type)
	{
		m_Dirty.Remove(type);
		return m_ItemIds.TryGetValue(type, out List<string> ids) ? new List<string>(ids) : new List<string>();
	}

	public void AddItems(List<ShopItem> items)
	{
		foreach (ShopItem item in items)
		{
			Add(item.Type == ShopItemIndex.FurnitureType.Index() ? eRecentType.Furniture : eRecentType.Shop, item.ID);
		}
	}

	public void AddMarketplaceItem(MarketplaceItem item)
	{
		Add(eRecentType.Marketplace, item.ID);
	}

	private void Add(eRecentType type, string id)
	{
		if (!m_ItemIds.TryGetValue(type, out List<string> ids))
		{
			ids = new List<string>();
			m_ItemIds.Add(type, ids);
		}
		ids.Remove(id);
		ids.Insert(0, id);
		m_Dirty.Add(type);
	}
}
