using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Avatar006
{
    /// <summary>
    /// B05 as the player meets it: leaving the market feed the game takes the avatar's portrait by itself and uploads it
    /// as his profile headshot (the server keeps the PNG); Edit's Profile Picture then only says the picture shows this
    /// avakin. For a second avatar (New Avakin, Create) Profile Picture asks, Yes takes and uploads a new portrait
    /// ("Profile picture updated"). In photo mode the Portrait takes a headshot for the profile.
    /// </summary>
    public class ProfilePictureTests
    {
        [Fact]
        public async Task ThePortraitIsTakenByItselfAndRetakenForAnotherAvatar()
        {
            await using GameServer server = await GameServer.StartAsync();
            using var http = new HttpClient();

            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd);
            await player.SeenAsync("until: saw \"Panel_Frontend2(Clone)/TravelCell\"");
            // The portrait taken by itself is on the server before Edit is opened.
            for (int i = 0; i < 300 && !(await http.GetAsync(server.Url + "media/img1001_1")).IsSuccessStatusCode; i++)
            {
                await Task.Delay(100);
            }
            string output = player.End("click BtnEdit/Btn\nuntil Panel_EditAvakinFront(Clone)/BtnEdit\n"
                + "click Profile Picture\nuntil \"Your profile picture already shows this avakin.\"\nscreen\nclick Continue\n"
                + "until no \"Your profile picture already shows this avakin.\"\nclick New Avakin\nuntil Panel_EditAvakinCreate(Clone)/BtnCreate\n"
                + "click Create\nuntil \"text \\\"2/2\\\"\"\nclick Profile Picture\nuntil \"Take a new profile picture of this avakin?\"\nscreen\n"
                + "click Yes\nuntil \"Profile picture updated\"\nscreen\nquit\n");
            Assert.Contains("button \"Continue\"", EditStyleTests.FirstScreenAfter(output, "until: saw \"Your profile picture already shows this avakin.\""));
            string ask = EditStyleTests.FirstScreenAfter(output, "until: saw \"Take a new profile picture of this avakin?\"");
            Assert.Contains("button \"Yes\"", ask);
            Assert.Contains("button \"No\"", ask);
            Assert.Contains("text \"Profile picture updated\"", PlayerRun.LastScreen(output));

            // The server kept both portraits: the one taken by itself and the one taken on request.
            foreach (string image in new[] { "img1001_1", "img1001_2" })
            {
                byte[] png = await http.GetByteArrayAsync(server.Url + "media/" + image);
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
            }
        }

        /// <summary>
        /// B05's headshot: in a room, photo mode's Portrait (State_PhotoMode_Portrait), Take Photo (the profile snapshot,
        /// Panel_PhotoSnapshot_Profile), Use as Profile Picture uploads it; the server serves it where the game fetches
        /// players' pictures.
        /// </summary>
        [Fact]
        public async Task AHeadshotTakenInPhotoModeBecomesTheProfilePicture()
        {
            await using GameServer server = await GameServer.StartAsync();
            using var http = new HttpClient();
            Assert.False((await http.GetAsync(server.Url + "cdn/profile/1001_128.png")).IsSuccessStatusCode);

            const string Drawer = "Panel_LiveDrawer(Clone)/Drawer/ContentArea/SquaredButtons/Container/";
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.InRoom + "until " + Drawer + "cell_Snapshot\nclick " + Drawer + "cell_Snapshot/Button\n"
                + "until InfoPanel/BtnBack 60s\nclick InfoPanel/BtnBack\nuntil no InfoPanel/BtnBack 60s\nclick Portrait\nuntil Panel_PhotoMode_Portrait(Clone)/BtnTakePhoto\n"
                + "click Take Photo\nuntil BtnMakeProfile\nscreen\nclick Use as Profile Picture\nuntil \"Profile picture updated\"\nquit\n", "--deeplink avakinlife://area/1");
            string shot = EditStyleTests.FirstScreenAfter(output, "until: saw \"BtnMakeProfile\"");
            Assert.Contains("game states: State_PhotoMode [State_PhotoMode_Portrait > State_PhotoSnapshot]", output);
            Assert.Contains("button \"Use as Profile Picture\"  @UGUI(Clone)/Canvas/Panel_PhotoSnapshot_Profile(Clone)/UI/BtnMakeProfile", shot);
            Assert.Contains("until: saw \"Profile picture updated\"", output);

            byte[] png = await http.GetByteArrayAsync(server.Url + "cdn/profile/1001_128.png");
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
        }
    }
}
