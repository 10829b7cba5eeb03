namespace GARRAREX.UI.MysteryBox
{
	/// <summary>
	/// What one opening of the mystery box gave: an item, or coins or gems, and whether the item
	/// is one of the box's new items.
	/// </summary>
	public class MysteryBoxRewardData
	{
		public ShopItem Item { get; }
		public int Coins { get; }
		public int Gems { get; }
		public bool IsNew { get; }

		public MysteryBoxRewardData(ShopItem item, int coins = 0, int gems = 0, bool isNew = false)
		{
			Item = item;
			Coins = coins;
			Gems = gems;
			IsNew = isNew;
		}
	}
}
