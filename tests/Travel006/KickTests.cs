using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using Xunit;

namespace Tests.Travel006
{
    /// <summary>
    /// Kicking a visitor out of a room (E10): the owner of an apartment (the seeded friend, a second SmartFox client)
    /// kicks a visitor (`me/rk`); the visitor's client is told (LifeClient's scene kick: the kick popup) and leaves
    /// the room for the front end, and the owner hears that the kick was done. The zone lets only the area's owner
    /// kick, and only someone in the same room.
    /// </summary>
    public class KickTests
    {
        const string Popup = "@UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/";

        [Fact]
        public async Task TheOwnerKicksTheVisitingPlayerWhoIsToldAndLeavesForTheFrontEnd()
        {
            await using GameServer server = await GameServer.StartAsync();
            var heard = new List<Dictionary<string, object>>();
            SmartFoxClient owner = Sfs.Join(server, "1002", 3001, heard);
            try
            {
                using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/3001");
                player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until NameTag_1002/TxtName\nscreen\n");
                string inRoom = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
                Assert.Contains("text \"Friend\"  @UGUI(Clone)/Canvas/Panel_NameTags(Clone)/CachedRT/NameTag_1002/TxtName", inRoom);

                owner.SendXtMessage("me", "rk", new Hashtable { { "f", "1001" }, { "d", "Player" } });
                Sfs.PumpUntil(owner, () => { lock (heard) return heard.Exists(h => (string)h["r"] == "rk"); });
                player.Send("until PopupBottomView_LeftRightButtons(Clone)/BtnRight\nscreen\n");
                string told = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
                string output = player.End("click PopupBottomView_LeftRightButtons(Clone)/BtnRight\nuntil \"game states: State_FrontEnd\"\nscreen\nquit\n");

                // The owner heard the kick done, with the visitor's name; the visitor is no longer in the room.
                Dictionary<string, object> done;
                lock (heard) done = heard.Find(h => (string)h["r"] == "rk");
                Assert.Equal("Player", done["d"]);
                Assert.DoesNotContain("1001", StubServer.SmartFox.SmartFoxServer.For(server.App).Zone.UsersIn("area_3001_0"));
                // The visitor was told, in the room, and left it for the front end once they had read it.
                Assert.Contains("text \"You were asked to leave this space.\"  " + Popup + "PopupBodyView_Message(Clone)/TxtMain", told);
                Assert.Contains("game states: none (app state Live)", told);
                string frontEnd = PlayerRun.LastScreen(output);
                Assert.Contains("game states: State_FrontEnd", frontEnd);
                Assert.DoesNotContain("Panel_Popup(Clone)", frontEnd);
                Assert.DoesNotContain("NameTag_1002", frontEnd);
            }
            finally
            {
                owner.Disconnect();
            }
        }

        /// <summary>
        /// The owner's side: in his own loft, a visitor (a second SmartFox client) is in his context menu's popup with Kick
        /// (offered to the area's owner alone, by his variable "owns_area"), which asks the zone to kick (`me/rk`): the
        /// owner is told and the visitor is gone from the room.
        /// </summary>
        [Fact]
        public async Task TheOwnerKicksAVisitorFromHisContextMenu()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/3002");
            player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "screen\n");
            await player.SeenAsync("=== screen: scene 'Main'");
            SmartFoxClient visitor = Sfs.Join(server, "1002", 3002);
            try
            {
                // The visitor is there and the bar is on him; the key is taken once the bar has risen (a quarter of a
                // second, which the screen does not show); Kick is in its popup before it is clicked; the owner's popup
                // has its text before the screen is printed.
                player.Send("until NameTag_1002/TxtName\nuntil \"text \\\"Friend\\\"  @UGUI(Clone)/Canvas/Panel_ContextMenu(Clone)/Panel/Main/BtnCenter/Name/TxtTitle\"\n"
                    + "wait 1s\npress space\nuntil \"button \\\"Kick\\\"  @UGUI(Clone)/Canvas/Panel_ContextMenu(Clone)/Panel/Popup\"\nclick Kick\n"
                    + "until PopupBottomView_LeftRightButtons(Clone)/BtnRight\nuntil \"Friend was asked to leave.\"\nscreen\n");
                string told = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
                Assert.Contains("text \"Friend was asked to leave.\"  " + Popup + "PopupBodyView_Message(Clone)/TxtMain", told);
                Assert.DoesNotContain("NameTag_1002", told);
                Assert.DoesNotContain("1002", StubServer.SmartFox.SmartFoxServer.For(server.App).Zone.UsersIn("area_3002_0"));
                player.End("quit\n");
            }
            finally
            {
                visitor.Disconnect();
            }
        }
    }
}
