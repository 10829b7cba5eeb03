// Stand-in for the game's SmartFox zone "Life": the "me" requests of the room beyond the join (see
// SmartFoxZone.cs): the players' user variables, avatar-to-avatar offers ("is"/"ir", answered with
// "io" and "if"), NetActor events ("pe") and the players' notifications ("pqa" actions with a "ref")
// kept per room, an area saved by its owner ("ru", answered with "rs"), a move through a room's
// transition node ("tu"), the leave before travelling ("le") and the chat reactions ("crx"), all in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.SmartFox
{
    /// <summary>An offer (a gift, a paired animation) from one player to another, until it is answered.</summary>
    public sealed class SfsOffer
    {
        public string Id;
        public SfsUser Sender;
        public string To;
        public int Type;
        public JsonNode Document;
        public bool Wrapped;
    }

    public sealed partial class SmartFoxZone
    {
        /// <summary>The document type of a gift (InteractionDocument.Type.Gift).</summary>
        public const int GiftType = 1;
        public const int ResultSuccess = 0;
        public const int ResultFailure = 1;
        public const int EventLogLength = 200;

        private readonly Dictionary<string, SfsOffer> m_Offers = new();
        private int m_NextOfferId = 1;

        /// <summary>
        /// A player's user variables at login, from the web API's account ("dn" display name,
        /// "lvl" level, "sub", "subv", "pm", "fr", "mod", "mood"); null when it knows no such player.
        /// </summary>
        public Func<string, JsonObject> UserSource { get; set; }

        /// <summary>
        /// Buys a gift (its document's "id") for a player's offer from his balance (the web API's
        /// account); false when the balance is short. Without it gifts cost nothing.
        /// </summary>
        public Func<string, string, bool> GiftPayment { get; set; }

        /// <summary>
        /// The chat reactions sent as "crx" to whoever enters an area:
        /// {"reactions": {id: {"img_path", "type"}}, "groups": {group: [id, …]}}. None by default.
        /// </summary>
        public JsonObject ChatReactions { get; set; } = new() { ["reactions"] = new JsonObject(), ["groups"] = new JsonObject() };

        /// <summary>Back office: the NetActor events ("pe") sent in a room, oldest first.</summary>
        public IReadOnlyList<JsonObject> EventsIn(string roomName)
        {
            lock (m_Lock)
                return m_Rooms.Values.Where(r => r.Name == roomName).SelectMany(r => r.Events).Select(e => (JsonObject)e.DeepClone()).ToList();
        }

        /// <summary>Back office: the players' notifications (their queued actions with a "ref") sent in a room, oldest first.</summary>
        public IReadOnlyList<JsonObject> NotifiedIn(string roomName)
        {
            lock (m_Lock)
                return m_Rooms.Values.Where(r => r.Name == roomName).SelectMany(r => r.Notified).Select(n => (JsonObject)n.DeepClone()).ToList();
        }

        /// <summary>Keeps the user's queued actions that carry a "ref" in his room, as the room's script would hear them.</summary>
        private static void KeepNotified(SfsUser user, JsonArray queued)
        {
            var room = user.Room;
            foreach (var action in queued.OfType<JsonObject>().Where(a => a["ref"] != null))
            {
                room.Notified.Add(new JsonObject
                {
                    ["u"] = user.Name, ["ref"] = action["ref"].DeepClone(), ["p"] = action["p"]?.DeepClone(),
                    ["ts"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                });
                if (room.Notified.Count > EventLogLength)
                    room.Notified.RemoveAt(0);
            }
        }

        /// <summary>The variables a user starts with: the web API's, else the name alone.</summary>
        private JsonObject InitialVariables(string name)
        {
            var variables = UserSource?.Invoke(name) ?? new JsonObject();
            if (variables["dn"] == null)
                variables["dn"] = name;
            return variables;
        }

        /// <summary>Sets some of a user's variables and tells the room (the user too).</summary>
        private void SetVariables(SfsUser user, JsonObject changes)
        {
            Merge(user.Variables, changes);
            if (user.Room != null)
                Broadcast(user.Room, new JsonObject { ["t"] = "uVars", ["room"] = user.Room.Id, ["id"] = user.Id, ["vars"] = changes.DeepClone() }, null);
        }

        /// <summary>
        /// "is" {u: [souqa ids], t, d, w}: each player online who has not blocked the sender gets
        /// "io" {o, u, t, d, w, av, rv (the inbox's accept and reject verbs)}; for anyone else, or a gift the sender's balance does not pay for
        /// (each recipient's gift is bought), the sender gets "if" with a failure at once.
        /// </summary>
        private void Offer(SfsUser user, JsonObject data)
        {
            var type = (int?)data["t"] ?? 0;
            var wrapped = (bool?)data["w"] ?? false;
            foreach (var to in (data["u"] as JsonArray ?? new JsonArray()).Select(u => u?.ToString()).Where(u => u != null))
            {
                var offer = new SfsOffer { Id = "offer_" + m_NextOfferId++, Sender = user, To = to, Type = type, Document = data["d"]?.DeepClone(), Wrapped = wrapped };
                var recipient = m_Users.GetValueOrDefault(to);
                if (recipient == null || recipient == user || recipient.Blocked.Contains(user.Name)
                    || (type == GiftType && GiftPayment != null && !GiftPayment(user.Name, offer.Document?["id"]?.ToString())))
                {
                    Reply(user, Finalised(offer, ResultFailure, to));
                    continue;
                }
                m_Offers[offer.Id] = offer;
                Reply(recipient, new JsonObject
                {
                    ["r"] = "io", ["o"] = offer.Id, ["u"] = user.Name, ["t"] = type, ["d"] = offer.Document?.DeepClone(), ["w"] = wrapped,
                    ["ca"] = true, ["cr"] = true, ["av"] = "Accept", ["rv"] = "Decline",
                });
            }
        }

        /// <summary>
        /// "ir" {o, r (0 accept, 1 decline), re}: the offer ends; its recipient and its sender (when
        /// still here) each get "if" {o, res, t, u (the other player)}, with "ri" the item a wrapped
        /// gift held when it was accepted. An offer that is unknown or not the responder's fails.
        /// </summary>
        private void AnswerOffer(SfsUser user, JsonObject data)
        {
            var id = data["o"]?.ToString();
            if (id == null || !m_Offers.TryGetValue(id, out var offer) || offer.To != user.Name)
            {
                Reply(user, new JsonObject { ["r"] = "if", ["o"] = id, ["res"] = ResultFailure });
                return;
            }
            m_Offers.Remove(id);
            var result = (int?)data["r"] == 0 ? ResultSuccess : ResultFailure;
            Reply(user, Finalised(offer, result, offer.Sender.Name));
            if (m_Users.GetValueOrDefault(offer.Sender.Name) == offer.Sender)
                Reply(offer.Sender, Finalised(offer, result, user.Name));
        }

        private static JsonObject Finalised(SfsOffer offer, int result, string other)
        {
            var message = new JsonObject { ["r"] = "if", ["o"] = offer.Id, ["res"] = result, ["t"] = offer.Type, ["u"] = other };
            if (result == ResultSuccess && offer.Wrapped && offer.Type == GiftType && offer.Document is JsonObject document && document["id"] != null)
                message["ri"] = document["id"].DeepClone();
            return message;
        }

        /// <summary>A user's offers end with them: those sent to them fail for their senders, those they sent for their recipients.</summary>
        private void DropOffers(SfsUser user)
        {
            foreach (var offer in m_Offers.Values.Where(o => o.Sender == user || o.To == user.Name).ToList())
            {
                m_Offers.Remove(offer.Id);
                if (offer.Sender != user && m_Users.GetValueOrDefault(offer.Sender.Name) == offer.Sender)
                    Reply(offer.Sender, Finalised(offer, ResultFailure, offer.To));
                else if (offer.Sender == user && m_Users.GetValueOrDefault(offer.To) is SfsUser recipient && recipient != user)
                    Reply(recipient, Finalised(offer, ResultFailure, user.Name));
            }
        }

        /// <summary>
        /// "pe" {r, a, m}: an event of a NetActor component, in answer to the request r; kept in the
        /// room (the stand-in runs no server-side actor scripts that would read it).
        /// </summary>
        private static void ActorEvent(SfsUser user, JsonObject data)
        {
            var room = user.Room;
            if (room == null)
                return;
            room.Events.Add(new JsonObject
            {
                ["u"] = user.Name, ["r"] = data["r"]?.DeepClone(), ["a"] = data["a"]?.DeepClone(), ["m"] = data["m"]?.DeepClone(),
                ["ts"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            });
            if (room.Events.Count > EventLogLength)
                room.Events.RemoveAt(0);
        }

        /// <summary>
        /// "ru" {id, t (access level), ri (-1: every room), o}: the owner saved the area. It is read
        /// again from the web API, and everyone else in its rooms gets "rs" {a: the area}; when it
        /// went private, those who do not own it get "rs" {s: "private"} and leave the scene.
        /// </summary>
        private void AreaUpdated(SfsUser user, JsonObject data)
        {
            var area = data["id"] == null ? null : FindArea((int)data["id"]);
            if (area == null || area.Owner != user.Name)
                return;
            var roomIndex = (int?)data["ri"] ?? -1;
            var access = (string)data["t"] ?? (string)area.Header?["t"];
            var isPrivate = string.Equals(access, "private", StringComparison.OrdinalIgnoreCase);
            foreach (var room in m_Rooms.Values.Where(r => r.Area == area && (roomIndex < 0 || r.RoomIndex == roomIndex)))
            {
                foreach (var member in room.Users.Where(m => m != user))
                {
                    if (isPrivate && member.Name != area.Owner)
                        Reply(member, new JsonObject { ["r"] = "rs", ["s"] = "private" });
                    else
                        Reply(member, new JsonObject { ["r"] = "rs", ["a"] = AreaJson(area, room.RoomIndex) });
                }
            }
        }

        /// <summary>
        /// "tu" {u, n}: the user goes through the transition node n into another room of the area.
        /// The stand-in knows no scene, so the node's name ends in the room's index ("…_2"); it then
        /// answers as a room switch ("srs" {s, ri}). A node without an index is ignored.
        /// </summary>
        private void TransitionUser(SfsUser user, JsonObject data)
        {
            var current = user.Room;
            var node = (string)data["n"];
            if (current?.Area == null || string.IsNullOrEmpty(node))
                return;
            int start = node.Length;
            while (start > 0 && char.IsDigit(node[start - 1]))
                start--;
            if (start == node.Length || !int.TryParse(node.Substring(start), out int roomIndex))
                return;
            Join(user, AreaRoom(current.Area, roomIndex));
            Reply(user, new JsonObject { ["r"] = "srs", ["s"] = 1, ["ri"] = user.Room.RoomIndex });
        }
    }
}
