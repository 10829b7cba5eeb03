using System;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using Xunit;

namespace Tests.Start006
{
    /// <summary>
    /// Travel as a person goes by the menu: the player (its own program, no link) logs in by e-mail, leaves the daily
    /// bonus by its exit and the market feed by its continue button, presses the front end's Travel cell, the travel
    /// menu's Social entry (State_TravelFront asks the server stand-in's SmartFox zone for its scene list, `me/rl`,
    /// connecting first), a spot of the list (State_TravelSocialSpots) and Enter; State_BeginTraveling joins that area's
    /// room (its loading screen up meanwhile) and the screen shows the room. The spots' History lists those entered; the menu's Friends lists the friends with their apartments.
    /// There a friend's apartment's details show its access type; a search and the open friend pressed again leave blank details, with none.
    /// The spots' chat language (the configuration's list), once picked, leaves the spots of the other languages out of the list.
    /// The spots' search lists its matches alone, its Clear all of them again; a search with no match leaves blank details.
    /// The menu's Games lists the served games: a link's Enter leaves travel and follows it (the fashion front), a scene's joins its area;
    /// a scene's details show its area's capacity and players as the spot's do, with a friend there (a second run) and without.
    /// The menu's Apartment shop and its travel link open the shop on its Apartments storefront; its Close comes back to the menu.
    /// </summary>
    public class TravelMenuTests
    {
        const string Details = "@UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/TravelSceneInfo/";
        const string Header = "@UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/ScreenHeader/TxtTitle";
        const string ToTheSpots = "click Panel_Frontend2(Clone)/TravelCell\nuntil SocialItem/Btn\nclick Social\nuntil \"button \\\"Plaza\\\"\"\nscreen\n";

        [Fact]
        public async Task TheTravelMenusSocialSpotJoinsItsRoomAndTheScreenShowsTheRoom()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheSpots
                + "click Panel_TravelSocialSpots(Clone)/BackBtn\nuntil no Panel_TravelSocialSpots(Clone)\nclick Panel_TravelFront(Clone)/BackBtn\nuntil no Panel_TravelFront(Clone)\n"
                + "click Panel_Frontend2(Clone)/TravelCell\nuntil GamesItem/Btn\nclick GamesItem/Btn\nuntil \"button \\\"Fashion Contest\\\"\"\nscreen\nclick \"Fashion Contest\"\nuntil \"text \\\"Fashion Contest\\\"  " + Details + "sceneName\"\nscreen\nclick Enter\n"
                + "until Panel_FashionFront(Clone)/ButtonContest\nscreen\nclick Panel_FashionFront(Clone)/BtnExit\nuntil no Panel_FashionFront(Clone)\nscreen\n" + ToTheSpots + "click Panel_TravelSocialSpots(Clone)/BtnSortingOption\nuntil \"Name: Z to A\"\nclick \"Name: Z to A\"\nuntil no Panel_Sorting(Clone)/PanelParent\nscreen\nclick Plaza\nuntil \"text \\\"Plaza\\\"  " + Details + "sceneName\"\nscreen\nclick Enter\nuntil Panel_LoadingScreen(Clone)/TxtPercent 20s\nscreen\n" + PlayerRun.InRoom + "screen\n"
                + "click BtnTravel/Btn\nuntil SocialItem/Btn\nclick Social\nuntil \"button \\\"History\\\"\"\nclick BtnHistory\nuntil \"text \\\"History\\\"  " + Header + "\"\nuntil no \"button \\\"Beach\\\"\"\nuntil \"button \\\"Plaza\\\"\"\nscreen\n"
                + "click Panel_TravelSocialSpots(Clone)/BackBtn\nuntil no Panel_TravelSocialSpots(Clone)\nclick FriendsItem/Btn\nuntil \"button \\\"Friend (1)\\\"\"\nuntil \"text \\\"Friend's Loft\\\"  " + Details + "sceneName\"\nscreen\n"
                + "type Panel_TravelSocialSpots(Clone)/SearchController/Input qqq\nuntil no \"button \\\"Friend (1)\\\"\"\nscreen\nclick Panel_TravelSocialSpots(Clone)/SearchController/BtnClear\nuntil \"button \\\"Friend (1)\\\"\"\nscreen\n"
                + "click Friend (1)\nuntil \"text \\\"Friend's Loft\\\"  " + Details + "sceneName\"\nscreen\n"
                + "click Panel_TravelSocialSpots(Clone)/BackBtn\nuntil no Panel_TravelSocialSpots(Clone)\nclick Social\nuntil \"button \\\"Plaza\\\"\"\nclick BtnLanguage\nuntil Container/fr/Btn\nclick Français\n"
                + "until \"button \\\"Français\\\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/BtnLanguage\"\nclick Panel_TravelSocialSpots(Clone)/BackBtn\nuntil no Panel_TravelSocialSpots(Clone)\nclick Social\nuntil \"button \\\"Beach\\\"\"\n"
                + "type Panel_TravelSocialSpots(Clone)/SearchController/Input ach\nuntil no \"button \\\"Avacraft\\\"\"\nscreen\nclick Panel_TravelSocialSpots(Clone)/SearchController/BtnClear\nuntil \"button \\\"Avacraft\\\"\"\nscreen\n"
                + "click Panel_TravelSocialSpots(Clone)/BtnLanguage\nuntil Container/fr/Btn\nscreen\nclick Panel_LanguageSFS(Clone)/PanelParent/BtnClose\nuntil no Panel_LanguageSFS(Clone)\n"
                + "type Panel_TravelSocialSpots(Clone)/SearchController/Input qqq\nuntil no \"button \\\"Beach\\\"\"\nscreen\nclick Panel_TravelSocialSpots(Clone)/SearchController/BtnClear\nuntil \"button \\\"Beach\\\"\"\nclick Beach\nuntil \"text \\\"Beach\\\"  " + Details + "sceneName\"\nscreen\n"
                + "click Panel_TravelSocialSpots(Clone)/BackBtn\nuntil no Panel_TravelSocialSpots(Clone)\nclick GamesItem/Btn\nuntil \"button \\\"Beach Games\\\"\"\nclick \"Beach Games\"\nuntil \"text \\\"Beach Games\\\"  " + Details + "sceneName\"\nscreen\nclick Enter\n"
                + "until Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBottomView_ColoredButton(Clone)/ButtonHolder/Ok\nclick Ok\n" + PlayerRun.InRoom + "screen\n"
                + "click BtnTravel/Btn\nuntil GamesItem/Btn\nclick GamesItem/Btn\nuntil \"button \\\"Fashion Contest\\\"\"\nclick \"Fashion Contest\"\nuntil \"text \\\"Fashion Contest\\\"  " + Details + "sceneName\"\nclick Enter\n"
                + "until Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBottomView_ColoredButton(Clone)/ButtonHolder/Ok\nclick Ok\nuntil Panel_FashionFront(Clone)/ButtonContest 90s\nscreen\nclick Panel_FashionFront(Clone)/BtnExit\nuntil no Panel_FashionFront(Clone)\nscreen\n"
                + "click Panel_Frontend2(Clone)/TravelCell\nuntil SocialItem/Btn\nscreen\nclick Social\nuntil \"button \\\"Beach\\\"\"\nclick Beach\nuntil \"text \\\"Beach\\\"  " + Details + "sceneName\"\nclick Enter\n" + PlayerRun.InRoom + "screen\nquit\n");
            // The spot list: the zone's public areas, one cell each, under the travel states.
            int list = output.IndexOf("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Travel > State_TravelFront > State_TravelSocialSpots", StringComparison.Ordinal);
            Assert.True(list > 0, "the spot list's screen");
            string spots = output.Substring(0, list);
            Assert.Contains("button \"Plaza\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller/Scroller/Container/1/Btn", spots);
            Assert.Contains("button \"Beach\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller/Scroller/Container/2/Btn", spots);
            // The menu left by its Back and opened again: no travel state was left under it.
            Assert.DoesNotContain("State_Travel > State_Travel ", output);
            // The spots' sort button, Name: Z to A: the list puts the Plaza first and the Avacraft spot last.
            string sorted = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller/Scroller/Container/1/Btn", StringComparison.Ordinal)));
            int plaza = sorted.IndexOf("button \"Plaza\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller", StringComparison.Ordinal);
            Assert.True(plaza > 0 && plaza < sorted.IndexOf("button \"Avacraft\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller", StringComparison.Ordinal), "Z to A");
            // The spot picked: its details name it.
            Assert.Contains("until: saw \"text \"Plaza\"  " + Details + "sceneName\"", output);
            // Its capacity is the zone's room capacity, the players it fills a room to.
            string details = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/TravelSceneInfo/btnEnter", output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller/Scroller/Container/1/Btn", StringComparison.Ordinal), StringComparison.Ordinal)));
            Assert.Contains("text \"" + StubServer.SmartFox.SmartFoxServer.For(server.App).Zone.RoomCapacity + "\"  " + Details + "userCapacityTxt", details);
            // Its Enter and its players' count; no age verify button beside Enter (the spot has no age gating).
            Assert.Contains("button \"Enter\"  " + Details + "btnEnter", details);
            Assert.Contains("text \"Players: 0\"  " + Details + "userCountTxt", details);
            Assert.DoesNotContain(Details + "btnVerify", details);
            // A spot's details show no access type (the spots' lists hide it).
            Assert.DoesNotContain(Details + "accessTypeTxt", details);
            // The way on: the chosen spot travelled to, the room entered.
            Assert.Contains("State Travel Spot - AreaID:1 SocialTitle:Plaza Title:Plaza", output);
            Assert.Contains("State_BeginTraveling OnEnter", output);
            Assert.Contains("until: saw \"Panel_LoadingScreen(Clone)/TxtPercent\"", output);
            // Its tip (a LoadingMessage_ or ToolTip_ key, none with a text here) falls back to "Loading…", never the key.
            string loading = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("until: saw \"game states: none (app state Live)\"", StringComparison.Ordinal)));
            Assert.Contains("text \"Loading…\"  @UGUI(Clone)/Canvas/Panel_LoadingScreen(Clone)/TxtMessage", loading);
            Assert.Contains("SmartFox status ENTERING_SCENE", output);
            // The screen in the room: no travel or front-end state left, the player's name tag over their avatar.
            string screen = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TopBar(Clone)/BtnTravel/Btn", StringComparison.Ordinal)));
            Assert.Contains("game states: none (app state Live)", screen);
            Assert.Contains("text \"Player\"  @UGUI(Clone)/Canvas/Panel_NameTags(Clone)/CachedRT/NameTag_1001/TxtName", screen);
            Assert.DoesNotContain("Panel_TravelSocialSpots", screen);
            // From the room, the spots' History lists the spot entered alone; Back leaves the list for the menu.
            string history = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelFront(Clone)/TypeItems/FriendsItem/Btn", StringComparison.Ordinal)));
            Assert.Contains("button \"Plaza\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller/Scroller/Container/1/Btn", history);
            Assert.DoesNotContain("Container/2/Btn", history);
            Assert.Contains("until: gone \"Panel_TravelSocialSpots(Clone)\"", output);
            // From the room, the travel menu's Friends lists each friend with his apartments' count, the first one's open.
            string friends = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/BtnLanguage", StringComparison.Ordinal)));
            Assert.Contains("> State_TravelFront > State_TravelSocialSpots", friends);
            Assert.Contains("button \"Friend (1)\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller/Scroller/Container/1002/Btn", friends);
            Assert.Contains("button \"Friend's Loft\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller/Scroller/Container/3001/Btn", friends);
            // The friend's loft's details show its access type, "Public"; a search there matches no friend and leaves blank
            // details, its Clear presses the open friend again (he folds up) and leaves them blank: no access type either;
            // the friend pressed shows his loft's details again, "Public" with them.
            const string Public = "text \"Public\"  " + Details + "accessTypeTxt";
            int friendsSearch = output.IndexOf("typed into UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SearchController/Input", StringComparison.Ordinal);
            Assert.True(friendsSearch > 0, "the Friends' search typed");
            Assert.Contains(Public, PlayerRun.LastScreen(output.Substring(0, friendsSearch)));
            int friendsClear = output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SearchController/BtnClear", friendsSearch, StringComparison.Ordinal);
            string friendsNone = PlayerRun.LastScreen(output.Substring(0, friendsClear));
            Assert.Contains("input \"qqq\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SearchController/Input", friendsNone);
            Assert.DoesNotContain(Details + "sceneName", friendsNone);
            Assert.DoesNotContain(Details + "accessTypeTxt", friendsNone);
            string folded = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller/Scroller/Container/1002/Btn", friendsClear, StringComparison.Ordinal)));
            Assert.Contains("button \"Friend (1)\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller/Scroller/Container/1002/Btn", folded);
            Assert.DoesNotContain("Container/3001/Btn", folded);
            Assert.DoesNotContain(Details + "sceneName", folded);
            Assert.DoesNotContain(Details + "accessTypeTxt", folded);
            Assert.Contains("text \"Friend's Loft\"  " + Details + "sceneName", friends);
            Assert.Contains(Public, friends);
            // E02 search, in the French list (the Beach, the Avacraft spot): "ach" lists the Beach alone and hides the language
            // button while the bar is open; the bar's Clear empties it, lists every spot again (the first one's details) and
            // brings the language button back, which opens the picker. A search that matches no spot ("qqq") leaves blank
            // details: no capacity, no players' count (the Beach's details after it show them again, as the French list's
            // asserts below hold).
            const string Search = "@UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SearchController/";
            int clear = output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SearchController/BtnClear", friendsClear + 1, StringComparison.Ordinal);
            Assert.True(clear > 0, "the search bar's Clear pressed");
            string found = PlayerRun.LastScreen(output.Substring(0, clear));
            Assert.Contains("input \"ach\"  " + Search + "Input", found);
            Assert.Contains("button \"Beach\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller/Scroller/Container/2/Btn", found);
            Assert.DoesNotContain("button \"Avacraft\"", found);
            Assert.DoesNotContain("Panel_TravelSocialSpots(Clone)/BtnLanguage", found);
            string cleared = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/BtnLanguage", clear, StringComparison.Ordinal)));
            Assert.Contains("input \"\"  " + Search + "Input", cleared);
            Assert.Contains("text \"Avacraft\"  " + Details + "sceneName", cleared);
            Assert.Contains("button \"Avacraft\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller/Scroller/Container/3/Btn", cleared);
            Assert.Contains("button \"Beach\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller/Scroller/Container/2/Btn", cleared);
            Assert.Contains("button \"Français\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/BtnLanguage", cleared);
            string picker = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_LanguageSFS(Clone)/PanelParent/BtnClose", StringComparison.Ordinal)));
            Assert.Contains("button \"English\"  @UGUI(Clone)/Canvas/Panel_LanguageSFS(Clone)/PanelParent/Scroller/Scroller/Container/en/Btn", picker);
            Assert.Contains("button \"Français ✓\"  @UGUI(Clone)/Canvas/Panel_LanguageSFS(Clone)/PanelParent/Scroller/Scroller/Container/fr/Btn", picker);
            string none = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SearchController/BtnClear", StringComparison.Ordinal)));
            Assert.Contains("input \"qqq\"  " + Search + "Input", none);
            Assert.DoesNotContain("SideBarScroller/Scroller/Container/", none);
            Assert.DoesNotContain(Details + "userCapacityTxt", none);
            Assert.DoesNotContain(Details + "userCountTxt", none);
            // E02 chat language: the spots' language button lists the served languages; Français picked names the button, and the
            // list opened again holds the French Beach without the English Plaza.
            Assert.Contains("clicked UGUI(Clone)/Canvas/Panel_LanguageSFS(Clone)/PanelParent/Scroller/Scroller/Container/fr/Btn", output);
            Assert.Contains("until: saw \"button \"Français\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/BtnLanguage\"", output);
            string french = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelFront(Clone)/TypeItems/GamesItem/Btn", output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_LanguageSFS(Clone)", StringComparison.Ordinal), StringComparison.Ordinal)));
            Assert.Contains("button \"Beach\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller/Scroller/Container/2/Btn", french);
            Assert.DoesNotContain("button \"Plaza\"", french);
            // E01/E02 Games: the menu's Games tile lists the served games by name; the link's Enter opens the fashion front
            // (avakinlife://fashion), the scene's joins its area (the Beach, area 2) from the room, past the leave prompt.
            const string Spots = "@UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/";
            string games = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/SideBarScroller/Scroller/Container/avakinlife://fashion/Btn", StringComparison.Ordinal)));
            Assert.Contains("button \"Games\"  @UGUI(Clone)/Canvas/Panel_TravelFront(Clone)/TypeItems/GamesItem/Btn", games);
            Assert.Contains("text \"Games\"  " + Spots + "ScreenHeader/TxtTitle", games);
            Assert.Contains("button \"Beach Games\"  " + Spots + "SideBarScroller/Scroller/Container/2/Btn", games);
            Assert.Contains("button \"Fashion Contest\"  " + Spots + "SideBarScroller/Scroller/Container/avakinlife://fashion/Btn", games);
            Assert.Contains("> State_TravelFront > State_TravelSocialSpots", games);
            // The games' details: Enter and no age verify button beside it (the first, Beach Games, shown as the list opens);
            // the link's no players' count (none kept from the game before).
            Assert.Contains("text \"Beach Games\"  " + Details + "sceneName", games);
            Assert.DoesNotContain(Details + "btnVerify", games);
            string link = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/TravelSceneInfo/btnEnter", StringComparison.Ordinal)));
            Assert.Contains("text \"Fashion Contest\"  " + Details + "sceneName", link);
            Assert.Contains("button \"Enter\"  " + Details + "btnEnter", link);
            Assert.DoesNotContain(Details + "btnVerify", link);
            Assert.DoesNotContain(Details + "userCountTxt", link);
            Assert.DoesNotContain(Details + "accessTypeTxt", games);
            Assert.DoesNotContain(Details + "accessTypeTxt", link);
            string fashion = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_FashionFront(Clone)/BtnExit", StringComparison.Ordinal)));
            Assert.Contains("button \"Enter a Contest\"  @UGUI(Clone)/Canvas/Panel_FashionFront(Clone)/ButtonContest/Button", fashion);
            Assert.Contains("> State_Fashion", fashion);
            // The link's Enter leaves travel (State_Travel popped takes its screens with it): from the front end the fashion
            // front is over the front end alone, its Exit comes back to the front end, whose Travel cell opens the menu again.
            const string Front = "game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay]";
            Assert.Contains(Front + " > State_Fashion\n", fashion);
            int exit = output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_FashionFront(Clone)/BtnExit", StringComparison.Ordinal);
            Assert.Contains(Front + "\n", PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Frontend2(Clone)/TravelCell", exit, StringComparison.Ordinal))));
            Assert.Contains(Front + " > State_Travel > State_TravelFront > State_TravelSocialSpots\n", PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/BtnSortingOption", exit, StringComparison.Ordinal))));
            Assert.Contains("State Travel Spot - AreaID:2 SocialTitle:Beach Games Title:Beach Games", output);
            Assert.Contains("ProcessTime State_BeginTraveling - 2:", output);
            Assert.Contains("game states: none (app state Live)", PlayerRun.LastScreen(output));
            // From a room too: past the leave prompt the fashion front is over the front end alone, its Exit comes back to
            // the front end, the Travel cell opens the menu with its tiles, and Social, the Beach and Enter join it.
            int roomExit = output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_FashionFront(Clone)/BtnExit", StringComparison.Ordinal);
            Assert.True(roomExit > exit, "the fashion front left from a room");
            Assert.Contains("game states: State_FrontEnd [State_FrontEndDisplay] > State_Fashion\n", PlayerRun.LastScreen(output.Substring(0, roomExit)));
            int roomTravel = output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Frontend2(Clone)/TravelCell", roomExit, StringComparison.Ordinal);
            Assert.True(roomTravel > 0, "the front end's Travel cell pressed");
            Assert.Contains("game states: State_FrontEnd [State_FrontEndDisplay]\n", PlayerRun.LastScreen(output.Substring(0, roomTravel)));
            string menu = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelFront(Clone)/TypeItems/SocialItem/Btn", roomTravel, StringComparison.Ordinal)));
            Assert.Contains("game states: State_FrontEnd [State_FrontEndDisplay] > State_Travel > State_TravelFront\n", menu);
            Assert.Contains("button \"Social\"  @UGUI(Clone)/Canvas/Panel_TravelFront(Clone)/TypeItems/SocialItem/Btn", menu);
            Assert.Contains("button \"Games\"  @UGUI(Clone)/Canvas/Panel_TravelFront(Clone)/TypeItems/GamesItem/Btn", menu);
            Assert.Contains("State Travel Spot - AreaID:2 SocialTitle:Beach Title:Beach", output.Substring(roomTravel));
            // E01/E02 a scene game's details hold the zone's data of its area as the spot's do (Social → Beach): its
            // capacity and players, with no one on the Beach and with a friend there (7: the count's multiplier).
            string beachGames = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/TravelSceneInfo/btnEnter", output.IndexOf("until: saw \"text \"Beach Games\"", StringComparison.Ordinal), StringComparison.Ordinal)));
            Assert.Contains("text \"Beach\"  " + Details + "sceneName", french);
            Assert.Contains("text \"Beach Games\"  " + Details + "sceneName", beachGames);
            string capacity = "text \"" + StubServer.SmartFox.SmartFoxServer.For(server.App).Zone.RoomCapacity + "\"  " + Details + "userCapacityTxt";
            foreach (string shown in new[] { capacity, "text \"Players: 0\"  " + Details + "userCountTxt" })
            {
                Assert.Contains(shown, french);
                Assert.Contains(shown, beachGames);
            }
            SmartFoxClient friend = Tests.Travel006.Sfs.Join(server, "1002", 2);
            try
            {
                output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.FrontEnd + "until Panel_Frontend2(Clone)/TravelCell\nclick Panel_Frontend2(Clone)/TravelCell\nuntil SocialItem/Btn\nclick Social\nuntil \"button \\\"Beach\\\"\"\nclick Beach\nuntil \"text \\\"Beach\\\"  " + Details + "sceneName\"\nscreen\n"
                    + "click Panel_TravelSocialSpots(Clone)/BackBtn\nuntil no Panel_TravelSocialSpots(Clone)\nclick GamesItem/Btn\nuntil \"button \\\"Beach Games\\\"\"\nclick \"Beach Games\"\nuntil \"text \\\"Beach Games\\\"  " + Details + "sceneName\"\nscreen\n"
                    + "click Panel_TravelSocialSpots(Clone)/BackBtn\nuntil no Panel_TravelSocialSpots(Clone)\nclick ApartmentShopItem/Btn\nuntil apartment_studio_01/Btn\nscreen\nclick apartment_studio_01/Btn\nuntil Panel_ShopBillboard(Clone)/BtnPurchase\nscreen\n"
                    + "click Panel_ShopBillboard(Clone)/BottomBarController/BtnBack\nuntil no Panel_ShopBillboard(Clone)\nclick Panel_Shop(Clone)/CloseButtonController/BtnClose\nuntil no Panel_Shop(Clone)\nscreen\n"
                    + "click Panel_TravelFront(Clone)/BackBtn\nuntil no Panel_TravelFront(Clone)\ndeeplink avakinlife://travel/ApartmentShop\nuntil apartment_studio_01/Btn\nscreen\nquit\n");
            }
            finally
            {
                friend.Disconnect();
            }
            string beach = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/BackBtn", StringComparison.Ordinal)));
            int shopTile = output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelFront(Clone)/TypeItems/ApartmentShopItem/Btn", StringComparison.Ordinal);
            Assert.True(shopTile > 0, "the menu's Apartment shop tile pressed");
            beachGames = PlayerRun.LastScreen(output.Substring(0, shopTile));
            Assert.Contains("text \"Beach\"  " + Details + "sceneName", beach);
            Assert.Contains("text \"Beach Games\"  " + Details + "sceneName", beachGames);
            foreach (string shown in new[] { capacity, "text \"Players: 7\"  " + Details + "userCountTxt" })
            {
                Assert.Contains(shown, beach);
                Assert.Contains(shown, beachGames);
            }
            // E01 the menu's "Apartment shop" tile opens the shop on its Apartments storefront over the menu, as the shop's own
            // link (avakinlife://shop/apartments) does: the studio with its price (the player owns the loft); a cell opens the
            // apartment's page with its Buy; the page's Back and the shop's Close come back to the menu. The travel link
            // (avakinlife://travel/ApartmentShop) opens the same storefront.
            const string Shop = "@UGUI(Clone)/Canvas/Panel_Shop(Clone)/";
            const string Studio = "text \"2,000\"  " + Shop + "ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/apartment_studio_01/PELDENEXCost/TxtValue";
            Assert.Contains("button \"Apartment shop\"  @UGUI(Clone)/Canvas/Panel_TravelFront(Clone)/TypeItems/ApartmentShopItem/Btn", beachGames);
            string storefront = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Shop(Clone)/ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/apartment_studio_01/Btn", StringComparison.Ordinal)));
            Assert.Contains("> State_Travel > State_TravelFront > State_ShopMaster [State_Shop]\n", storefront);
            Assert.Contains("text \"Apartments\"  " + Shop + "RTHeader/RTTxtHeader/TxtHeader", storefront);
            Assert.Contains(Studio, storefront);
            string apartment = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopBillboard(Clone)/BottomBarController/BtnBack", StringComparison.Ordinal)));
            Assert.Contains("State_ShopMaster [State_Shop > State_ShopApartmentPreview]", apartment);
            Assert.Contains("text \"Studio\"  @UGUI(Clone)/Canvas/Panel_ShopBillboard(Clone)/RTTitle/LETitle/TxtTitle", apartment);
            Assert.Contains("button \"Buy\"  @UGUI(Clone)/Canvas/Panel_ShopBillboard(Clone)/BtnPurchase", apartment);
            string closed = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TravelFront(Clone)/BackBtn", shopTile, StringComparison.Ordinal)));
            Assert.Contains("> State_Travel > State_TravelFront\n", closed);
            Assert.DoesNotContain("Panel_Shop", closed);
            string linked = PlayerRun.LastScreen(output);
            Assert.Contains("> State_Travel > State_TravelFront > State_ShopMaster [State_Shop]\n", linked);
            Assert.Contains(Studio, linked);
        }

        /// <summary>The player's connection dropped on the spot list (at the front end): Social asked again connects again and lists the spots.</summary>
        [Fact]
        public async Task AfterTheConnectionDroppedTheSpotsConnectAgain()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheSpots);
            await player.SeenAsync("=== screen: scene 'Main'");
            Assert.True(StubServer.SmartFox.SmartFoxServer.For(server.App).Zone.Drop("1001"));
            await player.SeenAsync("SmartFox status CONNECTION_LOST");
            string output = player.End("click Panel_TravelSocialSpots(Clone)/BackBtn\nuntil no Panel_TravelSocialSpots(Clone)\nclick Social\nuntil \"button \\\"Plaza\\\"\" 30s\nquit\n");
            string after = output.Substring(output.IndexOf("SmartFox status CONNECTION_LOST", StringComparison.Ordinal));
            Assert.Contains("SmartFox status AUTHORIZED", after);
            Assert.Contains("until: saw \"button \"Plaza\"\"", after);
        }
    }
}
