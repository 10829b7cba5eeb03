// Stand-in for the SmartFox zone's presence as the web API tells it in its friend entries: who is logged in to
// the zone, and whether he is in an area's room.
// Also how many are in an area's rooms, its guests as the web API's apartment entries give them ("c").
using System.Collections.Concurrent;
using System.Linq;

namespace StubServer.SmartFox
{
    public sealed partial class SmartFoxZone
    {
        /// <summary>The users logged in, by name; read without the zone's lock (the web API asks under its own).</summary>
        private readonly ConcurrentDictionary<string, SfsUser> m_Present = new();

        /// <summary>
        /// True when the user is logged in to the zone; address is the zone's address as his login gave it
        /// ("sf://host:port", the game's SFSAddr) while he is in an area's room, else null.
        /// </summary>
        public bool Presence(string userName, out string address)
        {
            address = null;
            if (!m_Present.TryGetValue(userName, out var user))
                return false;
            if (user.Room?.Area != null)
                address = $"sf://{m_Host}:{user.Session.LocalPort}";
            return true;
        }

        /// <summary>How many of the users logged in are in a room of the area of this id (its guests, as a travel list counts them).</summary>
        public int UsersIn(int areaId) => m_Present.Values.Count(user => user.Room?.Area?.Id == areaId);
    }
}
