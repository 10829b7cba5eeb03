using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Social006
{
    /// <summary>
    /// I08's animated picture (Valmetix.AnimatedProfilePicture) as players see it, in a build configured for the private
    /// server (override.editor.ini, as A19's test writes it): a GIF put as a player's profile headshot (the upload slot,
    /// then the put to its address, as the game's upload does) is his animated picture; his profile asks the server for
    /// its meta, plays the GIF frame by frame on the profile picture: the player's own on his profile and in the
    /// editor, the friend's on the friend's profile.
    /// </summary>
    public class AnimatedPictureTests
    {
        [Fact]
        public async Task MyProfileTheEditorAndAFriendsProfilePlayTheirGifs()
        {
            await using GameServer server = await GameServer.StartAsync();
            await PutGif(server, "player@example.com", "password1", Gif(new[] { 0xFF0000, 0x00FF00, 0x0000FF }));
            await PutGif(server, "friend@example.com", "password2", Gif(new[] { 0xFFFF00, 0x00FFFF }));
            string root = PrivateServerRoot(server);

            const string mine = "  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/ImgProfile";
            const string editor = "  @UGUI(Clone)/Canvas/Panel_ProfileEdit2(Clone)/ImgProfilePicture";
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnProfile/Btn\nuntil DetailPanel/TxtFriendCode\n"
                + $"until \"#FF0000FF{mine}\"\nscreen\nuntil \"#00FF00FF{mine}\"\nscreen\nuntil \"#0000FFFF{mine}\"\nscreen\n"
                + $"click DetailPanel/BtnEdit\nuntil \"#00FF00FF{editor}\"\nscreen\nuntil \"#0000FFFF{editor}\"\nscreen\n"
                + "click Panel_ProfileEdit2(Clone)/BtnClose\nuntil no Panel_ProfileEdit2(Clone)\nclick Panel_Profile2(Clone)/BtnClose\nuntil no Panel_Profile2(Clone)\n"
                + "click BtnFriends/Btn\nuntil Container/1002/Btn\nclick Container/1002/Btn\nuntil Unfriend\nclick ButtonGroupParent/ButtonPrefab(Clone)/Button\n"
                + $"until \"#FFFF00FF{mine}\"\nscreen\nuntil \"#00FFFFFF{mine}\"\nscreen\nquit\n", "--root " + root);
            Directory.Delete(root, true);

            Assert.Contains("Avakin animated picture gif 4x4 3 frames", output);
            foreach (string colour in new[] { "#FF0000FF", "#00FF00FF", "#0000FFFF" })
            {
                string screen = FriendsListTests.ScreenAfter(output, $"until: saw \"{colour}{mine}\"");
                Assert.Matches("image \"Avakin profile gif\" 4x4 middle #[0-9A-F]{8}" + Regex.Escape(mine), screen);
                Assert.Contains("text \"My profile\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/TxtTitle", screen);
            }
            foreach (string colour in new[] { "#00FF00FF", "#0000FFFF" })
            {
                Assert.Matches("image \"Avakin profile gif\" 4x4 middle #[0-9A-F]{8}" + Regex.Escape(editor), FriendsListTests.ScreenAfter(output, $"until: saw \"{colour}{editor}\""));
            }

            Assert.Contains("Avakin animated picture gif 4x4 2 frames", output);
            foreach (string colour in new[] { "#FFFF00FF", "#00FFFFFF" })
            {
                string screen = FriendsListTests.ScreenAfter(output, $"until: saw \"{colour}{mine}\"");
                Assert.Matches("image \"Avakin profile gif\" 4x4 middle #[0-9A-F]{8}" + Regex.Escape(mine), screen);
                Assert.Contains("text \"Friend\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/TxtName", screen);
            }
        }

        /// <summary>
        /// A GIF of one frame is no animated picture (the server's meta says so and the game keeps to the still): the
        /// friend's profile shows his picture without playing anything.
        /// </summary>
        [Fact]
        public async Task AGifOfOneFrameIsNoAnimatedPicture()
        {
            await using GameServer server = await GameServer.StartAsync();
            await PutGif(server, "friend@example.com", "password2", Gif(new[] { 0xFFFF00 }));
            string root = PrivateServerRoot(server);

            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click BtnFriends/Btn\nuntil Container/1002/Btn\nclick Container/1002/Btn\nuntil Unfriend\nclick ButtonGroupParent/ButtonPrefab(Clone)/Button\n"
                + "until \"text \\\"Friend\\\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/TxtName\"\nwait 1s\nscreen\nquit\n", "--root " + root);
            Directory.Delete(root, true);

            using var http = new HttpClient();
            JsonObject meta = JsonNode.Parse(await http.GetStringAsync(server.Url + "api/animated/profile/1002")).AsObject();
            Assert.False((bool)meta["animated"]);
            Assert.Equal(1, (int)meta["frames"]);
            Assert.DoesNotContain("Avakin animated picture gif", output);
            Assert.DoesNotContain("Avakin profile gif", PlayerRun.LastScreen(output));
        }

        /// <summary>A player folder whose streaming override.editor.ini names this server as the private server.</summary>
        internal static string PrivateServerRoot(GameServer server)
        {
            var api = new Uri(server.Url);
            string root = Path.Combine(Path.GetTempPath(), "ta-anipic-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "streaming"));
            File.WriteAllText(Path.Combine(root, "streaming", "override.editor.ini"),
                "Container.Core.Connection.Server = " + api.Host + "\nContainer.Core.Connection.SockPort = " + server.SmartFoxPort
                + "\nAPI.Lorlaren.Port = " + api.Port + "\n");
            return root;
        }

        /// <summary>Puts the GIF as the account's profile headshot, as the game's upload does: a slot, then the put to its address.</summary>
        internal static async Task PutGif(GameServer server, string email, string password, byte[] gif)
        {
            string session = await FriendActionsTests.Session(server, email, password);
            (HttpStatusCode status, JsonObject slot) = await FriendActionsTests.Call(server, "media/1/image/1/upload", new { type = "profile_headshot", size = gif.Length }, session);
            Assert.Equal(HttpStatusCode.OK, status);
            using var http = new HttpClient();
            HttpResponseMessage put = await http.PutAsync((string)slot["uri"], new ByteArrayContent(gif));
            Assert.Equal(HttpStatusCode.OK, put.StatusCode);
        }

        /// <summary>
        /// A 4x4 GIF with one frame of each colour (0xRRGGBB), each shown half a second: a global palette of the colours,
        /// each frame's pixels coded as 3-bit LZW codes (a clear code before every two pixels keeps the code size).
        /// </summary>
        internal static byte[] Gif(int[] colours)
        {
            var gif = new List<byte> { (byte)'G', (byte)'I', (byte)'F', (byte)'8', (byte)'9', (byte)'a', 4, 0, 4, 0, 0x81, 0, 0 };
            for (int i = 0; i < 4; i++)
            {
                int colour = i < colours.Length ? colours[i] : 0;
                gif.AddRange(new[] { (byte)(colour >> 16), (byte)(colour >> 8), (byte)colour });
            }
            for (int frame = 0; frame < colours.Length; frame++)
            {
                gif.AddRange(new byte[] { 0x21, 0xF9, 4, 0, 50, 0, 0, 0 });
                gif.AddRange(new byte[] { 0x2C, 0, 0, 0, 0, 4, 0, 4, 0, 0, 2 });
                var codes = new List<int>();
                for (int pixel = 0; pixel < 16; pixel += 2)
                {
                    codes.AddRange(new[] { 4, frame, frame });
                }
                codes.Add(5);
                var data = new List<byte>();
                int bits = 0, count = 0;
                foreach (int code in codes)
                {
                    bits |= code << count;
                    for (count += 3; count >= 8; count -= 8, bits >>= 8)
                    {
                        data.Add((byte)bits);
                    }
                }
                if (count > 0)
                {
                    data.Add((byte)bits);
                }
                gif.Add((byte)data.Count);
                gif.AddRange(data);
                gif.Add(0);
            }
            gif.Add(0x3B);
            return gif.ToArray();
        }
    }
}
