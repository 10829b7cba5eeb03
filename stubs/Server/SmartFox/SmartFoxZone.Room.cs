// Stand-in for the game's SmartFox zone "Life": the server's own scripts in a room (see SmartFoxZone.cs), which
// drive the room's NetActors and keep their state on the users. Here a back office sends them: a NetActor's actions
// (its components' "add" and their client actions, such as client_proxy's "client_chat_notification"), kept and
// pushed as a player's would be, and a user's variables. Also the rooms' UDP movement side (areas that UdpAreas
// names): such an area's data says "udp_enabled", and whoever enters gets "udp" {host, port, key}; on that UDP port
// each datagram's first byte is its kind (LifeClientShared.UdpPacketType): 1 Hello (payload: the key), 2 Movement (a
// movement packet, kept as the user's last and passed to the others of the room, each datagram 2, then the sender's
// name length and UTF-8 name, then the packet), 3 Bye.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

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

        private const byte UdpHello = 1;
        private const byte UdpMovement = 2;
        private const byte UdpBye = 3;

        private readonly Dictionary<string, string> m_UdpKeys = new();
        private readonly Dictionary<IPEndPoint, string> m_UdpUsers = new();
        private readonly Dictionary<string, byte[]> m_LastMovement = new();
        private UdpClient m_Udp;

        /// <summary>The area ids whose rooms move avatars over UDP (setting SmartFox:UdpAreas, comma separated).</summary>
        public HashSet<int> UdpAreas { get; } = new();

        /// <summary>Back office: the last movement packet a user sent over UDP; null when none.</summary>
        public byte[] LastMovementOf(string userName)
        {
            lock (m_Lock)
                return m_LastMovement.TryGetValue(userName, out var packet) ? (byte[])packet.Clone() : null;
        }

        /// <summary>A UDP area's data says so (its layout's "data"."udp_enabled"), as the game reads a scene's.</summary>
        private void MarkUdp(SfsRoom room, JsonObject areaData)
        {
            if (room.Area == null || !UdpAreas.Contains(room.Area.Id))
                return;
            var layout = areaData["layout"] as JsonObject ?? new JsonObject();
            var data = layout["data"] as JsonObject ?? new JsonObject();
            data["udp_enabled"] = true;
            layout["data"] = data;
            areaData["layout"] = layout;
        }

        /// <summary>Whoever enters a UDP area is told where its UDP side is and the key to say hello with.</summary>
        private void OfferUdp(SfsUser user, SfsRoom room)
        {
            if (room.Area == null || !UdpAreas.Contains(room.Area.Id))
                return;
            StartUdp();
            var key = Guid.NewGuid().ToString("N");
            m_UdpKeys[user.Name] = key;
            Reply(user, new JsonObject { ["r"] = "udp", ["host"] = "127.0.0.1", ["port"] = ((IPEndPoint)m_Udp.Client.LocalEndPoint).Port, ["key"] = key });
        }

        private void StartUdp()
        {
            if (m_Udp != null)
                return;
            m_Udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            var udp = m_Udp;
            Task.Run(async () =>
            {
                while (true)
                {
                    UdpReceiveResult received;
                    try
                    {
                        received = await udp.ReceiveAsync();
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }
                    catch (SocketException)
                    {
                        continue;
                    }
                    lock (m_Lock)
                        OnDatagram(udp, received.RemoteEndPoint, received.Buffer);
                }
            });
        }

        private void OnDatagram(UdpClient udp, IPEndPoint from, byte[] datagram)
        {
            if (datagram.Length == 0)
                return;
            var payload = datagram.AsSpan(1).ToArray();
            switch (datagram[0])
            {
                case UdpHello:
                    var key = Encoding.UTF8.GetString(payload);
                    var name = m_UdpKeys.FirstOrDefault(k => k.Value == key).Key;
                    if (name != null)
                        m_UdpUsers[from] = name;
                    break;
                case UdpMovement:
                    if (!m_UdpUsers.TryGetValue(from, out var sender) || !m_Users.TryGetValue(sender, out var user) || user.Room == null)
                        break;
                    m_LastMovement[sender] = payload;
                    var nameBytes = Encoding.UTF8.GetBytes(sender);
                    var relayed = new byte[2 + nameBytes.Length + payload.Length];
                    relayed[0] = UdpMovement;
                    relayed[1] = (byte)nameBytes.Length;
                    nameBytes.CopyTo(relayed, 2);
                    payload.CopyTo(relayed, 2 + nameBytes.Length);
                    foreach (var (endPoint, other) in m_UdpUsers.ToList())
                    {
                        if (other != sender && m_Users.TryGetValue(other, out var member) && member.Room == user.Room)
                            udp.Send(relayed, relayed.Length, endPoint);
                    }
                    break;
                case UdpBye:
                    m_UdpUsers.Remove(from);
                    break;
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

        /// <summary>
        /// Back office: the players this user now blocks, as the web API keeps them after he blocks or unblocks one (his game
        /// tells the zone its list only as it logs in, "ub"); false when he is not logged in.
        /// </summary>
        public bool SetBlocked(string userName, IEnumerable<string> blocked)
        {
            lock (m_Lock)
            {
                if (!m_Users.TryGetValue(userName, out var user))
                    return false;
                user.Blocked = new HashSet<string>(blocked);
                return true;
            }
        }
    }
}
