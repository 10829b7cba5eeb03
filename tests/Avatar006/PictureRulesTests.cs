/*
 * Checks the server's media and object routes over HTTP. Two logged-in accounts are used to test a
 * picture's life: an upload request returns a slot, the PNG is PUT to it once, read back, refused
 * to a non-owner and deleted by its owner. A stored Look is also checked: its returned token's
 * payload must carry the name and character that were sent.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Avatar006
{
    /// <summary>
    /// The rules the outfit snapshots and profile pictures rest on (the server stand-in's media routes): an upload asks
    /// for a slot, the PNG goes only to a slot handed out and only once, only its owner deletes a picture, and a stored
    /// look carries the token the wardrobe reads its config from.
    /// </summary>
    public class PictureRulesTests : Web006.GameServerHarness
    {
        [Fact]
        public async Task APictureGoesToItsSlotOnceAndOnlyItsOwnerDeletesIt()
        {
            // A second account is needed so a delete by someone other than the owner can be tried.
            string player = await Login("player@example.com", "password1");
            string friend = await Login("friend@example.com", "password2");

            (HttpStatusCode empty, _) = await Call("media/1/image/1/upload", new { type = "look", size = 0 }, player);
            Assert.Equal(HttpStatusCode.BadRequest, empty);

            (HttpStatusCode status, JsonObject slot) = await Call("media/1/image/1/upload", new { type = "look", size = 4 }, player);
            Assert.Equal(HttpStatusCode.OK, status);
            string imageId = (string)slot["image_id"];
            // The returned url ends in /media/ plus the slot's id, which is the path the PUT and
            // GET below use.
            Assert.EndsWith("/media/" + imageId, (string)slot["url"]);

            var png = new byte[] { 0x89, 0x50, 0x4E, 0x47 };
            // A PUT to an id never handed out is answered 404, not accepted.
            Assert.Equal(HttpStatusCode.NotFound, (await m_Http.PutAsync("media/nobody_asked", new ByteArrayContent(png))).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await m_Http.PutAsync("media/" + imageId, new ByteArrayContent(png))).StatusCode);
            // The second PUT to the same slot gets 404, so a slot takes exactly one upload.
            Assert.Equal(HttpStatusCode.NotFound, (await m_Http.PutAsync("media/" + imageId, new ByteArrayContent(png))).StatusCode);
            // The stored bytes come back unchanged from a GET on the same path.
            Assert.Equal(png, await m_Http.GetByteArrayAsync("media/" + imageId));

            (HttpStatusCode other, _) = await Call("media/1/image/1/delete", new { image_id = imageId }, friend);
            // The friend's delete gets 404 rather than a permission error, and the picture stays
            // in place for the owner's delete.
            Assert.Equal(HttpStatusCode.NotFound, other);
            (HttpStatusCode own, _) = await Call("media/1/image/1/delete", new { image_id = imageId }, player);
            Assert.Equal(HttpStatusCode.OK, own);
            Assert.Equal(HttpStatusCode.NotFound, (await m_Http.GetAsync("media/" + imageId)).StatusCode);
        }

        [Fact]
        public async Task AStoredLookCarriesItsConfigInItsToken()
        {
            string player = await Login("player@example.com", "password1");
            (HttpStatusCode status, JsonObject stored) = await Call("obj/1/object/1/add", new { type = "Look", data = new { name = "Party", character = "female01" } }, player);
            Assert.Equal(HttpStatusCode.OK, status);
            // The token's middle dot-separated part is base64url; swapping '-' and '_' back to '+'
            // and '/' makes it plain base64.
            string payload = ((string)stored["jwt"]).Split('.')[1].Replace('-', '+').Replace('_', '/');
            // Pads to a multiple of 4 for Convert.FromBase64String: a length of 22 gets (4 - 2) %
            // 4 = 2 '=' signs, while a length of 24 gets (4 - 0) % 4 = 0.
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            JsonObject config = JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload))).AsObject();
            Assert.Equal("Party", (string)config["name"]);
            Assert.Equal("female01", (string)config["character"]);
        }
    }
}
