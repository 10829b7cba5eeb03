using System.Threading.Tasks;
using Xunit;

namespace Tests.Settings006
{
    /// <summary>
    /// The Audio page's streaming-music toggle is kept where the music player reads it: closing the settings saves the
    /// player's settings document (the `life_settings` user entry) with the toggle under user_settings.sc.
    /// </summary>
    public class StreamingMusicSettingTests
    {
        [Fact]
        public async Task TheStreamingMusicToggleIsKeptWhereTheMusicPlayerReadsIt()
        {
            await using GameServer server = await GameServer.StartAsync();
            PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + SettingsTests.ToTheSettings
                + "click NavButtonView_Tab_Audio\nuntil Settings_StreamingMusic\nclick Settings_StreamingMusic/ToggleWidget/Button\n"
                + "wait 5\nclick BtnClose\nuntil no Panel_Settings\nwait 1s\nquit\n");
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.True((bool)data.Accounts[1001].UserEntries["life_settings"]["user_settings"]["sc"]);
            }
        }
    }
}
