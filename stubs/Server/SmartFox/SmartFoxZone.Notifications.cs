// Stand-in for the game's SmartFox zone "Life": what the server sends one player through his client proxy, a NetActor
// ("client_proxy_<user>", with the game's "client_proxy" component) created for him alone in his room: a toast
// (client_toast_notification), a local notification to schedule (client_local_notification) or a link to open
// (client_deeplink). Nothing of it is kept for the others in the room.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StubServer.SmartFox
{
    public sealed partial class SmartFoxZone
    {
        public const string ClientProxyComponent = "client_proxy";

        /// <summary>The room each player's client proxy was last created in.</summary>
        private readonly Dictionary<string, int> m_ClientProxyRooms = new();

        /// <summary>
        /// Back office: sends the player the client proxy's action (its name and parameters), creating his proxy in his
        /// room first; false when he is in no room.
        /// </summary>
        public bool SendClientAction(string userName, string action, JsonObject parameters)
        {
            lock (m_Lock)
            {
                if (!m_Users.TryGetValue(userName, out var user) || user.Room == null)
                    return false;

                string actorId = "client_proxy_" + userName;
                bool created = !m_ClientProxyRooms.TryGetValue(userName, out int roomId) || roomId != user.Room.Id;
                var actions = new JsonArray();
                if (created)
                {
                    actions.Add(ClientProxyAction(user.Room, "add", new JsonObject()));
                    m_ClientProxyRooms[userName] = user.Room.Id;
                }
                actions.Add(ClientProxyAction(user.Room, action, (JsonObject)parameters.DeepClone()));
                Reply(user, new JsonObject
                {
                    ["r"] = created ? "create_actors" : "data_actors",
                    ["actor_data"] = new JsonArray(new JsonObject { ["actor_id"] = actorId, ["actions"] = actions }),
                });
                return true;
            }
        }

        private static JsonObject ClientProxyAction(SfsRoom room, string action, JsonObject parameters) => new()
        {
            ["c"] = ClientProxyComponent,
            ["a"] = action,
            ["p"] = parameters,
            ["id"] = ++room.LastActionId,
            ["ts"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
        };
    }
}
