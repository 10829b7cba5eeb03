using FrontendEntry = ShopUtils.ShopFrontendRestrictedEntryData.FrontendEntry;

/// <summary>
/// One category tile of the shop front end: its entry of the front-end layout, the shop state it opens
/// (null for the fixed categories), its sale and new badges and the lookup of expiring offers.
/// </summary>
public class ShopFrontendCategoryData
{
	public delegate bool HasExpiringOffersDelegate();

	private readonly FrontendEntry m_Entry;

	public ShopFrontendCategoryData(FrontendEntry entry, State_Shop.AttachmentData shopStateData, bool isSale, bool isNew, HasExpiringOffersDelegate hasExpiringOffers)
	{
		m_Entry = entry;
		ShopStateData = shopStateData;
		IsSale = isSale;
		IsNew = isNew;
		ExpiringOffersLookupCallback = hasExpiringOffers ?? (() => false);
	}

	public string ID => m_Entry.Id;

	public string Id => ID;

	public string Localisation => m_Entry.Localisation;

	public string ImageURL => m_Entry.Image;

	public bool IsTopRow => m_Entry.UseTopRow;

	public string PlacementName => m_Entry.Placement;

	public string DBTypeName => m_Entry.DBTypeName;

	public State_Shop.AttachmentData ShopStateData { get; }

	public bool IsSale { get; set; }

	public bool IsNew { get; set; }

	public HasExpiringOffersDelegate ExpiringOffersLookupCallback { get; }

	/// <summary>
	/// Where the V2 front end places this tile; null on the original front end.
	/// </summary>
	public GARRAREX.ConfigurationClasses.ShopFrontendLayout.CategoryEntry EntryData { get; private set; }

	public void SetEntryData(GARRAREX.ConfigurationClasses.ShopFrontendLayout.CategoryEntry entryData)
	{
		EntryData = entryData;
	}

	public bool HasExpiringOffers()
	{
		return ExpiringOffersLookupCallback();
	}
}
