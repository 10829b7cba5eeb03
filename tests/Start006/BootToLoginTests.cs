using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Start006
{
    /// <summary>
    /// The game's start as a person runs it: the player (its own program) loads the first scene and
    /// the game boots through State_Bootup and State_InitialiseGame to the login screen, logs in there
    /// by e-mail and loads the main scene into the front end, or, with no server to answer, stops on the boot error screen,
    /// whose Retry (a click typed into the player) runs the failed step again.
    /// </summary>
    [Collection("Boot")]
    public class BootToLoginTests
    {
        /// <summary>Runs the player with these commands in a fresh data folder and gives back what it printed.</summary>
        static string RunPlayer(string commands)
        {
            string root = Path.Combine(Path.GetTempPath(), "boot-test-" + Guid.NewGuid().ToString("N"));
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" --root \"{root}\" --quiet")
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
                if (!player.WaitForExit(120000))
                {
                    player.Kill(true);
                }
                return output.Result + errors.Result;
            }
        }

        [Fact]
        public async Task BootsToTheLoginScreen()
        {
            var server = StubServer.ServerHost.Build(new[] { "--urls", "http://127.0.0.1:5080", "--SmartFox:Port=0", "--SmartFox:SslPort=-1" });
            await server.StartAsync();
            try
            {
                string screen = RunPlayer("wait 10s\nscreen\nquit\n");
                Assert.Contains("game states: State_Bootup > State_Login [State_LoginWelcome]", screen);
                Assert.Contains("Panel_LoginWelcome", screen);
                Assert.DoesNotContain("Panel_BootupError", screen);
            }
            finally
            {
                await server.StopAsync();
            }
        }

        [Fact]
        public async Task LogsInByEmailAndLoadsTheMainScene()
        {
            var server = StubServer.ServerHost.Build(new[] { "--urls", "http://127.0.0.1:5080", "--SmartFox:Port=0", "--SmartFox:SslPort=-1" });
            await server.StartAsync();
            try
            {
                string screen = RunPlayer("wait 10s\nclick Log In\nwait 2s\nclick Email\nwait 2s\n"
                    + "type EmailInputField/InputField player@example.com\ntype PasswordInputField/InputField password1\n"
                    + "click SubmitButton\nwait 15s\nscreen\nquit\n");
                Assert.Contains("=== screen: scene 'Main'", screen);
                Assert.Contains("game states: State_Bootup > State_FrontEnd", screen);
            }
            finally
            {
                await server.StopAsync();
            }
        }

        [Fact]
        public void WithoutTheServerTheBootStopsOnItsErrorScreenAndRetryTriesAgain()
        {
            string screen = RunPlayer("wait 10s\nscreen\nclick BtnRetry\nwait 3s\nscreen\nquit\n");
            Assert.Contains("State_InitialiseGame > State_BootupError", screen);
            Assert.Contains("PingCheck: failed (1)", screen);
            Assert.Contains("clicked UGUI(Clone)/Canvas/Panel_BootupError(Clone)/BtnRetry", screen);
            Assert.Contains("PingCheck: failed (2)", screen);
        }
    }
}
