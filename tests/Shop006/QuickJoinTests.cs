using System.Linq;
using System.Threading.Tasks;
using StubServer.SmartFox;
using Xunit;

namespace Tests.Shop006
{
    /// <summary>
    /// C07 Quick Join: an apartment's page (State_ShopApartmentPreview) asks the zone's scene list for the public copies
    /// of that apartment (its scene path) and takes the player into a random one; the seed holds two public studios.
    /// </summary>
    public class QuickJoinTests
    {
        const string Info = "@UGUI(Clone)/Canvas/Panel_SpaceInfo(Clone)/RTPanel/";

        [Fact]
        public async Task QuickJoinTakesThePlayerIntoARandomPublicCopyOfTheApartment()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Apartments/Button\nclick Cell_Apartments/Button\nuntil apartment_studio_01/Btn\n"
                + "click apartment_studio_01/Btn\nuntil BottomBarController/QuickJoin\nclick BottomBarController/QuickJoin\n" + PlayerRun.InRoom
                + "until cell_SpaceInfo/Button\nclick cell_SpaceInfo/Button\nuntil Panel_SpaceInfo(Clone)/RTPanel/BtnDismiss\nscreen\n");
            string info = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
            // The space is one of the seed's public studios, and the zone has the player in its room.
            SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
            bool stella = zone.UsersIn("area_3020_0").Contains("1001"), stan = zone.UsersIn("area_3021_0").Contains("1001");
            Assert.True(stella ^ stan);
            Assert.Contains("input \"" + (stella ? "Stella's Studio" : "Stan's Studio") + "\"  " + Info + "TitleIFController/InputField", info);
            Assert.DoesNotContain("SFSSceneListError", info);
            player.End("quit\n");

            // Stella, an owner of the studios, logs in to the front end (the seed gives her an avatar).
            string owner = PlayerRun.Run(server, PlayerRun.LogIn.Replace("player@", "shopc1@").Replace("password1", "password55") + PlayerRun.FrontEnd + "screen\nquit\n");
            Assert.Contains("game states: State_Bootup > State_FrontEnd", PlayerRun.LastScreen(owner));
        }
    }
}
