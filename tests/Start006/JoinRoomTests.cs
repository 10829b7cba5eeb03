using System;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using Xunit;

namespace Tests.Start006
{
    /// <summary>
    /// Travel as a person starts it: the player (its own program), launched with a link to a space
    /// (avakinlife://area/1, as the OS hands one in), logs in by e-mail; the front end takes the link
    /// and State_BeginTraveling connects to the server stand-in's SmartFox zone (at the port the game's
    /// restricted entries name), logs in with the web API's signature, joins the area's room
    /// and loads it, and the screen shows the room with the other users there (their avatars' name tags: of one there
    /// before the player, gone when they leave, and of one who comes in); a zone that refuses the signature ends the travel, and the player stays in the front end.
    /// </summary>
    public class JoinRoomTests
    {
        /// <summary>A SmartFox client logged in to the server's zone as that user, with the web API's signature, that joins area 1.</summary>
        public static SmartFoxClient JoinArea1(GameServer server, string user)
        {
            var client = new SmartFoxClient();
            bool connected = false, loggedIn = false;
            client.OnConnection = (success, error) => connected = success;
            client.OnLogin = (success, name, error, address) => loggedIn = success;
            client.Connect("127.0.0.1", server.SmartFoxPort);
            Travel006.Sfs.PumpUntil(client, () => connected);
            client.Login("Life", user, StubServer.SmartFox.SmartFoxServer.SignatureFor(server.App.Configuration, user));
            Travel006.Sfs.PumpUntil(client, () => loggedIn);
            client.SendXtMessage("me", "rr", new Hashtable { { "id", 1 }, { "ri", 0 } });
            Travel006.Sfs.PumpUntil(client, () => client.GetActiveRoom() != null);
            return client;
        }

        const string NameTags = "@UGUI(Clone)/Canvas/Panel_NameTags(Clone)/CachedRT/";

        [Fact]
        public async Task ALinkToASpaceJoinsItsRoomAfterLoginAndTheScreenShowsTheRoom()
        {
            await using GameServer server = await GameServer.StartAsync();
            // Another user (the seeded friend, 1002) is in the area's room before the player comes.
            SmartFoxClient friend = JoinArea1(server, "1002"), other = null;
            try
            {
                using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
                player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until NameTag_1002/TxtName\nscreen\n");
                string withFriend = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));

                // The friend reads the player's avatar config and leaves, and another user (1004) comes in.
                friend.ProcessEventQueue();
                object playerConfig = friend.GetActiveRoom()?.GetUser("1001")?.GetVariable("ac");
                friend.Logout();
                other = JoinArea1(server, "1004");
                string output = player.End("until NameTag_1004/TxtName\nscreen\nquit\n");

                // The way there: the front end took the link, the connection logged in to the zone and the room was entered.
                Assert.Contains("State_BeginTraveling OnEnter", output);
                Assert.Contains("[SFS] Logged in to Social Zone.", output);
                Assert.Contains("SmartFox status ENTERING_SCENE", output);
                Assert.Contains("ProcessTime State_BeginTraveling - 1:", output);
                // Every button on the way set itself up to its end (its hover image has its Image).
                Assert.DoesNotContain("GARRAREXButton.cs:line 553", output);
                // The screen in the room: no travel or front-end state left, the player's name tag over their avatar, the room's chat.
                string screen = PlayerRun.LastScreen(output);
                Assert.Contains("game states: none (app state Live)", screen);
                Assert.Contains("text \"Player\"  " + NameTags + "NameTag_1001/TxtName", screen);
                Assert.Contains("@UGUI(Clone)/Canvas/Panel_Chat(Clone)/chatControls/InputField", screen);
                Assert.DoesNotContain("Panel_LoadingScreen", screen);
                // The friend was there: their avatar with its name tag; the player's avatar config reached them.
                Assert.Contains("text \"Friend\"  " + NameTags + "NameTag_1002/TxtName", withFriend);
                Assert.Contains("top_basic_01", playerConfig as string);
                Assert.DoesNotContain("NameTag_1002", screen);
                Assert.Contains("text \"NoConsent\"  " + NameTags + "NameTag_1004/TxtName", screen);
            }
            finally
            {
                friend.Disconnect();
                other?.Disconnect();
            }
        }

        [Fact]
        public async Task AZoneThatRefusesTheSignatureEndsTheTravelAndLeavesThePlayerInTheFrontEnd()
        {
            // The web API signs with its secret; the SmartFox zone it names runs on another host that checks another.
            await using GameServer zone = await GameServer.StartAsync("--SmartFox:Secret=another-secret");
            await using GameServer server = await GameServer.StartAsync("--GameWeb:SmartFoxPort=" + zone.SmartFoxPort);
            using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
            player.Send(PlayerRun.LogIn);
            await player.SeenAsync("State_BeginTraveling OnExit");
            string output = player.End(PlayerRun.FrontEnd + "screen\nquit\n");
            Assert.Contains("State_BeginTraveling OnEnter", output);
            Assert.Contains("SmartFox status LOGIN_FAILED", output);
            Assert.Contains("SFS entry failed to join scene", output);
            Assert.Contains("State_BeginTraveling OnExit", output);
            Assert.DoesNotContain("SmartFox status ENTERING_SCENE", output);
            string screen = PlayerRun.LastScreen(output);
            Assert.Contains("game states: State_Bootup > State_FrontEnd", screen);
            Assert.DoesNotContain("NameTag_1001/TxtName", screen);
        }
    }
}
