/*
 * Drives one game client through the account page's privacy panel three times and, after each
 * pass, reads the consents the stub server stores for account 1001 to check what Customise, Deny
 * all and Accept all posted. The client keeps running across the passes, so each later wait counts
 * repeats of the same log line to find its own pass. Gave reads the server's data under its lock.
 */
using System.Threading.Tasks;
using Xunit;

namespace Tests.Account006
{
    /// <summary>
    /// A07: the settings' account page's Privacy choices (State_Vendors, Panel_Vendors) over the player's consents from
    /// the server: the required terms and the optional vendors (AdMob, AppsFlyer). Customise, Deny all and Accept all
    /// each post the choices, which the server keeps.
    /// </summary>
    public class VendorConsentTests
    {
        /// <summary>
        /// Sent again before each button, as each pass ends with the panel closed.
        /// </summary>
        const string Open = "click Settings_ConsentManagementPlatform/BtnArrow\nuntil Panel_Vendors\n";

        static bool Gave(GameServer server, string consent)
        {
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                return data.Accounts[1001].Consents.Contains(consent);
            }
        }

        [Fact]
        public async Task CustomiseDenyAllAndAcceptAllAreKeptByTheServer()
        {
            await using GameServer server = await GameServer.StartAsync();
            using (PlayerRun player = PlayerRun.Start(server))
            {
                player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + AccountSettingsTests.ToTheAccountPage + Open
                    + "click BtnCustomise\nuntil \"AdMob (advertising)\"\nscreen\nclick VendorCell(Clone)/ToggleSwitch/Button#1\nwait 1s\n"
                    + "click BtnCustomiseSave\nuntil no Panel_Vendors\nscreen\n");
                string output = await player.SeenAsync("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Settings [PageState_Account]" + System.Environment.NewLine);
                // Cutting the output at the first gone line makes LastScreen return the screen
                // printed in the Customise view, not the one after saving.
                Assert.Contains("text \"Measures how players find the game.\"", PlayerRun.LastScreen(output.Substring(0, output.IndexOf("until: gone \"Panel_Vendors\""))));
                Assert.Contains("until: gone \"Panel_Vendors\"", output);
                // After Customise, AdMob is given and AppsFlyer is not.
                Assert.True(Gave(server, "admob.1"));
                Assert.False(Gave(server, "appsflyer.1"));
                Assert.True(Gave(server, "terms.1"));

                player.Send(Open + "click BtnDenyAll\nuntil no Panel_Vendors\n");
                // The 2 waits for the second gone line, as the first pass already printed one.
                await player.SeenAsync("until: gone \"Panel_Vendors\"", 2);
                Assert.False(Gave(server, "admob.1"));
                Assert.False(Gave(server, "appsflyer.1"));
                // Deny all removes both vendors but keeps the required terms.
                Assert.True(Gave(server, "terms.1"));

                player.Send(Open + "click BtnAcceptAll\nuntil no Panel_Vendors\n");
                // The third gone line marks the Accept all pass.
                await player.SeenAsync("until: gone \"Panel_Vendors\"", 3);
                Assert.True(Gave(server, "admob.1"));
                Assert.True(Gave(server, "appsflyer.1"));
                player.End("quit\n");
            }
        }
    }
}
