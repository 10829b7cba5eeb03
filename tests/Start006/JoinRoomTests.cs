using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using Xunit;

namespace Tests.Start006
{
    /// <summary>
    /// Travel as a person starts it: the player (its own program), launched with a link to a space
    /// (avakinlife://area/1, as the OS hands one in), logs in by e-mail; the front end takes the link
    /// and State_BeginTraveling connects to the server stand-in's SmartFox zone (port 9600/9599, as the
    /// game's restricted entries name it), logs in with the web API's signature, joins the area's room
    /// and loads it, and the screen shows the room with the other users there (their avatars' name tags: of one there
    /// before the player, gone when they leave, and of one who comes in); a zone that refuses the signature ends the travel, and the player stays in the front end.
    /// </summary>
    [Collection("Boot")]
    public class JoinRoomTests
    {
        /// <summary>
        /// Runs the player with these commands and arguments in a fresh data folder and gives back what it printed;
        /// onLine hears each line of its output as it comes.
        /// </summary>
        static string RunPlayer(string commands, string arguments, Action<string> onLine = null)
        {
            string root = Path.Combine(Path.GetTempPath(), "join-test-" + Guid.NewGuid().ToString("N"));
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" --root \"{root}\" {arguments}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            using (Process player = Process.Start(start))
            {
                var output = new StringBuilder();
                Task reading = Task.Run(() =>
                {
                    string line;
                    while ((line = player.StandardOutput.ReadLine()) != null)
                    {
                        output.AppendLine(line);
                        onLine?.Invoke(line);
                    }
                });
                Task<string> errors = player.StandardError.ReadToEndAsync();
                player.StandardInput.Write(commands);
                player.StandardInput.Close();
                if (!player.WaitForExit(150000))
                {
                    player.Kill(true);
                }
                reading.Wait();
                return output.ToString() + errors.Result;
            }
        }

        const string LogIn = "wait 15s\nclick Log In\nwait 2s\nclick Email\nwait 2s\n"
            + "type EmailInputField/InputField player@example.com\ntype PasswordInputField/InputField password1\nclick SubmitButton\n";

        /// <summary>Hands the client's events to its handlers until the condition holds (10 s at most).</summary>
        static void PumpUntil(SmartFoxClient client, Func<bool> condition)
        {
            var end = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < end)
            {
                client.ProcessEventQueue();
                Thread.Sleep(10);
            }
            Assert.True(condition(), "timed out");
        }

        /// <summary>A SmartFox client logged in to the zone on 9600 as that user, with the web API's signature, that joins area 1.</summary>
        static SmartFoxClient JoinArea1(Microsoft.AspNetCore.Builder.WebApplication server, string user)
        {
            var client = new SmartFoxClient();
            bool connected = false, loggedIn = false;
            client.OnConnection = (success, error) => connected = success;
            client.OnLogin = (success, name, error, address) => loggedIn = success;
            client.Connect("127.0.0.1", 9600);
            PumpUntil(client, () => connected);
            client.Login("Life", user, StubServer.SmartFox.SmartFoxServer.SignatureFor(server.Configuration, user));
            PumpUntil(client, () => loggedIn);
            client.SendXtMessage("me", "rr", new Hashtable { { "id", 1 }, { "ri", 0 } });
            PumpUntil(client, () => client.GetActiveRoom() != null);
            return client;
        }

        [Fact]
        public async Task ALinkToASpaceJoinsItsRoomAfterLoginAndTheScreenShowsTheRoom()
        {
            var server = StubServer.ServerHost.Build(new[] { "--urls", "http://127.0.0.1:5080" });
            await server.StartAsync();
            SmartFoxClient friend = null, other = null;
            try
            {
                // Another user (the seeded friend, 1002) is in the area's room before the player comes.
                friend = JoinArea1(server, "1002");

                // At the first screen the friend reads the player's avatar config and leaves, and another user
                // (1004) comes in; the second screen shows them and not the friend.
                object playerConfig = null;
                bool left = false;
                string output = RunPlayer(LogIn + "wait 40s\nscreen\nwait 5s\nscreen\nquit\n", "--deeplink avakinlife://area/1", line =>
                {
                    if (!left && line.StartsWith("=== screen: scene 'Main'", StringComparison.Ordinal))
                    {
                        friend.ProcessEventQueue();
                        playerConfig = friend.GetActiveRoom()?.GetUser("1001")?.GetVariable("ac");
                        friend.Logout();
                        other = JoinArea1(server, "1004");
                        left = true;
                    }
                });
                // The way there: the front end took the link, the connection logged in to the zone and the room was entered.
                Assert.Contains("State_BeginTraveling OnEnter", output);
                Assert.Contains("[SFS] Logged in to Social Zone.", output);
                Assert.Contains("SmartFox status ENTERING_SCENE", output);
                Assert.Contains("ProcessTime State_BeginTraveling - 1:", output);
                // The screen in the room: no travel or front-end state left, the player's name tag over their avatar, the room's chat.
                string screen = output.Substring(output.LastIndexOf("=== screen: scene 'Main'", StringComparison.Ordinal));
                Assert.Contains("game states: none (app state Live)", screen);
                Assert.Contains("text \"Player\"  @UGUI(Clone)/Canvas/Panel_NameTags(Clone)/CachedRT/NameTag_1001/TxtName", screen);
                Assert.Contains("@UGUI(Clone)/Canvas/Panel_Chat(Clone)/chatControls/InputField", screen);
                Assert.DoesNotContain("Panel_LoadingScreen", screen);
                // The friend was there: their avatar with its name tag; the player's avatar config reached them.
                int first = output.IndexOf("=== screen: scene 'Main'", StringComparison.Ordinal);
                string withFriend = output.Substring(first, output.LastIndexOf("=== screen: scene 'Main'", StringComparison.Ordinal) - first);
                Assert.Contains("text \"Friend\"  @UGUI(Clone)/Canvas/Panel_NameTags(Clone)/CachedRT/NameTag_1002/TxtName", withFriend);
                Assert.Contains("top_basic_01", playerConfig as string);
                Assert.DoesNotContain("NameTag_1002", screen);
                Assert.Contains("text \"NoConsent\"  @UGUI(Clone)/Canvas/Panel_NameTags(Clone)/CachedRT/NameTag_1004/TxtName", screen);
            }
            finally
            {
                friend?.Disconnect();
                other?.Disconnect();
                await server.StopAsync();
            }
        }

        [Fact]
        public async Task AZoneThatRefusesTheSignatureEndsTheTravelAndLeavesThePlayerInTheFrontEnd()
        {
            // The web API signs with its secret; the SmartFox zone the game reaches (9600/9599) checks another.
            var server = StubServer.ServerHost.Build(new[] { "--urls", "http://127.0.0.1:5080", "--SmartFox:Port=0", "--SmartFox:SslPort=-1" });
            var zone = StubServer.ServerHost.Build(new[] { "--urls", "http://127.0.0.1:0", "--SmartFox:Secret=another-secret" });
            await server.StartAsync();
            await zone.StartAsync();
            try
            {
                string output = RunPlayer(LogIn + "wait 45s\nscreen\nquit\n", "--deeplink avakinlife://area/1");
                Assert.Contains("State_BeginTraveling OnEnter", output);
                Assert.Contains("SmartFox status LOGIN_FAILED", output);
                Assert.Contains("SFS entry failed to join scene", output);
                Assert.Contains("State_BeginTraveling OnExit", output);
                Assert.DoesNotContain("SmartFox status ENTERING_SCENE", output);
                string screen = output.Substring(output.LastIndexOf("=== screen: scene 'Main'", StringComparison.Ordinal));
                Assert.Contains("game states: State_Bootup > State_FrontEnd", screen);
                Assert.DoesNotContain("NameTag_1001/TxtName", screen);
            }
            finally
            {
                await zone.StopAsync();
                await server.StopAsync();
            }
        }
    }
}
