using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using StubServer.SmartFox;
using Tests.Room006;
using Tests.Travel006;
using Xunit;

namespace Tests.Account006
{
    /// <summary>
    /// A11, the server-driven first-time flow: the room's script (the SmartFox stand-in's back office) drives an
    /// "ftue_proxy" actor; its dialogue (State_FTUEDialogue, Panel_Dialogue) shows the speaker, the line and the answers,
    /// and the answer chosen reaches the script; its username step takes a free name checked by the server; its item
    /// picker step dresses the avatar from the player's items; its avatar select shows the avatars its generation built and
    /// the one tapped and confirmed reaches the script; its last step reloads the profile.
    /// </summary>
    public class FirstTimeFlowTests
    {
        [Fact]
        public async Task TheDialogueShowsTheScriptsLineAndItsAnswerReachesTheScript()
        {
            await using GameServer server = await GameServer.StartAsync();
            SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
            var heard = new List<Dictionary<string, object>>();
            SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
            try
            {
                using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
                player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
                await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

                Assert.True(zone.SendActorActions("area_1_0", "ftue", new JsonArray(
                    Script.Action("ftue_proxy", "add"),
                    Script.Action("ftue_proxy", "ftue_dialogue", new JsonObject
                    {
                        ["name"] = "Guide",
                        ["speech"] = "Welcome! Shall we find you something to wear?",
                        ["response_action_ref"] = "ftue/dialogue/answer",
                        ["responses"] = new JsonArray(
                            new JsonObject { ["text"] = "Yes, please", ["id"] = "yes" },
                            new JsonObject { ["text"] = "Not now", ["id"] = "no", ["close"] = true }),
                    }))));
                player.Send("until \"Shall we find you something to wear?\"\nscreen\n");
                string asked = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
                const string Dialogue = "@UGUI(Clone)/Canvas/Panel_Dialogue(Clone)/";
                Assert.Contains("text \"Guide\"  " + Dialogue + "Instructor/CharacterNameTMP", asked);
                Assert.Contains("text \"Welcome! Shall we find you something to wear?\"  " + Dialogue + "Instructor/CharacterSpeechTMP", asked);
                Assert.Contains("button \"Yes, please\"  " + Dialogue + "ResponseContainer/ResponseLayerPrefab(Clone)/ResponseDialoguePrefab(Clone)", asked);
                Assert.Contains("button \"Not now\"", asked);
                Assert.Contains("State_FTUEDialogue", asked);

                player.Send("click Yes, please\nuntil no Panel_Dialogue(Clone)\n");
                await player.SeenAsync("until: gone \"Panel_Dialogue(Clone)\"");
                Assert.Equal("yes", (string)Script.Notified(other, heard, "ftue/dialogue/answer")["on_response"]);

                // The username step (State_FTUEUsername, Panel_FTUEUsername): a taken name is refused, a free one is
                // confirmed to the script with the signature the server gave it.
                Assert.True(zone.SendActorActions("area_1_0", "ftue", new JsonArray(
                    Script.Action("ftue_proxy", "ftue_username_select", new JsonObject
                    {
                        ["config"] = new JsonObject(),
                        ["confirm_action_ref"] = "ftue/username/confirm",
                        ["back_action_ref"] = "ftue/username/back",
                        ["localisation"] = new JsonObject { ["info_text"] = "Choose your name", ["step_count"] = "(2/3)" },
                    }))));
                player.Send("until \"Choose your name (2/3)\"\nretype Username/CanvasGroup/InputField Player\nuntil \"That name is taken\"\nscreen\n"
                    + "retype Username/CanvasGroup/InputField Newbie\nuntil \"\\\"Continue\\\"  @\"\nclick BtnConfirm\nuntil no Panel_FTUEUsername(Clone)\n");
                string output = await player.SeenAsync("until: gone \"Panel_FTUEUsername(Clone)\"");
                string refused = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("until: gone \"Panel_FTUEUsername(Clone)\"")));
                Assert.Contains("text \"Choose your name (2/3)\"  @UGUI(Clone)/Canvas/Panel_FTUEUsername(Clone)/InfoText", refused);
                Assert.Contains("text \"That name is taken. Try another one, or press Randomise.\"", refused);
                Assert.Contains("button \"Continue\" (disabled)  @UGUI(Clone)/Canvas/Panel_FTUEUsername(Clone)/BtnConfirm", refused);
                Assert.Contains("game states: State_FTUEUsername", refused);
                Dictionary<string, object> confirmed = Script.Notified(other, heard, "ftue/username/confirm");
                Assert.Equal("Newbie", (string)confirmed["username"]);
                Assert.False(string.IsNullOrEmpty(confirmed["username_signature"] as string));

                // The item picker step (State_FTUECustomise over State_ItemPicker, Panel_FTUECustomise): the items, owned or not,
                // of the category that carry the step's tag; the one worn goes to the script with the avakin's config.
                Assert.True(zone.SendActorActions("area_1_0", "ftue", new JsonArray(
                    Script.Action("ftue_proxy", "ftue_item_picker_select", new JsonObject
                    {
                        ["accept_action_ref"] = "ftue/items/accept",
                        ["cancel_action_ref"] = "ftue/items/cancel",
                        ["show_next_button"] = true,
                        ["hierarchy_config"] = new JsonObject { ["category"] = "TypeAvakin" },
                        ["config"] = new JsonObject { ["filter_tag"] = "SHOPSUBTYPE_casual" },
                        ["localisation"] = new JsonObject { ["info_text"] = "Pick a top" },
                    }))));
                const string Items = "Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/";
                player.Send("until \"Pick a top\"\nuntil AvakinTop/Btn\nclick AvakinTop/Btn\nuntil " + Items + "top_tank_01/Btn\nscreen\n"
                    + "click top_tank_01/Btn\nwait 1s\nclick Panel_FTUECustomise(Clone)/BtnNext\nuntil no Panel_FTUECustomise(Clone)\n");
                output = await player.SeenAsync("until: gone \"Panel_FTUECustomise(Clone)\"");
                string picking = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/" + Items + "top_tank_01/Btn")));
                Assert.Contains("text \"Pick a top\"  @UGUI(Clone)/Canvas/Panel_FTUECustomise(Clone)/TxtStepInfo", picking);
                Assert.Contains("button \"Wear\"  @UGUI(Clone)/Canvas/" + Items + "top_tank_01/Btn", picking);
                Assert.Contains("game states: State_FTUECustomise [State_ItemPicker [State_ItemPickerCategories > State_ItemPickerAvakin]]", picking);
                Assert.Contains("until: gone \"Panel_FTUECustomise(Clone)\"", output);
                Dictionary<string, object> accepted = Script.Notified(other, heard, "ftue/items/accept");
                Assert.Contains("top_tank_01", System.Text.Json.JsonSerializer.Serialize(accepted["config"]));

                // The avatar select step: the script has the candidates built (acknowledged once all are), then shows them
                // (State_FTUESelectAvatar, Panel_FTUESelectAvatar: the step's text, Continue), the second in the middle before the
                // camera; the first is chosen at once, a tap on the second (the pointer's ray meets its collider) chooses it, and
                // Continue sends it with its config.
                Assert.True(zone.SendActorActions("area_1_0", "ftue", new JsonArray(
                    Script.Action("ftue_proxy", "ftue_generate_avatars", new JsonObject
                    {
                        ["action_ref"] = "ftue/avatars/generated",
                        ["config"] = new JsonArray(Candidate("avatar_a", "female01", "head_001_oval"), Candidate("avatar_b", "male01", "head_101_oval")),
                    }))));
                Script.Notified(other, heard, "ftue/avatars/generated");
                Assert.True(zone.SendActorActions("area_1_0", "ftue", new JsonArray(
                    Script.Action("ftue_proxy", "ftue_avatar_select", new JsonObject
                    {
                        ["action_ref"] = "ftue/avatar/accept",
                        ["localisation"] = new JsonObject { ["info_text"] = "Choose your avatar", ["step_count"] = "(3/3)" },
                        ["config"] = new JsonObject
                        {
                            ["container"] = new JsonObject { ["position"] = new JsonArray(0, 0, 3), ["rotation"] = 180 },
                            ["positions"] = new JsonArray(-1, 0),
                        },
                    }))));
                player.Send("until \"Choose your avatar (3/3)\"\nscreen\n");
                string choosing = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 4));
                Assert.Contains("text \"Choose your avatar (3/3)\"  @UGUI(Clone)/Canvas/Panel_FTUESelectAvatar(Clone)/InfoText", choosing);
                Assert.Contains("button \"Continue\"  @UGUI(Clone)/Canvas/Panel_FTUESelectAvatar(Clone)/BtnConfirm", choosing);
                Assert.Contains("game states: State_FTUESelectAvatar", choosing);
                player.Send("drag Panel_FTUESelectAvatar(Clone)/HitArea 800\nclick Panel_FTUESelectAvatar(Clone)/HitArea\n"
                    + "click BtnConfirm\nuntil no Panel_FTUESelectAvatar(Clone)\n");
                Dictionary<string, object> chosen = Script.Notified(other, heard, "ftue/avatar/accept");
                Assert.Equal("avatar_b", (string)chosen["selected_id"]);
                Assert.Contains("head_101_oval", System.Text.Json.JsonSerializer.Serialize(chosen["config"]));

                // Done: the script's last step reloads the player's profile, items and looks behind the loading screen and
                // tells the script once all are in.
                Assert.True(zone.SendActorActions("area_1_0", "ftue", new JsonArray(
                    Script.Action("ftue_proxy", "ftue_refresh_profile", new JsonObject { ["action_ref"] = "ftue/done" }))));
                Script.Notified(other, heard, "ftue/done");
                output = player.End("until \"100%\"\nscreen\nquit\n");
                Assert.Contains("text \"100%\"  @UGUI(Clone)/Canvas/Panel_LoadingScreen(Clone)/TxtPercent", PlayerRun.LastScreen(output));
            }
            finally
            {
                other.Disconnect();
            }
        }


        /// <summary>A11: a name the script hands in that is taken still opens the username step (a free name is offered instead).</summary>
        [Fact]
        public async Task AGivenNameThatIsTakenStillOpensTheUsernameStep()
        {
            await using GameServer server = await GameServer.StartAsync();
            SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
            using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
            player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
            await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

            // A first step without a name (its suggestions fetched) is left by its back button; the second hands in a taken name.
            var step = new JsonObject
            {
                ["config"] = new JsonObject(),
                ["confirm_action_ref"] = "ftue/username/confirm",
                ["back_action_ref"] = "ftue/username/back",
                ["localisation"] = new JsonObject { ["info_text"] = "Choose your name", ["step_count"] = "(2/3)" },
            };
            Assert.True(zone.SendActorActions("area_1_0", "ftue", new JsonArray(Script.Action("ftue_proxy", "add"), Script.Action("ftue_proxy", "ftue_username_select", (JsonObject)step.DeepClone()))));
            player.Send("until \"Choose your name (2/3)\"\nclick Panel_FTUEUsername(Clone)/BtnBack\nuntil no Panel_FTUEUsername(Clone)\n");
            await player.SeenAsync("until: gone \"Panel_FTUEUsername(Clone)\"");
            step["username"] = "Player";
            Assert.True(zone.SendActorActions("area_1_0", "ftue", new JsonArray(Script.Action("ftue_proxy", "ftue_username_select", step))));
            string output = player.End("until \"Choose your name (2/3)\"\nscreen\nquit\n");
            Assert.Contains("until: saw \"Choose your name (2/3)\"", output.Substring(output.IndexOf("until: gone \"Panel_FTUEUsername(Clone)\"")));
            Assert.Contains("game states: State_FTUEUsername", PlayerRun.LastScreen(output));
        }


        /// <summary>A11: a free name the script hands in on the first username step (no suggestions fetched before) opens the step with that name.</summary>
        [Fact]
        public async Task AGivenNameOnTheFirstUsernameStepOpensIt()
        {
            await using GameServer server = await GameServer.StartAsync();
            SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
            using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
            player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
            await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

            Assert.True(zone.SendActorActions("area_1_0", "ftue", new JsonArray(Script.Action("ftue_proxy", "add"), Script.Action("ftue_proxy", "ftue_username_select", new JsonObject
            {
                ["config"] = new JsonObject(),
                ["username"] = "Newbie",
                ["confirm_action_ref"] = "ftue/username/confirm",
                ["back_action_ref"] = "ftue/username/back",
                ["localisation"] = new JsonObject { ["info_text"] = "Choose your name", ["step_count"] = "(2/3)" },
            }))));
            string output = player.End("until \"Choose your name (2/3)\"\nscreen\nquit\n");
            Assert.Contains("until: saw \"Choose your name (2/3)\"", output);
            string shown = PlayerRun.LastScreen(output);
            Assert.Contains("game states: State_FTUEUsername", shown);
            Assert.Contains("input \"Newbie\"  @UGUI(Clone)/Canvas/Panel_FTUEUsername(Clone)/Username/CanvasGroup/InputField", shown);
        }


        /// <summary>A candidate avatar for the script's avatar generation: its id and its avakin's config (a head, a top and trousers).</summary>
        static JsonObject Candidate(string id, string character, string head) => new JsonObject
        {
            ["id"] = id,
            ["config"] = new JsonObject
            {
                ["character"] = character,
                ["FaceDetails"] = new JsonArray(
                    new JsonObject { ["key"] = "head", ["id"] = head, ["filename"] = head },
                    new JsonObject { ["key"] = "torso", ["id"] = "top_basic_01", ["filename"] = "torso_basic_01" },
                    new JsonObject { ["key"] = "legs", ["id"] = "trousers_basic_01", ["filename"] = "legs_basic_01" }),
            },
        };
    }
}
