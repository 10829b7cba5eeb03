using System;

/// <summary>
/// The shop item's price: its cost, the sale price the sales data sets on it, and when it can be had.
/// </summary>
public sealed partial class ShopItem
{
	private const long SecondsPerDay = 24 * 60 * 60;

	/// <summary>
	/// Set by the sales data while the item is on sale, with its SalePrice and SalePercent.
	/// </summary>
	public bool OnSale { get; set; }

	public int SalePrice { get; set; }

	public int SalePercent { get; set; }

	/// <summary>
	/// What the item costs now: its sale price while on sale, else its cost.
	/// </summary>
	public int SaleCost => OnSale ? SalePrice : Cost;

	/// <summary>
	/// An on-sale item shows its sale only when the sale takes something off.
	/// </summary>
	public bool ShouldShowOnSale => OnSale && SalePercent > 0;

	public bool IsFree => CostType == Types.eCostType.Free;

	public bool IsBundle => BundleItems.Count > 0;

	/// <summary>
	/// The date the item (re)appeared in the shop: its re-release when it has one, else its release.
	/// </summary>
	public int GetReleaseDate => ReReleaseTimestamp > 0 ? ReReleaseTimestamp : ReleaseDate;

	public bool IsBuildable()
	{
		return BuildItem;
	}

	/// <summary>
	/// Whether the item is sold only until an end date.
	/// </summary>
	public bool IsTimeLimited()
	{
		return Availability != null && Availability.EndTimestamp > 0;
	}

	/// <summary>
	/// Whether a time-limited item's sale ends within the next day.
	/// </summary>
	public bool AvailabilityLastDay()
	{
		if (!IsTimeLimited())
		{
			return false;
		}
		long left = Availability.EndTimestamp - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		return left > 0 && left <= SecondsPerDay;
	}
}
