using System.Threading.Tasks;
using Xunit;

namespace Tests.Account006
{
    /// <summary>
    /// A09: a player whose profile carries an age-verification status (not verified), whose claimed age lets him verify
    /// and who holds a verification voucher has the account page's Verify my age row; it opens State_AgeVerificationSteam
    /// (Panel_AgeVerificationSteam) on the age estimation with Start (the voucher pays for it, so no Buy), and Start has
    /// the server start the flow, which takes his voucher.
    /// </summary>
    public class AgeVerificationTests
    {
        [Fact]
        public async Task AVoucherHolderOpensTheVerificationAndStartsIt()
        {
            const string Page = "@UGUI(Clone)/Canvas/Panel_AgeVerificationSteam(Clone)/";
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + AccountSettingsTests.ToTheAccountPage
                + "until Settings_AgeVerification/BtnButton\nwait 1s\nscreen\nclick Settings_AgeVerification/BtnButton\n"
                + "until Panel_AgeVerificationSteam(Clone)/StartBtnGO\nscreen\nclick StartBtnGO\nuntil Panel_Popup(Clone)/RTPopup\nquit\n");
            string[] prints = output.Split("=== screen: scene 'Main'");
            Assert.True(prints.Length > 2, output);
            Assert.Contains("button \"Verify my age\"  ", prints[^2]);
            string page = prints[^1];
            Assert.Contains("State_Settings [PageState_Account] > State_AgeVerificationSteam", page);
            Assert.Contains("text \"Verify your age with a selfie: a quick face scan on your phone estimates your age.\"  " + Page + "Left/AgeEstimation/TxtInfo", page);
            Assert.Contains("button \"Start\"  " + Page + "StartBtnGO", page);
            Assert.DoesNotContain(Page + "PurchaseBtnGO", page);
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.Equal(0, (int)data.AgeVerification["1001"]["vouchers"]);
                Assert.Equal("in_progress", (string)data.AgeVerification["1001"]["process_status"]);
            }
        }
    }
}
