// Stand-in for the game's web API (006_GARRAREX's WebServices): one call as the server sees it, and its answer.
// Errors are answered as the game reads them: {"errors": [text], "error": text} and the x-norravik-error header.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace StubServer.Game
{
    public sealed class GameCall
    {
        public GameData Data;
        public GameWebModule Module;
        public HttpContext Context;
        public JsonObject Body;
        public Account Account;
        public GameSession Session;

        public string Text(string key) => Body[key] is JsonValue value && value.TryGetValue(out string text) ? text : Body[key]?.ToJsonString();

        public long Long(string key, long fallback = 0)
        {
            JsonNode node = Body[key];
            if (node is JsonValue value)
            {
                if (value.TryGetValue(out long number))
                {
                    return number;
                }
                if (value.TryGetValue(out string text) && long.TryParse(text, out number))
                {
                    return number;
                }
            }
            return fallback;
        }

        public bool Bool(string key) => Body[key] is JsonValue value && value.TryGetValue(out bool flag) && flag;
    }

    public sealed class GameReply
    {
        public int Status = StatusCodes.Status200OK;
        public JsonNode Body;
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();

        public static GameReply Ok(JsonNode body = null) => new GameReply { Body = body ?? new JsonObject() };

        public static GameReply Error(int status, string error, JsonObject extra = null)
        {
            JsonObject body = extra ?? new JsonObject();
            body["error"] = error;
            body["errors"] = new JsonArray(error);
            var reply = new GameReply { Status = status, Body = body };
            reply.Headers["x-norravik-error"] = error;
            return reply;
        }
    }
}
