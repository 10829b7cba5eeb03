using UnityEngine;

namespace DorroDor
{
    /// <summary>
    /// One hanging line planned down a sector of an item: its points in the model's rest
    /// space, the nodes that carry each point and the new nodes it is given.
    /// </summary>
    public sealed class Chain
    {
        public string Item;
        public Style Style;
        /// <summary>Direction of the sector around the root, in radians.</summary>
        public float Angle;
        /// <summary>Angular width of the sector, in radians.</summary>
        public float Width;
        public float Top, Bottom;
        public Vector3[] Points;
        /// <summary>Per point: the names of the nodes carrying it, their indices, their rest matrices and shares.</summary>
        public string[][] Carriers;
        public int[][] CarrierNodes;
        public Matrix4x4[][] CarrierRest;
        public float[][] Shares;
        /// <summary>The new nodes, one per point, and their rest pose under the root.</summary>
        public string[] Names;
        public Vector3[] LocalPosition;
        public Quaternion[] LocalRotation;
        /// <summary>The skull capsule, in the head's space, that the chain is kept out of.</summary>
        public Vector3 SkullA, SkullB;
        public float SkullRadius;
    }
}
