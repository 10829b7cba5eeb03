// Stand-in for the game's SmartFox zone "Life": the server's own scripts in a room (see SmartFoxZone.cs), which
// drive the room's NetActors. Here a back office sends them: a NetActor's actions (its components' "add" and their
// client actions, such as client_proxy's "client_toast_notification"), kept and pushed as a player's would be.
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
    }
}
