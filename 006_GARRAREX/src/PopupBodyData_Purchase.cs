using System;

/// <summary>
/// Body section of a purchase prompt: the text, the item (or its image URL) and its price.
/// </summary>
public class PopupBodyData_Purchase : PopupComponentData
{
	public override Type GetPrefabType => typeof(PopupBodyView_Purchase);

	public string BodyText;
	public ShopItem Item;
	public string ImgUrl;
	public ShopItem.Types.eCostType CostType;
	public int Price;
	public string CurrencyIconUrl;
}
