namespace Brivator.World.Data
{
    /// <summary>
    /// A room bundle's data file: its settings ("RoomData": path, versions, shader replacement,
    /// the baked pathfinding graph) and its nodes ("RoomNode"), as BundleDataConverter reads them.
    /// </summary>
    public struct BundleData
    {
        public string path;
        public bool allowDynamicShaderReplacement;
        public int dateVersion;
        public int majorVersion;
        public int minorVersion;
        public byte[] pathfindingData;
        public RoomNodeData[] roomNodes;
    }
}
