namespace Assets.Scripts.UI.Data
{
	/// <summary>
	/// An open space the player can start from a shop item of the area kind, before any area
	/// exists: UID is the shop item's id.
	/// </summary>
	public class OpenSpaceInfoDataObject : SpaceInfoDataObject
	{
		public string UID { get; private set; }

		public void SetUID(string uid)
		{
			UID = uid;
		}

		public void SetAreaShopItem(ShopItem item)
		{
			AreaShopItem = item;
		}
	}
}
