using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Start006
{
    /// <summary>
    /// A connection lost in a room: the player (its own program), launched with a link to a space
    /// (avakinlife://area/1), logs in by e-mail and joins the area's room on a SmartFox zone that a second
    /// server host runs (9600/9599); the test then stops that host, so the server goes away under the
    /// player, and the screen shows what the game does about it: the connection-failed popup over the room, whose
    /// confirm takes the player to the front end.
    /// </summary>
    [Collection("Boot")]
    public class ConnectionLostTests
    {
        const string LogIn = "wait 15s\nclick Log In\nwait 2s\nclick Email\nwait 2s\n"
            + "type EmailInputField/InputField player@example.com\ntype PasswordInputField/InputField password1\nclick SubmitButton\n";

        /// <summary>
        /// Runs the player in a fresh data folder with the first commands; once it has printed a screen of
        /// the Main scene, calls between and gives it the rest. Gives back what it printed.
        /// </summary>
        static async Task<string> RunPlayer(string first, Func<Task> between, string rest, string arguments)
        {
            string root = Path.Combine(Path.GetTempPath(), "lost-test-" + Guid.NewGuid().ToString("N"));
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" --root \"{root}\" {arguments}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            var output = new StringBuilder();
            using (Process player = Process.Start(start))
            {
                player.OutputDataReceived += (_, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                player.ErrorDataReceived += (_, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                player.BeginOutputReadLine();
                player.BeginErrorReadLine();
                player.StandardInput.Write(first);
                player.StandardInput.Flush();
                var waited = Stopwatch.StartNew();
                while (waited.Elapsed < TimeSpan.FromSeconds(120) && !player.HasExited)
                {
                    lock (output)
                    {
                        if (output.ToString().Contains("=== screen: scene 'Main'"))
                        {
                            break;
                        }
                    }
                    await Task.Delay(250);
                }
                await between();
                player.StandardInput.Write(rest);
                player.StandardInput.Close();
                if (!player.WaitForExit(90000))
                {
                    player.Kill(true);
                }
                player.WaitForExit();
                lock (output)
                {
                    return output.ToString();
                }
            }
        }

        [Fact]
        public async Task TheServerGoingAwayWhileThePlayerIsInTheRoomPutsUpTheConnectionFailedPopup()
        {
            // The web API on 5080 runs no SmartFox; the zone the game reaches (9600/9599) is a second host.
            var server = StubServer.ServerHost.Build(new[] { "--urls", "http://127.0.0.1:5080", "--SmartFox:Port=0", "--SmartFox:SslPort=-1" });
            var zone = StubServer.ServerHost.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await server.StartAsync();
            await zone.StartAsync();
            bool zoneStopped = false;
            try
            {
                string output = await RunPlayer(LogIn + "wait 40s\nscreen\n", async () =>
                {
                    await zone.StopAsync();
                    zoneStopped = true;
                }, "wait 10s\nscreen\nclick PopupBottomView_LeftRightButtons(Clone)/BtnRight\nwait 15s\nscreen\nquit\n", "--deeplink avakinlife://area/1");
                // In the room first; then the server went away and the client heard of it.
                int inRoom = output.IndexOf("=== screen: scene 'Main'", StringComparison.Ordinal);
                int lost = output.IndexOf("=== screen: scene 'Main'", inRoom + 1, StringComparison.Ordinal);
                int last = output.LastIndexOf("=== screen: scene 'Main'", StringComparison.Ordinal);
                Assert.True(inRoom >= 0 && lost > inRoom && last > lost, "no screens in the room, after the loss and after the confirm");
                Assert.Contains("game states: none (app state Live)", output.Substring(inRoom, lost - inRoom));
                string after = output.Substring(inRoom + 1);
                Assert.Contains("[SFS] Error : ConnectionLost", after);
                Assert.Contains("SmartFox status DISCONNECTED", after);
                Assert.Contains("SmartFox status CONNECTION_LOST", after);
                // What the game does about it: it leaves the room's connection and puts up the connection-failed popup
                // over the room, whose confirm takes the player to the front end.
                Assert.Contains("Pushing Panel : Panel_Popup", after);
                string popup = output.Substring(lost, last - lost);
                Assert.Contains("text \"SfsErrorConnectionFailedTitle\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupTopView_Generic(Clone)/TxtTitle", popup);
                Assert.Contains("text \"SfsErrorConnectionFailedDesc\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBodyView_Message(Clone)/TxtMain", popup);
                Assert.Contains("button \"ConfirmButton\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBottomView_LeftRightButtons(Clone)/BtnRight", popup);
                Assert.Contains("game states: none (app state Live)", popup);
                string frontEnd = output.Substring(last);
                Assert.Contains("[Main] AppState Loading -> Frontend", popup + frontEnd);
                Assert.Contains("game states: State_FrontEnd", frontEnd);
                Assert.DoesNotContain("Panel_Popup(Clone)", frontEnd);
            }
            finally
            {
                if (!zoneStopped)
                {
                    await zone.StopAsync();
                }
                await server.StopAsync();
            }
        }
    }
}
