using System.Threading.Tasks;
using Xunit;

namespace Tests.Account006
{
    /// <summary>
    /// A05: the notices a login can meet. With the server's login under maintenance, Log In puts up the maintenance
    /// screen (State_Maintenance) with the server's message; Retry asks the server again and, still closed, shows it
    /// again; its Discord opens the community's page; its exit goes back to the welcome screen. A locked account's login (423) shows the ban popup
    /// (State_LoginBanned) with the lock's reason and time left; its Ok goes back to the login, its Dispute opens the support
    /// page with the lock.
    /// </summary>
    public class LoginNoticeTests
    {
        [Fact]
        public async Task DuringMaintenanceLogInShowsTheMaintenanceScreenWhoseRetryAsksAgain()
        {
            await using GameServer server = await GameServer.StartAsync("--GameWeb:Maintenance:Login=true", "--GameWeb:Maintenance:Message=Back soon: we are mending the servers.");
            string output = PlayerRun.Run(server, "until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil State_Maintenance]\nscreen\n"
                + "click DiscordButton\nclick RefreshButton\nuntil State_Maintenance]\nclick ExitButton\nuntil \"State_Login [State_LoginWelcome]\"\nscreen\nquit\n");
            Assert.Contains("text \"Back soon: we are mending the servers.\"  @UGUI(Clone)/Canvas/Panel_Maintenance(Clone)/MessageText", output);
            Assert.Contains("State_LoginWelcome > State_LoginMaintenance > State_Maintenance]", output);
            Assert.Contains("Application.OpenURL: https://example.com/discord", output);
            Assert.Contains("MaintenanceModeAsync - Checking maintenance mode: Recovering from maintenance", output);
            Assert.Equal(2, output.Split("Pushing Panel : Panel_Maintenance").Length - 1);
            string back = PlayerRun.LastScreen(output, "=== screen: scene 'LoginNew'");
            Assert.DoesNotContain("Panel_Maintenance", back);
            Assert.Contains("game states: State_Bootup > State_Login [State_LoginWelcome]", back);
        }

        /// <summary>A maintenance of known length shows its time left, counting down, in place of Retry.</summary>
        [Fact]
        public async Task AMaintenanceOfKnownLengthCountsDownItsTimeLeft()
        {
            await using GameServer server = await GameServer.StartAsync("--GameWeb:Maintenance:Login=true", "--GameWeb:Maintenance:Seconds=600");
            string output = PlayerRun.Run(server, "until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil \"text \\\"00:09:\"\nscreen\nquit\n");
            string screen = PlayerRun.LastScreen(output, "=== screen: scene 'LoginNew'");
            Assert.Matches("text \"00:09:[0-5][0-9]\"  @UGUI\\(Clone\\)/Canvas/Panel_Maintenance\\(Clone\\)/TimeText", screen);
            Assert.DoesNotContain("Panel_Maintenance(Clone)/RefreshButton", screen);
        }

        [Fact]
        public async Task ALockedAccountsLoginShowsTheBanWithItsReason()
        {
            await using GameServer server = await GameServer.StartAsync();
            string login = PlayerRun.LogIn.Replace("player@example.com", "banned@example.com").Replace("password1", "password3");
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(login + "until State_LoginBanned]\nscreen\nclick Ok\nuntil \"State_LoginViaEmail]\"\nscreen\n"
                + "click SubmitButton\nuntil State_LoginBanned]\nclick Dispute\n");
            string output = await player.SeenAsync("Application.OpenURL: ");
            player.End("quit\n");
            // Dispute (no session: the account is locked) sends the lock to support and opens its page.
            Assert.Contains("Application.OpenURL: " + server.Url + "cdn/support/ticket.html?id=1", output);
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.Equal("1003", (string)Assert.Single(data.SupportTickets)["uid"]);
            }
            string banned = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Popup")), "=== screen: scene 'LoginNew'");
            Assert.Contains("text \"Your account is locked: a breach of the terms of service. It will be unlocked in ", banned);
            Assert.Contains("button \"Dispute\"", banned);
            string back = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_LoginViaEmail(Clone)/SubmitButton")), "=== screen: scene 'LoginNew'");
            Assert.DoesNotContain("Panel_Popup", back);
        }
    }
}
