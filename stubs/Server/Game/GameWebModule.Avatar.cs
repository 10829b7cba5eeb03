// Stand-in for the game's web API (006_GARRAREX's WebServices): the player's pictures (media): an upload asks for a
// slot (an image id and the address to put the PNG to), the PNG put there is kept in memory with its owner and type,
// served back from that address, and deleted by its owner; the newest profile headshot is the player's picture, served
// where the game fetches players' pictures (/cdn/profile/<user id>_<size>.png); the token each stored object carries.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        /// <summary>One picture: its owner, its type ("look", "profile_headshot", …) and its PNG (null until put).</summary>
        private sealed class MediaImage
        {
            public long Owner;
            public string Type;
            public byte[] Png;
        }

        private readonly Dictionary<string, MediaImage> m_Media = new Dictionary<string, MediaImage>();
        private int m_MediaCount;

        /// <summary>Each player's picture: the image id of his newest profile headshot.</summary>
        private readonly Dictionary<long, string> m_ProfilePictures = new Dictionary<long, string>();

        private void RegisterAvatarRoutes()
        {
            WithSession("media/1/image/1/upload", MediaUpload);
            WithSession("media/1/image/1/delete", MediaDelete);
            m_App.MapPut("/media/{imageId}", (string imageId, HttpContext context) => MediaPutAsync(imageId, context));
            m_App.MapGet("/media/{imageId}", (string imageId) => MediaGet(imageId));
            m_App.MapGet("/cdn/profile/{file}", (string file) => ProfilePictureGet(file));
        }

        /// <summary>A stored object's token: an unsigned JWT whose payload is the object's data (the game decodes it, checks nothing).</summary>
        private static string ObjectToken(JsonNode data)
        {
            static string Part(string text) => Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            return Part("{\"alg\":\"none\",\"typ\":\"JWT\"}") + "." + Part(data?.ToJsonString() ?? "{}") + ".";
        }

        /// <summary>A slot for a picture of that type: its id and the address the PNG goes to.</summary>
        private GameReply MediaUpload(GameCall call)
        {
            string type = call.Text("type");
            if (string.IsNullOrEmpty(type) || call.Long("size") <= 0)
            {
                return GameReply.Error(400, "no picture");
            }
            string imageId;
            lock (m_Media)
            {
                imageId = "img" + call.Account.UserId + "_" + (++m_MediaCount);
                m_Media[imageId] = new MediaImage { Owner = call.Account.UserId, Type = type };
            }
            string url = call.Context.Request.Scheme + "://" + call.Context.Request.Host.Value + "/media/" + imageId;
            // The address goes by both names the game reads it under (Valmetix.AnimatedProfilePicture reads "uri").
            return GameReply.Ok(new JsonObject { ["image_id"] = imageId, ["url"] = url, ["uri"] = url });
        }

        /// <summary>The PNG for a slot handed out; a slot nobody asked for, or one already filled, is refused.</summary>
        private async Task<IResult> MediaPutAsync(string imageId, HttpContext context)
        {
            using var body = new MemoryStream();
            await context.Request.Body.CopyToAsync(body);
            lock (m_Media)
            {
                if (!m_Media.TryGetValue(imageId, out MediaImage image) || image.Png != null)
                {
                    return Results.NotFound();
                }
                if (body.Length == 0)
                {
                    return Results.BadRequest();
                }
                image.Png = body.ToArray();
                if (image.Type == "profile_headshot")
                {
                    m_ProfilePictures[image.Owner] = imageId;
                }
            }
            return Results.Ok();
        }

        private IResult MediaGet(string imageId)
        {
            lock (m_Media)
            {
                return m_Media.TryGetValue(imageId, out MediaImage image) && image.Png != null ? Results.File(image.Png, "image/png") : Results.NotFound();
            }
        }

        /// <summary>A player's picture where the game fetches it ("&lt;user id&gt;_&lt;size&gt;.png", one PNG for each size): his newest headshot.</summary>
        private IResult ProfilePictureGet(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file ?? string.Empty);
            int sizeAt = name.LastIndexOf('_');
            lock (m_Media)
            {
                return sizeAt > 0 && long.TryParse(name.Substring(0, sizeAt), out long userId) && m_ProfilePictures.TryGetValue(userId, out string imageId)
                    && m_Media.TryGetValue(imageId, out MediaImage image) && image.Png != null ? Results.File(image.Png, "image/png") : Results.NotFound();
            }
        }

        /// <summary>Deletes one of the caller's own pictures (404 for another's or one that is not there).</summary>
        private GameReply MediaDelete(GameCall call)
        {
            string imageId = call.Text("image_id") ?? string.Empty;
            lock (m_Media)
            {
                if (!m_Media.TryGetValue(imageId, out MediaImage image) || image.Owner != call.Account.UserId)
                {
                    return GameReply.Error(404, "image not found");
                }
                m_Media.Remove(imageId);
                if (m_ProfilePictures.TryGetValue(call.Account.UserId, out string picture) && picture == imageId)
                {
                    m_ProfilePictures.Remove(call.Account.UserId);
                }
            }
            return GameReply.Ok();
        }
    }
}
