using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Settings006
{
    /// <summary>
    /// O04: help from support on this (Steam-like) build: the settings' reset friend code page's Help asks for a refund
    /// token (the server has no purchase to refund), then for the support link, which keeps the ticket and opens its page.
    /// </summary>
    public class SupportTests
    {
        [Fact]
        public async Task HelpFromTheFriendCodePageKeepsATicketAndOpensItsPage()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + SettingsTests.ToTheSettings
                + "click NavButtonView_Tab_Account\nuntil Settings_UnlinkMarketplace/BtnButton\nclick Settings_ResetFriendCode/BtnArrow\n"
                + "until PageView_ResetFriendCode(Clone)/BtnHelpShift\nwait 5\nscreen\nclick BtnHelpShift\nwait 1s\nquit\n");
            Assert.Contains("State_Settings [PageState_Account > PageState_ResetFriendCode]", PlayerRun.LastScreen(output));
            Assert.Contains("Application.OpenURL: " + server.Url + "cdn/support/ticket.html?id=1", output);

            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                JsonObject ticket = Assert.Single(data.SupportTickets);
                Assert.Equal(1001L, (long)ticket["user_id"]);
                Assert.Equal("1001", (string)ticket["uid"]);
                Assert.Equal("FriendCodes", (string)ticket["custom_fields"]["entry_point"]);
                Assert.Equal("Player", (string)ticket["custom_fields"]["username"]);
                Assert.Null(ticket["custom_fields"]["refund_auth_token"]);
            }
        }
    }
}
