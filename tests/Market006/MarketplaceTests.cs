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
    }
}
