/*
 * Scroller cell description for a clothing colour entry. It carries the shop item to show, and its
 * identifier, grid span of 1 and size of 200 are settable.
 */
using GARRAREX;
using GARRAREX.UI;

namespace States.Shop.External
{
    public class NativeEComClothingColourCellInformation : iSingleCellInformation, iEnhancedScrollerCellInformation
    {
        public string CellIdentifier { get; set; } = "NativeEComClothingColour";

        public int GridSpan { get; set; } = 1;

        public float CellSize { get; set; } = 200;

        public NativeEComShopItem ShopItem { get; private set;  }

        public NativeEComClothingColourCellInformation(NativeEComShopItem shopItem)
        {
            ShopItem = shopItem;
        }
    }
}
