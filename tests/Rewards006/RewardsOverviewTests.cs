/*
 * Starts a game server, logs a player in to fetch his daily bonus, then has the room's zone push
 * "ui_minigame_proxy" actions to actor "bonus_board" in room "area_1_0", which open the overview
 * or claim panel on a running player process. The player is driven by text commands ("until",
 * "screen", "click", "quit"), and each check reads the last screen dump. A second SmartFox client,
 * joined as user 1002, collects what it is sent into "heard", where Script.Notified looks for the
 * panel's dismiss reference once the player closes it.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using StubServer.SmartFox;
using Tests.Room006;
using Tests.Travel006;
using Xunit;

namespace Tests.Rewards006
{
    /// <summary>
    /// L01 in a room: the room's script (the SmartFox stand-in's back office) shows the player's daily bonus week through a
    /// "ui_minigame_proxy" actor ("rewards_overview_dialog", Panel_RewardsOverview: the script's title and subtitle, the
    /// week's days from the bonus it hands in), and what a day gave ("rewards_claim_dialog", Panel_DailyBonusClaim); each
    /// closes by its button, which the script hears.
    /// </summary>
    public class RewardsOverviewTests
    {
        [Fact]
        public async Task TheRoomsRewardsOverviewShowsTheWeek_ItsExitClosesIt()
        {
            // Every asserted path is this panel prefix followed by the element's name.
            const string Overview = "@UGUI(Clone)/Canvas/Panel_RewardsOverview(Clone)/";
            await using GameServer server = await GameServer.StartAsync();
            // This token is used only to fetch the bonus below.
            string jwt = await Chat006.MailTests.Login(server, "player@example.com", "password1");
            (_, JsonObject bonus) = await Chat006.MailTests.Call(server, "reward/1/dailybonus/1/get", new { }, jwt);
            SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
            var heard = new List<Dictionary<string, object>>();
            // Disconnected in the finally block so that the connection does not outlive the test
            // when an assertion fails.
            SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
            try
            {
                using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
                player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
                // The name tag appears once the room has loaded, so the actions below reach a
                // player who is already in the room.
                await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

                // The component is added before the actor is told to open its panel.
                Assert.True(zone.SendActorActions("area_1_0", "bonus_board", new JsonArray(
                    Script.Action("ui_minigame_proxy", "add"),
                    Script.Action("ui_minigame_proxy", "open_ui_panel", new JsonObject
                    {
                        ["panel"] = "rewards_overview_dialog",
                        ["title"] = "Your week",
                        ["subTitle"] = "Come back each day",
                        ["data"] = bonus.ToJsonString(),
                        ["weekId"] = 0,
                        ["dismiss_popup_ref"] = "bonus/closed",
                    }))));
                // The screen is dumped only after the subtitle and the last day are both visible,
                // so the whole week has been laid out.
                player.Send("until \"Come back each day\"\nuntil \"Day 7\"\nscreen\n");
                string shown = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 1));
                Assert.Contains("text \"Your week\"  " + Overview + "TxtTitle", shown);
                Assert.Contains("text \"Come back each day\"  " + Overview + "TxtSubtitle", shown);
                Assert.Contains("button \"Day 1 50\"  " + Overview + "PrefabCurrent/ButtonRoot/ButtonPrefab(Clone)/Button", shown);
                // Day 1 must be pressable and Day 2 disabled, as the fetched bonus makes them.
                Assert.Contains("button \"Day 2 75\" (disabled)  " + Overview + "PrefabCurrent/ButtonRoot/ButtonPrefab(Clone)/Button", shown);
                string output = player.End("click Panel_RewardsOverview(Clone)/BtnExit\nuntil no Panel_RewardsOverview(Clone)\nquit\n");
                Assert.Contains("until: gone \"Panel_RewardsOverview(Clone)\"", output);
                // Pressing the exit must send the panel's "dismiss_popup_ref" ("bonus/closed") to
                // the room's other user.
                Script.Notified(other, heard, "bonus/closed");
            }
            finally
            {
                other.Disconnect();
            }
        }

        /// <summary>The room script's claim dialog ("rewards_claim_dialog", Panel_DailyBonusClaim) shows what a day gave; Continue closes it.</summary>
        [Fact]
        public async Task TheRoomsClaimDialogShowsTheDaysReward_ContinueClosesIt()
        {
            const string Claim = "@UGUI(Clone)/Canvas/Panel_DailyBonusClaim(Clone)/";
            await using GameServer server = await GameServer.StartAsync();
            SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
            var heard = new List<Dictionary<string, object>>();
            SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
            try
            {
                using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
                player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
                await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

                // "rewardsData" is a JSON string with a 50-coin balance update, and the dialog
                // shows it both as labelled text and as a bare value.
                Assert.True(zone.SendActorActions("area_1_0", "bonus_board", new JsonArray(
                    Script.Action("ui_minigame_proxy", "add"),
                    Script.Action("ui_minigame_proxy", "open_ui_panel", new JsonObject
                    {
                        ["panel"] = "rewards_claim_dialog",
                        ["title"] = "Day 1",
                        ["rewardsData"] = new JsonObject { ["balance_update"] = new JsonObject { ["coins"] = 50 } }.ToJsonString(),
                        ["dismiss_popup_ref"] = "claim/closed",
                    }))));
                // The dump waits for the Continue button, so the reward text is already filled in.
                player.Send("until Panel_DailyBonusClaim(Clone)/ButtonContinue\nscreen\n");
                string shown = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 1));
                Assert.Contains("text \"Day 1\"  " + Claim + "Title", shown);
                Assert.Contains("text \"50 Avacoins\"  " + Claim + "TextOveride", shown);
                Assert.Contains("text \"50\"  " + Claim + "single/TxtValue", shown);
                string output = player.End("click Panel_DailyBonusClaim(Clone)/ButtonContinue\nuntil no Panel_DailyBonusClaim(Clone)\nquit\n");
                Assert.Contains("until: gone \"Panel_DailyBonusClaim(Clone)\"", output);
                // Continue must deliver "claim/closed" to the listening client.
                Script.Notified(other, heard, "claim/closed");
            }
            finally
            {
                other.Disconnect();
            }
        }
    }
}
