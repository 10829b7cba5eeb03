// Stand-in for UnityEngine.Physics' box, sphere and capsule casts into buffers: like the engine stand-in's SphereCast, a cast follows the shape's centre line, and a capsule overlap tests the capsule's bounds.

namespace UnityEngine
{
    public partial class Physics
    {
        /// <summary>
        /// halfExtents and orientation are ignored here, while Unity sweeps the oriented box, so
        /// hits that only the box's sides would reach are missed.
        /// </summary>
        public static int BoxCastNonAlloc(Vector3 center, Vector3 halfExtents, Vector3 direction, RaycastHit[] results, Quaternion orientation = default, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RaycastNonAlloc(new Ray(center, direction), results, maxDistance, layerMask, queryTriggerInteraction);

        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RaycastNonAlloc(new Ray(origin, direction), results, maxDistance, layerMask, queryTriggerInteraction);

        public static int CapsuleCastNonAlloc(Vector3 point1, Vector3 point2, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RaycastNonAlloc(new Ray((point1 + point2) * 0.5f, direction), results, maxDistance, layerMask, queryTriggerInteraction);

        public static int OverlapCapsuleNonAlloc(Vector3 point0, Vector3 point1, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 min = Vector3.Min(point0, point1) - Vector3.one * radius;
            Vector3 max = Vector3.Max(point0, point1) + Vector3.one * radius;
            return OverlapBoxNonAlloc((min + max) * 0.5f, (max - min) * 0.5f, results, Quaternion.identity, layerMask, queryTriggerInteraction);
        }
    }
}
