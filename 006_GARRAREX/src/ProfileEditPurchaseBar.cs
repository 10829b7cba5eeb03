using System;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// The bar under the profile editor's list for the picked item (a background, a badge, ...): its
/// name and price, and buy, gift or equip, as the player owns and wears it.
/// </summary>
public class ProfileEditPurchaseBar : MonoBehaviour
{
#pragma warning disable 0649
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtPrice;
	[SerializeField] private GARRAREXButton m_BtnBuy;
	[SerializeField] private GARRAREXButton m_BtnGift;
	[SerializeField] private GARRAREXButton m_BtnEquip;
	[SerializeField] private GameObject m_Equipped;
#pragma warning restore

	public Action OnBuyPressed;
	public Action OnGiftPressed;
	public Action OnEquipPressed;

	private State_ProfileEdit2.ButtonTypes m_Type;

	/// <summary>Where the gift tooltip points.</summary>
	public RectTransform GiftRectTransform => (RectTransform)m_BtnGift.transform;

	/// <summary>The kind of profile item the bar equips.</summary>
	public void UpdateEquip(State_ProfileEdit2.ButtonTypes type)
	{
		m_Type = type;
	}

	public void Initialise(ShopItem item, string currentEquipped)
	{
		m_TxtName.text = item.Name;
		m_TxtPrice.text = item.SaleCost.ToString();
		UpdateOnwership(item, currentEquipped);
	}

	/// <summary>Buy while the item is not owned; equip once owned, unless it is the one worn.</summary>
	public void UpdateOnwership(ShopItem item, string currentEquipped)
	{
		bool owned = Services.User.IsItemIdOwned(item.ID);
		bool equipped = owned && item.ID == currentEquipped;
		m_BtnBuy.gameObject.SetActive(!owned);
		m_TxtPrice.gameObject.SetActive(!owned);
		m_BtnEquip.gameObject.SetActive(owned && !equipped && m_Type != State_ProfileEdit2.ButtonTypes.None);
		m_Equipped.SetActive(equipped);
	}

	public void OnBtnBuy() => OnBuyPressed.AttemptInvoke();
	public void OnBtnGift() => OnGiftPressed.AttemptInvoke();
	public void OnBtnEquip() => OnEquipPressed.AttemptInvoke();
}
