using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using StubServer.SmartFox;
using Xunit;

namespace Tests.Travel006
{
    /// <summary>
    /// Destinations the server offers (E08): the room's script (the SmartFox stand-in's back office) offers the player
    /// the zone's areas through his client proxy's mini travel panel (State_MiniTravel, Panel_MiniTravel); his pick
    /// goes back as the offer's confirm notification with the entry's id, and the zone answers with the link to that
    /// area, which his client travels by once he agrees to leave the room he is in.
    /// </summary>
    public class MiniTravelTests
    {
        const string Panel = "@UGUI(Clone)/Canvas/Panel_MiniTravel(Clone)/";
        const string Popup = "@UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/";

        [Fact]
        public async Task TheOfferedDestinationsAreListed_APickTakesThePlayerThere()
        {
            await using GameServer server = await GameServer.StartAsync();
            SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
            using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
            player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
            await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

            Assert.True(zone.OfferDestinations("1001", "Where next?", 1, 2));
            player.Send("until " + Panel + "TxtTitle\nscreen\n");
            string offered = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
            Assert.Contains("game states: State_MiniTravel", offered);
            Assert.Contains("text \"Where next?\"  " + Panel + "Header/RTHeaderTextParent/TxtHeaderMajorText", offered);
            Assert.Contains("text \"Plaza\"  " + Panel + "TxtTitle", offered);
            Assert.Contains("button \"Beach\"  " + Panel + "Scroller/Scroller/Container/Destination(Clone)/Btn", offered);

            // The beach picked: its details show; Travel takes the player to its room.
            player.Send("click Beach\nuntil \"text \\\"Beach\\\"  " + Panel + "TxtTitle\"\nscreen\n");
            string picked = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
            Assert.Contains("button \"Travel\"  " + Panel + "ActionButton", picked);
            player.Send("click Panel_MiniTravel(Clone)/ActionButton\nuntil no Panel_MiniTravel(Clone)\nuntil ButtonHolder/Ok\nscreen\n");
            string leave = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 3));
            Assert.Contains("text \"Leave this space and travel?\"  " + Popup + "PopupBodyView_Message(Clone)/TxtMain", leave);
            player.Send("click ButtonHolder/Ok\n");
            for (int i = 0; i < 600 && !zone.UsersIn("area_2_0").Contains("1001"); i++)
            {
                await Task.Delay(100);
            }
            Assert.Contains("1001", zone.UsersIn("area_2_0"));
            Assert.DoesNotContain("1001", zone.UsersIn("area_1_0"));
            string there = PlayerRun.LastScreen(player.End(PlayerRun.InRoom + "screen\nquit\n"));
            Assert.Contains("game states: none (app state Live)", there);
            Assert.DoesNotContain("Panel_MiniTravel", there);
        }

        [Fact]
        public async Task APickOfAnAreaNotOfferedIsIgnored_AndAPlayerInNoRoomIsOfferedNothing()
        {
            await using GameServer server = await GameServer.StartAsync();
            SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
            Assert.False(zone.OfferDestinations("1002", "Where next?", 2));
            var heard = new List<Dictionary<string, object>>();
            SmartFoxClient friend = Sfs.Join(server, "1002", 1, heard);
            try
            {
                Assert.True(zone.OfferDestinations("1002", "Where next?", 2));
                Sfs.PumpUntil(friend, () => { lock (heard) return heard.Exists(h => (string)h["r"] == "create_actors"); });

                // The Avacraft room (area 3) was not offered: no link comes; the beach was: its link comes.
                Pick(friend, "3");
                Pick(friend, "2");
                Sfs.PumpUntil(friend, () => { lock (heard) return heard.Exists(h => (string)h["r"] == "data_actors"); });
                List<string> links;
                lock (heard) links = heard.Where(h => (string)h["r"] == "data_actors").Select(h => Newtonsoft.Json.JsonConvert.SerializeObject(h)).ToList();
                Assert.Single(links);
                Assert.Contains("avakinlife://area/2", links[0]);
            }
            finally
            {
                friend.Disconnect();
            }
        }

        /// <summary>
        /// The salon teleport (E08): the room's script offers it through the client proxy (`client_ui_panel`
        /// `salon_teleport`): Panel_SalonTeleport shows the title, the stylist's card, the info, its two answers and the
        /// countdown to the start (the player's variable the script binds); the accept closes it and tells the script
        /// (`accept_ref`, heard by the room's other user).
        /// </summary>
        [Fact]
        public async Task TheSalonTeleportOfferShowsItsCard_AndTheAcceptIsToldToTheScript()
        {
            await using GameServer server = await GameServer.StartAsync();
            SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
            var heard = new List<Dictionary<string, object>>();
            SmartFoxClient friend = Sfs.Join(server, "1002", 1, heard);
            try
            {
                using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
                player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
                await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");
                Assert.True(zone.SetUserVariables("1001", new System.Text.Json.Nodes.JsonObject { ["salon_start"] = 601000 }));
                Assert.True(zone.SendClientAction("1001", "client_ui_panel", new System.Text.Json.Nodes.JsonObject
                {
                    ["panel"] = "salon_teleport", ["start_time_binding"] = "salon_start", ["time_now"] = 1000, ["title_text"] = "Salon", ["user_id"] = "1002", ["username"] = "Friend", ["career_title"] = "Stylist",
                    ["info_text"] = "Go to the salon?", ["accept_text"] = "Go", ["decline_text"] = "No", ["accept_ref"] = "salon/accept", ["decline_ref"] = "salon/decline",
                }));
                const string Salon = "@UGUI(Clone)/Canvas/Panel_SalonTeleport(Clone)/";
                player.Send("until Panel_SalonTeleport(Clone)/acceptButton\nscreen\n");
                string offered = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
                Assert.Contains("text \"Salon\"  " + Salon + "titleText", offered);
                Assert.Contains("text \"Friend\"  " + Salon + "playerCardUsername", offered);
                Assert.Contains("text \"Stylist\"  " + Salon + "playerCardCareerTitle", offered);
                Assert.Contains("text \"Go to the salon?\"  " + Salon + "infoText", offered);
                Assert.Contains("text \"Go\"  " + Salon + "acceptText", offered);
                Assert.Matches("text \"(10:00|09:[0-5][0-9])\"  " + System.Text.RegularExpressions.Regex.Escape(Salon) + "timeRemainingText", offered);
                player.Send("click Panel_SalonTeleport(Clone)/acceptButton\nuntil no Panel_SalonTeleport(Clone)\n");
                Assert.Contains("until: gone", await player.SeenAsync("until: gone \"Panel_SalonTeleport(Clone)\""));
                Assert.NotNull(Room006.Script.Notified(friend, heard, "salon/accept"));

                // An offer with no start time shows 00:00.
                Assert.True(zone.SendClientAction("1001", "client_ui_panel", new System.Text.Json.Nodes.JsonObject
                {
                    ["panel"] = "salon_teleport", ["title_text"] = "Salon", ["user_id"] = "1002", ["accept_ref"] = "salon/accept", ["decline_ref"] = "salon/decline",
                }));
                string output = player.End("until Panel_SalonTeleport(Clone)/acceptButton\nscreen\nquit\n");
                Assert.Contains("text \"00:00\"  " + Salon + "timeRemainingText", PlayerRun.LastScreen(output));
            }
            finally
            {
                friend.Disconnect();
            }
        }

        /// <summary>The player's confirm of the offer, with the entry picked, as his client queues it.</summary>
        static void Pick(SmartFoxClient client, string entryId) =>
            client.SendXtMessage("me", "pqa", new Hashtable
            {
                { "actions", new ArrayList { new Hashtable { { "a", "nop" }, { "ref", SmartFoxZone.MiniTravelConfirmRef }, { "p", new Hashtable { { "entryID", entryId } } } } } },
            });
    }
}
