// Stand-in for the game's SmartFox server: a TCP listener on 127.0.0.1 (port 9600, and the "SSL" port
// 9599 speaking the same plain protocol) for the SmartFox client stand-in (stubs/Libs/SmartFox). Each
// frame is a 4-byte big-endian length and that many bytes of UTF-8 JSON; see SmartFoxClient.cs for the
// messages. Zone "Life" only; rooms, users, messages, variables and NetActor actions live in
// SmartFoxZone, in memory; its back office (a room script's part) answers on the web server's /smartfox/admin/*.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;

namespace StubServer.SmartFox
{
    /// <summary>
    /// Settings: SmartFox:Port (default 9600; 0 picks a free port), SmartFox:SslPort (default 9599,
    /// -1 for none), SmartFox:Secret (the key of the login signature, shared with the web API's
    /// GetSFSLoginToken through SignatureFor), SmartFox:Host (the host named in the address handed
    /// back at login, default 127.0.0.1).
    /// </summary>
    public sealed class SmartFoxServer
    {
        public const string DefaultSecret = "stub-sfs-secret";

        private static readonly ConditionalWeakTable<WebApplication, SmartFoxServer> s_Servers = new();

        private readonly List<TcpListener> m_Listeners = new();
        private readonly CancellationTokenSource m_Stop = new();
        private readonly int m_Port;
        private readonly int m_SslPort;

        public SmartFoxZone Zone { get; }

        /// <summary>The plain port actually bound (after Start).</summary>
        public int Port { get; private set; }

        /// <summary>The "SSL" port actually bound (after Start); -1 for none.</summary>
        public int SslPort { get; private set; } = -1;

        public SmartFoxServer(SmartFoxZone lZone, int lPort, int lSslPort)
        {
            Zone = lZone;
            m_Port = lPort;
            m_SslPort = lSslPort;
        }

        /// <summary>Maps the SmartFox server on the app: it listens while the app runs.</summary>
        public static void Map(WebApplication app)
        {
            var config = app.Configuration;
            var secret = config["SmartFox:Secret"] ?? DefaultSecret;
            var host = config["SmartFox:Host"] ?? "127.0.0.1";
            var zone = new SmartFoxZone(secret, host) { AreaSource = id => WebArea(app, id), AreaVisited = id => WebVisit(app, id), UserSource = name => WebUser(app, name), AreaIdsSource = () => WebAreaIds(app), GiftPayment = (name, gift) => long.TryParse(name, out var userId) && Game.GameWebModule.Of(app)?.PayForGift(userId, gift) == true, ItemsSource = name => WebItems(app, name) };
            zone.PetkinSource = name => Game.GameWebModule.Of(app)?.FavouritePetkin(name);
            zone.UdpAreas.UnionWith((config["SmartFox:UdpAreas"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse));
            foreach (var area in config.GetSection("SmartFox:Aux").GetChildren())
                foreach (var field in area.GetChildren())
                    zone.SetAuxData(int.Parse(area.Key), field.Key, field.Value);
            var server = new SmartFoxServer(zone, config.GetValue("SmartFox:Port", 9600), config.GetValue("SmartFox:SslPort", 9599));
            s_Servers.AddOrUpdate(app, server);
            app.Lifetime.ApplicationStarted.Register(server.Start);
            app.Lifetime.ApplicationStopping.Register(server.Stop);
            MapAdmin(app, zone);
        }

        /// <summary>
        /// The zone's back office over HTTP, /smartfox/admin/*, for a person to play a room script's part: each route one
        /// back-office call with its arguments as a JSON body, answering what the call answers; "replies" lists what the
        /// players' clients sent back in a room (their notifications and NetActor events).
        /// </summary>
        private static void MapAdmin(WebApplication app, SmartFoxZone zone)
        {
            var admin = app.MapGroup("/smartfox/admin");
            admin.MapPost("/actor-actions", (JsonObject body) =>
                Results.Ok(zone.SendActorActions((string)body["room"], (string)body["actor"], body["actions"] as JsonArray ?? new JsonArray())));
            admin.MapPost("/client-action", (JsonObject body) =>
                Results.Ok(zone.SendClientAction((string)body["user"], (string)body["action"], body["parameters"] as JsonObject ?? new JsonObject())));
            admin.MapPost("/destinations", (JsonObject body) =>
                Results.Ok(zone.OfferDestinations((string)body["user"], (string)body["title"], (body["areas"] as JsonArray ?? new JsonArray()).Select(a => (int)a).ToArray())));
            admin.MapPost("/custom-advert", (JsonObject body) =>
                Results.Ok(zone.OfferCustomAdvert((string)body["user"], (string)body["title"], (string)body["description"], (string)body["reward"])));
            admin.MapGet("/custom-advert/{user}", (string user) => Results.Ok(zone.HasCustomAdvertOpen(user)));
            admin.MapPost("/gated-space", (JsonObject body) => Results.Ok(zone.OfferGatedSpace((string)body["user"], (int)body["area"])));
            admin.MapPost("/user-variables", (JsonObject body) =>
                Results.Ok(zone.SetUserVariables((string)body["user"], body["variables"] as JsonObject ?? new JsonObject())));
            admin.MapPost("/blocked", (JsonObject body) =>
                Results.Ok(zone.SetBlocked((string)body["user"], (body["blocked"] as JsonArray ?? new JsonArray()).Select(b => (string)b))));
            admin.MapPost("/ban", (JsonObject body) =>
            {
                zone.Ban((string)body["user"]);
                return Results.Ok();
            });
            admin.MapPost("/drop", (JsonObject body) => Results.Ok(zone.Drop((string)body["user"])));
            admin.MapPost("/message", (JsonObject body) =>
            {
                zone.SendAdminMessage((string)body["message"]);
                return Results.Ok();
            });
            admin.MapPost("/draining", (JsonObject body) =>
            {
                zone.SetDraining((bool)body["draining"]);
                return Results.Ok();
            });
            admin.MapGet("/rooms/{room}/users", (string room) => Results.Ok(zone.UsersIn(room)));
            admin.MapGet("/rooms/{room}/replies", (string room) =>
                Results.Ok(new JsonObject
                {
                    ["notified"] = new JsonArray(zone.NotifiedIn(room).Select(n => (JsonNode)n).ToArray()),
                    ["events"] = new JsonArray(zone.EventsIn(room).Select(e => (JsonNode)e).ToArray()),
                }));
            admin.MapGet("/users/{user}/movement", (string user) => Results.Ok(zone.LastMovementOf(user)));
        }

        /// <summary>The shop items a player owns as the web API keeps them; null when the user id is not an account.</summary>
        private static IReadOnlyCollection<string> WebItems(WebApplication app, string souqaId)
        {
            var module = Game.GameWebModule.Of(app);
            if (module == null || !long.TryParse(souqaId, out var userId))
                return null;
            lock (module.Data.Lock)
                return module.Data.Accounts.TryGetValue(userId, out var account) ? account.Items.ToList() : null;
        }

        /// <summary>The ids of the players' areas the web API keeps.</summary>
        private static IEnumerable<int> WebAreaIds(WebApplication app)
        {
            var module = Game.GameWebModule.Of(app);
            if (module == null)
                return null;
            lock (module.Data.Lock)
                return module.Data.Areas.Keys.Select(id => int.TryParse(id, out var n) ? n : 0).Where(n => n > 0).ToList();
        }

        /// <summary>A player's area as the web API keeps it ("n" or "name", the scene "h"."scene" or "scenePath").</summary>
        private static SfsArea WebArea(WebApplication app, int id)
        {
            var module = Game.GameWebModule.Of(app);
            if (module == null)
                return null;
            lock (module.Data.Lock)
            {
                if (!module.Data.Areas.TryGetValue(id.ToString(), out var area))
                    return null;
                var header = (System.Text.Json.Nodes.JsonObject)area.Header?.DeepClone();
                return new SfsArea
                {
                    Id = id,
                    Name = Text(header?["name"]) ?? Text(header?["n"]) ?? "area " + id,
                    ScenePath = Text(header?["h"]?["scene"]) ?? Text(header?["scenePath"]),
                    Owner = area.OwnerId.ToString(),
                    Header = header,
                    Layout = area.Layout?.DeepClone(),
                    Visits = area.Visits,
                    Rating = area.Ratings.Count == 0 ? 0 : area.Ratings.Values.Average(),
                };
            }
        }

        /// <summary>Counts a visit to the web API's area of this id.</summary>
        private static void WebVisit(WebApplication app, int id)
        {
            var module = Game.GameWebModule.Of(app);
            if (module == null)
                return;
            lock (module.Data.Lock)
            {
                if (module.Data.Areas.TryGetValue(id.ToString(), out var area))
                    area.Visits++;
            }
        }

        /// <summary>
        /// A player's user variables as the web API's account gives them ("dn" name, "lvl" level;
        /// no subscription, not a moderator); null when the user id is not an account.
        /// </summary>
        private static JsonObject WebUser(WebApplication app, string souqaId)
        {
            var module = Game.GameWebModule.Of(app);
            if (module == null || !long.TryParse(souqaId, out var userId))
                return null;
            lock (module.Data.Lock)
            {
                if (!module.Data.Accounts.TryGetValue(userId, out var account))
                    return null;
                return new JsonObject
                {
                    ["dn"] = account.Username ?? souqaId, ["lvl"] = module.LevelOf(account),
                    ["sub"] = 0, ["subv"] = 0, ["mod"] = 0, ["mood"] = 0,
                    // Who may whisper to him and send him friend requests (PrivacySettings.eOptions), as his game keeps them:
                    // the settings document's PrivateMessage and the privacy entry's friend_request_from.
                    ["pm"] = (int?)account.UserEntries["life_settings"]?["PrivateMessage"] ?? 0,
                    ["fr"] = (int?)account.UserEntries["privacy_settings"]?["friend_request_from"] ?? 0,
                };
            }
        }

        private static string Text(System.Text.Json.Nodes.JsonNode node) =>
            node is System.Text.Json.Nodes.JsonValue value && value.TryGetValue(out string text) ? text : null;

        /// <summary>The SmartFox server mapped on this app.</summary>
        public static SmartFoxServer For(WebApplication app) => s_Servers.TryGetValue(app, out var server) ? server : null;

        /// <summary>
        /// The login signature of a user: the hex HMAC-SHA256 of the user name (the game logs in with
        /// its SouqaID) keyed with SmartFox:Secret. The web API's GetSFSLoginToken hands it back as
        /// "signature"; the game sends it as the password of the zone login.
        /// </summary>
        public static string SignatureFor(IConfiguration config, string userName) =>
            Signature(config["SmartFox:Secret"] ?? DefaultSecret, userName);

        public static string Signature(string secret, string userName)
        {
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret));
            return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(userName ?? ""))).ToLowerInvariant();
        }

        /// <summary>
        /// Starts listening. A port already taken (another server on this machine, or another
        /// in-process host of the tests) is reported and skipped; Port is then -1.
        /// </summary>
        public void Start()
        {
            var first = Listen(m_Port);
            Port = first == null ? -1 : ((IPEndPoint)first.LocalEndpoint).Port;
            var second = m_SslPort >= 0 && m_SslPort != m_Port ? Listen(m_SslPort) : null;
            SslPort = second == null ? -1 : ((IPEndPoint)second.LocalEndpoint).Port;
        }

        public void Stop()
        {
            m_Stop.Cancel();
            foreach (var listener in m_Listeners)
                listener.Stop();
            Zone.DropAll();
        }

        private TcpListener Listen(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
            }
            catch (SocketException e)
            {
                Console.Error.WriteLine($"SmartFox: cannot listen on 127.0.0.1:{port}: {e.Message}");
                return null;
            }
            m_Listeners.Add(listener);
            _ = AcceptAsync(listener);
            return listener;
        }

        private async Task AcceptAsync(TcpListener listener)
        {
            while (!m_Stop.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync(m_Stop.Token);
                }
                catch (Exception)
                {
                    return;
                }
                _ = RunSessionAsync(client);
            }
        }

        private async Task RunSessionAsync(TcpClient client)
        {
            var session = new SmartFoxSession(client);
            try
            {
                var stream = client.GetStream();
                while (!m_Stop.IsCancellationRequested)
                {
                    var message = await ReadFrameAsync(stream, m_Stop.Token);
                    if (message == null)
                        break;
                    Zone.Handle(session, message);
                    if (session.Closed)
                        break;
                }
            }
            catch (Exception e) when (e is IOException || e is OperationCanceledException || e is System.Text.Json.JsonException || e is SocketException || e is ObjectDisposedException)
            {
                // The peer went away or sent a broken frame.
            }
            finally
            {
                Zone.Leave(session);
                session.Close();
            }
        }

        private static async Task<JsonObject> ReadFrameAsync(Stream stream, CancellationToken token)
        {
            var head = new byte[4];
            if (!await ReadExactlyAsync(stream, head, true, token))
                return null;
            int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
            if (length < 0 || length > 4 * 1024 * 1024)
                throw new IOException("frame length out of range");
            var body = new byte[length];
            await ReadExactlyAsync(stream, body, false, token);
            return JsonNode.Parse(body) as JsonObject ?? throw new IOException("frame is not an object");
        }

        private static async Task<bool> ReadExactlyAsync(Stream stream, byte[] buffer, bool endAllowed, CancellationToken token)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = await stream.ReadAsync(buffer.AsMemory(read), token);
                if (n == 0)
                {
                    if (read == 0 && endAllowed)
                        return false;
                    throw new EndOfStreamException();
                }
                read += n;
            }
            return true;
        }
    }

    /// <summary>One connected client: its socket, and once logged in its user.</summary>
    public sealed class SmartFoxSession
    {
        private readonly TcpClient m_Client;
        private readonly object m_SendLock = new();

        public SmartFoxSession(TcpClient client)
        {
            m_Client = client;
        }

        public SfsUser User { get; set; }
        public bool Closed { get; private set; }

        /// <summary>The server port this client came in on (named in the login answer).</summary>
        public int LocalPort => (m_Client.Client.LocalEndPoint as IPEndPoint)?.Port ?? 0;

        public void Send(JsonObject message)
        {
            var body = Encoding.UTF8.GetBytes(message.ToJsonString());
            var frame = new byte[body.Length + 4];
            frame[0] = (byte)(body.Length >> 24);
            frame[1] = (byte)(body.Length >> 16);
            frame[2] = (byte)(body.Length >> 8);
            frame[3] = (byte)body.Length;
            body.CopyTo(frame, 4);
            lock (m_SendLock)
            {
                if (Closed)
                    return;
                try
                {
                    m_Client.GetStream().Write(frame, 0, frame.Length);
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    Closed = true;
                }
            }
        }

        public void Close()
        {
            lock (m_SendLock)
            {
                Closed = true;
                m_Client.Close();
            }
        }
    }
}
