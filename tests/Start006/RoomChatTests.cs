using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Start006
{
    /// <summary>
    /// Chat in the room as a person does it: the player, launched with a link to a space
    /// (avakinlife://area/1), logs in by e-mail and joins the area's room; a line typed into the chat
    /// panel's input (ending as Enter does) goes through the game's own code (LifeChatSystem, LifeClient.SendChatMsg,
    /// a SmartFox public message to the server stand-in), comes back from the room and shows in the chat panel's list.
    /// </summary>
    [Collection("Boot")]
    public class RoomChatTests
    {
        /// <summary>Runs the player with these commands and arguments in a fresh data folder and gives back what it printed.</summary>
        static string RunPlayer(string commands, string arguments)
        {
            string root = Path.Combine(Path.GetTempPath(), "chat-test-" + Guid.NewGuid().ToString("N"));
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
                if (!player.WaitForExit(150000))
                {
                    player.Kill(true);
                }
                return output.Result + errors.Result;
            }
        }

        const string LogIn = "wait 15s\nclick Log In\nwait 2s\nclick Email\nwait 2s\n"
            + "type EmailInputField/InputField player@example.com\ntype PasswordInputField/InputField password1\nclick SubmitButton\n";

        const string ChatList = "@UGUI(Clone)/Canvas/Panel_Chat(Clone)/GroupsAndMessages/group chat #PUBLIC/Scroller/Scroller/Container/UIChatMsg(Clone)/TxtMessage";

        [Fact]
        public async Task ALineTypedIntoTheChatInTheRoomComesBackAndShowsInTheChatList()
        {
            var server = StubServer.ServerHost.Build(new[] { "--urls", "http://127.0.0.1:5080" });
            await server.StartAsync();
            try
            {
                string output = RunPlayer(LogIn + "wait 40s\nscreen\ntype Panel_Chat(Clone)/chatControls/InputField hello room\nwait 3s\nscreen\nquit\n",
                    "--deeplink avakinlife://area/1");
                int second = output.LastIndexOf("=== screen: scene 'Main'", StringComparison.Ordinal);
                int first = output.LastIndexOf("=== screen: scene 'Main'", second - 1, StringComparison.Ordinal);
                Assert.True(first >= 0, output);
                // In the room, before typing: the public conversation is open and holds no such line.
                string before = output.Substring(first, second - first);
                Assert.Contains("game states: none (app state Live)", before);
                Assert.Contains("text \"ChatPublic\"  @UGUI(Clone)/Canvas/Panel_Chat(Clone)/titlePanel/TxtTitle", before);
                Assert.DoesNotContain("hello room", before);
                Assert.Contains("typed into UGUI(Clone)/Canvas/Panel_Chat(Clone)/chatControls/InputField", output);
                // After: the line came back from the room and shows in the chat list; the input is empty again.
                string after = output.Substring(second);
                Assert.Contains("text \"hello room\"  " + ChatList, after);
                Assert.Contains("input \"\"  @UGUI(Clone)/Canvas/Panel_Chat(Clone)/chatControls/InputField", after);
                Assert.Contains("game states: none (app state Live)", after);
            }
            finally
            {
                await server.StopAsync();
            }
        }
    }
}
