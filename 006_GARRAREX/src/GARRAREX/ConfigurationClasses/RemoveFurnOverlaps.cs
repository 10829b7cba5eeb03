/*
 * Holds settings for removing overlapping furniture and turns the two collider arrays into Unity
 * vectors. Each array must hold exactly three floats to be used.
 */
using UnityEngine;

namespace GARRAREX.ConfigurationClasses {
    public class RemoveFurnOverlaps {
        public bool Enabled { get; set; }
        public int RemovalSeed { get; set; }
        public bool DebugHighlightFurniture { get; set; }
        public float[] ColliderScale { get; set; }
        public float[] ColliderShrink { get; set; }

        /// <summary>
        /// Returns the array as (x, y, z). A null array, or one of any other length such as {1, 1},
        /// logs an error and yields Vector3.zero instead of throwing.
        /// </summary>
        public Vector3 GetColliderScale() {
            if (ColliderScale == null || ColliderScale.Length != 3) {
                LogService.LogError($"ApartmentLoadingConfig - RemoveFurnOverlaps - ColliderScale isn't a <color=orange>float</color><color=white>[]</color> or has a length other than 3");
                return Vector3.zero;
            }
            return new Vector3(ColliderScale[0], ColliderScale[1], ColliderScale[2]);
        }

        /// <summary>
        /// Uses the same length check and Vector3.zero fallback as GetColliderScale, applied to
        /// ColliderShrink.
        /// </summary>
        public Vector3 GetColliderShrink() {
            if (ColliderShrink == null || ColliderShrink.Length != 3) {
                LogService.LogError($"ApartmentLoadingConfig - RemoveFurnOverlaps - ColliderShrink isn't a <color=orange>float</color><color=white>[]</color> or has a length other than 3");
                return Vector3.zero;
            }
            return new Vector3(ColliderShrink[0], ColliderShrink[1], ColliderShrink[2]);
        }
    }
}
