using System.Threading.Tasks;
using StubServer.SmartFox;
using Xunit;

namespace Tests.Rewards006
{
    /// <summary>
    /// L07 a custom advert: in a room, the room's script (the SmartFox stand-in's back office) offers the player a video
    /// for a reward through his client proxy's custom advert panel (State_CustomAdvert, Panel_CustomAdvert); no advert is
    /// ever available, so the video box shows "Not available" and cannot be pressed; Back closes it and tells the room.
    /// </summary>
    public class CustomAdvertTests
    {
        const string Panel = "@UGUI(Clone)/Canvas/Panel_CustomAdvert(Clone)/";

        [Fact]
        public async Task TheOfferedVideoIsNotAvailable_BackClosesIt()
        {
            await using GameServer server = await GameServer.StartAsync();
            SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
            using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
            player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
            await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

            Assert.True(zone.OfferCustomAdvert("1001", "Free coins", "Watch a video to earn coins.", "50 Avacoins"));
            player.Send("until \"Not available\" 60s\nscreen\n");
            string offered = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 1));
            Assert.Contains("game states: State_CustomAdvert", offered);
            Assert.Contains("text \"Free coins\"  " + Panel + "TxtTitle", offered);
            Assert.Contains("text \"Watch a video to earn coins.\"  " + Panel + "TxtDescription", offered);
            Assert.Contains("text \"50 Avacoins\"  " + Panel + "OptionViewHolder/OptionViewFree/TxtReward", offered);
            Assert.Contains("button \"Not available\" (disabled)  " + Panel + "OptionViewHolder/OptionViewFree/ButtonObj/Button", offered);
            Assert.True(zone.HasCustomAdvertOpen("1001"));

            string closed = PlayerRun.LastScreen(player.End("click Panel_CustomAdvert(Clone)/BtnBack\nuntil no Panel_CustomAdvert(Clone)\nscreen\nquit\n"));
            Assert.Contains("game states: none (app state Live)", closed);
            for (int i = 0; i < 100 && zone.HasCustomAdvertOpen("1001"); i++)
            {
                await Task.Delay(100);
            }
            Assert.False(zone.HasCustomAdvertOpen("1001"));
        }
    }
}
