using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Account006
{
    /// <summary>
    /// A09: a player whose profile carries an age-verification status (not verified), whose claimed age lets him verify
    /// and who holds a verification voucher (set by the test: only a purchase gives one) has the account page's Verify my age row; it opens State_AgeVerificationSteam
    /// (Panel_AgeVerificationSteam) on the age estimation with Start (the voucher pays for it, so no Buy), and Start has
    /// the server start the flow, which takes his voucher and shows the code for his phone. The phone's face estimation
    /// ends the flow; back in the game the page shows him verified.
    /// </summary>
    public class AgeVerificationTests
    {
        [Fact]
        public async Task AVoucherHolderStartsTheVerificationAndIsVerifiedOnceHisPhoneHasEstimatedHisAge()
        {
            const string Page = "@UGUI(Clone)/Canvas/Panel_AgeVerificationSteam(Clone)/";
            await using GameServer server = await GameServer.StartAsync();
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                // The voucher only the store's pack gives (no store here sells one): this test's own, set on the server.
                data.AgeVerification["1001"]["vouchers"] = 1;
            }
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + AccountSettingsTests.ToTheAccountPage
                + "until Settings_AgeVerification/BtnButton\nwait 1s\nscreen\nclick Settings_AgeVerification/BtnButton\n"
                + "until Panel_AgeVerificationSteam(Clone)/StartBtnGO\nscreen\nclick StartBtnGO\nuntil \"Scan the code with your phone\"\nscreen\n");
            string output = await player.SeenAsync(Page + "Left/AgeEstimationReady/TxtInfo");
            string[] prints = output.Split("=== screen: scene 'Main'");
            Assert.True(prints.Length > 3, output);
            Assert.Contains("button \"Verify my age\"  ", prints[^3]);
            string page = prints[^2];
            Assert.Contains("State_Settings [PageState_Account] > State_AgeVerificationSteam", page);
            Assert.Contains("text \"Verify your age with a selfie: a quick face scan on your phone estimates your age.\"  " + Page + "Left/AgeEstimation/TxtInfo", page);
            Assert.Contains("button \"Start\"  " + Page + "StartBtnGO", page);
            Assert.DoesNotContain(Page + "PurchaseBtnGO", page);
            Assert.Contains("text \"Scan the code with your phone to verify your age.\"  " + Page + "Left/AgeEstimationReady/TxtInfo", prints[^1]);
            string flow;
            lock (data.Lock)
            {
                Assert.Equal(0, (int)data.AgeVerification["1001"]["vouchers"]);
                Assert.Equal("in_progress", (string)data.AgeVerification["1001"]["process_status"]);
                flow = (string)data.AgeVerification["1001"]["flow_id"];
            }

            // His phone, from the code's page: the face estimation gives 25.
            using (var phone = new HttpClient())
            {
                HttpResponseMessage estimated = await phone.PostAsync(server.Url + "av/1/verification/1/flow?flow_id=" + flow,
                    new StringContent("{\"age\":25}", System.Text.Encoding.UTF8, "application/json"));
                Assert.True(estimated.IsSuccessStatusCode);
            }

            // Back in the game (it had gone to the background while he used his phone).
            string verified = PlayerRun.LastScreen(player.End("pause\nwait 1\nresume\nuntil \"Your age is verified.\"\nscreen\n"
                + "click BtnCompleted\nuntil no Panel_AgeVerificationSteam(Clone)\nscreen\nquit\n"));
            Assert.Contains("State_Settings [PageState_Account]", verified);
            Assert.DoesNotContain("State_AgeVerificationSteam", verified);
            Assert.DoesNotContain("Settings_AgeVerification/BtnButton", verified);
            string completed = player.Output.Split("=== screen: scene 'Main'")[^2];
            Assert.Contains("text \"Your age is verified.\"  " + Page + "Left/Complete/TxtInfo", completed);
            Assert.Contains("button \"Continue\"  " + Page + "Left/Complete/BtnCompleted", completed);
            lock (data.Lock)
            {
                Assert.Equal("overage", (string)data.AgeVerification["1001"]["account_status"]);
            }
        }
    }
}
