// Stand-in for the game's SmartFox zone "Life" and its "me" and "chat" extensions: users, rooms (one a
// room index of an area), public and private messages, room and user variables, the join, scene-list,
// room-switch, kick, block and platform-data requests, chat history, node chat groups and the
// room's NetActors with the actions pushed to them (kept, and replayed to whoever joins), all in memory (see SmartFoxServer.cs for the transport;
// offers, actor events, area refreshes, transitions, leaving, chat reactions and user variables are in SmartFoxZone.Requests.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;

namespace StubServer.SmartFox
{
    public sealed class SfsUser
    {
        public int Id;
        public string Name;
        public SmartFoxSession Session;
        public SfsRoom Room;
        public JsonObject Variables = new();
        public JsonObject PlatformData;
        public HashSet<string> Blocked = new();
        public bool Monitored;
        /// <summary>The player's last queued actions ("pqa"), for whoever asks with "pqa_all".</summary>
        public JsonArray LastActions;
        /// <summary>The HMAC key the challenge set up; once a signed request came, every later one must be signed.</summary>
        public byte[] HmacKey;
        public bool Signing;

        public JsonObject ToJson() => new()
        {
            ["id"] = Id, ["name"] = Name, ["vars"] = Variables.DeepClone(), ["mod"] = false, ["spec"] = false, ["pid"] = 0,
        };
    }

    public sealed class SfsArea
    {
        public int Id;
        public string Name;
        public string ScenePath;
        public string Owner;
        public string[] Tags = Array.Empty<string>();
        public bool Hidden;
        /// <summary>The chat language of a zone's spot (an ISO code; null for any): listed to those who chat in it.</summary>
        public string Language;
        public DateTime Created = DateTime.UtcNow;
        /// <summary>The header and layout the web API keeps for a player's area (null for the zone's own).</summary>
        public JsonObject Header;
        public JsonNode Layout;
        /// <summary>How many times other players than its owner entered it (a player's area).</summary>
        public int Visits;
        /// <summary>Its mean rating over the players who rated it, as the web API keeps it (0 for none).</summary>
        public double Rating;
    }

    public sealed class SfsRoom
    {
        public int Id;
        public string Name;
        public SfsArea Area;
        public int RoomIndex;
        public JsonObject Variables = new();
        public List<SfsUser> Users = new();
        public List<JsonObject> History = new();
        /// <summary>The room's NetActors and the actions each was sent, oldest first.</summary>
        public Dictionary<string, List<JsonObject>> Actors = new();
        public Dictionary<string, JsonNode> ChatGroups = new();
        public int LastActionId;
        /// <summary>The NetActor events ("pe") sent in the room, oldest first.</summary>
        public List<JsonObject> Events = new();
        /// <summary>The players' notifications (queued actions with a "ref") sent in the room, oldest first.</summary>
        public List<JsonObject> Notified = new();

        public JsonObject ToJson(bool withUsers)
        {
            var json = new JsonObject { ["id"] = Id, ["name"] = Name, ["vars"] = Variables.DeepClone(), ["count"] = Users.Count };
            if (withUsers)
                json["users"] = new JsonArray(Users.Select(u => (JsonNode)u.ToJson()).ToArray());
            return json;
        }
    }

    public sealed partial class SmartFoxZone
    {
        public const string ZoneName = "Life";
        public const int HistoryLength = 30;
        public const int ActionLogLength = 200;

        private readonly object m_Lock = new();
        private readonly string m_Secret;
        private readonly string m_Host;
        private readonly Dictionary<string, SfsUser> m_Users = new();
        private readonly Dictionary<int, SfsRoom> m_Rooms = new();
        private readonly Dictionary<int, SfsArea> m_Areas = new();
        private readonly HashSet<string> m_Banned = new();
        private int m_NextUserId = 1;
        private int m_NextRoomId = 1;
        private bool m_Draining;

        /// <summary>
        /// Where an area the zone does not know is looked up (the web API's players' areas); null
        /// when it is unknown there too.
        /// </summary>
        public Func<int, SfsArea> AreaSource { get; set; }

        /// <summary>Tells the web API that another player entered one of its areas (by id).</summary>
        public Action<int> AreaVisited { get; set; }

        /// <summary>Users a room index holds before a join by area is sent on to the next index.</summary>
        public int RoomCapacity { get; set; } = 30;

        public SmartFoxZone(string secret, string host)
        {
            m_Secret = secret;
            m_Host = host;
            AddArea(new SfsArea { Id = 1, Name = "Plaza", ScenePath = "public/plaza", Tags = new[] { "public" }, Language = "en" });
            AddArea(new SfsArea { Id = 2, Name = "Beach", ScenePath = "public/beach", Tags = new[] { "public" }, Language = "fr" });
            // Avacraft's builder scene (the configuration's Avacraft "scene_deeplink"); not listed with the public spots.
            AddArea(new SfsArea { Id = 3, Name = "Avacraft", ScenePath = "avacraft/builder", Tags = new[] { "avacraft" } });
            // The VIP Lounge, a gated space (SmartFoxZone.Gated.cs): entered through its door, not listed.
            AddArea(new SfsArea { Id = LoungeAreaId, Name = "VIP Lounge", ScenePath = "public/lounge", Tags = new[] { "gated" }, Hidden = true });
            CreateRoom("Lobby", null, 0);
        }

        public void AddArea(SfsArea area)
        {
            lock (m_Lock)
                m_Areas[area.Id] = area;
        }

        public IReadOnlyList<string> UsersIn(string roomName)
        {
            lock (m_Lock)
                return m_Rooms.Values.Where(r => r.Name == roomName).SelectMany(r => r.Users).Select(u => u.Name).ToList();
        }

        /// <summary>Back office: bars a user from logging in (read by the "bv" request too).</summary>
        public void Ban(string userName)
        {
            lock (m_Lock)
                m_Banned.Add(userName);
        }

        /// <summary>Back office: drops a user's connection without a goodbye, as a network failure would.</summary>
        public bool Drop(string userName)
        {
            SmartFoxSession session = null;
            lock (m_Lock)
            {
                if (m_Users.TryGetValue(userName, out var user))
                {
                    session = user.Session;
                    Remove(user);
                    session.User = null;
                }
            }
            session?.Close();
            return session != null;
        }

        /// <summary>Back office: a message to everyone logged in.</summary>
        public void SendAdminMessage(string message)
        {
            lock (m_Lock)
                foreach (var user in m_Users.Values)
                    user.Session.Send(new JsonObject { ["t"] = "admin", ["msg"] = message });
        }

        /// <summary>Back office: marks the server as draining (clients should move elsewhere).</summary>
        public void SetDraining(bool draining)
        {
            lock (m_Lock)
            {
                m_Draining = draining;
                foreach (var user in m_Users.Values)
                    user.Session.Send(new JsonObject { ["t"] = "draining", ["on"] = draining });
            }
        }

        public void DropAll()
        {
            List<SmartFoxSession> sessions;
            lock (m_Lock)
                sessions = m_Users.Values.Select(u => u.Session).ToList();
            foreach (var session in sessions)
                session.Close();
        }

        public void Handle(SmartFoxSession session, JsonObject message)
        {
            lock (m_Lock)
            {
                var type = (string)message["t"];
                if (type == "login")
                {
                    Login(session, message);
                    return;
                }
                var user = session.User;
                if (user == null)
                    return;
                switch (type)
                {
                    case "logout":
                        Remove(user);
                        session.User = null;
                        session.Send(new JsonObject { ["t"] = "logout" });
                        break;
                    case "roomList":
                        session.Send(new JsonObject { ["t"] = "roomList", ["rooms"] = new JsonArray(m_Rooms.Values.Select(r => (JsonNode)r.ToJson(false)).ToArray()) });
                        break;
                    case "joinRoom":
                        var wanted = message["room"];
                        var room = wanted is JsonValue v && v.TryGetValue(out int id)
                            ? m_Rooms.GetValueOrDefault(id)
                            : m_Rooms.Values.FirstOrDefault(r => r.Name == (string)wanted);
                        if (room == null)
                            session.Send(new JsonObject { ["t"] = "joinKO", ["error"] = "room_not_found" });
                        else
                            Join(user, room);
                        break;
                    case "leaveRoom":
                        LeaveRoom(user);
                        break;
                    case "pubMsg":
                        PublicMessage(user, (string)message["msg"]);
                        break;
                    case "prvMsg":
                        PrivateMessage(user, (int?)message["to"] ?? -1, (string)message["msg"]);
                        break;
                    case "setRoomVars":
                        if (user.Room != null && message["vars"] is JsonObject roomVars)
                        {
                            Merge(user.Room.Variables, roomVars);
                            Broadcast(user.Room, new JsonObject { ["t"] = "rVars", ["room"] = user.Room.Id, ["vars"] = roomVars.DeepClone() }, null);
                        }
                        break;
                    case "setUserVars":
                        if (message["vars"] is JsonObject userVars)
                        {
                            Merge(user.Variables, userVars);
                            if (user.Room != null)
                                Broadcast(user.Room, new JsonObject { ["t"] = "uVars", ["room"] = user.Room.Id, ["id"] = user.Id, ["vars"] = userVars.DeepClone() }, null);
                        }
                        break;
                    case "xt":
                        if (!SignatureHolds(user, message))
                            break;
                        Extension(user, (string)message["ext"], (string)message["cmd"], message["data"] as JsonObject ?? new JsonObject());
                        break;
                }
            }
        }

        public void Leave(SmartFoxSession session)
        {
            lock (m_Lock)
            {
                if (session.User != null)
                    Remove(session.User);
                session.User = null;
            }
        }

        /// <summary>The 32-bit finaliser of MurmurHash3: the game's LifeClient.sk.</summary>
        public static uint Sk(int value)
        {
            uint h = unchecked((uint)value);
            h ^= h >> 16;
            h = unchecked(h * 0x85ebca6b);
            h ^= h >> 13;
            h = unchecked(h * 0xc2b2ae35);
            h ^= h >> 16;
            return h;
        }

        /// <summary>
        /// "h" is the hex HMAC-SHA256 of ext|cmd|hd under the challenge's key, "hd" the data's JSON
        /// as signed; a signed request acts on that text. Unsigned requests pass until the first
        /// signed one; after that an unsigned or wrongly signed one is dropped.
        /// </summary>
        private static bool SignatureHolds(SfsUser user, JsonObject message)
        {
            var given = (string)message["h"];
            if (given == null)
                return !user.Signing;
            var signed = (string)message["hd"] ?? "";
            using var hmac = new System.Security.Cryptography.HMACSHA256(user.HmacKey ?? Array.Empty<byte>());
            var text = (string)message["ext"] + "|" + (string)message["cmd"] + "|" + signed;
            var expected = Convert.ToHexString(hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
            if (expected != given)
                return false;
            message["data"] = JsonNode.Parse(signed);
            user.Signing = true;
            return true;
        }

        private void Login(SmartFoxSession session, JsonObject message)
        {
            var name = (string)message["name"];
            string error = null;
            if ((string)message["zone"] != ZoneName)
                error = "unknown_zone";
            else if (string.IsNullOrEmpty(name) || (string)message["pwd"] != SmartFoxServer.Signature(m_Secret, name))
                error = "bad_signature";
            else if (m_Banned.Contains(name))
                error = "banned";
            else if (session.User != null || m_Users.ContainsKey(name))
                error = "already_logged_in";
            if (error != null)
            {
                session.Send(new JsonObject { ["t"] = "loginKO", ["error"] = error });
                return;
            }

            var user = new SfsUser { Id = m_NextUserId++, Name = name, Session = session, Variables = InitialVariables(name) };
            m_Users[name] = user;
            m_Present[name] = user;
            session.User = user;
            session.Send(new JsonObject { ["t"] = "loginOK", ["id"] = user.Id, ["name"] = name, ["addr"] = $"sf://{m_Host}:{session.LocalPort}" });
            // The challenge: the client keys its HMAC with its login signature followed by the
            // decimal of sk(a) ^ sk(b) (see LifeClient.sk).
            int a = Random.Shared.Next(1, int.MaxValue), b = Random.Shared.Next(1, int.MaxValue);
            user.HmacKey = System.Text.Encoding.UTF8.GetBytes((string)message["pwd"] + (Sk(a) ^ Sk(b)));
            Reply(user, new JsonObject { ["r"] = "chal", ["a"] = a, ["b"] = b, ["o"] = "XOR" });
            if (m_Draining)
                session.Send(new JsonObject { ["t"] = "draining", ["on"] = true });
        }

        private void Remove(SfsUser user)
        {
            LeaveRoom(user);
            DropOffers(user);
            if (m_Users.TryGetValue(user.Name, out var held) && held == user)
                m_Users.Remove(user.Name);
            m_Present.TryRemove(KeyValuePair.Create(user.Name, user));
        }

        /// <summary>
        /// The zone's own area, else the web API's (read again each time, so a saved header or
        /// layout shows; the zone keeps one SfsArea per id, which its rooms point at).
        /// </summary>
        private SfsArea FindArea(int id)
        {
            if (m_Areas.TryGetValue(id, out var known) && known.Header == null)
                return known;
            var fresh = AreaSource?.Invoke(id);
            if (fresh == null)
                return known;
            if (known == null)
                return m_Areas[id] = fresh;
            known.Name = fresh.Name;
            known.ScenePath = fresh.ScenePath;
            known.Header = fresh.Header;
            known.Layout = fresh.Layout;
            known.Visits = fresh.Visits;
            known.Rating = fresh.Rating;
            return known;
        }

        private SfsRoom CreateRoom(string name, SfsArea area, int roomIndex)
        {
            var room = new SfsRoom { Id = m_NextRoomId++, Name = name, Area = area, RoomIndex = roomIndex };
            m_Rooms[room.Id] = room;
            return room;
        }

        private SfsRoom AreaRoom(SfsArea area, int roomIndex)
        {
            return m_Rooms.Values.FirstOrDefault(r => r.Area == area && r.RoomIndex == roomIndex)
                ?? CreateRoom($"area_{area.Id}_{roomIndex}", area, roomIndex);
        }

        private void Join(SfsUser user, SfsRoom room)
        {
            if (user.Room == room)
                return;
            LeaveRoom(user);
            user.Room = room;
            // The game offers its owner's actions (a visitor's Kick) by his variable "owns_area" (AvakinInteractionEvent's "sv.owns_area").
            user.Variables["owns_area"] = room.Area != null && room.Area.Owner == user.Name;
            room.Users.Add(user);
            user.Session.Send(new JsonObject { ["t"] = "joinOK", ["room"] = room.ToJson(true) });
            Broadcast(room, new JsonObject { ["t"] = "uER", ["room"] = room.Id, ["user"] = user.ToJson() }, user);
            if (room.Actors.Count > 0)
                Reply(user, ActorsMessage("create_actors", room, room.Actors.Keys));
            // His pet comes to his avatar: at once when his client has it already (he has acted in a room of the zone: a room
            // switch, travel on), else once it places it here (its "init", "pqa").
            if (user.LastActions != null)
                BringPetkin(user, room);
        }

        private void LeaveRoom(SfsUser user)
        {
            var room = user.Room;
            if (room == null)
                return;
            room.Users.Remove(user);
            user.Room = null;
            TakePetkin(user, room);
            var left = new JsonObject { ["t"] = "uLR", ["room"] = room.Id, ["id"] = user.Id, ["name"] = user.Name };
            Broadcast(room, left, null);
            user.Session.Send(left);
        }

        private void PublicMessage(SfsUser user, string text)
        {
            var room = user.Room;
            if (room == null || text == null)
                return;
            room.History.Add(new JsonObject { ["u"] = user.Name, ["m"] = text, ["t"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });
            if (room.History.Count > HistoryLength)
                room.History.RemoveAt(0);
            foreach (var member in room.Users.Where(m => !m.Blocked.Contains(user.Name)))
                member.Session.Send(new JsonObject { ["t"] = "pubMsg", ["room"] = room.Id, ["sender"] = user.ToJson(), ["msg"] = text });
        }

        private void PrivateMessage(SfsUser user, int toId, string text)
        {
            var to = m_Users.Values.FirstOrDefault(u => u.Id == toId);
            if (to == null || text == null || to.Blocked.Contains(user.Name))
                return;
            var roomId = user.Room?.Id ?? -1;
            to.Session.Send(new JsonObject { ["t"] = "prvMsg", ["room"] = roomId, ["sender"] = user.ToJson(), ["msg"] = text });
            if (to != user)
                user.Session.Send(new JsonObject { ["t"] = "prvMsg", ["room"] = roomId, ["sender"] = user.ToJson(), ["msg"] = text });
        }

        private static void Broadcast(SfsRoom room, JsonObject message, SfsUser except)
        {
            foreach (var member in room.Users)
                if (member != except)
                    member.Session.Send((JsonObject)message.DeepClone());
        }

        private static void Merge(JsonObject target, JsonObject changes)
        {
            foreach (var (key, value) in changes)
            {
                if (value == null)
                    target.Remove(key);
                else
                    target[key] = value.DeepClone();
            }
        }

        private static void Reply(SfsUser user, JsonObject data)
        {
            user.Session.Send(new JsonObject { ["t"] = "xtRes", ["type"] = "json", ["data"] = data });
        }

        private void Extension(SfsUser user, string ext, string cmd, JsonObject data)
        {
            if (ext == "chat")
            {
                switch (cmd)
                {
                    case "ch":
                        var history = user.Room?.History ?? new List<JsonObject>();
                        Reply(user, new JsonObject { ["r"] = "ch", ["h"] = new JsonArray(history.Select(h => h.DeepClone()).ToArray()) });
                        break;
                    case "chg":
                        bool made = user.Room != null && data["ID"] != null;
                        if (made)
                            user.Room.ChatGroups[data["ID"].ToString()] = data.DeepClone();
                        Reply(user, new JsonObject { ["r"] = "chg", ["rID"] = data["rID"]?.DeepClone(), ["s"] = made ? 1 : 0 });
                        break;
                }
                return;
            }
            if (ext != "me")
                return;

            switch (cmd)
            {
                case "pld":
                    user.PlatformData = (JsonObject)data.DeepClone();
                    // The client's feature versions are read by the others from its "ft" variable.
                    if (data["ft"] is JsonObject features)
                        SetVariables(user, new JsonObject { ["ft"] = features.DeepClone() });
                    Reply(user, new JsonObject { ["r"] = "pld" });
                    break;
                case "":
                    user.Monitored = (int?)data["m"] == 1;
                    break;
                case "bv":
                    Reply(user, new JsonObject { ["r"] = "bv", ["b"] = m_Banned.Contains(user.Name) ? 1 : 0 });
                    break;
                case "ub":
                    user.Blocked = new HashSet<string>((data["users"] as JsonArray ?? new JsonArray()).Select(u => (string)u));
                    break;
                case "rl":
                    SceneList(user, data);
                    break;
                case "rr":
                    JoinByArea(user, data);
                    break;
                case "rf":
                    var friend = m_Users.GetValueOrDefault((string)data["f"] ?? "");
                    if (friend?.Room?.Area == null || friend.Blocked.Contains(user.Name))
                        Reply(user, new JsonObject { ["r"] = "rf", ["s"] = 0, ["e"] = "friend_not_found" });
                    else
                        EnterArea(user, friend.Room, "rf", null);
                    break;
                case "ri":
                    JoinByInvite(user, data);
                    break;
                case "rrr":
                    var scene = (string)data["s"];
                    var candidates = m_Areas.Values.Where(a => a.ScenePath == scene && !a.Hidden && (a.Owner == null || a.Owner == user.Name || !IsPrivate(a))).ToList();
                    if (candidates.Count == 0)
                    {
                        Reply(user, new JsonObject { ["r"] = "rrr", ["s"] = 0, ["e"] = "no_scene" });
                        break;
                    }
                    var random = candidates[Random.Shared.Next(candidates.Count)];
                    EnterArea(user, OpenRoom(random, 0, out var rerouted), "rrr", rerouted ? "full_room" : null);
                    break;
                case "srs":
                    var current = user.Room;
                    if (current?.Area == null)
                    {
                        Reply(user, new JsonObject { ["r"] = "srs", ["s"] = 0 });
                        break;
                    }
                    Join(user, AreaRoom(current.Area, (int?)data["r"] ?? 0));
                    Reply(user, new JsonObject { ["r"] = "srs", ["s"] = 1, ["ri"] = user.Room.RoomIndex });
                    break;
                case "rk":
                    Kick(user, (string)data["f"], (string)data["d"]);
                    break;
                case "na":
                    NetActorActions(user, data);
                    break;
                case "pqa":
                    if (user.Room == null || data["actions"] is not JsonArray queued)
                        break;
                    user.LastActions = (JsonArray)queued.DeepClone();
                    KeepNotified(user, queued);
                    AnswerDestinationPick(user, queued);
                    AnswerCustomAdvert(user, queued);
                    AnswerVoice(user, queued);
                    foreach (var member in user.Room.Users.Where(m => m != user))
                        Reply(member, new JsonObject { ["r"] = "pqa", ["u"] = user.Name, ["actions"] = queued.DeepClone() });
                    if (queued.OfType<JsonObject>().Any(a => (string)a["a"] == "init"))
                        BringPetkin(user, user.Room);
                    break;
                case "pqa_all":
                    if (user.Room == null)
                        break;
                    foreach (var member in user.Room.Users.Where(m => m != user && m.LastActions != null))
                        Reply(user, new JsonObject { ["r"] = "pqa", ["u"] = member.Name, ["actions"] = member.LastActions.DeepClone() });
                    break;
                case "idef":
                    // The stand-in's rooms define no interactions.
                    Reply(user, new JsonObject { ["r"] = "idef", ["defs"] = new JsonArray() });
                    break;
                case "aux":
                    AnswerAux(user, data);
                    break;
                case "saux":
                    SetAux(user, data);
                    break;
                case "hb":
                    break;
                case "naa":
                    if (user.Room != null)
                        Reply(user, ActorsMessage("create_actors", user.Room, user.Room.Actors.Keys));
                    break;
                case "pe":
                    ActorEvent(user, data);
                    break;
                case "is":
                    Offer(user, data);
                    break;
                case "ir":
                    AnswerOffer(user, data);
                    break;
                case "ru":
                    AreaUpdated(user, data);
                    break;
                case "tu":
                    TransitionUser(user, data);
                    break;
                case "le":
                    LeaveRoom(user);
                    break;
            }
        }

        private void SceneList(SfsUser user, JsonObject data)
        {
            IEnumerable<SfsArea> areas = ListedAreas();
            if (data["a"] is JsonArray ids)
            {
                areas = ids.Select(i => FindArea((int)i)).Where(a => a != null).ToList();
            }
            else
            {
                var include = (bool?)data["include_hidden"] ?? false;
                var path = (string)data["s"];
                var filter = (string)data["fl"];
                // A player's private area is listed to its owner only.
                areas = areas.Where(a => (include || !a.Hidden) && (a.Owner == null || a.Owner == user.Name || !IsPrivate(a)));
                if (path != null)
                    areas = areas.Where(a => a.ScenePath == path);
                if (!string.IsNullOrEmpty(filter))
                    areas = areas.Where(a => a.Name.Contains(filter, StringComparison.OrdinalIgnoreCase));
                // The chat languages the player picked ("cl" of his platform data) leave out the spots of the others.
                if (user.PlatformData?["cl"] is JsonArray languages)
                    areas = areas.Where(a => a.Language == null || languages.Any(l => (string)l == a.Language));
                areas = areas.Skip((int?)data["o"] ?? 0).Take((int?)data["l"] is int l && l > 0 ? l : int.MaxValue);
            }
            var scenes = new JsonArray(areas.Select(a => (JsonNode)AreaJson(a, 0)).ToArray());
            Reply(user, new JsonObject { ["r"] = "rl", ["sc"] = scenes, ["ec"] = 0 });
        }

        /// <summary>
        /// An area as the client reads it (Area.GenerateAreaFromSmartFox, HeaderData.CreateHeaderData):
        /// "t" its access (a player's as the web API keeps it, "public" for the zone's own), "h" its
        /// header fields with "scene" its scene path and "shop_item_id" its shop item, "layout", and the zone's counts.
        /// </summary>
        private JsonObject AreaJson(SfsArea area, int roomIndex)
        {
            var header = area.Header?["h"] is JsonObject saved ? (JsonObject)saved.DeepClone() : new JsonObject();
            if (header["scene"] == null && area.ScenePath != null)
                header["scene"] = area.ScenePath;
            // The zone's own spaces (no owner) are named in their header as the game names a social spot (HeaderData.SocialSpotName).
            if (area.Owner == null && header["name_override_literal"] == null)
                header["name_override_literal"] = area.Name;
            // Their capacity (HeaderData's "MaxUsers", which the players' spaces carry) is the zone's room capacity.
            if (area.Owner == null && header["MaxUsers"] == null)
                header["MaxUsers"] = RoomCapacity;
            // The apartment's shop item (the game saves it as the area's "item_id") names its scene.
            if (header["shop_item_id"] == null && area.Header?["item_id"] is JsonValue item)
                header["shop_item_id"] = item.DeepClone();
            var access = area.Header?["t"] is JsonValue value && value.TryGetValue(out string text) ? text : "public";
            return new JsonObject
            {
                ["id"] = area.Id, ["n"] = area.Name, ["s"] = area.ScenePath, ["o"] = area.Owner, ["t"] = access,
                ["at"] = new JsonArray(area.Tags.Select(t => (JsonNode)t).ToArray()), ["v"] = area.Visits, ["ra"] = area.Rating,
                ["ri"] = roomIndex, ["c"] = m_Rooms.Values.Where(r => r.Area == area).Sum(r => r.Users.Count),
                ["age_ms"] = (long)(DateTime.UtcNow - area.Created).TotalMilliseconds,
                ["h"] = header,
                ["layout"] = area.Layout?.DeepClone(),
            };
        }

        /// <summary>A player's area its owner made private (its access, "t", as the web API keeps it).</summary>
        private static bool IsPrivate(SfsArea area) => area.Header?["t"] is JsonValue value && value.TryGetValue(out string text) && string.Equals(text, "private", StringComparison.OrdinalIgnoreCase);

        /// <summary>The room of this index, or the next one with space when it is full.</summary>
        private SfsRoom OpenRoom(SfsArea area, int roomIndex, out bool rerouted)
        {
            var room = AreaRoom(area, roomIndex);
            rerouted = false;
            while (room.Users.Count >= RoomCapacity)
            {
                rerouted = true;
                room = AreaRoom(area, ++roomIndex);
            }
            return room;
        }

        private void JoinByArea(SfsUser user, JsonObject data)
        {
            SfsArea area = null;
            if (data["id"] != null)
                area = FindArea((int)data["id"]);
            else if (data["at"] is JsonArray tags)
            {
                var wanted = tags.Select(t => (string)t).ToList();
                area = m_Areas.Values.FirstOrDefault(a => wanted.All(a.Tags.Contains));
            }
            if (area == null)
            {
                Reply(user, new JsonObject { ["r"] = "rr", ["s"] = 0, ["e"] = "no_area" });
                return;
            }
            if (UnmetEntryRule(user, area) != null)
            {
                Reply(user, new JsonObject { ["r"] = "rr", ["s"] = 0, ["e"] = "requirements_not_met" });
                return;
            }
            var room = OpenRoom(area, (int?)data["ri"] ?? 0, out var rerouted);
            EnterArea(user, room, "rr", rerouted ? "full_room" : null);
        }

        private void JoinByInvite(SfsUser user, JsonObject data)
        {
            SfsRoom room = null;
            if (data["r"] != null)
                room = m_Rooms.Values.FirstOrDefault(r => r.Name == data["r"].ToString() && r.Area != null);
            if (room == null && data["id"] != null && FindArea((int)data["id"]) is SfsArea area)
                room = AreaRoom(area, (int?)data["i"] ?? 0);
            if (room == null && data["o"] != null)
                room = m_Users.GetValueOrDefault((string)data["o"])?.Room;
            if (room?.Area == null)
                Reply(user, new JsonObject { ["r"] = "ri", ["s"] = 0, ["e"] = "invite_expired" });
            else
                EnterArea(user, room, "ri", null);
        }

        /// <summary>
        /// Answers the join request, moves the user into the room (joinOK to them, uER to the
        /// others) and sends the area's data as "ad".
        /// </summary>
        private void EnterArea(SfsUser user, SfsRoom room, string cmd, string notice)
        {
            var answer = new JsonObject { ["r"] = cmd, ["s"] = 1 };
            if (notice != null)
                answer["e"] = notice;
            Reply(user, answer);
            Join(user, room);
            // Another player's entry into a player's area counts as a visit, kept by the web API.
            if (room.Area?.Owner != null && room.Area.Owner != user.Name)
            {
                room.Area.Visits++;
                AreaVisited?.Invoke(room.Area.Id);
            }
            var areaData = AreaJson(room.Area, room.RoomIndex);
            areaData["r"] = "ad";
            areaData["re"] = "local";
            areaData["daily_gems_mode"] = "client";
            MarkUdp(room, areaData);
            Reply(user, areaData);
            OfferUdp(user, room);
            var reactions = (JsonObject)ChatReactions.DeepClone();
            reactions["r"] = "crx";
            Reply(user, reactions);
            TellVoiceRoom(user);
        }

        private void Kick(SfsUser user, string targetName, string displayName)
        {
            var room = user.Room;
            var target = targetName == null ? null : m_Users.GetValueOrDefault(targetName);
            // Only the owner of the area may kick, and only someone in the same room.
            if (room?.Area == null || room.Area.Owner != user.Name || target?.Room != room || target == user)
                return;
            Reply(target, new JsonObject { ["r"] = "rk", ["o"] = "kicked by owner" });
            LeaveRoom(target);
            Reply(user, new JsonObject { ["r"] = "rk", ["s"] = 1, ["d"] = displayName });
        }

        /// <summary>
        /// Actions for one NetActor of the room: {actor_id, actions: [{c, a, p, ...}]}. Each action is
        /// stamped with the room's next action id and the server time and kept; everyone in the room
        /// (the sender too) gets them as "data_actors", or as "create_actors" when the actor is new.
        /// An action "destroy" without "c" removes the actor: "destroy_actors" {actor_ids}.
        /// </summary>
        private void NetActorActions(SfsUser user, JsonObject data)
        {
            var room = user.Room;
            var actorId = (string)data["actor_id"];
            if (room == null || string.IsNullOrEmpty(actorId) || data["actions"] is not JsonArray actions)
                return;

            bool created = !room.Actors.TryGetValue(actorId, out var kept);
            if (created)
                room.Actors[actorId] = kept = new List<JsonObject>();

            var sent = new JsonArray();
            foreach (var node in actions.OfType<JsonObject>())
            {
                if ((string)node["a"] == "destroy" && node["c"] == null)
                {
                    room.Actors.Remove(actorId);
                    Broadcast(room, XtRes(new JsonObject { ["r"] = "destroy_actors", ["actor_ids"] = new JsonArray(actorId) }), null);
                    return;
                }
                var action = (JsonObject)node.DeepClone();
                action["id"] = ++room.LastActionId;
                action["ts"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                kept.Add(action);
                sent.Add(action.DeepClone());
            }
            // The oldest actions go first once there are too many, but never a component's "add".
            while (kept.Count > ActionLogLength)
            {
                int oldest = kept.FindIndex(k => (string)k["a"] != "add");
                if (oldest < 0)
                    break;
                kept.RemoveAt(oldest);
            }

            var message = new JsonObject
            {
                ["r"] = created ? "create_actors" : "data_actors",
                ["actor_data"] = new JsonArray(new JsonObject { ["actor_id"] = actorId, ["actions"] = sent }),
            };
            Broadcast(room, XtRes(message), null);
        }

        /// <summary>The kept state of these actors, as one message of kind r.</summary>
        private static JsonObject ActorsMessage(string r, SfsRoom room, IEnumerable<string> actorIds)
        {
            var actorData = new JsonArray();
            foreach (var id in actorIds)
            {
                var actions = new JsonArray(room.Actors[id].Select(a =>
                {
                    var copy = (JsonObject)a.DeepClone();
                    copy["pst"] = true;
                    return (JsonNode)copy;
                }).ToArray());
                actorData.Add(new JsonObject { ["actor_id"] = id, ["actions"] = actions });
            }
            return new JsonObject { ["r"] = r, ["actor_data"] = actorData };
        }

        private static JsonObject XtRes(JsonObject data) => new() { ["t"] = "xtRes", ["type"] = "json", ["data"] = data };
    }
}
