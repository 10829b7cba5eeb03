namespace States.ItemPicker
{
	/// <summary>
	/// How an item picker orders its items; ShopSort holds the comparisons the shop kinds use. The
	/// names are also read from data ("SortState" entries), so they stay as the data writes them.
	/// </summary>
	public enum SortState
	{
		None,
		Id,
		Alphabetical,
		OwnedToTop,
		EditApartment,
		Fashion,
		TheLook,
		ShopAtoZ,
		ShopZtoA,
		ShopLowHigh,
		ShopHighLow,
		ShopNewtoOld,
		ShopOldtoNew,
		ShopNewOverride,
		BundleAtoZ,
		BundleZtoA
	}
}
