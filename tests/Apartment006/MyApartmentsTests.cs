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
            player.End("quit\n");
        }
    }
}
