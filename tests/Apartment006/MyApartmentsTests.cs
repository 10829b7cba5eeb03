using System.Linq;
using System.Threading.Tasks;
using StubServer.Game;
using Xunit;

namespace Tests.Apartment006
{
    /// <summary>
    /// The player's own apartments (G04): the front end's My Apartments lists them (the web API's area headers), an
    /// apartment item owned without an area is set up at the login (area create, private, the item's default title),
    /// and Enter takes the player into his apartment.
    /// </summary>
    public class MyApartmentsTests
    {
        const string Spots = "@UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/";

        [Fact]
        public async Task MyApartmentsListsTheOwnedApartmentsANewlyOwnedOneIsSetUpAndEnterTakesThePlayerIn()
        {
            await using GameServer server = await GameServer.StartAsync();
            GameWebModule module = GameWebModule.Of(server.App);
            lock (module.Data.Lock)
            {
                module.Data.Accounts[1001].Items.Add("apartment_studio_01");
            }
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click Panel_Frontend2(Clone)/ApartmentsCell\nuntil \"button \\\"My Studio\\\"\"\nscreen\n");
            string list = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 1));
            Assert.Contains("> State_Travel > State_TravelFront > State_TravelSocialSpots", list);
            Assert.Contains("text \"My Apartments\"  " + Spots + "ScreenHeader/TxtTitle", list);
            Assert.Contains("button \"Player's Loft\"  " + Spots + "SideBarScroller/Scroller/Container/3002/Btn", list);
            Assert.Contains("button \"My Studio\"  ", list);
            lock (module.Data.Lock)
            {
                StubServer.Game.Area studio = module.Data.Areas.Values.Single(a => a.OwnerId == 1001 && (string)a.Header["item_id"] == "apartment_studio_01");
                Assert.Equal("private", (string)studio.Header["t"]);
            }

            // The new one picked: its details; then the loft picked and entered.
            player.Send("click My Studio\nuntil \"text \\\"Private\\\"\"\nscreen\n");
            string studioDetails = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
            Assert.Contains("text \"My Studio\"  " + Spots + "TravelSceneInfo/sceneName", studioDetails);
            Assert.Contains("text \"Private\"  " + Spots + "TravelSceneInfo/accessTypeTxt", studioDetails);
            // Left by its back buttons (the travel states with it) and opened again: the list again.
            player.Send("click Panel_TravelSocialSpots(Clone)/BackBtn\nuntil no Panel_TravelSocialSpots(Clone)\nclick Panel_TravelFront(Clone)/BackBtn\nuntil no Panel_TravelFront(Clone)\n"
                + "click Panel_Frontend2(Clone)/ApartmentsCell\nuntil \"button \\\"My Studio\\\"\"\nscreen\n");
            Assert.Contains("> State_Travel > State_TravelFront > State_TravelSocialSpots", PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 3)));
            player.Send("click Player's Loft\nuntil \"text \\\"My first home\\\"\"\nclick btnEnter\n" + PlayerRun.InRoom + "screen\n");
            string room = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 4));
            Assert.Contains("game states: none (app state Live)", room);
            Assert.Contains("text \"Player\"  @UGUI(Clone)/Canvas/Panel_NameTags(Clone)/CachedRT/NameTag_1001/TxtName", room);
            // Left for the front end by the drawer's Exit and entered again: no "leave this space" asked, in the loft again.
            player.Send("click Panel_LiveDrawer(Clone)/Drawer/ContentArea/SquaredButtons/Container/cell_Exit/Button\nuntil ButtonHolder/Ok\nclick ButtonHolder/Ok\n"
                + "until Panel_Frontend2(Clone)/ApartmentsCell 60s\nscreen\n");
            // The player's avatar goes with the room: no name tag of his is left over the front end.
            string front = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 5));
            Assert.DoesNotContain("NameTag_1001", front);
            // The room's panels go with it too: no chat (nor bubbles, live indicator, context menu) over the front end.
            Assert.DoesNotContain("Panel_Chat(Clone)", front);
            player.Send("click Panel_Frontend2(Clone)/ApartmentsCell\nuntil TravelSceneInfo/btnEnter\nclick btnEnter\n" + PlayerRun.InRoom + "screen\n");
            string again = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 6));
            Assert.Contains("game states: none (app state Live)", again);
            Assert.DoesNotContain("Leave this space and travel?", again);
            player.End("quit\n");
        }

        /// <summary>
        /// A visitor in the owner's loft (the friend, entered from her search for the player's apartments): the owner's
        /// My Apartments counts her among the loft's guests (the web API's apartment entries give the zone's count).
        /// </summary>
        [Fact]
        public async Task TheOwnersMyApartmentsCountsAVisitorInTheLoftAsAGuest()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun friend = PlayerRun.Start(server);
            friend.Send(PlayerRun.LogIn.Replace("player@example.com", "friend@example.com").Replace("password1", "password2") + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/TravelCell\nuntil UserSearchItem/Btn\nclick UserSearchItem/Btn\nuntil Panel_TravelUserSearch(Clone)/InputField\n"
                + "type Panel_TravelUserSearch(Clone)/InputField Player\nuntil TravelSceneInfo/sceneName\nwait 1s\nclick btnEnter\n" + PlayerRun.InRoom + "screen\n");
            await friend.SeenAsync("=== screen: scene 'Main'");

            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click Panel_Frontend2(Clone)/ApartmentsCell\nuntil TravelSceneInfo/btnEnter\nscreen\n");
            string list = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
            Assert.Contains("text \"Visits 1\\nGuests: 1\"  " + Spots + "TravelSceneInfo/userCountTxt", list);
            player.End("quit\n");
            friend.End("quit\n");
        }
    }
}
