using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Shop006
{
    /// <summary>
    /// C14 real merchandise: the Logo dress is sold in the external shop as well (its item's product link); the viewer
    /// shows the real-life price, Buy now opens the product (its sizes, one out of stock), a size is picked, the
    /// player's linked shop account checks out (the order to his default address with his card, the totals), and
    /// placing it is billing: answered unpaid, the game shows the order failed.
    /// </summary>
    public class MerchandiseTests
    {
        const string Details = "@UGUI(Clone)/Canvas/Panel_NativeEComItemDetails(Clone)/";
        const string Review = "@UGUI(Clone)/Canvas/Panel_NativeEComItemReviewOrder(Clone)/";

        [Fact]
        public async Task ATeeIsPickedInASizeAndItsOrderIsRefusedUnpaid()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + ShopTests.ToTheDresses.Replace("until dress_gala_01/Btn", "until dress_merch_01/Btn") + "click dress_merch_01/Btn\nuntil TxtRealLifePrice\nscreen\n"
                + "click NativeEComPurchaseView/BtnExternalBuy\nuntil \"Size: M\" 60s\nscreen\nclick NativeEComClothingSize(Clone)/Btn#1\nuntil \"Size: S\"\n"
                + "click RectNativeEComBtn/NativeEComButtonLock\nuntil \"button \\\"Place order\\\"\" 60s\nuntil TotalTMP\nscreen\n"
                + "click Panel_NativeEComItemReviewOrder(Clone)/ButtonLock\nuntil Panel_NativeEComItemOrderFailed(Clone)/ErrorCodesTMP 60s\nscreen\nquit\n");
            // The viewer: the real-life price and Buy now in place of the coin purchase.
            string viewer = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/NativeEComRightPanelGO", StringComparison.Ordinal)));
            Assert.Contains("text \"$24.99\"  @UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/NativeEComRightPanelGO/NativeEComPurchaseView/TxtRealLifePrice", viewer);
            Assert.Contains("button \"Buy now\"  @UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/NativeEComRightPanelGO/NativeEComPurchaseView/BtnExternalBuy", viewer);
            // The product: name, price, colour, the sizes (L out of stock), checkout with the linked account.
            string product = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_NativeEComItemDetails(Clone)/SizeSection", StringComparison.Ordinal)));
            Assert.Contains("State_ItemPreview] > State_NativeEComShop [State_NativeEComItemDetails]", product);
            Assert.Contains("text \"Logo tee\"  " + Details + "NameTMP", product);
            Assert.Contains("text \"Price $24.99\"  " + Details + "PriceTMP", product);
            Assert.Contains("text \"Colour: White\"  " + Details + "ColourSection/SelectedColourTMP", product);
            const string Sizes = Details + "SizeSection/ClothingSizeScroller/Scroller/Container/EnhancedGridCell(Clone)/NativeEComClothingSize(Clone)/Btn";
            Assert.Contains("button \"S\"  " + Sizes, product);
            Assert.Contains("button \"M\"  " + Sizes, product);
            Assert.Contains("button \"L\" (disabled)  " + Sizes, product);
            Assert.Contains("button \"Check out with your shop account\"  " + Details + "RectNativeEComBtn/NativeEComButtonLock", product);
            // The order to review: the tee, the totals with shipping, the default address and card.
            string order = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_NativeEComItemReviewOrder(Clone)/ButtonLock", StringComparison.Ordinal)));
            Assert.Contains("State_NativeEComItemDetails > State_NativeEComReviewOrder]", order);
            Assert.Contains("text \"$24.99\"  " + Review + "SummarySectionGO/SubtotalTMP", order);
            Assert.Contains("text \"$4.99\"  " + Review + "SummarySectionGO/ShippingTMP", order);
            Assert.Contains("text \"$29.98\"  " + Review + "SummarySectionGO/TotalTMP", order);
            Assert.Contains("text \"1 High Street\"  " + Review + "ShippingListScroller/Scroller/Container/NativeEComShipping(Clone)/TxtShipping", order);
            Assert.Contains("text \"**** 4242\"  " + Review + "CardListScroller/Scroller/Container/NativeEComCard(Clone)/TxtCardNumber", order);
            // Placing it: unpaid, the order failed; the reward item is not given.
            string failed = PlayerRun.LastScreen(output);
            Assert.Contains("text \"Your order could not be completed\"  @UGUI(Clone)/Canvas/Panel_NativeEComItemOrderFailed(Clone)/TxtTitle", failed);
            Assert.Contains("text \"PAYMENT_NOT_VERIFIED\"  @UGUI(Clone)/Canvas/Panel_NativeEComItemOrderFailed(Clone)/ErrorCodesTMP", failed);
            Assert.DoesNotContain("dress_merch_01", StubServer.Game.GameWebModule.Of(server.App).Data.Accounts[1001].Items);
        }

        /// <summary>The account page's Unlink shop account asks first, then unlinks the player's shop account on the server.</summary>
        [Fact]
        public async Task TheShopAccountIsUnlinkedFromTheAccountPage()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_TopBar(Clone)/BtnSettings/Btn\nuntil NavButtonView_Tab_Account\nclick NavButtonView_Tab_Account\nuntil Settings_UnlinkNativeECom/BtnButton\nuntil Settings_UnlinkMarketplace/BtnButton\nscreen\n"
                + "click Settings_UnlinkNativeECom/BtnButton\nuntil ButtonHolder/Yes\nscreen\nclick ButtonHolder/Yes\nuntil ButtonHolder/OK\nuntil no Settings_UnlinkNativeECom\nscreen\nquit\n");
            const string Popup = "@UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBodyView_Message(Clone)/TxtMain";
            Assert.Contains("button \"Unlink shop account\"  @UGUI(Clone)/Canvas/Panel_Settings(Clone)/", PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Settings(Clone)/TweenTarget/ContentHolder/PageView_Scroller(Clone)/Scroller/Container/Settings_UnlinkNativeECom", StringComparison.Ordinal))));
            Assert.Contains("text \"Unlink your shop account from the game?\"  " + Popup, PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Popup(Clone)", StringComparison.Ordinal))));
            string done = PlayerRun.LastScreen(output);
            Assert.Contains("text \"Your shop account is no longer linked.\"  " + Popup, done);
            Assert.DoesNotContain("Settings_UnlinkNativeECom", done);
            StubServer.Game.GameWebModule module = StubServer.Game.GameWebModule.Of(server.App);
            lock (module.Data.Lock)
            {
                Assert.False((bool)module.Data.Merchandise["accounts"]["1001"]["linked"]);
            }
        }
    }
}
