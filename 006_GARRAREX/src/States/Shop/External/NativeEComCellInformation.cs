using GARRAREX;
using GARRAREX.UI;

namespace States.Shop.External
{
    /// <summary>One delivery address of the review screen's shipping list.</summary>
    public class NativeEComShippingCellInformation : iSingleCellInformation, iEnhancedScrollerCellInformation
    {
        public string CellIdentifier { get; set; } = "NativeEComShipping";

        public float CellSize { get; set; } = 150;

        public NativeEComDeliveryAddress OrderDeliveryAddress { get; private set; }

        /// <summary>Locked while a change of the order's address waits for the server.</summary>
        public bool IsLocked { get; set; }

        public NativeEComShippingCellInformation(NativeEComDeliveryAddress address)
        {
            OrderDeliveryAddress = address;
        }

        public void Lock()
        {
            IsLocked = true;
        }

        public void Unlock()
        {
            IsLocked = false;
        }
    }

    /// <summary>One saved card of the review screen's card list.</summary>
    public class NativeEComCardCellInformation : iSingleCellInformation, iEnhancedScrollerCellInformation
    {
        public string CellIdentifier { get; set; } = "NativeEComCard";

        public float CellSize { get; set; } = 150;

        public NativeEComCardInformation NativeEComCardInformation { get; private set; }

        public NativeEComCardCellInformation(NativeEComCardInformation card)
        {
            NativeEComCardInformation = card;
        }
    }

    /// <summary>The last cell of the card list, which sends the player to add a card.</summary>
    public class NativeEComAddCardCellInformation : iSingleCellInformation, iEnhancedScrollerCellInformation
    {
        public string CellIdentifier { get; set; } = "NativeEComAddCard";

        public float CellSize { get; set; } = 150;
    }

    /// <summary>A heading of the order summary (taxes, fees).</summary>
    public class NativeEComOrderSummarySectionCellInformation : iSingleCellInformation, iEnhancedScrollerCellInformation
    {
        public string CellIdentifier { get; set; } = "NativeEComOrderSummarySection";

        public float CellSize { get; set; } = 60;

        public string SectionName { get; private set; }

        public NativeEComOrderSummarySectionCellInformation(string sectionName)
        {
            SectionName = sectionName;
        }
    }

    /// <summary>One line of the order summary: a tax or fee and its amount.</summary>
    public class NativeEComOrderSummaryCellInformation : iSingleCellInformation, iEnhancedScrollerCellInformation
    {
        public string CellIdentifier { get; set; } = "NativeEComOrderSummary";

        public float CellSize { get; set; } = 60;

        public string Name { get; private set; }

        public decimal Amount { get; private set; }

        public NativeEComOrderSummaryCellInformation(string name, decimal amount)
        {
            Name = name;
            Amount = amount;
        }
    }

    /// <summary>One size of a clothing item, for the size list (a grid: the item details lay the sizes out in rows).</summary>
    public class NativeEComClothingSizeCellInformation : iSingleCellInformation, iGridCellInformation
    {
        public string CellIdentifier { get; set; } = "NativeEComClothingSize";

        public float CellSize { get; set; } = 200;

        public int GridSpan => 1;

        public UnityEngine.Vector2 GridCellSize => new UnityEngine.Vector2(CellSize, CellSize);

        public NativeEComShopItem ShopItem { get; private set; }

        public NativeEComClothingSizeCellInformation(NativeEComShopItem shopItem)
        {
            ShopItem = shopItem;
        }
    }
}
