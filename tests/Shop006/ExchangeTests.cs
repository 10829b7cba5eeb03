/*
 * A room script's currency-exchange offer is pushed to a running player, and the player's answer
 * is checked as it reaches the script. Offer builds the actions the zone sends to the room's
 * "exchange" actor: first a client proxy is added, then its exchange_dialog panel. A second
 * SmartFox client joins the same area as user 1002 and collects what it hears, and Script.Notified
 * checks that the accept or cancel reference arrived there.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using StubServer.SmartFox;
using Tests.Room006;
using Tests.Travel006;
using Xunit;

namespace Tests.Shop006
{
    /// <summary>
    /// C09 the room's exchange dialog: the room's script offers gems for coins (its client proxy's exchange_dialog),
    /// the player sees the rate and what he gives and gets, and his answer (accept or cancel) is told to the script.
    /// </summary>
    public class ExchangeTests
    {
        /// <summary>
        /// The path prefix of the exchange panel in the screen dump; each assertion appends a child
        /// name to it.
        /// </summary>
        const string Panel = "@UGUI(Clone)/Canvas/Panel_ExchangeCurrency(Clone)/";

        /// <summary>
        /// The accept and cancel references are what the script later hears for each button.
        /// exchange_from and exchange_to show as 1 and 10, and value_to shows as 100.
        /// </summary>
        static JsonArray Offer(string accept, string cancel) => new JsonArray(
            Script.Action("client_proxy", "add"),
            Script.Action("client_proxy", "client_ui_panel", new JsonObject
            {
                ["panel"] = "exchange_dialog",
                ["title_text"] = "Exchange gems",
                ["description_text"] = "Turn your gems into coins",
                ["exchange_text"] = "Rate",
                ["exchange_from"] = 1, ["exchange_to"] = 10,
                ["value_from"] = 10, ["value_to"] = 100,
                ["ok_text"] = "Exchange",
                ["accept_ref"] = accept, ["cancel_ref"] = cancel,
            }));

        [Fact]
        public async Task TheScriptsExchangeIsShownAndTheAnswerIsToldToIt()
        {
            await using GameServer server = await GameServer.StartAsync();
            SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
            var heard = new List<Dictionary<string, object>>();
            // This client stays in area 1 to hear the script's notifications. It is disconnected
            // in finally, even when an assertion fails.
            SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
            try
            {
                using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
                player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
                await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

                // The actions go to the room "area_1_0" for the actor "exchange"; true means the
                // zone found the room.
                Assert.True(zone.SendActorActions("area_1_0", "exchange", Offer("exchange/accept", "exchange/cancel")));
                player.Send("until \"Exchange gems\"\nscreen\n");
                string offer = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
                Assert.Contains("text \"Turn your gems into coins\"  " + Panel + "TextDescription", offer);
                Assert.Contains("text \"1\"  " + Panel + "ExchangeLeft/Text", offer);
                Assert.Contains("text \"10\"  " + Panel + "ExchangeRight/Text", offer);
                Assert.Contains("text \"100\"  " + Panel + "ValueTo/Text", offer);
                Assert.Contains("button \"Exchange\"  " + Panel + "ButtonAccept", offer);

                // Accepted: the panel closes and the script hears the accept reference.
                player.Send("click Panel_ExchangeCurrency(Clone)/ButtonAccept\nuntil no Panel_ExchangeCurrency(Clone)\n");
                await player.SeenAsync("until: gone \"Panel_ExchangeCurrency(Clone)\"");
                Script.Notified(other, heard, "exchange/accept");

                // Offered again and cancelled: the script hears the cancel reference.
                Assert.True(zone.SendActorActions("area_1_0", "exchange", new JsonArray(Offer("exchange/accept2", "exchange/cancel2")[1].DeepClone())));
                string output = player.End("until \"Exchange gems\"\nclick Panel_ExchangeCurrency(Clone)/ButtonCancel\nuntil no Panel_ExchangeCurrency(Clone)\nscreen\nquit\n");
                Assert.DoesNotContain("Panel_ExchangeCurrency(Clone)", PlayerRun.LastScreen(output));
                Script.Notified(other, heard, "exchange/cancel2");
            }
            finally
            {
                other.Disconnect();
            }
        }
    }
}
