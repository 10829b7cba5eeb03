using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Start006
{
    /// <summary>
    /// Travel as a person goes by the menu: the player (its own program, no link) logs in by e-mail, leaves the daily
    /// bonus by its exit and the market feed by its continue button, presses the front end's Travel cell, the travel
    /// menu's Social entry (State_TravelFront asks the server stand-in's SmartFox zone for its scene list, `me/rl`,
    /// connecting first), a spot of the list (State_TravelSocialSpots) and Enter; State_BeginTraveling joins that area's
    /// room and the screen shows the room.
    /// </summary>
    [Collection("Boot")]
    public class TravelMenuTests
    {
        /// <summary>Runs the player with these commands and arguments in a fresh data folder and gives back what it printed.</summary>
        static string RunPlayer(string commands, string arguments)
        {
            string root = Path.Combine(Path.GetTempPath(), "travel-test-" + Guid.NewGuid().ToString("N"));
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" --root \"{root}\" {arguments}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            using (Process player = Process.Start(start))
            {
                Task<string> output = player.StandardOutput.ReadToEndAsync();
                Task<string> errors = player.StandardError.ReadToEndAsync();
                player.StandardInput.Write(commands);
                player.StandardInput.Close();
                if (!player.WaitForExit(170000))
                {
                    player.Kill(true);
                }
                return output.Result + errors.Result;
            }
        }

        const string LogIn = "wait 15s\nclick Log In\nwait 2s\nclick Email\nwait 2s\n"
            + "type EmailInputField/InputField player@example.com\ntype PasswordInputField/InputField password1\nclick SubmitButton\n";

        const string ToTheSpots = "wait 25s\nclick BtnExit\nwait 2s\nclick ContinueBtn\nwait 2s\nclick Travel\nwait 2s\nclick Social\nwait 8s\nscreen\n";

        [Fact]
        public async Task TheTravelMenusSocialSpotJoinsItsRoomAndTheScreenShowsTheRoom()
        {
            var server = StubServer.ServerHost.Build(new[] { "--urls", "http://127.0.0.1:5080" });
            await server.StartAsync();
            try
            {
                string output = RunPlayer(LogIn + ToTheSpots + "click Plaza\nwait 2s\nclick Enter\nwait 35s\nscreen\nquit\n", "");
                // The spot list: the zone's public areas, one cell each, under the travel states.
                int list = output.IndexOf("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Travel > State_TravelFront > State_TravelSocialSpots", StringComparison.Ordinal);
                Assert.True(list > 0, "the spot list's screen");
                string spots = output.Substring(0, list);
                Assert.Contains("button \"Plaza\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller/Scroller/Container/1/Btn", spots);
                Assert.Contains("button \"Beach\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller/Scroller/Container/2/Btn", spots);
                // The way on: the chosen spot travelled to, the room entered.
                Assert.Contains("State Travel Spot - AreaID:1 SocialTitle: Title:Plaza", output);
                Assert.Contains("State_BeginTraveling OnEnter", output);
                Assert.Contains("SmartFox status ENTERING_SCENE", output);
                // The screen in the room: no travel or front-end state left, the player's name tag over their avatar.
                string screen = output.Substring(output.LastIndexOf("=== screen: scene 'Main'", StringComparison.Ordinal));
                Assert.Contains("game states: none (app state Live)", screen);
                Assert.Contains("text \"Player\"  @UGUI(Clone)/Canvas/Panel_NameTags(Clone)/CachedRT/NameTag_1001/TxtName", screen);
                Assert.DoesNotContain("Panel_TravelSocialSpots", screen);
            }
            finally
            {
                await server.StopAsync();
            }
        }
    }
}
