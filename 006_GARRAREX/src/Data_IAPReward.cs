using System.Globalization;
using GARRAREX;
using GARRAREX.UI;
using static GARRAREX.Wallet;

/// <summary>
/// One reward row of a purchase or subscription message: the text it shows and, under it, the
/// sub text.
/// </summary>
public abstract class Data_IAPReward : iEnhancedScrollerCellInformation
{
	public string CellIdentifier => "OnDemand_IAPReward";
	public abstract string Text { get; }
	public string SubText { get; set; } = string.Empty;
}

/// <summary>
/// An item the purchase awards.
/// </summary>
public class Data_IAPItemReward : Data_IAPReward
{
	private readonly ShopItem m_Item;

	public Data_IAPItemReward(ShopItem item)
	{
		m_Item = item;
	}

	public ShopItem Item => m_Item;
	public override string Text => m_Item.Name;
}

/// <summary>
/// An amount of one currency the purchase awards.
/// </summary>
public class Data_IAPCurrencyReward : Data_IAPReward
{
	private readonly CurrencyDefinition m_Definition;
	private readonly int m_Amount;

	public Data_IAPCurrencyReward(CurrencyDefinition definition, int amount)
	{
		m_Definition = definition;
		m_Amount = amount;
	}

	public CurrencyDefinition Definition => m_Definition;
	public int Amount => m_Amount;
	public override string Text => m_Amount.ToString("N0", CultureInfo.CurrentCulture);
}

/// <summary>
/// The XP boost a subscription gives, as a factor (2 doubles the XP earned).
/// </summary>
public class Data_IAPXPBoostReward : Data_IAPReward
{
	private readonly float m_Factor;

	public Data_IAPXPBoostReward(float factor)
	{
		m_Factor = factor;
	}

	public float Factor => m_Factor;
	public override string Text => "x" + m_Factor.ToString("0.##", CultureInfo.CurrentCulture);
}
