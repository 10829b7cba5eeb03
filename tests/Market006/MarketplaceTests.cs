using System.Threading.Tasks;
using Xunit;

namespace Tests.Market006
{
    /// <summary>
    /// Browsing the player-made item marketplace (D01): the shop front's Marketplace cell opens State_Marketplace, whose
    /// item list shows the listings the server's browse answers (the seed's ugc_market, newest first) on one page.
    /// </summary>
    public class MarketplaceTests
    {
        const string Items = "@UGUI(Clone)/Canvas/Panel_MarketplaceItems(Clone)/";

        [Fact]
        public async Task TheShopsMarketplaceCellListsTheListingsTheServerBrowses()
        {
            await using GameServer server = await GameServer.StartAsync();
            string screen = PlayerRun.LastScreen(PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Marketplace/Button\nclick Cell_Marketplace/Button\n"
                + "until ugc_dress_party_01/Btn\nscreen\nquit\n"));
            Assert.Contains("State_ShopMaster [State_ShopFrontend > State_Marketplace [State_MarketplaceItemBase]]", screen);
            Assert.Contains("text \"Marketplace\"  @UGUI(Clone)/Canvas/Panel_Marketplace(Clone)/TxtTitle", screen);
            int tee = screen.IndexOf(Items + "ItemScroller/Scroller/Container/ugc_top_tshirt_01/Btn", System.StringComparison.Ordinal);
            int jacket = screen.IndexOf(Items + "ItemScroller/Scroller/Container/ugc_top_jacket_01/Btn", System.StringComparison.Ordinal);
            int gown = screen.IndexOf(Items + "ItemScroller/Scroller/Container/ugc_dress_evening_01/Btn", System.StringComparison.Ordinal);
            int dress = screen.IndexOf(Items + "ItemScroller/Scroller/Container/ugc_dress_party_01/Btn", System.StringComparison.Ordinal);
            Assert.True(tee >= 0 && tee < jacket && jacket < gown && gown < dress, screen);
            Assert.Contains("text \"1/1\"  " + Items + "TxtPageCount", screen);
        }

        /// <summary>
        /// Wearing a player-made outfit (D04): a listing pressed is fetched (its item config, its template's variant and
        /// set archives from the CDN) and put on the avakin: the cell shows "Wearing", the item window its name.
        /// </summary>
        [Fact]
        public async Task AListingPressedIsFetchedFromItsTemplateAndWorn()
        {
            await using GameServer server = await GameServer.StartAsync();
            string screen = PlayerRun.LastScreen(PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Marketplace/Button\nclick Cell_Marketplace/Button\n"
                + "until ugc_dress_party_01/Btn\nclick ugc_dress_party_01/Btn\nuntil ugc_dress_party_01/ImgSelected/Label\nscreen\nquit\n"));
            Assert.Contains("text \"Wearing\"  " + Items + "ItemScroller/Scroller/Container/ugc_dress_party_01/ImgSelected/Label", screen);
            Assert.Contains("text \"Red Party Dress\"  @UGUI(Clone)/Canvas/Panel_Marketplace(Clone)/ItemWindow/TxtItemName", screen);
            Assert.DoesNotContain("ugc_top_tshirt_01/ImgSelected", screen);
        }

        /// <summary>
        /// Buying a player-made item with craft coins (D02): the wallet read at the login (150) covers the tee (30), whose
        /// purchase the server takes ("Purchased!", the equip offer, the wallet down to 120); the gown (400) is more than
        /// the wallet, so the game refuses it before it asks the server: its not-enough-craft-coins pop-up, closed, leaves
        /// the gown unbought.
        /// </summary>
        [Fact]
        public async Task AListingWithinTheWalletIsBoughtAndOneDearerIsRefused()
        {
            const string Wallet = "@UGUI(Clone)/Canvas/Panel_Marketplace(Clone)/Currency/currencyList/CraftCoins/currencyUI/counterUI/TxtValue";
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Marketplace/Button\nclick Cell_Marketplace/Button\n"
                + "until ugc_top_tshirt_01/Btn\nclick ugc_top_tshirt_01/Btn\nuntil ugc_top_tshirt_01/ImgSelected/Label\nscreen\n"
                + "click Buy\nuntil ConfirmPanel/BtnAccept\nclick ConfirmPanel/BtnAccept\nuntil Purchased!\nuntil \"text \\\"120\\\"  " + Wallet + "\"\nscreen\n"
                + "click NfCancel\nuntil no Panel_Popup(Clone)/RTPopup\n"
                + "click ugc_dress_evening_01/Btn\nuntil ugc_dress_evening_01/ImgSelected/Label\n"
                + "click Buy\nuntil ConfirmPanel/BtnAccept\nclick ConfirmPanel/BtnAccept\nuntil Panel_OnDemand(Clone)/CloseBtn\nscreen\n"
                + "click Panel_OnDemand(Clone)/CloseBtn\nuntil no Panel_OnDemand(Clone)\nscreen\nquit\n");
            string[] prints = output.Split("=== screen: scene 'Main'");
            string[] screens = prints[^4..];
            Assert.True(prints.Length > 4, output);
            Assert.Contains("text \"150\"  " + Wallet, screens[0]);
            Assert.Contains("text \"Purchased!\"", screens[1]);
            Assert.Contains("text \"120\"  " + Wallet, screens[1]);
            Assert.Contains("text \"You don't have enough craft coins for this item.\"  @UGUI(Clone)/Canvas/Panel_OnDemand(Clone)/CategoryParent/IAPv2/TxtTitle", screens[2]);
            Assert.Contains("button \"Buy\"  @UGUI(Clone)/Canvas/Panel_Marketplace(Clone)/BtnBuy", screens[3]);
            Assert.Contains("text \"120\"  " + Wallet, screens[3]);
        }
    }
}
