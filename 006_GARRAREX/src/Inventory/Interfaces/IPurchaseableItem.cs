/*
 * Purchase data for an item: cost type and cost, sale and subscription values, VIP and release
 * flags, recommendation, bundle path details and file version, with checks for discounts, build
 * and time limits.
 */
namespace Inventory.Interfaces
{
    public interface IPurchaseableItem : IInventoryItem
    {
        ShopItem.Types.eCostType CostType { get; }
        int Cost { get; }
        bool Subscription { get; }
        bool VIP { get; }
        bool VIPEarlyAccess { get; }
        bool Classic { get; }
        int SaleCost { get; }
        int SalePrice { get; }
        int SalePercent { get; }
        bool IsFree { get; }
        bool IsBundle { get; }
        bool OnSale { get; }
        bool New { get; }

        int ReleaseDate { get; }

        /// <summary>
        /// A property despite the Get prefix, listed beside ReleaseDate as a second int.
        /// </summary>
        int GetReleaseDate { get; }
        bool ShouldShowOnSale { get; }
        bool Recommended { get; }
        int RecommendedIndex { get; }


        string BundlePathAsString { get; }

        string BundleExtensionAsString { get; }

        int FileVersion { get; }

        /// <summary>
        /// Try pattern: the bool says whether a discount applied, and C# requires the out price to
        /// be assigned on every path.
        /// </summary>
        bool TryApplySubscriptionDiscount(out int finalPrice);

        bool HaveSubscriptionDiscount();

        bool IsBuildable();

        bool IsTimeLimited();

        bool AvailabilityLastDay();
    }
}
