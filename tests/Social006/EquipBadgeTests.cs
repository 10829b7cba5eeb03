/*
 * Opens the badge dialog the way a room script would and checks that the running game shows it,
 * applies the badge and reports when it closes. A second SmartFox client joins area 1 first and
 * collects what reaches it. The game is started on the same area, and the zone pushes actor
 * actions only after a name tag is seen. The test then steps the game through Apply and Continue,
 * checking each screen dump. Finally it checks the close notification at the second client and the
 * badge id in the account's stored entries.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using StubServer.SmartFox;
using Tests.Room006;
using Tests.Travel006;
using Xunit;

namespace Tests.Social006
{
    /// <summary>
    /// I08's badge from a room: the room's script (the SmartFox stand-in's back office) opens the badge dialog through a
    /// "ui_minigame_proxy" actor ("apply_badge_dialog", Panel_EquipBadge: the badge's name, the script's message and
    /// buttons, a preview of the player's name tag); Apply makes it his badge, kept by the server, and Continue closes the
    /// dialog, which the script hears.
    /// </summary>
    public class EquipBadgeTests
    {
        [Fact]
        public async Task TheRoomsBadgeDialogAppliesTheBadge()
        {
            const string Dialog = "@UGUI(Clone)/Canvas/Panel_EquipBadge(Clone)/";
            await using GameServer server = await GameServer.StartAsync();
            SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
            var heard = new List<Dictionary<string, object>>();
            // Account 1002's client is joined before the game starts, so the list named heard
            // holds everything it receives during the run.
            SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
            try
            {
                using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
                player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
                // Name tags show that the player is in the room before the zone sends anything to
                // its actors.
                await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

                // The proxy actor is added before open_ui_panel is sent to it, and
                // SendActorActions must report true.
                Assert.True(zone.SendActorActions("area_1_0", "badge_giver", new JsonArray(
                    Script.Action("ui_minigame_proxy", "add"),
                    Script.Action("ui_minigame_proxy", "open_ui_panel", new JsonObject
                    {
                        ["panel"] = "apply_badge_dialog",
                        ["badge_id"] = "badge_explorer_01",
                        ["apply_badge_message"] = "You found every room: wear the Explorer badge!",
                        ["apply_button_text"] = "Apply",
                        ["apply_later_button_text"] = "Later",
                        ["badge_applied_message"] = "Your name tag shows the Explorer badge.",
                        ["continue_button_text"] = "Continue",
                        ["on_destroyed_ref"] = "badge/closed",
                    }))));
                player.Send("until \"wear the Explorer badge\"\nscreen\n");
                // This is the run's first screen command, so the count is 1.
                string offered = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 1));
                Assert.Contains("text \"Explorer\"  " + Dialog + "TitleText", offered);
                Assert.Contains("text \"You found every room: wear the Explorer badge!\"  " + Dialog + "MessageText", offered);
                Assert.Contains("text \"Apply\"  " + Dialog + "ApplyBadgeButtonData/Text", offered);
                Assert.Contains("text \"Later\"  " + Dialog + "ApplyLaterButtonData/Text", offered);
                // The name tag preview carries the logged-in account's name, Player.
                Assert.Contains("text \"Player\"  " + Dialog + "NameTag/PlayerNameText", offered);
                player.Send("click ApplyBadgeButtonData/Button\nuntil \"Your name tag shows the Explorer badge.\"\nscreen\n");
                // This is the second screen command, so the count is 2.
                string applied = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
                Assert.Contains("text \"Continue\"  " + Dialog + "ContinueButtonData/Text", applied);
                string output = player.End("click ContinueButtonData/Button\nuntil no Panel_EquipBadge(Clone)\nquit\n");
                Assert.Contains("until: gone \"Panel_EquipBadge(Clone)\"", output);
                Script.Notified(other, heard, "badge/closed");

                StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
                // GameData is read under its own Lock.
                lock (data.Lock)
                {
                    Assert.Contains("badge_explorer_01", data.Accounts[1001].UserEntries.ToJsonString());
                }
            }
            finally
            {
                // The second client is disconnected even when an assertion fails.
                other.Disconnect();
            }
        }
    }
}
