using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Rewards006
{
    /// <summary>
    /// Earning free coins as a person looks for them: the top bar's Free button opens State_EarnCoins, which lists the
    /// offers of the configuration's EarnCoinsConfig that this player can take; the offer wall and the video offer are
    /// left out (the offer-wall and ad SDKs here offer nothing and never have an ad); the info button shows a note on the
    /// offers until its button closes it, the email offer opens the e-mail popup over them, Link Google Play tries Google's
    /// sign-in (signed out here: "could not be linked"), and the reward wheel's offer opens the login wheel.
    /// </summary>
    public class EarnCoinsTests
    {
        const string Cells = "@UGUI(Clone)/Canvas/Panel_EarnCoins(Clone)/ScrollerCanvasGroup/Scroller/Container/EntryView(Clone)/";

        [Fact]
        public async Task TheGamesOwnOffersAreListedWithoutTheSdkOnesAndTheWheelsOfferOpensTheWheel()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + DailyTaskTests.PastTheBonus
                + "click BtnFree/Btn\nuntil \"button \\\"Reward Wheel\\\"  @UGUI(Clone)/Canvas/Panel_EarnCoins\"\nscreen\n"
                + "click Panel_EarnCoins(Clone)/BtnInfo\nuntil Popup/PopupButton\nscreen\nclick Popup/PopupButton\nuntil Panel_EarnCoins(Clone)/BtnInfo\n"
                + "until \"button \\\"Verify your email\\\"  @\"\nclick Verify your email\nuntil Panel_VerifyEmail(Clone)/Content/BtnClose\nscreen\nclick Panel_VerifyEmail(Clone)/Content/BtnClose\nuntil no Panel_VerifyEmail(Clone)\n"
                + "until \"button \\\"Link Google Play\\\"  @\"\nclick Link Google Play\nuntil \"The account could not be linked.\"\n"
                + "click Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBottomView_LeftRightButtons(Clone)/BtnRight\nuntil no Panel_Popup(Clone)\nuntil \"button \\\"Reward Wheel\\\"  @UGUI(Clone)/Canvas/Panel_EarnCoins\"\n"
                + "click Container/EntryView(Clone)/Button#1\nuntil \"button \\\"Spin for free\\\"  @\"\nscreen\nquit\n");
            string list = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_EarnCoins", StringComparison.Ordinal)));
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_EarnCoins", list);
            Assert.Contains("text \"Earn free coins\"  @UGUI(Clone)/Canvas/Panel_EarnCoins(Clone)/Title", list);
            Assert.Contains("button \"Reward Wheel\"  " + Cells + "Button", list);
            Assert.Contains("button \"Verify your email\"  " + Cells + "Button", list);
            Assert.Contains("button \"Link Google Play\"  " + Cells + "Button", list);
            Assert.DoesNotContain("Complete offers for coins", list);
            Assert.DoesNotContain("Watch a video", list);
            // The info button's note on the offers, over the list, until its button closes it.
            string info = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_EarnCoins(Clone)/Popup/PopupButton", StringComparison.Ordinal)));
            Assert.Contains("text \"Offers here come from other companies. The coins for a finished offer can take a while to arrive.\"  @UGUI(Clone)/Canvas/Panel_EarnCoins(Clone)/Popup/PopupMainText", info);
            Assert.DoesNotContain(Cells, info);
            // The email offer: the e-mail popup (State_VerifyEmail) over the offers, its Send verification offered.
            string email = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_VerifyEmail(Clone)/Content/BtnClose", StringComparison.Ordinal)));
            Assert.Contains("button \"Send verification e-mail\"  @UGUI(Clone)/Canvas/Panel_VerifyEmail(Clone)/Content/VerifyEmailButton", email);
            // Link Google Play links as the settings' Account page does: Google's sign-in answers signed out, and the game says so.
            Assert.Contains("until: saw \"The account could not be linked.\"", output);
            // The wheel's offer: the login wheel over the offers.
            string wheel = PlayerRun.LastScreen(output);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_EarnCoins > State_RewardWheel", wheel);
            Assert.Contains("text \"Spin the wheel!\"  @UGUI(Clone)/Canvas/Panel_RewardSpinner(Clone)/rewardTitle", wheel);
        }
    }
}
