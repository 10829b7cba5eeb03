using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Tests.EvleNo
{
    /// <summary>
    /// Parts 002 and 004 in the running game: the player starts them as their loader would, before the first scene
    /// (EvleNo.EvtelixShadowHooks.Install, DorroDor.ItemPhysics.Initialize), and a person changes the glass theme and
    /// the shadow through the game's settings. What the extras hold is asked through EvleNo's own dev channel: a command
    /// file dropped in the persistent data folder, answered in the log.
    /// </summary>
    public class AddOnStartTests
    {
        /// <summary>A fresh data folder holding what the player reads at its start, passed to it as its root.</summary>
        static string Root(string playerPrefs = null)
        {
            string root = Path.Combine(Path.GetTempPath(), "w19-addons-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "streaming"));
            Directory.CreateDirectory(Path.Combine(root, "persistent"));
            if (playerPrefs != null) File.WriteAllText(Path.Combine(root, "PlayerPrefs.json"), playerPrefs);
            return root;
        }

        /// <summary>Drops the dev channel's command file and waits for the answer to its last line; gives back the answers.</summary>
        static async Task<string> AskAsync(PlayerRun player, string root, params string[] commands)
        {
            File.WriteAllLines(Path.Combine(root, "persistent", "EvleNo.command"), commands);
            string output = await player.SeenAsync("EvleNo dev> " + commands[commands.Length - 1]);
            int first = output.LastIndexOf("EvleNo dev> " + commands[0], StringComparison.Ordinal);
            Assert.True(first >= 0, "the dev channel's answers");
            return output.Substring(first);
        }

        [Fact]
        public async Task TheGamesStartBringsUpBothPartsWithTheShippedConfiguration()
        {
            string root = Root("{\"valmetix_physics_on\": {\"t\": \"i\", \"v\": 0}, \"valmetix_glass_theme\": {\"t\": \"i\", \"v\": 3}}");
            File.WriteAllText(Path.Combine(root, "streaming", "DorroDor.configuration.json"),
                "{\"version\": 7, \"styles\": [{\"style\": \"Hair\", \"lengthFraction\": 0.5, \"width\": 45, \"breeze\": 2.5}]}");
            using (PlayerRun player = PlayerRun.Start(null, "--root " + root))
            {
                // 004: the local switches from PlayerPrefs and the configuration shipped in streaming assets, read at the start.
                string output = await player.SeenAsync("player: scene 'LoginNew' loaded");
                Assert.Contains("[DorroDor] local settings: off, (1.00, 1.00, 1.00)", output);
                Assert.Contains("[DorroDor] adopted the item physics configuration, version 7, hair breeze 2.5", output);
                Assert.Contains("[DorroDor] applied the configuration shipped with the client", output);
                // 002: the shadow driver with its feature, the glass engine on the saved theme, the shader rebinder and the font filter.
                Assert.Contains("EvleNo active depth=True comp=True", output);
                string answers = await AskAsync(player, root, "shadow", "glass", "shaders", "fonts");
                Assert.Contains("enabled=True created depth=True comp=True", answers);
                Assert.Contains("theme=Purple tint=#34174D@0.55", answers);
                Assert.Contains("Shader rebinder, 0 bound so far", answers);
                Assert.Contains("manager type not found; manager not reached", answers);
                player.End("quit\n");
            }
            Directory.Delete(root, true);
        }

        [Fact]
        public async Task TheSettingsThemeAndControlsPagesChangeTheGlassAndTheShadow()
        {
            await using GameServer server = await GameServer.StartAsync();
            string root = Root();
            using (PlayerRun player = PlayerRun.Start(server, "--root " + root))
            {
                player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd);
                await player.SeenAsync("ObjectLock: released by State_MarketFeed");

                // E1: Settings > General > UI theme: the glass switched off, Purple checked, then a colour of the custom picker.
                player.Send("click Settings\nuntil State_Settings\nclick Settings_ValmetixTheme/BtnArrow\nuntil PageState_Theme\n"
                    + "click ValmetixTheme_Glass/ToggleWidget/Button\nclick Purple\nuntil \"Purple ✓\"\n"
                    + "click ValmetixTheme_Pick/BtnArrow\nuntil Valmetix_ThemePicker/Plate/Close\nclick Swatch\nclick Close\nuntil \"(active)\"\nscreen\n");
                string output = await player.SeenAsync("button \"#E53935  (active)\"");
                string screen = PlayerRun.LastScreen(output);
                Assert.Contains("State_Settings [PageState_General > PageState_Theme]", screen);
                Assert.Contains("button \"Purple\"  @", screen);
                string answers = await AskAsync(player, root, "glass");
                Assert.Contains("enabled=False", answers);
                Assert.Contains("theme=Custom tint=#E53935@0.30", answers);

                // E2: back, the Controls tab with the shadow's sliders; moved, they set the shadow the driver draws.
                player.Send("click Back\nuntil NavButtonView_Tab_Controls\nclick NavButtonView_Tab_Controls\nuntil AvakinShadow_Length/Slider\n"
                    + "drag AvakinShadow_Length/Slider 4\ndrag AvakinShadow_Direction/Slider 6\ndrag AvakinShadow_Enabled/Slider 0\nuntil \"Front-left\"\nscreen\n");
                output = await player.SeenAsync("text \"Front-left\"");
                screen = PlayerRun.LastScreen(output);
                Assert.Contains("State_Settings [PageState_Controls]", screen);
                Assert.Contains("slider 4 of 0..4  @UGUI(Clone)/Canvas/Panel_Settings(Clone)/TweenTarget/ContentHolder/PageView_Scroller(Clone)/Scroller/Container/AvakinShadow_Length/Slider", screen);
                Assert.Contains("text \"Long\"", screen);
                answers = await AskAsync(player, root, "shadow");
                Assert.Contains("enabled=False created depth=True comp=True light=(-0.69, -0.24, 0.69)", answers);
                player.End("quit\n");
            }
            Directory.Delete(root, true);
        }

        [Fact]
        public async Task TheAreasAuxDataTurnsFirstPersonAndTheSizeOn()
        {
            // E4: the Plaza's aux data (the server's settings) asks for first person with its eye offsets and for our own
            // size/speed factor; entering it, the game hands them to the camera framing, which hands them on. Its action=on
            // flies the room's live camera (the scene's main one).
            await using GameServer server = await GameServer.StartAsync("--SmartFox:Aux:1:text=1,0.2,0.3", "--SmartFox:Aux:1:avtune=1.5", "--SmartFox:Aux:1:action=on");
            string root = Root();
            using (PlayerRun player = PlayerRun.Start(server, "--root " + root + " --deeplink avakinlife://area/1"))
            {
                player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
                string output = await player.SeenAsync("[EvleNo] FreeCam");
                Assert.Contains("EvleNo: first person on wanted=True", output);
                Assert.Contains("[EvleNo] FreeCam on CAM_U_LIVE", output);
                string answers = await AskAsync(player, root, "firstperson", "size");
                Assert.Contains("eye=0.200 0.300", answers);
                Assert.Contains("Own=1.5", answers);
                player.End("quit\n");
            }
            Directory.Delete(root, true);
        }
    }
}
