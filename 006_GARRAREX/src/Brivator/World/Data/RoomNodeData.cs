using UnityEngine;

namespace Brivator.World.Data
{
    /// <summary>
    /// A node placed in a room's bundle (a seat, an entry, a trigger…): where it is, what it is
    /// (type, path) and its own data and parameters, as RoomNodeDataConverter reads them.
    /// </summary>
    public struct RoomNodeData
    {
        public Vector3 position;
        /// <summary>Euler angles.</summary>
        public Vector3 rotation;
        public string id;
        public string path;
        public string data;
        public string additionalData;
        public string[] @params;
        public string type;
    }
}
