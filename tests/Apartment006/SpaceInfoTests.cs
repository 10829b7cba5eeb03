using System.Threading.Tasks;
using StubServer.Game;
using Xunit;

namespace Tests.Apartment006
{
    /// <summary>
    /// The space's info and settings from the drawer (G05) and making the apartment public (G03): in his own apartment
    /// the owner's drawer Space Info (State_SpaceInfo) shows its title, description, welcome message, visits and
    /// privacy, editable; the privacy arrows switch it to public and Save sends it (AreaSave); another player's search
    /// for the owner's apartments then lists it public under its new name. The owner's thumbnail takes the apartment's picture (N02).
    /// </summary>
    public class SpaceInfoTests
    {
        const string Info = "@UGUI(Clone)/Canvas/Panel_SpaceInfo(Clone)/RTPanel/";
        const string Search = "@UGUI(Clone)/Canvas/Panel_TravelUserSearch(Clone)/";

        /// <summary>The login by e-mail of the seeded friend (account 1002), from the login welcome screen.</summary>
        const string FriendLogIn = "until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil Panel_LoginChoice(Clone)/BtnEmail\nclick Email\n"
            + "until EmailInputField/InputField\ntype EmailInputField/InputField friend@example.com\ntype PasswordInputField/InputField password2\n"
            + "click SubmitButton\n";

        /// <summary>Sends the commands (ending with a screen print) and gives back the screen they end on.</summary>
        static async Task<string> Screen(PlayerRun player, string commands, int screens)
        {
            player.Send(commands + "screen\n");
            return PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", screens));
        }

        [Fact]
        public async Task TheOwnersSpaceInfoShowsTheSettingsAndSavesItPublicUnderANewNameWhichAnotherPlayerThenFinds()
        {
            await using GameServer server = await GameServer.StartAsync();
            GameWebModule module = GameWebModule.Of(server.App);
            lock (module.Data.Lock)
            {
                module.Data.Areas["3002"].Header["t"] = "private";
            }
            using (PlayerRun player = PlayerRun.Start(server))
            {
                player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd);
                string info = await Screen(player, "click Panel_Frontend2(Clone)/ApartmentsCell\nuntil TravelSceneInfo/btnEnter\nclick btnEnter\n" + PlayerRun.InRoom
                    + "until cell_SpaceInfo/Button\nclick cell_SpaceInfo/Button\nuntil Panel_SpaceInfo(Clone)/RTPanel/BtnRight\nuntil RTPanel/TxtGlobalRatingCount\n", 1);
                Assert.Contains("game states: State_SpaceInfo", info);
                Assert.Contains("input \"Player's Loft\"  " + Info + "TitleIFController/InputField", info);
                Assert.Contains("input \"My first home\"  " + Info + "RTWelcomMsg/TopIFController/InputField", info);
                Assert.Contains("input \"Make yourself at home\"  " + Info + "RTWelcomMsg/BottomIFController/InputField", info);
                Assert.Contains("text \"Visits 0\"  " + Info + "ScrollListController/StatsDouble/TxtVisitCount", info);
                Assert.Contains("text \"Private\"  " + Info + "ScrollListController/PrivacyType/TxtPrivacyType", info);
                Assert.Contains("button \"Save\"  " + Info + "BtnRight", info);
                // Its rating over all players: none yet.
                Assert.Contains("text \"(0)\"  " + Info + "TxtGlobalRatingCount", info);
                Assert.DoesNotContain("GlobalStarBar/Stars/Star1/ImgHighlighted", info);

                // The owner's thumbnail takes the apartment's picture in photo mode (its apartment snapshot); the picture used shows in Space Info.
                string shot = await Screen(player, "click Panel_SpaceInfo(Clone)/BtnApartmentThumbnail\nuntil InfoPanel/BtnBack\nclick InfoPanel/BtnBack\nuntil no InfoPanel/BtnBack\n"
                    + "click BtnTakePhoto\nuntil BtnMakeApartmentImage\nclick BtnMakeApartmentImage\nuntil RTPanel/ImgApartmentThumbnail\n", 2);
                Assert.Contains("game states: State_SpaceInfo", shot);
                Assert.DoesNotContain("State_PhotoMode", shot);
                Assert.Contains("image \"Apartment_PPFX_0\" 1024x512", shot);

                // Made public under a new name and saved: the screen closes, the server keeps both.
                string saved = await Screen(player, "click BtnPrivacyNext\nuntil \"text \\\"Public\\\"  @UGUI(Clone)/Canvas/Panel_SpaceInfo\"\n"
                    + "retype TitleIFController/InputField Sunny Loft\nclick Panel_SpaceInfo(Clone)/RTPanel/BtnRight\nuntil no State_SpaceInfo\nuntil no Panel_SpaceInfo\n", 3);
                Assert.Contains("game states: none (app state Live)", saved);
                Assert.DoesNotContain("Panel_SpaceInfo", saved);
                lock (module.Data.Lock)
                {
                    Assert.Equal("public", (string)module.Data.Areas["3002"].Header["t"]);
                    Assert.Equal("Sunny Loft", (string)module.Data.Areas["3002"].Header["n"]);
                }
                player.End("quit\n");
            }

            // The friend's search for the player's apartments: the loft, public, under its new name.
            using PlayerRun friend = PlayerRun.Start(server);
            friend.Send(FriendLogIn + PlayerRun.ToTheFrontEnd);
            string found = await Screen(friend, "click Panel_Frontend2(Clone)/TravelCell\nuntil UserSearchItem/Btn\nclick UserSearchItem/Btn\nuntil Panel_TravelUserSearch(Clone)/InputField\n"
                + "type Panel_TravelUserSearch(Clone)/InputField Player\nuntil TravelSceneInfo/sceneName\n", 1);
            Assert.Contains("text \"Sunny Loft\"  " + Search + "TravelSceneInfo/sceneName", found);
            Assert.Contains("text \"Public\"  " + Search + "TravelSceneInfo/accessTypeGo/accessTypeTxt", found);
            friend.End("quit\n");
        }
        /// <summary>
        /// A visitor in the loft while its owner edits it: the owner's save reloads the loft on his screen with the sofa put down
        /// (G01), and the owner's making it private sends him out to the front end (G03).
        /// </summary>
        [Fact]
        public async Task AVisitorInTheLoftSeesTheOwnersSavedSofaAndIsSentOutWhenItIsMadePrivate()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun player = PlayerRun.Start(server);
            using PlayerRun friend = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click Panel_Frontend2(Clone)/ApartmentsCell\nuntil TravelSceneInfo/btnEnter\nclick btnEnter\n" + PlayerRun.InRoom);
            friend.Send(FriendLogIn + PlayerRun.ToTheFrontEnd + "click Panel_Frontend2(Clone)/TravelCell\nuntil UserSearchItem/Btn\nclick UserSearchItem/Btn\nuntil Panel_TravelUserSearch(Clone)/InputField\n"
                + "type Panel_TravelUserSearch(Clone)/InputField Player\nuntil TravelSceneInfo/sceneName\nwait 1s\nclick btnEnter\n" + PlayerRun.InRoom + "until NameTag_1001 90s\ntree\n");
            Assert.DoesNotContain("ItemInformation, PlacementObject", PlayerRun.LastScreen(await friend.SeenAsync("scene 'DontDestroyOnLoad'"), "scene 'a_loft'"));
            await Screen(player, "until NameTag_1002 90s\nuntil cell_EditApartment/Button\nclick cell_EditApartment/Button\nuntil Category_seating/Btn\nclick Category_seating/Btn\n"
                + "until Item_sofa_basic_01/ImgBackground\ndrag Item_sofa_basic_01 900\nuntil no Category_seating/Btn\nclick Panel_EditApartment(Clone)/HitArea\n"
                + "until FurnitureAdjust/Card/Slider\nclick EditApartmentSideButton_save/Button\nuntil \"game states: none (app state Live)\"\nuntil no Panel_ScreenBlend(Clone) 5s\n", 1);

            // The visitor is told, and his loft reloads with the sofa.
            string told = await Screen(friend, "until Panel_Popup(Clone)/RTPopup 60s\nuntil no Panel_LoadingScreen(Clone) 30s\n", 1);
            Assert.Contains("text \"The owner has changed this space.\"", told);
            Assert.DoesNotContain("Panel_LoadingScreen", told);
            friend.Send("click PopupBottomView_LeftRightButtons(Clone)/BtnRight\nuntil no Panel_Popup(Clone)\ntree\n");
            Assert.Contains("ItemInformation, PlacementObject", PlayerRun.LastScreen(await friend.SeenAsync("scene 'DontDestroyOnLoad'", 2), "scene 'a_loft'"));

            // Made private: the visitor is told and sent out to the front end.
            await Screen(player, "click Panel_Speech(Clone)/Overlay\nuntil cell_SpaceInfo/Button 10s\nclick cell_SpaceInfo/Button\nuntil Panel_SpaceInfo(Clone)/RTPanel/BtnRight\n"
                + "click BtnPrivacyNext\nuntil \"text \\\"Private\\\"  @UGUI(Clone)/Canvas/Panel_SpaceInfo\"\nclick Panel_SpaceInfo(Clone)/RTPanel/BtnRight\nuntil no Panel_SpaceInfo\n", 2);
            string kicked = await Screen(friend, "until Panel_Popup(Clone)/RTPopup 60s\n", 2);
            Assert.Contains("text \"The owner has made this space private.\"", kicked);
            string front = await Screen(friend, "click PopupBottomView_LeftRightButtons(Clone)/BtnRight\nuntil Panel_Frontend2(Clone)/TravelCell 60s\n", 3);
            Assert.Contains("game states: State_FrontEnd", front);
            friend.End("quit\n");
            // Out of the loft, the visitor is gone from the owner's screen.
            Assert.Contains("until: gone \"NameTag_1002\"", player.End("until no NameTag_1002 30s\nquit\n"));
        }

        [Fact]
        public async Task AVisitorsSpaceInfoOnlyShowsTheSpaceWithNothingToEditOrSave()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd);
            string info = await Screen(player, "click Panel_Frontend2(Clone)/TravelCell\nuntil UserSearchItem/Btn\nclick UserSearchItem/Btn\nuntil Panel_TravelUserSearch(Clone)/InputField\n"
                + "type Panel_TravelUserSearch(Clone)/InputField friend\nuntil TravelSceneInfo/sceneName\nwait 1s\nclick btnEnter\n" + PlayerRun.InRoom
                + "until cell_SpaceInfo/Button\nclick cell_SpaceInfo/Button\nuntil Panel_SpaceInfo(Clone)/RTPanel/BtnDismiss\n", 1);
            Assert.Matches("game states: (.* > )?State_SpaceInfo\n", info);
            Assert.Contains("input \"Friend's Loft\"  " + Info + "TitleIFController/InputField", info);
            Assert.Contains("input \"Music and sofas\"  " + Info + "RTWelcomMsg/TopIFController/InputField", info);
            Assert.DoesNotContain("BottomIFController", info);
            Assert.DoesNotContain("PrivacyType", info);
            Assert.DoesNotContain("button \"Save\"", info);

            // Typing into the title changes nothing (the field is read-only); Close leaves the room as it was.
            string closed = await Screen(player, "retype TitleIFController/InputField Mine\nclick BtnDismiss\nuntil no State_SpaceInfo\n", 2);
            Assert.DoesNotContain("State_SpaceInfo", closed);
            player.End("quit\n");
            lock (GameWebModule.Of(server.App).Data.Lock)
            {
                Assert.Equal("Friend's Loft", (string)GameWebModule.Of(server.App).Data.Areas["3001"].Header["n"]);
            }
        }
    }
}
