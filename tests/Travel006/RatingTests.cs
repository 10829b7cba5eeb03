using System.Threading.Tasks;
using Xunit;

namespace Tests.Travel006
{
    /// <summary>
    /// A space's info and rating (E09): a visitor of the friend's public loft opens the drawer's Space Info
    /// (State_SpaceInfo): the space's name and description, its rating over all players (nobody yet) and his own; a
    /// star pressed rates it (ApartmentRating.RateApartment): the server keeps his rating and the count shows it.
    /// </summary>
    public class RatingTests
    {
        const string Info = "@UGUI(Clone)/Canvas/Panel_SpaceInfo(Clone)/RTPanel/";
        const string Mine = Info + "ScrollListController/RatePanelEntry/UserRatingStarBar/Stars/";

        [Fact]
        public async Task AVisitorRatesTheSpaceAndTheRatingIsKept()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/3001");
            player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until cell_SpaceInfo/Button\nclick cell_SpaceInfo/Button\nuntil \"text \\\"(0)\\\"\"\nscreen\n");
            string info = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
            Assert.Contains("game states: State_SpaceInfo", info);
            Assert.Contains("input \"Friend's Loft\"  " + Info + "TitleIFController/InputField", info);
            Assert.Contains("input \"Music and sofas\"  " + Info + "RTWelcomMsg/TopIFController/InputField", info);
            Assert.Contains("text \"(0)\"  " + Info + "TxtGlobalRatingCount", info);
            Assert.Contains("button \"Button\"  " + Mine + "Star4/Button", info);
            Assert.DoesNotContain("ImgHighlighted/Label", info);

            // Four stars: kept, counted, shown as his.
            string output = player.End("click UserRatingStarBar/Stars/Star4/Button\nuntil \"text \\\"(1)\\\"\"\nscreen\nquit\n");
            string rated = PlayerRun.LastScreen(output);
            Assert.Contains("text \"(1)\"  " + Info + "TxtGlobalRatingCount", rated);
            Assert.Contains("text \"★\"  " + Mine + "Star4/ImgHighlighted/Label", rated);
            Assert.DoesNotContain(Mine + "Star5/ImgHighlighted/Label", rated);
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.Equal(4, data.Areas["3001"].Ratings[1001]);
            }
        }

        /// <summary>
        /// The zone's own spot (the Plaza, no owner) is named in its info as the game names a social spot; its rating
        /// is looked up like a player's space's, and a star rates it (kept by the web API under the area's id).
        /// </summary>
        [Fact]
        public async Task TheZonesOwnSpotShowsItsNameInItsInfo()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.InRoom + "until cell_SpaceInfo/Button\nclick cell_SpaceInfo/Button\nuntil \"text \\\"(0)\\\"\"\nscreen\n"
                + "click UserRatingStarBar/Stars/Star4/Button\nuntil \"text \\\"(1)\\\"\"\nquit\n",
                "--deeplink avakinlife://area/1");
            string info = PlayerRun.LastScreen(output);
            Assert.Contains("input \"Plaza\"  " + Info + "TitleIFController/InputField", info);
            Assert.Contains("text \"(0)\"  " + Info + "TxtGlobalRatingCount", info);
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.Equal(4, data.SpotRatings["1"][1001]);
            }
        }
    }
}
