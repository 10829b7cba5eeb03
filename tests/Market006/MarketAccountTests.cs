using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Market006
{
    /// <summary>
    /// The player-made item marketplace's account, from the settings' account page (top bar Settings, tab Account).
    /// </summary>
    public class MarketAccountTests
    {
        const string ToTheAccountPage = "click BtnSettings/Btn\nuntil Panel_Settings\nclick NavButtonView_Tab_Account\nuntil Settings_UnlinkMarketplace/BtnButton\n";

        /// <summary>
        /// D03: the seeded player's market account is linked, so the page offers the cash-out (it opens the configured
        /// site) and the unlink; the unlink shows its warning (State_MarketplaceConsent), asks to confirm, and the server
        /// unlinks it: both rows leave the page.
        /// </summary>
        [Fact]
        public async Task TheLinkedAccountCashesOutAndIsUnlinked()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheAccountPage + "screen\n"
                + "click Settings_MarketplaceCashout/BtnArrow\n"
                + "click Settings_UnlinkMarketplace/BtnButton\nuntil Panel_MarketplaceConsent\nscreen\n"
                + "click Panel_MarketplaceConsent(Clone)/AcceptButton\nuntil Panel_Popup(Clone)/RTPopup\nscreen\n"
                + "click Ok\nuntil no Settings_UnlinkMarketplace\nscreen\nquit\n");
            string[] screens = output.Split("=== screen: ").Skip(2).ToArray();
            Assert.Contains("button \"Unlink marketplace account\"", screens[0]);
            Assert.Contains("text \"Cash out craft coins\"", screens[0]);
            Assert.Contains("Opening Ugc Marketplace Cashout Website: https://example.com/cashout", output);
            Assert.Contains("State_Settings [PageState_Account] > State_MarketplaceConsent", screens[1]);
            Assert.Contains("text \"Unlink your marketplace account\"", screens[1]);
            Assert.Contains("button \"Unlink\"  @UGUI(Clone)/Canvas/Panel_MarketplaceConsent(Clone)/AcceptButton", screens[1]);
            Assert.Contains("text \"Are you sure you want to unlink your marketplace account?\"", screens[2]);
            Assert.DoesNotContain("Settings_UnlinkMarketplace", screens[3]);
            Assert.DoesNotContain("Settings_MarketplaceCashout", screens[3]);
            Assert.Contains("State_Settings [PageState_Account]" + System.Environment.NewLine, screens[3]);
        }
    }
}
