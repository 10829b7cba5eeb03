using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils
{
    /// <summary>
    /// Allocation-free wrappers over Unity's NonAlloc physics queries. Overloads without an array
    /// argument take a buffer from a per-frame pool. Overloads with one write into the caller's
    /// buffer. Results occupy only the first Count slots. All state here is static and shared, so
    /// every call belongs on the main thread.
    /// </summary>
    public class PhysicsEx
    {
        /// <summary>
        /// There is one pool per element type. Hit queries draw from this pool and overlap queries
        /// from the collider pool, so the two stacks of handed-out arrays reset and release
        /// independently.
        /// </summary>
        private static ArrayPool<RaycastHit> raycastHitPool = new ArrayPool<RaycastHit>();
        private static ArrayPool<Collider> colliderPool = new ArrayPool<Collider>();
        /// <summary>
        /// The comparers are created once, so a sorted query never allocates one.
        /// </summary>
        private static ClosestRaycastHitComparer closestRaycastHitComparison = new();
        private static FurthestRaycastHitComparer furthestRaycastHitComparison = new();
        private static ClosestColliderComparer closestColliderComparison = new();
        private static FurthestColliderComparer furthestColliderComparison = new();

        /// <summary>
        /// This ordering applies only to the used part of the result array. None keeps whatever
        /// order the engine wrote.
        /// </summary>
        public enum SortType
        {
            None = 0,
            Closest = 1,
            Furthest = 2,
        }

        /// <summary>
        /// This is the capacity of every pooled array. The NonAlloc calls never write past the
        /// buffer length, so hits beyond 256 are dropped, and the engine decides which ones are
        /// kept.
        /// </summary>
        private const int ARRAY_SIZE = 256;
        /// <summary>
        /// This mask covers every layer except layer 2, Unity's built-in Ignore Raycast layer: 1
        /// &lt;&lt; 2 is 4, and ~4 is -5, with all bits set except bit 2.
        /// </summary>
        private const int DEFAULT_RAYCAST_LAYERS = ~(1 << 2);

        private const int PHYSICS_POOL_SIZE_WARNING_THRESHOLD = 100;

        private const int PHYSICS_POOL_SIZE_ERROR_THRESHOLD = 200;

        /// <remarks>
        /// Physics functions must not be called from threads other than the main thread.
        /// If a thread other than the main thread reads physics state when there is an active job operating on the scene's corresponding physics world,
        /// the state returned by the function is undefined.
        /// Specifically, the return value of raycast functions may be undefined.
        /// 
        /// See [Jobs Debugger safety checks](https://docs.unity3d.com/Packages/com.unity.jobs@0.0/manual/job_debugger.html#safety-checks).
        /// </remarks>
        /// <param name="ray">The starting point and direciton of the ray to cast.</param>
        /// <returns>An array of hit results, sorted as given by sortMethod. Beware of allocations.
        /// you should copy the results to your own array before making any other Physics calls.
        /// If the query misses, the array is empty (contains nulls).</returns>
        public static PoolArray<RaycastHit> Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal, SortType sortMethod = SortType.None)
        {
            // The array belongs to this frame's pool stack. The first pooled hit query of a later
            // frame clears and reuses it, so copy out anything needed beyond the current frame.
            var array = raycastHitPool.ObtainArray();
            Raycast(ray, array, maxDistance, layerMask, queryTriggerInteraction, sortMethod);
            return array;
        }

        /// <summary>
        /// Same as `Raycast`, but takes an array to write into instead of allocating one.
        /// </summary>
        /// <remarks>
        /// Physics functions must not be called from threads other than the main thread.
        /// If a thread other than the main thread reads physics state when there is an active job operating on the scene's corresponding physics world,
        /// the state returned by the function is undefined.
        /// Specifically, the return value of raycast functions may be undefined.
        /// 
        /// See [Jobs Debugger safety checks](https://docs.unity3d.com/Packages/com.unity.jobs@0.0/manual/job_debugger.html#safety-checks).
        /// </remarks>
        /// <param name="ray">The starting point and direciton of the ray to cast.</param>
        /// <param name="array">An array of hit results, sorted as given by sortMethod. If the query misses, the array is empty (contains nulls).</param>
        public static void Raycast(Ray ray, PoolArray<RaycastHit> array, float maxDistance = float.PositiveInfinity, int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal, SortType sortMethod = SortType.None)
        {
            // The ray's origin is forwarded and also becomes the reference point passed to Sort.
            Raycast(ray.origin, ray.direction, array, maxDistance, layerMask, queryTriggerInteraction, sortMethod);
        }

        /// <summary>
        /// Casts a ray against all colliders in the Scene and returns detailed information on what was hit.
        ///
        /// Implicitly finds the Physics backend managing the queried scene and uses it to perform the query.
        /// </summary>
        /// <remarks>
        /// The first version of `Raycast` does not need the distance as it uses the maxDistance to cast the ray over an infinitely long distance. Objects nearer than maxDistance are
        /// considered to produce valid hits, whilst objects further away than maxDistance are ignored and considered to produce no hit.
        /// _Note:_ If you use a query start that is inside a collider,
        /// the collider is treated as "furthest away". E.g. The ray will hit the closest collider (which can be itself) which is not the query start.
        /// </remarks>
        /// <remarks>
        /// Physics functions must not be called from threads other than the main thread.
        /// If a thread other than the main thread reads physics state when there is an active job operating on the scene's corresponding physics world,
        /// the state returned by the function is undefined.
        /// Specifically, the return value of raycast functions may be undefined.
        /// 
        /// See [Jobs Debugger safety checks](https://docs.unity3d.com/Packages/com.unity.jobs@0.0/manual/job_debugger.html#safety-checks).
        /// </remarks>
        /// <param name="origin">The starting point of the ray in world coordinates.</param>
        /// <param name="direction">The direction of the ray.</param>
        /// <param name="maxDistance">The max distance the ray should check for collisions.</param>
        /// <param name="layerMask ">A that is used to selectively ignore colliders when casting a ray.</param>
        /// <param name="queryTriggerInteraction">Specifies whether this query should hit Triggers.</param>
        /// <returns>An array of hit results, sorted as given by sortMethod. Beware of allocations: you should
        /// copy the results to your own array before making any other Physics calls. If the query misses, the
        /// array is empty (contains nulls).</returns>
        public static PoolArray<RaycastHit> Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal, SortType sortMethod = SortType.None)
        {
            // The returned array stays valid only until the hit pool's next reset. Passing it back
            // into an overload that takes an array reuses it without drawing another.
            var array = raycastHitPool.ObtainArray();
            Raycast(origin, direction, array, maxDistance, layerMask, queryTriggerInteraction, sortMethod);
            return array;
        }

        /// <remarks>
        /// Physics functions must not be called from threads other than the main thread.
        /// If a thread other than the main thread reads physics state when there is an active job operating on the scene's corresponding physics world,
        /// the state returned by the function is undefined.
        /// Specifically, the return value of raycast functions may be undefined.
        /// 
        /// See [Jobs Debugger safety checks](https://docs.unity3d.com/Packages/com.unity.jobs@0.0/manual/job_debugger.html#safety-checks).
        /// </remarks>
        /// <param name="origin">The starting point of the ray in world coordinates.</param>
        /// <param name="direction">The direction of the ray.</param>
        /// <param name="layerMask ">A that is used to selectively ignore colliders when casting a ray.</param>
        public static void Raycast(Vector3 origin, Vector3 direction, PoolArray<RaycastHit> array, float maxDistance = float.PositiveInfinity, int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal, SortType sortMethod = SortType.None)
        {
            // The engine fills the buffer from index 0 and returns how many entries it wrote,
            // never more than the buffer length. Slots past that keep their previous contents, so
            // Count rather than Data.Length must bound every read.
            var resultSize = Physics.RaycastNonAlloc(origin, direction, array.Data, maxDistance, layerMask, queryTriggerInteraction);
            // Count must be set before Sort, because Sort only reorders the first Count entries.
            array.SetUsedCount(resultSize);

            // Unity gives no ordering guarantee for multiple hits, so callers that need the
            // nearest hit first must ask for Closest.
            Sort(array, origin, sortMethod);
        }

        /// <summary>
        ///   Casts the box along the direction, against all colliders in the scene, and returns detailed information on what was hit.
        /// </summary>
        /// <remarks>
        /// Physics functions must not be called from threads other than the main thread.
        /// If a thread other than the main thread reads physics state when there is an active job operating on the scene's corresponding physics world,
        /// the state returned by the function is undefined.
        /// Specifically, the return value of boxcast functions may be undefined.
        /// 
        /// See [Jobs Debugger safety checks](https://docs.unity3d.com/Packages/com.unity.jobs@0.0/manual/job_debugger.html#safety-checks).
        /// </remarks>
        /// <param name="center">The center of the box.</param>
        /// <param name="halfExtents">Half the size of the box in each dimension.</param>
        /// <param name="direction">The direction in which to cast the box.</param>
        /// <param name="orientation">The rotation of the box.</param>
        /// <param name="maxDistance">The max length of the cast.</param>
        /// <param name="layerMask">A that is used to selectively ignore colliders when casting a capsule.</param>
        /// <param name="queryTriggerInteraction">Specifies whether this query should hit Triggers.</param>
        /// <returns>An array of hit results, sorted as given by sortMethod. Beware of allocations: you should
        /// copy the results to your own array before making any other Physics calls. If the query misses, the
        /// array is empty (contains nulls).</returns>
        public static PoolArray<RaycastHit> BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance = float.PositiveInfinity, int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal, SortType sortMethod = SortType.None)
        {
            // Each pooled overload takes the next array from the stack, so two queries in one
            // frame return two distinct arrays.
            var array = raycastHitPool.ObtainArray();
            BoxCast(center, halfExtents, direction, orientation, array, maxDistance, layerMask, queryTriggerInteraction, sortMethod);
            return array;
        }

        /// <remarks>
        /// Physics functions must not be called from threads other than the main thread.
        /// If a thread other than the main thread reads physics state when there is an active job operating on the scene's corresponding physics world,
        /// the state returned by the function is undefined.
        /// Specifically, the return value of boxcast functions may be undefined.
        /// 
        /// See [Jobs Debugger safety checks](https://docs.unity3d.com/Packages/com.unity.jobs@0.0/manual/job_debugger.html#safety-checks).
        /// </remarks>
        /// <param name="center">The center of the box.</param>
        /// <param name="halfExtents">Half the size of the box in each dimension.</param>
        /// <param name="direction">The direction in which to cast the box.</param>
        /// <param name="orientation">The rotation of the box.</param>
        /// <param name="layerMask">A that is used to selectively ignore colliders when casting a capsule.</param>
        public static void BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, PoolArray<RaycastHit> array, float maxDistance = float.PositiveInfinity, int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal, SortType sortMethod = SortType.None)
        {
            // The order is always the same: write into the buffer, set Count, then sort.
            var resultSize = Physics.BoxCastNonAlloc(center, halfExtents, direction, array.Data, orientation, maxDistance, layerMask, queryTriggerInteraction);
            array.SetUsedCount(resultSize);

            // The box center is the reference passed to Sort. Hit comparers order by
            // RaycastHit.distance, the distance swept along the cast, so for hits the reference
            // point does not change the order.
            Sort(array, center, sortMethod);
        }

        /// <summary>
        ///   <para>Casts a sphere along a ray and returns detailed information on what was hit.</para>
        /// </summary>
        /// <remarks>
        /// Physics functions must not be called from threads other than the main thread.
        /// If a thread other than the main thread reads physics state when there is an active job operating on the scene's corresponding physics world,
        /// the state returned by the function is undefined.
        /// Specifically, the return value of spherecast functions may be undefined.
        /// 
        /// See [Jobs Debugger safety checks](https://docs.unity3d.com/Packages/com.unity.jobs@0.0/manual/job_debugger.html#safety-checks).
        /// </remarks>
        /// <param name="origin">Center of the sphere at the start of the sweep.</param>
        /// <param name="radius">Radius of the sphere.</param>
        /// <param name="maxDistance">Maximum distance over which to cast the sphere.</param>
        /// <param name="layerMask">A that is used to selectively ignore colliders when casting a capsule.</param>
        /// <param name="queryTriggerInteraction">Specifies whether this query should hit Triggers.</param>
        /// <returns>An array of hit results, sorted as given by sortMethod. Beware of allocations: you should copy the results to your own array before
        /// making any other Physics calls. If the query misses, the array is empty (contains nulls).</returns>
        public static PoolArray<RaycastHit> SphereCast(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal, SortType sortMethod = SortType.None)
        {
            var array = raycastHitPool.ObtainArray();
            SphereCast(origin, radius, direction, array, maxDistance, layerMask, queryTriggerInteraction, sortMethod);
            return array;
        }

        /// <remarks>
        /// Physics functions must not be called from threads other than the main thread.
        /// If a thread other than the main thread reads physics state when there is an active job operating on the scene's corresponding physics world,
        /// the state returned by the function is undefined.
        /// Specifically, the return value of spherecast functions may be undefined.
        /// 
        /// See [Jobs Debugger safety checks](https://docs.unity3d.com/Packages/com.unity.jobs@0.0/manual/job_debugger.html#safety-checks).
        /// </remarks>
        /// <param name="origin">Center of the sphere at the start of the sweep.</param>
        /// <param name="radius">Radius of the sphere.</param>
        /// <param name="direction">The direction in which to cast the sphere.</param>
        /// <param name="layerMask">A that is used to selectively ignore colliders when casting a capsule.</param>
        public static void SphereCast(Vector3 origin, float radius, Vector3 direction, PoolArray<RaycastHit> array, float maxDistance = float.PositiveInfinity, int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal, SortType sortMethod = SortType.None)
        {
            var resultSize = Physics.SphereCastNonAlloc(origin, radius, direction, array.Data, maxDistance, layerMask, queryTriggerInteraction);
            array.SetUsedCount(resultSize);

            Sort(array, origin, sortMethod);
        }

        /// <summary>
        /// Casts a capsule against all colliders in the Scene and returns detailed information on what was hit into the buffer.
        ///
        /// Implicitly finds the Physics backend managing the queried scene and uses it to perform the query.
        /// </summary>
        /// <remarks>
        /// Physics functions must not be called from threads other than the main thread.
        /// If a thread other than the main thread reads physics state when there is an active job operating on the scene's corresponding physics world,
        /// the state returned by the function is undefined.
        /// Specifically, the return value of capsule cast functions may be undefined.
        /// 
        /// See [Jobs Debugger safety checks](https://docs.unity3d.com/Packages/com.unity.jobs@0.0/manual/job_debugger.html#safety-checks).
        /// </remarks>
        /// <param name="point1">The center of the sphere at the start of the capsule.</param>
        /// <param name="point2">The center of the sphere at the end of the capsule.</param>
        /// <param name="radius">The radius of the capsule.</param>
        /// <param name="direction">The direction in which to cast the capsule.</param>
        /// <param name="maxDistance">The max length of the cast.</param>
        /// <param name="layerMask">A that is used to selectively ignore colliders when casting a capsule.</param>
        /// <param name="queryTriggerInteraction">Specifies whether this query should hit Triggers.</param>
        /// <returns>An array of hit results, sorted as given by sortMethod. Beware of allocations:  You should
        /// copy the results to your own array before making any other Physics calls. If the query misses, the array is empty (contains nulls).</returns>
        public static PoolArray<RaycastHit> CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal, SortType sortMethod = SortType.None)
        {
            // Releasing this array frees its slot for another query in the same frame. Otherwise
            // it is reclaimed at the next frame's reset.
            var array = raycastHitPool.ObtainArray();
            CapsuleCast(point1, point2, radius, direction, array, maxDistance, layerMask, queryTriggerInteraction, sortMethod);
            return array;
        }

        /// <remarks>
        /// Physics functions must not be called from threads other than the main thread.
        /// If a thread other than the main thread reads physics state when there is an active job operating on the scene's corresponding physics world,
        /// the state returned by the function is undefined.
        /// Specifically, the return value of capsule cast functions may be undefined.
        /// 
        /// See [Jobs Debugger safety checks](https://docs.unity3d.com/Packages/com.unity.jobs@0.0/manual/job_debugger.html#safety-checks).
        /// </remarks>
        /// <param name="point1">The center of the sphere at the start of the capsule.</param>
        /// <param name="point2">The center of the sphere at the end of the capsule.</param>
        /// <param name="radius">The radius of the capsule.</param>
        /// <param name="direction">The direction in which to cast the capsule.</param>
        /// <param name="layerMask">A that is used to selectively ignore colliders when casting a capsule.</param>
        public static void CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, PoolArray<RaycastHit> array, float maxDistance = float.PositiveInfinity, int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal, SortType sortMethod = SortType.None)
        {
            var resultSize = Physics.CapsuleCastNonAlloc(point1, point2, radius, direction, array.Data, maxDistance, layerMask, queryTriggerInteraction);
            array.SetUsedCount(resultSize);

            // Capsule hits are ordered by swept distance. point1 is passed only to fill the shared
            // reference argument.
            Sort(array, point1, sortMethod);
        }

        /// <summary>
        ///   <para>
        ///     Check the given box against the physics world and returns the colliders which overlap.
        ///   </para>
        /// </summary>
        /// <remarks>
        /// Physics functions must not be called from threads other than the main thread.
        /// If a thread other than the main thread reads physics state when there is an active job operating on the scene's corresponding physics world,
        /// the state returned by the function is undefined.
        /// Specifically, the return value of overlap functions may be undefined.
        /// 
        /// See [Jobs Debugger safety checks](https://docs.unity3d.com/Packages/com.unity.jobs@0.0/manual/job_debugger.html#safety-checks).
        ///
        ///   Implicitly finds the Physics backend managing the queried scene and uses it to perform the query.
        /// </remarks>
        /// <param name="center">Center of the box.</param>
        /// <param name="halfExtents">Half of the size of the box in each dimension.</param>
        /// <param name="orientation">Rotation of the box.</param>
        /// <param name="layerMask">Any colliders in these layers will be included in the search.</param>
        /// <param name="queryTriggerInteraction">Whether to include trigger colliders in the search.</param>
        /// <returns>
        ///   <para>Array that colliders found will get written to.</para>
        /// </returns>
        public static PoolArray<Collider> OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal, SortType sortMethod = SortType.None)
        {
            // Collider results come from the collider pool, so only collider queries in the next
            // frame reset them, never hit queries.
            var array = colliderPool.ObtainArray();
            OverlapBox(center, halfExtents, orientation, array, layerMask, queryTriggerInteraction, sortMethod);
            return array;
        }

        /// <remarks>
        /// Physics functions must not be called from threads other than the main thread.
        /// If a thread other than the main thread reads physics state when there is an active job operating on the scene's corresponding physics world,
        /// the state returned by the function is undefined.
        /// Specifically, the return value of overlap functions may be undefined.
        /// 
        /// See [Jobs Debugger safety checks](https://docs.unity3d.com/Packages/com.unity.jobs@0.0/manual/job_debugger.html#safety-checks).
        /// </remarks>
        /// <param name="center">Center of the box.</param>
        /// <param name="halfExtents">Half of the size of the box in each dimension.</param>
        /// <param name="orientation">Rotation of the box.</param>
        /// <param name="layerMask">Any colliders in these layers will be included in the search.</param>
        /// <param name="queryTriggerInteraction">Whether to include trigger colliders in the search.</param>
        /// <returns>
        ///   <para>Array that colliders found will get written to.</para>
        /// </returns>
        public static void OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, PoolArray<Collider> array, int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal, SortType sortMethod = SortType.None)
        {
            var resultSize = Physics.OverlapBoxNonAlloc(center, halfExtents, array.Data, orientation, layerMask, queryTriggerInteraction);
            array.SetUsedCount(resultSize);
            // Colliders carry no hit distance, so sorting uses the distance from center to each
            // collider's transform position, not to its nearest surface. A large collider whose
            // pivot is far away can sort after a smaller one whose surface is further.
            Sort(array, center, sortMethod);
        }

        /// <remarks>
        /// Physics functions must not be called from threads other than the main thread.
        /// If a thread other than the main thread reads physics state when there is an active job operating on the scene's corresponding physics world,
        /// the state returned by the function is undefined.
        /// Specifically, the return value of overlap functions may be undefined.
        /// 
        /// See [Jobs Debugger safety checks](https://docs.unity3d.com/Packages/com.unity.jobs@0.0/manual/job_debugger.html#safety-checks).
        /// </remarks>
        /// <param name="origin">The centre of the sphere.</param>
        /// <param name="radius">The radius of the sphere.</param>
        /// <param name="layerMask ">A that is used to selectively ignore 3D colliders when casting a capsule.</param>
        /// <param name="queryTriggerInteraction">Specifies whether this query should hit Triggers.</param>
        /// <returns>
        ///   <para>An array of all the colliders that overlap.</para>
        /// </returns>
        public static PoolArray<Collider> OverlapSphere(Vector3 origin, float radius, int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal, SortType sortMethod = SortType.None)
        {
            var array = colliderPool.ObtainArray();
            OverlapSphere(origin, radius, array, layerMask, queryTriggerInteraction, sortMethod);
            return array;
        }

        /// <remarks>
        /// Physics functions must not be called from threads other than the main thread.
        /// If a thread other than the main thread reads physics state when there is an active job operating on the scene's corresponding physics world,
        /// the state returned by the function is undefined.
        /// Specifically, the return value of overlap functions may be undefined.
        /// 
        /// See [Jobs Debugger safety checks](https://docs.unity3d.com/Packages/com.unity.jobs@0.0/manual/job_debugger.html#safety-checks).
        /// </remarks>
        /// <param name="origin">The centre of the sphere.</param>
        /// <param name="radius">The radius of the sphere.</param>
        /// <param name="layerMask ">A that is used to selectively ignore 3D colliders when casting a capsule.</param>
        public static void OverlapSphere(Vector3 origin, float radius, PoolArray<Collider> array, int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal, SortType sortMethod = SortType.None)
        {
            // A Count of exactly 256 means the buffer was full, and more overlapping colliders may
            // have been left out.
            var resultSize = Physics.OverlapSphereNonAlloc(origin, radius, array.Data, layerMask, queryTriggerInteraction);
            array.SetUsedCount(resultSize);
            Sort(array, origin, sortMethod);
        }

        /// <summary>
        /// Returns an array with all colliders touching or inside the capsule.
        ///
        /// Implicitly finds the Physics backend managing the queried scene and uses it to perform the query.
        /// </summary>
        /// <remarks>
        /// Physics functions must not be called from threads other than the main thread.
        /// If a thread other than the main thread reads physics state when there is an active job operating on the scene's corresponding physics world,
        /// the state returned by the function is undefined.
        /// Specifically, the return value of overlap functions may be undefined.
        /// 
        /// See [Jobs Debugger safety checks](https://docs.unity3d.com/Packages/com.unity.jobs@0.0/manual/job_debugger.html#safety-checks).
        /// </remarks>
        /// <param name="point0">Center of the sphere at the start of the capsule.</param>
        /// <param name="point1">Center of the sphere at the end of the capsule.</param>
        /// <param name="radius">Radius of the capsule.</param>
        /// <param name="layerMask">Any colliders in these layers will be included in the search.</param>
        /// <param name="queryTriggerInteraction">Whether to include trigger colliders in the search.</param>
        /// <returns>
        ///   <para>An array of all the colliders that overlap.</para>
        /// </returns>
        public static PoolArray<Collider> OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal, SortType sortMethod = SortType.None)
        {
            var array = colliderPool.ObtainArray();
            OverlapCapsule(point0, point1, radius, array, layerMask, queryTriggerInteraction, sortMethod);
            return array;
        }

        /// <remarks>
        /// Physics functions must not be called from threads other than the main thread.
        /// If a thread other than the main thread reads physics state when there is an active job operating on the scene's corresponding physics world,
        /// the state returned by the function is undefined.
        /// Specifically, the return value of overlap functions may be undefined.
        /// 
        /// See [Jobs Debugger safety checks](https://docs.unity3d.com/Packages/com.unity.jobs@0.0/manual/job_debugger.html#safety-checks).
        /// </remarks>
        /// <param name="point0">Center of the sphere at the start of the capsule.</param>
        /// <param name="point1">Center of the sphere at the end of the capsule.</param>
        /// <param name="radius">Radius of the capsule.</param>
        /// <param name="layerMask">Any colliders in these layers will be included in the search.</param>
        /// <param name="queryTriggerInteraction">Whether to include trigger colliders in the search.</param>
        /// <returns>
        ///   <para>An array of all the colliders that overlap.</para>
        /// </returns>
        public static void OverlapCapsule(Vector3 point0, Vector3 point1, float radius, PoolArray<Collider> array, int layerMask = DEFAULT_RAYCAST_LAYERS, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal, SortType sortMethod = SortType.None)
        {
            var resultSize = Physics.OverlapCapsuleNonAlloc(point0, point1, radius, array.Data, layerMask, queryTriggerInteraction);
            array.SetUsedCount(resultSize);

            // Capsule overlaps sort by distance from point0, one end of the capsule, not from its
            // middle.
            Sort(array, point0, sortMethod);
        }

        /// <summary>
        /// Only indices 0 to Count - 1 are sorted, leaving the tail slots untouched. Array.Sort is
        /// unstable, so entries at equal distance may swap order.
        /// </summary>
        private static void Sort(PoolArray<RaycastHit> array, Vector3 origin, SortType sortMethod)
        {
            switch (sortMethod)
            {
                // Sorting happens in place inside the given buffer, so the caller's array itself
                // is reordered.
                case SortType.Closest:
                    // This writes the shared static field that the collider comparers read.
                    raycastOrigin = origin;
                    Array.Sort(array.Data, 0, array.Count, closestRaycastHitComparison);
                    break;
                case SortType.Furthest:
                    raycastOrigin = origin;
                    Array.Sort(array.Data, 0, array.Count, furthestRaycastHitComparison);
                    break;
                case SortType.None:
                    break;
                default:
                    // Reached only for values cast from integers outside the enum.
                    throw new ArgumentOutOfRangeException(nameof(sortMethod), sortMethod, null);
            }
        }

        /// <summary>
        /// Sorts the provided array based on collider distance from the raycast origin point.
        /// </summary>
        private static void Sort(PoolArray<Collider> array, Vector3 origin, SortType sortMethod)
        {
            switch (sortMethod)
            {
                case SortType.Closest:
                    // Must be assigned before Array.Sort. The comparers have no other way to learn
                    // the reference point, and the field is shared by all collider sorts.
                    raycastOrigin = origin;
                    Array.Sort(array.Data, 0, array.Count, closestColliderComparison);
                    break;
                case SortType.Furthest:
                    raycastOrigin = origin;
                    Array.Sort(array.Data, 0, array.Count, furthestColliderComparison);
                    break;
                case SortType.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(sortMethod), sortMethod, null);
            }
        }

        /// <summary>
        /// Obtains an array from the global RaycastHit array pool.
        /// Not all Physics functions use this pool, but you can use the
        /// version without Array at the end and this will return it to
        /// the pool.
        /// </summary>
        public static PoolArray<RaycastHit> ObtainRaycastHitArray()
        {
            // This array comes from the same per-frame stack as query results. Release pooled
            // arrays in the reverse order they were obtained, or the pool logs an error and keeps
            // its position.
            return raycastHitPool.ObtainArray();
        }

        /// <summary>
        /// Obtains an array from the global Collider array pool.
        /// Not all Physics functions use this pool, but you can use the
        /// version without Array at the end and this will return it to
        /// the pool.
        /// </summary>
        public static PoolArray<Collider> ObtainColliderArray()
        {
            return colliderPool.ObtainArray();
        }

        /// <summary>
        /// Release an array back to the global pool.
        /// </summary>
        public static void Release(PoolArray<RaycastHit> array)
        {
            raycastHitPool.Release(array);
        }

        /// <summary>
        /// Release an array back to the global pool.
        /// </summary>
        public static void Release(PoolArray<Collider> array)
        {
            colliderPool.Release(array);
        }

        // Assume that the number of physics calls will always be small and depends on the frame number.
        // This assumption allows us to reset the index for a pool when either a new frame begins or a new query
        // is made (because the previous one's results got discarded).
        // We don't have to explicitly release an array when a pooled array is created but currently not being used.
        public class ArrayPool<T>
        {
            /// <summary>
            /// Handed-out arrays form a stack: indices below nextArrayIndex are in use this frame,
            /// and the rest are free and already cleared. The list only grows, and each growth
            /// allocates one array of ARRAY_SIZE.
            /// </summary>
            private readonly List<PoolArray<T>> arrays = new(100);
            private int nextArrayIndex;
            /// <summary>
            /// Starts at int.MinValue so the very first call always takes the reset branch.
            /// </summary>
            private int lastFrameNumber = int.MinValue;

            public PoolArray<T> ObtainArray()
            {
                // A new frame releases every array at once. Outside play mode every call resets,
                // so each call gets the first array back and overwrites the previous result.
                if (lastFrameNumber < Time.frameCount || !Application.isPlaying)
                {
                    // clear arrays
                    for (int i = 0; i < nextArrayIndex; i++)
                    {
                        PoolArray<T> poolArray = arrays[i];
                        // Clears the whole capacity, not just Count, so no hit or Collider
                        // reference from an earlier query survives in any slot.
                        Array.Clear(poolArray.Data, 0, poolArray.Data.Length);
                        poolArray.SetUsedCount(0);
                    }

                    // Arrays at or above the old index were already cleared when released or at an
                    // earlier reset, so only the used prefix needed wiping.
                    nextArrayIndex = 0;
                    lastFrameNumber = Time.frameCount;
                }

                // The pool grows only when more arrays are live at once than ever before. For
                // example, three nested queries in one frame keep three arrays.
                if (nextArrayIndex >= arrays.Count)
                {
                    arrays.Add(new PoolArray<T>(new T[ARRAY_SIZE]));
                }

                // Post-increment hands out the slot at the current index and marks it as in use.
                return arrays[nextArrayIndex++];
            }

            public void Release(PoolArray<T> array)
            {
                // Clearing happens before the order check. An out-of-order array is therefore
                // wiped but still counted as in use until the next reset.
                Array.Clear(array.Data, 0, array.Data.Length);
                array.SetUsedCount(0);
                // Only the most recently obtained array may be released. After obtaining A then B,
                // B must be released before A.
                if (arrays[nextArrayIndex - 1] != array)
                {
                    GARRAREX.LogService.LogError("Releasing array out of order");
                    return;
                }

                nextArrayIndex--;
            }
        }

        private sealed class ClosestRaycastHitComparer : IComparer<RaycastHit>
        {
            public int Compare(RaycastHit raycastHitA, RaycastHit raycastHitB)
            {
                // Ascending by the engine's reported distance, which puts the first hit at index
                // 0.
                return raycastHitA.distance.CompareTo(raycastHitB.distance);
            }
        }

        private sealed class FurthestRaycastHitComparer : IComparer<RaycastHit>
        {
            public int Compare(RaycastHit raycastHitA, RaycastHit raycastHitB)
            {
                // The operands are swapped to sort in descending order.
                return raycastHitB.distance.CompareTo(raycastHitA.distance);
            }
        }

        private sealed class ClosestColliderComparer : IComparer<Collider>
        {
            public int Compare(Collider colliderA, Collider colliderB)
            {
                // Only entries below Count reach here, so both colliders were written by the
                // engine. Squared distances keep the same order as true distances without a square
                // root: 3 and 4 units give 9 and 16.
                var distanceA = (raycastOrigin - colliderA.transform.position).sqrMagnitude;
                var distanceB = (raycastOrigin - colliderB.transform.position).sqrMagnitude;
                return distanceA.CompareTo(distanceB);
            }
        }

        private sealed class FurthestColliderComparer : IComparer<Collider>
        {
            public int Compare(Collider colliderA, Collider colliderB)
            {
                var distanceA = (raycastOrigin - colliderA.transform.position).sqrMagnitude;
                var distanceB = (raycastOrigin - colliderB.transform.position).sqrMagnitude;
                return distanceB.CompareTo(distanceA);
            }
        }
        /// <summary>
        /// Shared by both collider comparers. Sort writes it just before each Array.Sort, so its
        /// value only matters during a sort.
        /// </summary>
        static Vector3 raycastOrigin;
    }
}
