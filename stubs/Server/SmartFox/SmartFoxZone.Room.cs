// Stand-in for the game's SmartFox zone "Life": the server's own scripts in a room (see SmartFoxZone.cs), which
// drive the room's NetActors and keep their state on the users. Here a back office sends them: a NetActor's actions
// (its components' "add" and their client actions, such as client_proxy's "client_chat_notification"), kept and
// pushed as a player's would be, and a user's variables.
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.SmartFox
{
    public sealed partial class SmartFoxZone
    {
        /// <summary>
        /// Back office: the room's script sends these actions ([{c, a, p, ...}]) to the NetActor actorId of the room
        /// roomName ("area_1_0"); the room gets them as "create_actors" (a new actor) or "data_actors". False when no
        /// such room is open.
        /// </summary>
        public bool SendActorActions(string roomName, string actorId, JsonArray actions)
        {
            lock (m_Lock)
            {
                var room = m_Rooms.Values.FirstOrDefault(r => r.Name == roomName);
                if (room == null)
                    return false;
                NetActorActions(new SfsUser { Name = "server", Room = room }, new JsonObject { ["actor_id"] = actorId, ["actions"] = actions.DeepClone() });
                return true;
            }
        }

        /// <summary>
        /// Back office: the room's script sets some of a user's variables (as a shift's rota or queue kept on its
        /// worker); the user's room hears them ("uVars"). False when the user is not online.
        /// </summary>
        public bool SetUserVariables(string userName, JsonObject changes)
        {
            lock (m_Lock)
            {
                if (!m_Users.TryGetValue(userName, out var user))
                    return false;
                SetVariables(user, (JsonObject)changes.DeepClone());
                return true;
            }
        }
    }
}
