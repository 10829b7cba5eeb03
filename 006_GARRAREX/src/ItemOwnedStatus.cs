/// <summary>
/// A shop item as the profile screens list it: the item and whether the player owns it.
/// </summary>
public class ItemOwnedStatus
{
	private ShopItem m_Item;
	private bool m_Owned;
	private bool m_Favourable;

	public string Id
	{
		get { return m_Item != null ? m_Item.ID : string.Empty; }
	}

	public bool Owned
	{
		get { return m_Owned; }
	}

	/// <summary>
	/// True where the list lets the player mark the item as a favourite (the apartments list).
	/// </summary>
	public bool Favourable
	{
		get { return m_Favourable; }
	}

	public ItemOwnedStatus(ShopItem item, bool owned, bool favourable = false)
	{
		m_Item = item;
		m_Owned = owned;
		m_Favourable = favourable;
	}

	public ShopItem GetItem()
	{
		return m_Item;
	}

	public void SetOwnedStatus(bool owned)
	{
		m_Owned = owned;
	}
}
