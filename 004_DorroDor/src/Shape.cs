using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorroDor
{
    /// <summary>
    /// The body an item is worn on, measured from the model's skeleton at rest: where hair,
    /// capes and skirts start to hang free, and which vertices follow the legs and feet.
    /// </summary>
    public sealed class Shape
    {
        private static readonly string[] Needed = { "head", "l_upperarm", "r_upperarm", "l_thigh", "r_thigh" };
        private static readonly string[] Lower = { "l_calf", "r_calf", "l_foot", "r_foot" };

        /// <summary>Between the thighs.</summary>
        public Vector3 Hip;
        /// <summary>Height of the upper arms.</summary>
        public float Shoulder;
        /// <summary>Height of the head node.</summary>
        public float Neck;
        /// <summary>Height of the knees.</summary>
        public float Knee;
        /// <summary>Distance between the thighs.</summary>
        public float Stride;
        private readonly HashSet<int> shod = new HashSet<int>();

        /// <summary>The shape of a skeleton, or null when it lacks the nodes a shape needs.</summary>
        public static Shape Of(Dictionary<string, int> indices, Func<int, Matrix4x4> world)
        {
            foreach (string name in Needed)
                if (!indices.ContainsKey(name)) return null;
            Vector3 left = world(indices["l_thigh"]).GetColumn(3);
            Vector3 right = world(indices["r_thigh"]).GetColumn(3);
            Shape shape = new Shape();
            shape.Hip = (left + right) * 0.5f;
            shape.Stride = Vector3.Distance(left, right);
            shape.Shoulder = (world(indices["l_upperarm"]).GetColumn(3).y + world(indices["r_upperarm"]).GetColumn(3).y) * 0.5f;
            shape.Neck = world(indices["head"]).GetColumn(3).y;
            float knees = 0f;
            int counted = 0;
            foreach (string name in Lower)
            {
                if (!indices.TryGetValue(name, out int index)) continue;
                shape.shod.Add(index);
                if (name.EndsWith("calf", StringComparison.Ordinal)) { knees += world(index).GetColumn(3).y; counted++; }
            }
            shape.Knee = counted > 0 ? knees / counted : shape.Hip.y - (shape.Shoulder - shape.Hip.y) * 0.8f;
            return shape;
        }

        /// <summary>Where a style's item starts to hang free.</summary>
        private float Anchor(Style style)
        {
            return style.Kind == Kind.Hair ? Neck : style.Kind == Kind.Cape ? Shoulder : Hip.y;
        }

        /// <summary>The body length a style's looseness ramps over, times its length share.</summary>
        private float Ramp(Style style)
        {
            float body = style.Kind == Kind.Skirt ? Hip.y - Knee : Neck - Hip.y;
            return Mathf.Max(0.02f, Mathf.Abs(body) * style.Length);
        }

        public float Loose(Style style, Vector3 vertex, float rooted, bool legged)
        {
            return Loose(style, vertex, rooted, style.Spacing, legged);
        }

        /// <summary>
        /// How free a vertex is to swing, 0 to 1: its weight on the root, once it hangs below
        /// where the item starts to fall (less the slack), ramping up over the style's length.
        /// A legged skirt's part below the knees follows the legs.
        /// </summary>
        public float Loose(Style style, Vector3 vertex, float rooted, float slack, bool legged)
        {
            float hang = Anchor(style) - vertex.y + slack;
            if (hang <= 0f || rooted <= 0f) return 0f;
            if (legged && vertex.y < Knee) return 0f;
            return rooted * Mathf.Clamp01(hang / Ramp(style));
        }

        /// <summary>The share of a vertex's weight that is not on the lower legs and feet.</summary>
        public float Unshod(BoneWeight weight, int[] bones)
        {
            float on = 0f;
            if (weight.weight0 > 0f && shod.Contains(bones[weight.boneIndex0])) on += weight.weight0;
            if (weight.weight1 > 0f && shod.Contains(bones[weight.boneIndex1])) on += weight.weight1;
            if (weight.weight2 > 0f && shod.Contains(bones[weight.boneIndex2])) on += weight.weight2;
            if (weight.weight3 > 0f && shod.Contains(bones[weight.boneIndex3])) on += weight.weight3;
            return Mathf.Clamp01(1f - on);
        }

        /// <summary>Whether a mesh parts around the legs between hips and knees, as trousers do.</summary>
        public bool Legged(Vector3[] vertices)
        {
            float below = Hip.y - (Hip.y - Knee) * 0.2f;
            float middle = Stride * 0.25f;
            int band = 0, centre = 0;
            foreach (Vector3 vertex in vertices)
            {
                if (vertex.y > below || vertex.y < Knee) continue;
                band++;
                if (Mathf.Abs(vertex.x - Hip.x) < middle) centre++;
            }
            return band >= 10 && centre < band * 0.02f;
        }

        /// <summary>Whether a mesh has enough strictly loose vertices, over enough height, to hang chains on.</summary>
        public bool Accept(Style style, Vector3[] vertices, float[] strict, List<int> moving)
        {
            float weight = 0f, top = float.MinValue, bottom = float.MaxValue;
            foreach (int vertex in moving)
            {
                weight += strict[vertex];
                top = Mathf.Max(top, vertices[vertex].y);
                bottom = Mathf.Min(bottom, vertices[vertex].y);
            }
            return moving.Count >= 30 && weight >= 15f && top - bottom >= style.MinSpan;
        }
    }
}
