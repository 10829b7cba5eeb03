using UnityEngine;

namespace DorroDor
{
    /// <summary>
    /// Where a static item (one skinned stiffly to its root, such as a ponytail) starts to
    /// swing: the lower share of its rooted part, and never inside the skull.
    /// </summary>
    public sealed class Lift
    {
        /// <summary>Height below which the item swings.</summary>
        public float Top;
        /// <summary>Distance over which it loosens fully.</summary>
        public float Span;

        /// <summary>The lift of a static style's mesh, or null for other styles and meshes with nothing rooted.</summary>
        public static Lift Of(Style style, object mesh, int root, Skull skull)
        {
            if (style.Kind != Kind.Static || mesh == null) return null;
            Vector3[] vertices = (Vector3[])ItemPhysics.Read(mesh, "Vertices");
            BoneWeight[] weights = (BoneWeight[])ItemPhysics.Read(mesh, "BoneWeights");
            int[] bones = (int[])ItemPhysics.Read(mesh, "BoneIndices");
            if (vertices == null || weights == null || bones == null || weights.Length != vertices.Length) return null;
            float top = float.MinValue, bottom = float.MaxValue;
            for (int vertex = 0; vertex < vertices.Length; vertex++)
            {
                if (ItemPhysics.RootWeight(weights[vertex], bones, root) < 0.5f) continue;
                top = Mathf.Max(top, vertices[vertex].y);
                bottom = Mathf.Min(bottom, vertices[vertex].y);
            }
            if (top <= bottom) return null;
            float from = top - (top - bottom) * style.Length;
            if (skull != null) from = Mathf.Min(from, skull.Bottom);
            return new Lift { Top = from, Span = Mathf.Max(0.02f, (from - bottom) * 0.5f) };
        }

        /// <summary>How free a vertex is to swing; without a lift, all that is rooted swings.</summary>
        public static float Loose(Lift lift, Vector3 vertex, float rooted)
        {
            return lift == null ? rooted : rooted * Mathf.Clamp01((lift.Top - vertex.y) / lift.Span);
        }
    }
}
