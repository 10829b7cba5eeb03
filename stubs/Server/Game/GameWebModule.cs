// Stand-in for the game's web API and CDN (006_GARRAREX's WebServices and its file downloads): answers the routes the
// game calls ("service/1/resource/1/action", a JSON body in, a JSON object out) from GameData, and serves the CDN's
// files (localisation, item database, configuration) under /cdn/ from the cdn folder beside this file (the English
// texts and item database for a language without its own).
// Every route except the few a player calls before signing in needs a session: the X-Norravik-JWTSession header
// with a token this server issued, whose session is still open (401 otherwise).
// Settings (appsettings, environment GameWeb__X or --GameWeb:X=...): GameWeb:Maintenance:Login and
// GameWeb:Maintenance:Register (true closes them), GameWeb:Maintenance:Message, GameWeb:Maintenance:Seconds,
// GameWeb:DataFolder (the folder holding Data/seed.json and cdn/), GameWeb:SessionHours, GameWeb:SmartFoxPort and
// GameWeb:SmartFoxSslPort (the zone the restricted entries name when another host runs it), GameWeb:Tutorials (true:
// the configuration served with cdn/config/tutorials.json over it, the tutorials and the to-do list on).
// GameWeb:LoginFlow:ShowNewLogin (true: the restricted entries name LoginFlow, the new login in place of the welcome).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        public const string JWTSessionHeader = "X-Norravik-JWTSession";

        private readonly Dictionary<string, Func<GameCall, GameReply>> m_PublicRoutes = new Dictionary<string, Func<GameCall, GameReply>>();
        private readonly Dictionary<string, Func<GameCall, GameReply>> m_SessionRoutes = new Dictionary<string, Func<GameCall, GameReply>>();
        private readonly HashSet<string> m_ConsentRoutes = new HashSet<string>();

        public GameData Data { get; }
        public GameJwt Jwt { get; }
        public IConfiguration Settings { get; }
        public string DataFolder { get; }
        public string CdnFolder => Path.Combine(DataFolder, "cdn");
        public TimeSpan SessionLength { get; }

        private static readonly ConditionalWeakTable<WebApplication, GameWebModule> s_Modules = new ConditionalWeakTable<WebApplication, GameWebModule>();

        /// <summary>The module mapped on this server (the SmartFox stand-in checks its login signatures there).</summary>
        public static GameWebModule Of(WebApplication app) => s_Modules.TryGetValue(app, out GameWebModule module) ? module : null;

        private readonly WebApplication m_App;

        private GameWebModule(WebApplication app)
        {
            m_App = app;
            IConfiguration settings = app.Configuration;
            Settings = settings;
            DataFolder = settings["GameWeb:DataFolder"] ?? SourceFolder();
            SessionLength = TimeSpan.FromHours(double.TryParse(settings["GameWeb:SessionHours"], out double hours) ? hours : 12);
            Data = GameData.Load(Path.Combine(DataFolder, "Data", "seed.json"));
            Jwt = new GameJwt(RandomNumberGenerator.GetBytes(32));
            RegisterRoutes();
        }

        private static string SourceFolder([CallerFilePath] string path = "") => Path.GetDirectoryName(path);

        public static GameWebModule Map(WebApplication app)
        {
            var module = new GameWebModule(app);
            s_Modules.Add(app, module);

            app.MapGet("/cdn/{**path}", (string path, HttpContext context) => module.ServeFile(path, context));
            app.Map("/{service}/{version:int}/{**rest}", context => module.HandleAsync(context));
            app.Map("/ugc/{**rest}", context => module.HandleAsync(context));
            return module;
        }

        /// <summary>The JSON object of a file laid over another: each of its entries in place of the other's.</summary>
        private static JsonObject Overlay(JsonObject under, string file)
        {
            foreach (KeyValuePair<string, JsonNode> entry in JsonNode.Parse(File.ReadAllText(file)).AsObject())
            {
                under[entry.Key] = entry.Value?.DeepClone();
            }
            return under;
        }

        /// <summary>A CDN file; the configuration names this host where it names the default one (127.0.0.1:5080).</summary>
        private IResult ServeFile(string path, HttpContext context)
        {
            string root = Path.GetFullPath(CdnFolder);
            string file = Path.GetFullPath(Path.Combine(root, path ?? string.Empty));
            if (!File.Exists(file) && Regex.IsMatch(path ?? string.Empty, @"^(localisation/[\w-]+\.json|content/asset_db/Database\d+/Life\w+\.db2|legal/\w+_[A-Za-z-]*\.txt)$"))
            {
                // A language the game offers with no file of its own: the English texts, item database or legal text in its place (a placeholder, as missing art is).
                file = path.EndsWith(".txt", StringComparison.Ordinal) ? Regex.Replace(file, @"_[A-Za-z-]*\.txt$", "_en.txt")
                    : Path.Combine(Path.GetDirectoryName(file), path.EndsWith(".json", StringComparison.Ordinal) ? "en.json" : "LifeEnglish.db2");
            }
            if (!file.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(file))
            {
                return Results.NotFound();
            }
            if (path.StartsWith("localisation/", StringComparison.Ordinal) && Path.GetFileName(file) != "en.json")
            {
                // A language's own texts over the English ones: a key its file lacks shows in English (a placeholder, as above), not as the key.
                return Results.Text(Overlay(JsonNode.Parse(File.ReadAllText(Path.Combine(root, "localisation", "en.json"))).AsObject(), file).ToJsonString(), "application/json");
            }
            if (path == "config/config.json")
            {
                string text = File.ReadAllText(file).Replace("127.0.0.1:5080", context.Request.Host.Value);
                if (Setting("GameWeb:Tutorials"))
                {
                    // The tutorials and the new player's to-do list switched on: config/tutorials.json over the configuration.
                    text = Overlay(JsonNode.Parse(text).AsObject(), Path.Combine(root, "config", "tutorials.json")).ToJsonString();
                }
                return Results.Text(text, "application/json");
            }
            string type = Path.GetExtension(file) == ".json" ? "application/json" : "application/octet-stream";
            return Results.File(file, type);
        }

        private void Public(string route, Func<GameCall, GameReply> handler) => m_PublicRoutes.Add(route, handler);

        private void WithSession(string route, Func<GameCall, GameReply> handler) => m_SessionRoutes.Add(route, handler);

        private async Task HandleAsync(HttpContext context)
        {
            string route = context.Request.Path.Value.TrimStart('/');
            GameReply reply;
            try
            {
                reply = await AnswerAsync(context, route);
            }
            catch (JsonException)
            {
                reply = GameReply.Error(400, "invalid json");
            }

            context.Response.StatusCode = reply.Status;
            foreach (KeyValuePair<string, string> header in reply.Headers)
            {
                context.Response.Headers[header.Key] = header.Value;
            }
            if (reply.Body != null)
            {
                context.Response.ContentType = "application/json";
                await context.Response.WriteAsync(reply.Body.ToJsonString());
            }
        }

        private async Task<GameReply> AnswerAsync(HttpContext context, string route)
        {
            bool isPublic = m_PublicRoutes.TryGetValue(route, out Func<GameCall, GameReply> handler);
            if (!isPublic && !m_SessionRoutes.TryGetValue(route, out handler))
            {
                return GameReply.Error(404, "unknown route");
            }

            var call = new GameCall { Data = Data, Module = this, Context = context, Body = new JsonObject() };
            if (context.Request.ContentLength != 0 && !HttpMethods.IsGet(context.Request.Method))
            {
                string text = await new StreamReader(context.Request.Body, Encoding.UTF8).ReadToEndAsync();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    // A form-encoded body (the game's Helpshift link request) is read as its fields.
                    call.Body = context.Request.HasFormContentType
                        ? new JsonObject(Microsoft.AspNetCore.WebUtilities.QueryHelpers.ParseQuery(text).Select(field => KeyValuePair.Create(field.Key, (JsonNode)(string)field.Value)))
                        : JsonNode.Parse(text) as JsonObject ?? new JsonObject();
                }
            }

            lock (Data.Lock)
            {
                ReadSession(call);
                if (!isPublic)
                {
                    if (call.Account == null)
                    {
                        return GameReply.Error(401, "session invalid");
                    }
                    if (call.Session.Id.StartsWith("consent-", StringComparison.Ordinal) && !m_ConsentRoutes.Contains(route))
                    {
                        return GameReply.Error(451, "consent required", ConsentsBody(call.Account));
                    }
                }
                return handler(call);
            }
        }

        /// <summary>Reads the session named by the JWT header, when it is one this server issued and still holds.</summary>
        private void ReadSession(GameCall call)
        {
            string token = call.Context.Request.Headers[JWTSessionHeader];
            if (!Jwt.TryRead(token, out long userId, out string sessionId))
            {
                return;
            }
            if (Data.Sessions.TryGetValue(sessionId, out GameSession session) && session.UserId == userId && session.Expires > DateTime.UtcNow
                && Data.Accounts.TryGetValue(userId, out Account account))
            {
                call.Session = session;
                call.Account = account;
                account.LastSeen = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
        }

        /// <summary>The player whose open session this token names (the message socket checks its callers with it).</summary>
        public bool TryReadSession(string token, out long userId)
        {
            lock (Data.Lock)
            {
                if (Jwt.TryRead(token, out userId, out string sessionId) && Data.Sessions.TryGetValue(sessionId, out GameSession session)
                    && session.UserId == userId && session.Expires > DateTime.UtcNow && !sessionId.StartsWith("consent-", StringComparison.Ordinal))
                {
                    return true;
                }
                userId = 0;
                return false;
            }
        }

        /// <summary>Opens a session; a consent-only one serves just the consent routes.</summary>
        public GameSession OpenSession(Account account, bool consentOnly = false)
        {
            string id = (consentOnly ? "consent-" : "s-") + Guid.NewGuid().ToString("N");
            DateTime expires = DateTime.UtcNow + SessionLength;
            var session = new GameSession
            {
                Id = id,
                UserId = account.UserId,
                Token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24)),
                Jwt = Jwt.Issue(account.UserId, id, expires),
                Expires = expires,
            };
            Data.Sessions[id] = session;
            if (!consentOnly)
            {
                account.SessionCount++;
            }
            return session;
        }

        private readonly byte[] m_MacKey = RandomNumberGenerator.GetBytes(32);

        private string Mac(string text)
        {
            using var hmac = new HMACSHA256(m_MacKey);
            return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        private bool Setting(string key) => bool.TryParse(Settings[key], out bool value) && value;
    }
}
