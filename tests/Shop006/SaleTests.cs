using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Shop006
{
    /// <summary>
    /// C01 and C08 the shop's sales and new items: the tourist's sale (the seed's shop_sales: the Knitted top, new in the
    /// item database, at 90 in place of 120) marks the storefronts (Clothing "New" and "Sale", a Sales storefront
    /// listing it), the Tops category ("NEW", "Up to 25% off") and its cell ("SALE 25%"); bought, it takes the sale
    /// price, and on his wish list it marks the Wish List storefront "New" and "Sale".
    /// </summary>
    public class SaleTests
    {
        const string Front = "@UGUI(Clone)/Canvas/Panel_ShopFrontend2(Clone)/ScrollRect/ContentGroup/";
        const string Shop = "@UGUI(Clone)/Canvas/Panel_Shop(Clone)/";

        [Fact]
        public async Task AnItemOnSaleIsMarkedListedAndBoughtAtItsSalePrice()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, ItemViewerTests.LogInAsTourist + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Sales/Button\nuntil Cell_Clothing/NewObject/TxtNew\nuntil Cell_Clothing/SaleObject/TxtSale\nscreen\n"
                + "click Cell_Sales/Button\nuntil top_knit_01/SaleBanner/TxtSale\nscreen\n"
                + "click Panel_Shop(Clone)/CloseButtonController/BtnClose\nuntil Cell_Clothing/Button\nclick Cell_Clothing/Button\nuntil Container/Tops/Btn\nclick Container/Tops/Btn\n"
                + "until \"Up to 25% off\"\nuntil top_knit_01/SaleBanner/TxtSale\nscreen\n"
                + "click top_knit_01/Btn\nuntil DefaultPurchaseView/BtnBuy\nclick DefaultPurchaseView/BtnWishList\nuntil Panel_TextTooltip(Clone)/TxtBody\nclick DefaultPurchaseView/BtnBuy\nuntil BtnConfirm\nclick BtnConfirm\n"
                + "until \"equip it now?\"\nclick ButtonHolder/Cancel\nuntil no Panel_Popup(Clone)/RTPopup\nuntil \"text \\\"60\\\"  @UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/GARRAREXCurrency/currencyList/Coins\"\n"
                + "click Panel_ShopItemViewer(Clone)/BottomBarController/BtnBack\nuntil Panel_Shop(Clone)/CloseButtonController/BtnClose\nclick Panel_Shop(Clone)/CloseButtonController/BtnClose\n"
                + "until Cell_Wishlist/SaleObject/TxtSale\nuntil Cell_Wishlist/NewObject/TxtNew\nscreen\nquit\n");
            string front = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopFrontend2(Clone)", StringComparison.Ordinal)));
            Assert.Contains("text \"New\"  " + Front + "ShopGroup_0/Content/Cell_Clothing/NewObject/TxtNew", front);
            Assert.Contains("text \"Sale\"  " + Front + "ShopGroup_0/Content/Cell_Clothing/SaleObject/TxtSale", front);
            Assert.Contains("button \"Sales\"  " + Front + "ShopGroup_1/Content/Cell_Sales/Button", front);
            // The Sales storefront lists the item at its sale price.
            string sales = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Shop(Clone)/CloseButtonController", StringComparison.Ordinal)));
            Assert.Contains("text \"Sales\"  " + Shop + "RTHeader/RTTxtHeader/TxtHeader", sales);
            Assert.Contains("text \"SALE 25%\"  " + Shop + "ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/top_knit_01/SaleBanner/TxtSale", sales);
            Assert.Contains("text \"90\"  " + Shop + "ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/top_knit_01/PELDENEXCost/TxtValue", sales);
            // Its category is marked new and on sale.
            string tops = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Shop(Clone)/ItemScroller", StringComparison.Ordinal)));
            Assert.Contains("text \"NEW\"  " + Shop + "RTCategoryScroller/CategoryScroller/Scroller/Container/Tops/NewBannerGo/TxtNew", tops);
            Assert.Contains("text \"Up to 25% off\"  " + Shop + "RTCategoryScroller/CategoryScroller/Scroller/Container/Tops/SaleBannerGo/TxtSale", tops);
            // Bought at the sale price; on the wish list, the Wish List storefront is marked.
            string wishList = PlayerRun.LastScreen(output);
            Assert.Contains("text \"New\"  " + Front + "ShopGroup_2/Content/Cell_Wishlist/NewObject/TxtNew", wishList);
            Assert.Contains("text \"Sale\"  " + Front + "ShopGroup_2/Content/Cell_Wishlist/SaleObject/TxtSale", wishList);
            StubServer.Game.Account tourist = StubServer.Game.GameWebModule.Of(server.App).Data.Accounts[1033];
            Assert.Equal(60, tourist.Coins);
            Assert.Contains("top_knit_01", tourist.Items);
        }
    }
}
