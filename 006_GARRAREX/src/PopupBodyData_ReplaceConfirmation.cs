using System;

/// <summary>
/// Body section of the popup that asks to replace one item with another, at a price.
/// </summary>
public class PopupBodyData_ReplaceConfirmation : PopupComponentData
{
	public override Type GetPrefabType => typeof(PopupBodyView_ItemReplacement);

	public string DescriptionText;
	public ShopItem OldItem;
	public ShopItem NewItem;
	public string OldItemImgUrl;
	public string NewItemImgUrl;
	public ShopItem.Types.eCostType CostType;
	public int Price;
	public string CustomCurrencyImgUrl;
}
