// Stand-in for the game's web API (006_GARRAREX's WebServices): the session tokens it hands out, HS256 JSON Web
// Tokens whose "sub" is the player's numeric user id and "sid" the session they belong to.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed class GameJwt
    {
        private readonly byte[] m_Secret;

        public GameJwt(byte[] secret)
        {
            m_Secret = secret;
        }

        public string Issue(long userId, string sessionId, DateTime expires)
        {
            var header = new JsonObject { ["alg"] = "HS256", ["typ"] = "JWT" };
            var payload = new JsonObject
            {
                ["sub"] = userId.ToString(),
                ["sid"] = sessionId,
                ["iat"] = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds(),
                ["exp"] = new DateTimeOffset(expires).ToUnixTimeSeconds(),
            };
            string unsigned = Encode(Encoding.UTF8.GetBytes(header.ToJsonString())) + "." + Encode(Encoding.UTF8.GetBytes(payload.ToJsonString()));
            return unsigned + "." + Encode(Sign(unsigned));
        }

        /// <summary>The user id and session id of a token this server signed that has not expired.</summary>
        public bool TryRead(string token, out long userId, out string sessionId)
        {
            userId = 0;
            sessionId = null;
            string[] parts = token?.Split('.');
            if (parts == null || parts.Length != 3)
            {
                return false;
            }
            byte[] expected = Sign(parts[0] + "." + parts[1]);
            byte[] given;
            try
            {
                given = Decode(parts[2]);
            }
            catch (FormatException)
            {
                return false;
            }
            if (!CryptographicOperations.FixedTimeEquals(expected, given))
            {
                return false;
            }
            try
            {
                using JsonDocument payload = JsonDocument.Parse(Decode(parts[1]));
                JsonElement root = payload.RootElement;
                if (root.GetProperty("exp").GetInt64() < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                {
                    return false;
                }
                sessionId = root.GetProperty("sid").GetString();
                return long.TryParse(root.GetProperty("sub").GetString(), out userId);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private byte[] Sign(string text)
        {
            using var hmac = new HMACSHA256(m_Secret);
            return hmac.ComputeHash(Encoding.UTF8.GetBytes(text));
        }

        private static string Encode(byte[] data) => Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        private static byte[] Decode(string text)
        {
            string padded = text.Replace('-', '+').Replace('_', '/');
            padded += new string('=', (4 - padded.Length % 4) % 4);
            return Convert.FromBase64String(padded);
        }
    }
}
