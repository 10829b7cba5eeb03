using System.Linq;
using System.Threading.Tasks;
using StubServer.SmartFox;
using Xunit;

namespace Tests.Travel006
{
    /// <summary>
    /// C07 Quick Join from the travel menu: Open's Public tab lists the kinds of apartment the shop sells by name; one
    /// picked, Quick Join (State_BeginTraveling with its scene path, `me/rrr`) takes the player into a random copy.
    /// </summary>
    public class QuickJoinTests
    {
        const string Open = "@UGUI(Clone)/Canvas/Panel_TravelOpen(Clone)/";

        [Fact]
        public async Task ThePublicTabsQuickJoinTakesThePlayerIntoARandomCopyOfThePickedApartment()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/TravelCell\nuntil OpenItem/Btn\nclick Open\nuntil \"button \\\"Friend's Loft\\\"\"\nclick PublicBtn\nuntil \"button \\\"Studio\\\"\"\nscreen\n");
            string kinds = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
            Assert.Contains("button \"Loft\"  " + Open + "SideBarRect/SideBar/EnhancedScroller/Container/Cell(Clone)/Btn", kinds);
            Assert.Contains("button \"Studio\"  " + Open + "SideBarRect/SideBar/EnhancedScroller/Container/Cell(Clone)/Btn", kinds);

            player.Send("click Studio\nclick BtnQuickJoin\n" + PlayerRun.InRoom
                + "until cell_SpaceInfo/Button\nclick cell_SpaceInfo/Button\nuntil Panel_SpaceInfo(Clone)/RTPanel/BtnDismiss\nscreen\n");
            string info = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
            // One of the seed's two studios, and the zone has the player in its room.
            SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
            bool stella = zone.UsersIn("area_3020_0").Contains("1001"), stan = zone.UsersIn("area_3021_0").Contains("1001");
            Assert.True(stella ^ stan);
            Assert.Contains("input \"" + (stella ? "Stella's Studio" : "Stan's Studio") + "\"  @UGUI(Clone)/Canvas/Panel_SpaceInfo(Clone)/RTPanel/TitleIFController/InputField", info);
            player.End("quit\n");
        }
    }
}
