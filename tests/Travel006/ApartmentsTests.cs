using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Travel006
{
    /// <summary>
    /// Players' apartments as a person finds them (E03): the travel menu's Open entry (State_TravelOpen) starts on the
    /// served featured apartments (one entered joins it) and lists the top
    /// 20 of the zone's players' areas (`me/rl`), the favourites (details by id) and the history; a space picked there
    /// is made a favourite (kept in the user entry "Favourites"); the travel menu's search (State_TravelUserSearch)
    /// finds a friend's apartments by the friend's name (TravelManager, the web API's area headers) and enters one
    /// through State_BeginTraveling. A friend's apartment is made a favourite from the travel menu's Friends too. Under
    /// Rating, the top 20 and the public apartments come by their mean rating (the zone's "ra"), highest first.
    /// </summary>
    public class ApartmentsTests
    {
        const string Open = "@UGUI(Clone)/Canvas/Panel_TravelOpen(Clone)/";
        const string Cells = Open + "SideBarRect/SideBar/EnhancedScroller/Container/Cell(Clone)/";
        const string Search = "@UGUI(Clone)/Canvas/Panel_TravelUserSearch(Clone)/";
        const string Friends = "@UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/";

        /// <summary>Sends the commands (ending with a screen print) and gives back the screen they end on.</summary>
        static async Task<string> Screen(PlayerRun player, string commands, int screens)
        {
            player.Send(commands + "screen\n");
            return PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", screens));
        }

        [Fact]
        public async Task OpenListsThePlayersApartmentsAFavouriteIsKeptAndTheSearchFindsAFriendsApartmentToEnter()
        {
            await using GameServer server = await GameServer.StartAsync();
            StubServer.Game.GameWebModule module = StubServer.Game.GameWebModule.Of(server.App);
            lock (module.Data.Lock)
            {
                module.Data.Areas["3091"].Header["t"] = "private";
                // A second friend, with one apartment (the list of two friends was sorted as spaces and threw).
                module.Data.Accounts[1001].Friends.Add(1055);
                module.Data.Accounts[1055].Friends.Add(1001);
            }
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd);

            // The travel menu's Open entry starts on the served featured apartments (the friend's loft, Stan's studio).
            string featured = await Screen(player, "click Panel_Frontend2(Clone)/TravelCell\nuntil OpenItem/Btn\nclick Open\nuntil \"button \\\"Stan's Studio\\\"\"\n", 1);
            Assert.Contains("> State_TravelFront > State_TravelOpen", featured);
            Assert.Contains("button \"Featured\"  " + Open + "Categories/FeaturedBtn", featured);
            Assert.Contains("button \"Friend's Loft\"  " + Cells + "Btn", featured);
            Assert.Contains("button \"Stan's Studio\"  " + Cells + "Btn", featured);
            Assert.DoesNotContain("Player's Loft", featured);

            // Top 20: the players' apartments, the first one picked.
            string top20 = await Screen(player, "click Top 20\nuntil \"button \\\"Player's Loft\\\"\"\n", 2);
            Assert.Contains("> State_TravelFront > State_TravelOpen", top20);
            Assert.Contains("button \"Friend's Loft\"  " + Cells + "Btn", top20);
            Assert.Contains("button \"Player's Loft\"  " + Cells + "Btn", top20);
            Assert.Contains("text \"0/20\"  " + Cells + "Details/TxtUsers", top20);
            // Another player's private apartment is not among them.
            Assert.DoesNotContain("Deejay's Loft", top20);
            Assert.DoesNotContain("In favourites", top20);

            // No favourites yet.
            string none = await Screen(player, "click Favourites\nuntil \"No favourites yet\"\n", 3);
            Assert.DoesNotContain("Friend's Loft", none);
            Assert.Contains("button \"Favourite\" (disabled)  " + Open + "BtnFavourite", none);

            // Back on the top 20, the friend's loft picked and made a favourite: its cell shows it.
            string marked = await Screen(player, "click Top 20\nuntil \"button \\\"Friend's Loft\\\"\"\nclick Friend's Loft\nclick Favourite\nuntil \"In favourites\"\n", 4);
            int friend = marked.IndexOf("button \"Friend's Loft\"", StringComparison.Ordinal), own = marked.IndexOf("button \"Player's Loft\"", StringComparison.Ordinal);
            int mark = marked.IndexOf("text \"In favourites\"  " + Cells + "FavouriteFill/Label", StringComparison.Ordinal);
            Assert.True(friend >= 0 && own > friend && mark > friend && mark < own, marked);
            Assert.Contains("{\"owner_id\":1002,\"area_id\":3001}", await FavouritesAsync(server));

            // The favourites now list that space alone (the top 20, also marked, is gone first: under load the
            // favourites' details may take longer than a moment to come).
            string favourites = await Screen(player, "click Favourites\nuntil no \"button \\\"Player's Loft\\\"\"\nuntil \"In favourites\"\n", 5);
            Assert.Contains("button \"Friend's Loft\"  " + Cells + "Btn", favourites);
            Assert.DoesNotContain("Player's Loft", favourites);

            // The search by a friend's name: an unknown name is told, the friend's name lists their apartment.
            // E01's search tile and E03's search page before a search say what they are (they showed their keys).
            string first = await Screen(player, "click BackBtn\nclick UserSearchItem/Btn\nuntil Panel_TravelUserSearch(Clone)/InputField\nuntil MessageContainer/MessageText\n", 6);
            Assert.Contains("button \"Search players\"  @UGUI(Clone)/Canvas/Panel_TravelFront(Clone)/TypeItems/UserSearchItem/Btn", first);
            Assert.Contains("text \"Type a friend's name to find their apartments.\"  " + Search + "MessageContainer/MessageText", first);
            string unknown = await Screen(player, "type Panel_TravelUserSearch(Clone)/InputField Nobody\nuntil \"No friend of yours\"\n", 7);
            Assert.Contains("text \"No friend of yours has that name.\"  " + Search + "MessageContainer/MessageText", unknown);
            Assert.Contains("> State_TravelFront > State_TravelUserSearch", unknown);
            string found = await Screen(player, "retype Panel_TravelUserSearch(Clone)/InputField friend\nuntil TravelSceneInfo/sceneName\n", 8);
            Assert.Contains("button \"Friend's Loft\"  " + Search + "SideBarScroller/Scroller/Container/3001/Btn", found);
            Assert.Contains("text \"Friend's Loft\"  " + Search + "TravelSceneInfo/sceneName", found);
            Assert.Contains("text \"Music and sofas\"  " + Search + "TravelSceneInfo/sceneDescription", found);
            Assert.DoesNotContain("MessageContainer/MessageText", found);

            // Enter (the search field lets go of the keyboard a moment after the typing): the apartment's room, the player's name tag in it.
            string room = await Screen(player, "wait 1s\nclick btnEnter\n" + PlayerRun.InRoom, 9);
            Assert.Contains("game states: none (app state Live)", room);
            Assert.Contains("text \"Player\"  @UGUI(Clone)/Canvas/Panel_NameTags(Clone)/CachedRT/NameTag_1001/TxtName", room);
            Assert.DoesNotContain("Panel_TravelUserSearch", room);

            // From the room, Open's History lists the space entered (the featured seen first, then gone).
            string history = await Screen(player, "click BtnTravel/Btn\nuntil OpenItem/Btn\nclick Open\nuntil \"button \\\"Stan's Studio\\\"\"\nclick HistoryBtn\n"
                + "until no \"button \\\"Stan's Studio\\\"\"\nuntil \"button \\\"Friend's Loft\\\"\"\n", 10);
            Assert.Contains("button \"Friend's Loft\"  " + Cells + "Btn", history);

            // The travel menu's Friends: both friends; the second one's studio made a favourite by its details'
            // Favourite, the friend's loft, a favourite already, taken off and made one again; Open's Favourites list both.
            string toggled = await Screen(player, "click Panel_TravelOpen(Clone)/BackBtn\nuntil no Panel_TravelOpen(Clone)\nclick FriendsItem/Btn\n"
                + "until \"text \\\"Friend's Loft\\\"  " + Friends + "TravelSceneInfo/sceneName\"\nclick Stella (1)\nuntil \"text \\\"Stella's Studio\\\"  " + Friends + "TravelSceneInfo/sceneName\"\n"
                + "click TravelSceneInfo/btnFavourite\nuntil \"Added to your favourites\" 10s\nclick Friend (1)\nuntil \"text \\\"Friend's Loft\\\"  " + Friends + "TravelSceneInfo/sceneName\"\n"
                + "click TravelSceneInfo/btnFavourite\nuntil \"Removed from your favourites\" 10s\n"
                + "click TravelSceneInfo/btnFavourite\nuntil \"Added to your favourites\" 10s\n", 11);
            Assert.Contains("button \"Friend (1)\"  " + Friends + "SideBarScroller/Scroller/Container/1002/Btn", toggled);
            Assert.Contains("button \"Stella (1)\"  " + Friends + "SideBarScroller/Scroller/Container/1055/Btn", toggled);
            Assert.Contains("button \"Favourite\"  " + Friends + "TravelSceneInfo/btnFavourite", toggled);
            Assert.Contains("text \"Added to your favourites\"  @UGUI(Clone)/Canvas/Panel_Overlay(Clone)/UxElement/Text", toggled);
            string listed = await Screen(player, "click Panel_TravelSocialSpots(Clone)/BackBtn\nuntil no Panel_TravelSocialSpots(Clone)\nclick Open\nuntil \"button \\\"Stan's Studio\\\"\"\n"
                + "click Favourites\nuntil no \"button \\\"Stan's Studio\\\"\"\nuntil \"button \\\"Friend's Loft\\\"\"\nuntil \"button \\\"Stella's Studio\\\"\"\n", 12);
            Assert.Contains("button \"Friend's Loft\"  " + Cells + "Btn", listed);
            Assert.Contains("button \"Stella's Studio\"  " + Cells + "Btn", listed);
            Assert.Contains("{\"owner_id\":1002,\"area_id\":3001}", await FavouritesAsync(server));
            Assert.Contains("{\"owner_id\":1055,\"area_id\":3020}", await FavouritesAsync(server));

            // Top 20, then Featured: the screen has no details, "Selected" alone shows where Enter goes; the first
            // space comes marked and each space picked takes the mark from the one before (it stayed on the first).
            int screens = 12;
            async Task<string> Pick(string space)
            {
                string shown = await Screen(player, "click \"" + space + "\"\n", ++screens);
                // The pick comes once the cell's button has played its press.
                for (int i = 0; i < 300 && Marked(shown) != space; i++)
                {
                    shown = await Screen(player, "", ++screens);
                }
                return shown;
            }
            Assert.Equal("Friend's Loft", Marked(await Screen(player, "click Top 20\nuntil \"button \\\"Player's Loft\\\"\"\n", ++screens)));
            Assert.Equal("Stella's Studio", Marked(await Pick("Stella's Studio")));
            Assert.Equal("Stan's Studio", Marked(await Pick("Stan's Studio")));
            Assert.Equal("Friend's Loft", Marked(await Screen(player, "click FeaturedBtn\nuntil no \"button \\\"Player's Loft\\\"\"\nuntil \"button \\\"Stan's Studio\\\"\"\n", ++screens)));
            Assert.Equal("Stan's Studio", Marked(await Pick("Stan's Studio")));
            Assert.Equal("Friend's Loft", Marked(await Pick("Friend's Loft")));
            Assert.Equal("Stan's Studio", Marked(await Pick("Stan's Studio")));

            // Enter on Stan's studio, the marked one (from the loft, past the leave prompt), joins it.
            string entered = await Screen(player, "click Panel_TravelOpen(Clone)/BtnEnter\n"
                + "until Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBottomView_ColoredButton(Clone)/ButtonHolder/Ok\nclick Ok\n" + PlayerRun.InRoom, ++screens);
            Assert.Contains("game states: none (app state Live)", entered);
            StubServer.SmartFox.SmartFoxZone zone = StubServer.SmartFox.SmartFoxServer.For(server.App).Zone;
            for (int i = 0; i < 600 && !zone.UsersIn("area_3021_0").Contains("1001"); i++)
            {
                await Task.Delay(100);
            }
            Assert.Contains("1001", zone.UsersIn("area_3021_0"));
            // There, Space Info's fifth star rates Stan's studio; another player rated the player's loft 2. Open's Top 20 (under
            // Rating, the default) lists the spaces by their mean rating, highest first, the unrated after them (it was in id order).
            lock (module.Data.Lock)
            {
                module.Data.Areas["3002"].Ratings[1002] = 2;
            }
            string rated = await Screen(player, "until cell_SpaceInfo/Button\nclick cell_SpaceInfo/Button\nuntil \"text \\\"(0)\\\"\"\nclick UserRatingStarBar/Stars/Star5/Button\nuntil \"text \\\"(1)\\\"\"\n"
                + "click Panel_SpaceInfo(Clone)/RTPanel/BtnDismiss\nuntil no Panel_SpaceInfo(Clone)\nclick BtnTravel/Btn\nuntil OpenItem/Btn\nclick Open\nuntil \"button \\\"Stan's Studio\\\"\"\n"
                + "click Top 20\nuntil \"button \\\"Player's Loft\\\"\"\n", ++screens);
            // Each cell shows its space's mean rating in stars, the unrated none.
            Assert.Equal(new[] { "Stan's Studio 5", "Player's Loft 2", "Friend's Loft 0", "Stella's Studio 0" }, Rated(rated));
            // Open's Public, Loft: the public lofts of the loft item's scene, the friend's beside the player's, by rating too.
            string lofts = await Screen(player, "click PublicBtn\nuntil no \"button \\\"Player's Loft\\\"\"\nuntil \"button \\\"Studio\\\"\"\n"
                + "click Loft\nclick Panel_TravelOpen(Clone)/BtnEnter\nuntil \"button \\\"Player's Loft\\\"\"\n", ++screens);
            Assert.Contains("button \"Friend's Loft\"  " + Cells + "Btn", lofts);
            Assert.Equal(new[] { "Player's Loft 2", "Friend's Loft 0" }, Rated(lofts));
            string output = player.End("quit\n");
            Assert.Contains("until: saw \"Removed from your favourites\"", output);
            Assert.Contains("SmartFox status ENTERING_SCENE", output);
            // The found loft's picture is asked at the content folder's images (the item's images are relative to it).
            Assert.Contains("/cdn/content/images/apartment_loft_01.webp", output);
            Assert.DoesNotContain("content/content/", output);
            // The friend's loft counts the player's visit.
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.Equal(1, data.Areas["3001"].Visits);
            }
        }

        /// <summary>The space whose cell shows "Selected" (the button just above the mark); null unless one cell alone shows it.</summary>
        static string Marked(string screen)
        {
            string[] lines = screen.Split('\n');
            int[] marks = Enumerable.Range(0, lines.Length).Where(i => lines[i].Contains("text \"Selected\"  " + Cells + "SelectHighlight/Label")).ToArray();
            string above = marks.Length == 1 && marks[0] > 0 ? lines[marks[0] - 1].Trim() : "";
            return above.StartsWith("button \"") && above.EndsWith("  " + Cells + "Btn") ? above.Substring(8, above.IndexOf('"', 8) - 8) : null;
        }

        /// <summary>The spaces the list's cells show, in their order, each with the stars its cell shows.</summary>
        static string[] Rated(string screen)
        {
            var cells = new List<(string Space, int Stars)>();
            foreach (string line in screen.Split('\n').Select(l => l.Trim()))
            {
                if (line.StartsWith("button \"") && line.EndsWith("  " + Cells + "Btn")) cells.Add((line.Substring(8, line.IndexOf('"', 8) - 8), 0));
                else if (line.StartsWith("text \"★\"  " + Cells + "StarBar/Stars/Star") && cells.Count > 0) cells[^1] = (cells[^1].Space, cells[^1].Stars + 1);
            }
            return cells.Select(c => c.Space + " " + c.Stars).ToArray();
        }

        /// <summary>The user entry "Favourites" the server keeps for the seeded player, as JSON text, once it has one (5 s at most).</summary>
        static async Task<string> FavouritesAsync(GameServer server)
        {
            StubServer.Game.GameWebModule module = StubServer.Game.GameWebModule.Of(server.App);
            for (int i = 0; i < 50; i++)
            {
                lock (module.Data.Lock)
                {
                    string kept = module.Data.Accounts[1001].UserEntries["Favourites"]?.ToJsonString();
                    if (kept != null) return kept;
                }
                await Task.Delay(100);
            }
            return "";
        }
    }
}
