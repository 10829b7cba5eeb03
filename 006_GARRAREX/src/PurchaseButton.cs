using GARRAREX;
using UnityEngine;

/// <summary>
/// A buy button with the item's price on it; hidden when there is no item to buy or the player
/// owns it already (unless it is shown for a purchase in progress).
/// </summary>
public class PurchaseButton : MonoBehaviour
{
	[SerializeField] private GARRAREXCost m_Cost;
	[SerializeField] private GameObject m_Button;

	public ShopItem Item { get; private set; }

	public void Initialise(ShopItem item, bool onPurchase)
	{
		Item = item;
		bool show = item != null && (onPurchase || !Services.User.IsItemIdOwned(item.ID));
		m_Button.SetActive(show);
		if (show)
		{
			m_Cost.Initialise(item);
		}
	}
}
