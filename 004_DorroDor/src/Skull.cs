using System;
using UnityEngine;

namespace DorroDor
{
    /// <summary>The head of a model, fitted from its head meshes as an upright capsule that hair is kept out of.</summary>
    public sealed class Skull
    {
        public Vector3 Centre;
        public float Bottom, Top, Radius;

        /// <summary>The skull of the meshes whose item is a head, or null when there is none.</summary>
        public static Skull Of(Array meshes)
        {
            Vector3 low = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 high = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            int count = 0;
            foreach (object mesh in meshes)
            {
                string item = ItemPhysics.Item((string)ItemPhysics.Read(mesh, "name"));
                if (!item.StartsWith("head", StringComparison.OrdinalIgnoreCase)) continue;
                Vector3[] vertices = (Vector3[])ItemPhysics.Read(mesh, "Vertices");
                if (vertices == null) continue;
                foreach (Vector3 vertex in vertices)
                {
                    low = Vector3.Min(low, vertex);
                    high = Vector3.Max(high, vertex);
                    count++;
                }
            }
            if (count < 4) return null;
            Vector3 centre = (low + high) * 0.5f;
            return new Skull { Centre = centre, Bottom = low.y, Top = high.y, Radius = Mathf.Max(high.x - low.x, high.z - low.z) * 0.5f };
        }

        /// <summary>The capsule's two ends and radius, in the model's rest space.</summary>
        public (Vector3 a, Vector3 b, float radius) Capsule()
        {
            float inner = Mathf.Max(0f, (Top - Bottom) * 0.5f - Radius);
            return (new Vector3(Centre.x, Centre.y - inner, Centre.z), new Vector3(Centre.x, Centre.y + inner, Centre.z), Radius);
        }
    }
}
