using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Shop006
{
    /// <summary>
    /// C11 offer pop-ups: the popup service hands each player the seed's on-demand offers meant for him at the login (the
    /// shopper, offers@example.com, has the coin pack offer on the front end's first placement); billing answers unpaid,
    /// so buying it goes no further and the store it leads to is refused as still loading.
    /// </summary>
    public class OfferTests
    {
        const string Offer = "@UGUI(Clone)/Canvas/Panel_OnDemand(Clone)/CategoryParent/IAPv2/";

        internal const string LogInAsShopper = "until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil Panel_LoginChoice(Clone)/BtnEmail\nclick Email\n"
            + "until EmailInputField/InputField\ntype EmailInputField/InputField offers@example.com\ntype PasswordInputField/InputField password10\nclick SubmitButton\n";

        [Fact]
        public async Task TheLaunchOfferShowsItsCoinPackAndLeadsToTheStore()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, LogInAsShopper
                + "until Panel_OnDemand(Clone)/CategoryParent/IAPv2/TxtTitle 90s\nscreen\nclick Panel_OnDemand(Clone)/CategoryParent/IAPv2/BtnBuy\n"
                + "click Panel_OnDemand(Clone)/CategoryParent/IAPv2/BtnStore\nuntil PopupBodyView_Message(Clone)/TxtMain\nscreen\n"
                + "click PopupBottomView_LeftRightButtons(Clone)/BtnRight\nuntil no Panel_Popup(Clone)/RTPopup\n" + PlayerRun.ToTheFrontEnd + "screen\nquit\n");
            // The offer: the seed's coin pack (its name and what it gives), Buy, Store, close.
            string offer = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_OnDemand(Clone)/CategoryParent/IAPv2/BtnBuy", StringComparison.Ordinal)));
            Assert.Contains("State_Bootup > State_FrontEnd", offer);
            Assert.Contains("text \"Pile of coins\"  " + Offer + "TxtTitle", offer);
            Assert.Contains("text \"1000\"  " + Offer + "TxtCoins", offer);
            Assert.Contains("button \"Buy\"  " + Offer + "BtnBuy", offer);
            // Buy starts no purchase (no platform product); the store is refused as still loading.
            string refused = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Popup(Clone)", StringComparison.Ordinal)));
            Assert.Contains("text \"The store is still loading. Please try again later.\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBodyView_Message(Clone)/TxtMain", refused);
            Assert.DoesNotContain("Panel_OnDemand(Clone)", refused);
            // The front end goes on as after any login; no pack was bought (the balance has the daily bonus's 50 only).
            Assert.Contains("button \"Travel\"  @UGUI(Clone)/Canvas/Panel_Frontend2(Clone)/TravelCell", PlayerRun.LastScreen(output));
            Assert.Equal(550, StubServer.Game.GameWebModule.Of(server.App).Data.Accounts[1092].Coins);
        }
    }
}
