using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BrunoMikoski.DebugTools;
using GARRAREX;
using Pathfinding;
using UnityEngine;

namespace MovementSystem
{
    /// <summary>
    /// Resolves the avatar's position once per call: it snaps to the ground, picks the grid graph,
    /// rebuilds the walkable boundary near the player, then clamps the XZ position against it. The
    /// boundary cache and m_prevSurfaceXZ persist between calls, so one instance has to follow a
    /// single avatar's positions from frame to frame.
    /// </summary>
    [DebuggableClass]
    public sealed class MovementHitsAdaptorAvatar : MovementHitsAdaptor
    {
        private const bool MovementHitsLogMovement = false;

        private const bool MovementHitsDrawGridOverlay = false;

        /// <summary>
        /// Radius of the in and out debug spheres.
        /// </summary>
        private const float HIT_RADIUS = 0.05f;

        /// <summary>
        /// The boundary is rebuilt when either limit is exceeded. At 60 frames per second, 6 frames
        /// is a tenth of a second.
        /// </summary>
        private const int BoundaryCacheFrames = 6;
        private const float BoundaryCacheDistance = 0.15f;

        // Minimum distance the ball keeps from a boundary, as a fraction of one grid node size.
        private const float BoundaryClearanceFraction = 0.5f;

        // Forward-step probe distance as a fraction of one grid node size.
        // The probe leads ahead of the player along the travel direction.
        private const float JUMP_DETECT_DISTANCE = 0.4f;

        // When leaving the outer walkable chain, the ball is snapped back to the boundary
        // if it is within this many node sizes of it.
        private const float NEAR_BOUNDARY_SNAP_NODE_MULTIPLE = 1.25f;

        private const float DOWN_HIT_CAST_DISTANCE = 6f;
        private const float DOWN_HIT_MAX_DOWNWARD_SNAP = 2f;
        /// <summary>
        /// Tolerance in grid cells beyond the first and last node centres.
        /// </summary>
        private const float GridBoundsEdgeTolerance = 0.5f;

        /// <summary>
        /// Both are written by DownHit for inspection only.
        /// </summary>
        private Vector3 m_startHitPosition;
        private Vector3 m_endHitPosition;

        private Vector3 m_ballIn;
        private Vector3 m_ballOut;
        private Vector3 m_ballClosestPt;

        // ---- Boundary debug data (drawn by OnDrawGizmos) ----
        private Vector3 m_scanCenter;
        private float m_minDistanceFromBoundary;    // clamp radius drawn around the scan centre
        private int m_sampleCount;
        private float[] m_boundaryDistances;        // per-spoke hit distances
        private bool[] m_boundaryFound;
        private bool m_debugDataValid;
        private Vector3 m_debugClosestBoundaryPt;

        // ---- Detect Overlaps (e.g. in a narrow corridor) ----
        private Vector2 m_prevSurfaceXZ;

        private int m_framesUnwalkable;
        private const int UNWALKABLE_PERIODIC_DUMP_INTERVAL = 60;
        private StreamWriter m_logWriter;
        private string m_logPath;

        /// <summary>Reset corridor state when the player has been relocated by an external force (teleport, respawn).</summary>
        public void ValmetixForget(Vector3 position)
        {
            // The next call's slide and "was inside" tests then measure from the new position, not
            // from where the avatar was before the move.
            m_prevSurfaceXZ     = new Vector2(position.x, position.z);

            // Force boundary cache invalidation so the next ResolveHit rebuilds
            // the node-based corridor immediately for the new position.
            m_cachedSmoothedBoundary?.Clear();
            m_cachedBoundaryChains?.Clear();
            // An X of float.MaxValue makes the moved distance in RebuildGridNodeBoundaryIfStale
            // enormous. Together with the cleared lists, the cache check passes on the next call.
            m_cachedBoundaryCentre = new Vector2(float.MaxValue, 0f);
        }

        public override void ResolveHit(Vector3 position, Quaternion rotation, out Vector3 resolvedPosition, out Quaternion resolvedRotation)
        {
            // Down ray cast from head level to find actual ground height (handles steps, ramps).
            Vector3 playerPosition = position;
            if(DownHit(playerPosition, out Vector3 down_rayHit, out Vector3 newNormal))
            {
                playerPosition = new Vector3(playerPosition.x, down_rayHit.y, playerPosition.z);
            }

            // Constrain horizontal movement to the grid-node boundary of the walkable corridor.
            Pathfinding.GridGraph grid = GetGridGraph(playerPosition);
            DebugAssert.IsNotNull(grid, $"[ResolveHit] GetGridGraph returned null — no GridGraph covering player at ({playerPosition.x:F2},{playerPosition.y:F2},{playerPosition.z:F2})");
            // On this path the rotation is returned unchanged, without the yaw-only flattening
            // used at the end of the method.
            if(grid == null)
            {
                // Last resort: treat position as unconstrained rather than freeze at (0,0,0).
                resolvedPosition = position;
                resolvedRotation = rotation;
                return;
            }
            float nodeSize        = grid != null ? grid.nodeSize : 0.3f;
            float jumpDetectDist  = nodeSize * JUMP_DETECT_DISTANCE;

            bool centreIsWalkable = IsPositionWalkable(grid, playerPosition, out Pathfinding.GridNodeBase centreGridNode);

            NNConstraint walkableConstraint = new NNConstraint { constrainTags = true, walkable = true };
            // nearestWalkable is only read in the branch taken when the centre is unwalkable and
            // no boundary is cached.
            NNInfo  nearestWalkable = AstarPath.active.GetNearest(playerPosition, walkableConstraint);

            // Forward-step probe projected ahead of the player along rotation.forward.
            Vector3 walkDir = rotation * Vector3.forward;
            Vector3 isWinSpherePos = playerPosition + walkDir * jumpDetectDist;
            NNInfo  isWinNear      = AstarPath.active.GetNearest(isWinSpherePos, NNConstraint.None);
            bool    isWinDetected  = isWinNear.node != null && isWinNear.node.Walkable;

            Vector3 surfacePoint = playerPosition;

            // Clamp to the walkable corridor boundary while on a walkable node,
            // or while a boundary from an earlier frame is still cached.
            if (centreIsWalkable || (m_cachedSmoothedBoundary != null && m_cachedSmoothedBoundary.Count > 2))
            {
                // Clamping also runs off a walkable node as long as a boundary is cached. The
                // avatar is then held by the previous polygon instead of jumping to the nearest
                // walkable point.
                Vector2 worldXZ = new Vector2(playerPosition.x, playerPosition.z);
                // This test uses the chains from the last build, before any rebuild this call. Its
                // result decides whether the rebuild below may run.
                bool playerIsInCorridor = IsPlayerInsideAnyBoundaryChain(worldXZ);
                RebuildGridNodeBoundaryIfStale(playerPosition, grid, nodeSize, centreIsWalkable, playerIsInCorridor);

                float clearance = nodeSize * BoundaryClearanceFraction;
                Vector2 desiredXZ = worldXZ;

                // Clamp against each available chain; with no chains the
                // smoothed boundary is used instead.
                if (m_cachedBoundaryChains != null && m_cachedBoundaryChains.Count > 0)
                {
                    int chainCount = m_cachedBoundaryChains.Count;
                    // The chains are applied one after another, and each clamp starts from the
                    // previous chain's result. Chain 0, the one with the most points, goes first
                    // and is the only one that gets the near-boundary snap.
                    for (int ci = 0; ci < chainCount; ci++)
                    {
                        List<Vector2> chain = m_cachedBoundaryChains[ci];
                        if (chain != null && chain.Count >= 2)
                            desiredXZ = ClampToBoundaryWithClearance(desiredXZ, m_prevSurfaceXZ, clearance,
                                chain, ci, chainCount, centreIsWalkable, nodeSize);
                    }
                }
                else
                {
                    // With no chains, m_cachedSmoothedBoundary is also empty after a rebuild, and
                    // this call returns worldXZ unchanged.
                    desiredXZ = ClampToBoundaryWithClearance(worldXZ, m_prevSurfaceXZ, clearance);
                }

                surfacePoint.x = desiredXZ.x;
                surfacePoint.z = desiredXZ.y;
            }
            else
            {
                // Centre node is unwalkable and nothing is cached — snap to the nearest walkable point.
                Vector3 nearestPoint = nearestWalkable.position;
                surfacePoint.x = nearestPoint.x;
                surfacePoint.z = nearestPoint.z;

                // Re-do the ground ray at the corrected XZ.
                if (DownHit(surfacePoint, out down_rayHit, out newNormal))
                    surfacePoint = new Vector3(surfacePoint.x, down_rayHit.y, surfacePoint.z);
            }

            resolvedPosition = surfacePoint;

            // DEBUG: store in/out spheres for gizmos.
            m_ballIn  = playerPosition;
            m_ballOut = resolvedPosition;

            DrawGridNodeOverlay(playerPosition);

            // The stored position is the clamped result. Next call it is used for the tangential
            // slide and the prevInside test.
            m_prevSurfaceXZ   = new Vector2(resolvedPosition.x, resolvedPosition.z);

            // Only the yaw is kept, so pitch and roll from the input never reach the avatar.
            resolvedRotation = Quaternion.Euler(0, rotation.eulerAngles.y, 0);
        }

        private bool DownHit(Vector3 position, out Vector3 hitPoint, out Vector3 hitNormal)
        {
            Vector3 down = Vector3.down;
            // The ray starts one unit above the position, so ground slightly above the feet, such
            // as a step up, is still found.
            var offset = position + Vector3.up;
            m_startHitPosition = offset;
            // A hit lower than 2 units below the position is rejected, so the avatar never snaps
            // down more than that in one call. Starting 1 up with a length of 6 reaches 5 below,
            // but only the top 2 of that are accepted.
            if (Physics.Raycast(offset, down, out RaycastHit hit, 6f, 4096) && hit.point.y >= (position.y - 2f))
            {
                hitPoint = hit.point;
                hitNormal = hit.normal;
                m_endHitPosition = hit.point;
                return true;
            }
            // On a miss, the input position and an up normal come back and the caller keeps its
            // own height.
            hitPoint = position;
            hitNormal = Vector3.up;
            return false;
        }

        /// <summary>
        /// Winding-number point-in-polygon test against the smoothed boundary (XZ, world units).
        /// Returns true when no usable boundary is cached.
        /// </summary>
        private bool IsInsideSmoothedBoundary(Vector2 p)
        {
            // Fewer than 3 points counts as inside, so a missing polygon never triggers the
            // outside slide.
            if (m_cachedSmoothedBoundary == null || m_cachedSmoothedBoundary.Count < 3) return true;
            int windingCount = 0;
            int count = m_cachedSmoothedBoundary.Count;
            for (int i = 0; i < count; i++)
            {
                Vector2 v0 = m_cachedSmoothedBoundary[i];
                Vector2 v1 = m_cachedSmoothedBoundary[(i + 1) % count];
                // Each edge is tested over a half-open height range, so a vertex lying exactly on
                // p.y is counted once, not twice.
                if (v0.y <= p.y)
                {
                    if (v1.y > p.y && Cross2D(v0, v1, p) > 0) windingCount++;
                }
                else
                {
                    if (v1.y <= p.y && Cross2D(v0, v1, p) < 0) windingCount--;
                }
            }
            return windingCount != 0;
        }

        /// <summary>
        /// The result is positive when p lies left of a→b. Example: a = (0,0), b = (1,0), p = (0,1)
        /// gives 1×1 − 0×0 = 1.
        /// </summary>
        private static float Cross2D(Vector2 a, Vector2 b, Vector2 p)
        {
            return (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
        }

        /// <summary>
        /// Constrains the ball to the smoothed boundary with clearance.
        ///
        /// Outside the polygon: the ball is placed on the nearest boundary point,
        ///   moved along the wall by the tangential part of this frame's movement.
        ///
        /// Inside the polygon but closer than the clearance: the ball is pushed away
        ///   from the nearest boundary point to exactly the clearance distance.
        ///
        /// Otherwise the desired position is returned unchanged.
        /// </summary>
        /// <param name="desiredXZ">Candidate XZ before clamping.</param>
        /// <param name="prevXZ">Previous frame's XZ.</param>
        /// <param name="clearance">Required minimum distance from the boundary.</param>
        private Vector2 ClampToBoundaryWithClearance(Vector2 desiredXZ, Vector2 prevXZ, float clearance)
        {
            if (m_cachedSmoothedBoundary == null || m_cachedSmoothedBoundary.Count < 2) return desiredXZ;

            bool inside = IsInsideSmoothedBoundary(desiredXZ);

            float closestDistSqr;
            Vector2 tangent;
            Vector2 closestPoint = ClosestPointOnPolylineWithTangent(
                m_cachedSmoothedBoundary, desiredXZ, out closestDistSqr, out tangent);
            float distToBoundary = Mathf.Sqrt(closestDistSqr);

            // Debug: store closest boundary point for gizmos.
            m_debugClosestBoundaryPt = new Vector3(closestPoint.x, m_scanCenter.y, closestPoint.y);

            // OUTSIDE the polygon: keep only the movement along the wall so the ball
            // slides along it instead of stopping.
            if (!inside)
            {
                // This is the component of this frame's movement along the wall. The sign of the
                // tangent cancels out, so chain direction does not matter. Example: a move of
                // (0.3, 0.4) against tangent (1, 0) slides the ball 0.3 along the wall from the
                // closest point.
                float outwardNormalDelta = Vector2.Dot(desiredXZ - prevXZ, tangent);
                return closestPoint + tangent * outwardNormalDelta;
            }

            // INSIDE the polygon but too close to the edge: push away from the edge.
            if (distToBoundary < clearance)
            {
                Vector2 pushDir = desiredXZ - closestPoint;
                // When the ball sits on the boundary, the push direction is undefined, so the ball
                // is pushed toward the point the boundary was built around. If that is also zero,
                // Normalize leaves a zero vector and the result is the boundary point itself.
                if (pushDir.sqrMagnitude < 1e-5f)
                    pushDir = new Vector2(m_cachedBoundaryCentre.x, m_cachedBoundaryCentre.y) - desiredXZ;
                pushDir.Normalize();
                // With nodeSize 0.3 the clearance is 0.15. A ball 0.05 inside the edge is moved
                // out to 0.15 from the closest boundary point.
                return closestPoint + pushDir * clearance;
            }

            return desiredXZ;
        }

        /// <summary>
        /// Returns the closest point on a closed polyline AND the unit tangent of the
        /// segment that contains that point.
        /// </summary>
        private static Vector2 ClosestPointOnPolylineWithTangent(List<Vector2> pts, Vector2 p,
            out float closestDistSqr, out Vector2 tangent)
        {
            closestDistSqr = float.MaxValue;
            tangent        = Vector2.right;
            Vector2 best   = pts[0];

            int count = pts.Count;
            // Every segment from pts[0] to pts[count−1] is tested, including the closing edge from
            // the last point back to the first. pts must hold at least one point.
            for (int i = 0; i < count; i++)
            {
                Vector2 segStart = pts[i];
                Vector2 segDir   = pts[(i + 1) % count] - segStart;
                float   segLenSq = segDir.sqrMagnitude;

                Vector2 candidate;
                Vector2 segTangent;

                if (segLenSq < 1e-6f)
                {
                    // Degenerate segment: use its start point.
                    candidate  = segStart;
                    segTangent = Vector2.right;
                }
                else
                {
                    // t is clamped to [0,1], so the candidate never leaves the segment. A point
                    // past the end maps to the segment's endpoint.
                    float t    = Mathf.Clamp01(Vector2.Dot(p - segStart, segDir) / segLenSq);
                    candidate  = segStart + segDir * t;
                    segTangent = segDir / Mathf.Sqrt(segLenSq);
                }

                float distSqr = (p - candidate).sqrMagnitude;
                // Strict less-than keeps the earlier segment on ties.
                if (distSqr < closestDistSqr)
                {
                    closestDistSqr = distSqr;
                    best           = candidate;
                    tangent        = segTangent;
                }
            }
            return best;
        }

        /// <summary>Winding-number point-in-polygon test. Returns true for a missing or degenerate polygon.</summary>
        private static bool IsInsidePolyline(Vector2 p, List<Vector2> poly)
        {
            if (poly == null || poly.Count < 3) return true;
            int windingCount = 0;
            int count = poly.Count;
            for (int i = 0; i < count; i++)
            {
                Vector2 v0 = poly[i];
                Vector2 v1 = poly[(i + 1) % count];
                if (v0.y <= p.y)
                {
                    if (v1.y > p.y && Cross2D(v0, v1, p) > 0) windingCount++;
                }
                else
                {
                    if (v1.y <= p.y && Cross2D(v0, v1, p) < 0) windingCount--;
                }
            }
            return windingCount != 0;
        }

        /// <summary>True when the chain's signed area is positive (counter-clockwise).</summary>
        private static bool IsChainCCW(List<Vector2> chain)
        {
            float area = 0f;
            int count = chain.Count;
            for (int i = 0; i < count; i++)
            {
                Vector2 a = chain[i];
                Vector2 b = chain[(i + 1) % count];
                // This is twice the signed area. Only the sign is used. For
                // (0,0),(1,0),(1,1),(0,1) the sum is 2, which is counter-clockwise. A zero sum
                // counts as clockwise, so a degenerate chain is treated as an obstacle.
                area += a.x * b.y - b.x * a.y;
            }
            return area > 0f;
        }

        /// <summary>
        /// This is the plain average of the vertices, not the area centroid. Callers pass at least
        /// 2 points, so the division is never by zero.
        /// </summary>
        private static Vector2 ChainCentroid(List<Vector2> chain)
        {
            Vector2 sum = Vector2.zero;
            int count = chain.Count;
            for (int i = 0; i < count; i++)
                sum += chain[i];
            return sum / count;
        }

        /// <summary>
        /// Clamps against one explicit boundary chain.
        /// CCW chains are walkable zones: leaving one snaps the ball back to the boundary when
        /// the previous position was inside, or when this is chain 0 and the ball is near its edge.
        /// Inside, the ball is kept at the clearance distance from the edge.
        /// CW chains are obstacles: a ball inside is pushed out past the boundary, and a ball
        /// outside within the clearance is pushed away from it.
        /// </summary>
        private Vector2 ClampToBoundaryWithClearance(
            Vector2 desiredXZ, Vector2 prevXZ, float clearance,
            List<Vector2> chain, int chainIndex = 0, int chainCount = 1, bool centreIsWalkable = false,
            float nodeSize = 0.4f)
        {
            if (chain == null || chain.Count < 2) return desiredXZ;

            float closestDistSqr;
            Vector2 tangent;
            Vector2 closestPoint = ClosestPointOnPolylineWithTangent(chain, desiredXZ, out closestDistSqr, out tangent);
            float distToBoundary = Mathf.Sqrt(closestDistSqr);

            m_debugClosestBoundaryPt = new Vector3(closestPoint.x, m_scanCenter.y, closestPoint.y);

            bool isCCW = IsChainCCW(chain);   // winding of the target polygon

            bool desiredInside = IsInsidePolyline(desiredXZ, chain);

            if (isCCW)
            {
                // ---- CCW = walkable polygon ----
                if (!desiredInside)
                {
                    // LEAVING the corridor.
                    bool prevInside = IsInsidePolyline(prevXZ, chain);
                    // Only chain 0 gets this snap. With nodeSize 0.3 the snap distance is 0.3 ×
                    // 1.25 = 0.375, so a ball stepping out within 0.375 of the outer edge is
                    // pulled back even if the previous position was already outside.
                    bool nearBoundaryEntry = chainIndex == 0
                        && distToBoundary < nodeSize * NEAR_BOUNDARY_SNAP_NODE_MULTIPLE;

                    bool allowCCWExit = prevInside || nearBoundaryEntry;

                    // When the ball was outside this walkable chain last frame and is not near its
                    // edge, it is left unchanged. This lets the ball move in areas covered by
                    // another chain.
                    if (!allowCCWExit) return desiredXZ;   // free walk

                    // Snap back to boundary.
                    return closestPoint;
                }
                else
                {
                    // INSIDE the CCW corridor polygon: keep the clearance from its edge.
                    if (distToBoundary < clearance)
                    {
                        Vector2 pushDir = desiredXZ - closestPoint;
                        if (pushDir.sqrMagnitude < 1e-5f)
                        {
                            // Player is AT the boundary — push toward the cached boundary centre.
                            pushDir = new Vector2(m_cachedBoundaryCentre.x, m_cachedBoundaryCentre.y) - desiredXZ;
                        }
                        pushDir.Normalize();
                        return closestPoint + pushDir * clearance;
                    }
                    return desiredXZ;
                }
            }

            // ---- CW = obstacle (outside is safe) ----

            // INSIDE the obstacle: push out past the boundary, away from the chain centroid.
            if (desiredInside)
            {
                // The ball is moved out along the line from the vertex average through the closest
                // boundary point, ending one clearance beyond the boundary.
                Vector2 centroid = ChainCentroid(chain);
                Vector2 outDir = closestPoint - centroid;
                if (outDir.sqrMagnitude < 1e-5f)
                    outDir = Vector2.right;
                outDir.Normalize();
                return closestPoint + outDir * clearance;
            }

            // OUTSIDE but within the clearance margin: push away from the boundary.
            if (distToBoundary < clearance)
            {
                Vector2 pushDir = desiredXZ - closestPoint;
                if (pushDir.sqrMagnitude < 1e-5f)
                    pushDir = desiredXZ - ChainCentroid(chain);

                pushDir.Normalize();
                return closestPoint + pushDir * clearance;
            }

            return desiredXZ;
        }

        /// <summary>Diagnostic: dump node grid state when a BIG JUMP is detected.</summary>
        private void LogBigJump(Vector3 worldPos, Vector2 desiredXZ, Vector2 resultXZ,
            Pathfinding.GridGraph grid, float nodeSize)
        {
            float jumpMagnitude = (resultXZ - desiredXZ).magnitude;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine($"!!! BIG JUMP DETECTED Frame={Time.frameCount}  dist={jumpMagnitude:F3}  nodeSize={nodeSize:F3}");
            sb.AppendLine($"    prevXZ    = ({m_prevSurfaceXZ.x:F4}, {m_prevSurfaceXZ.y:F4})");
            sb.AppendLine($"    desiredXZ = ({desiredXZ.x:F4}, {desiredXZ.y:F4})");
            sb.AppendLine($"    resultXZ  = ({resultXZ.x:F4}, {resultXZ.y:F4})");
            sb.AppendLine($"    jumpVec   = ({(resultXZ - desiredXZ).x:F4}, {(resultXZ - desiredXZ).y:F4})");

            int chainCount = m_cachedBoundaryChains != null ? m_cachedBoundaryChains.Count : 0;
            sb.AppendLine($"    chains cached = {chainCount}");
            for (int ci = 0; ci < chainCount; ci++)
            {
                List<Vector2> ch = m_cachedBoundaryChains[ci];
                bool isCCW = IsChainCCW(ch);
                bool insideDesired = IsInsidePolyline(desiredXZ, ch);
                bool insideResult  = IsInsidePolyline(resultXZ, ch);

                // Signed area
                float area = 0f;
                for (int k = 0; k < ch.Count; k++) { Vector2 a = ch[k], b = ch[(k + 1) % ch.Count]; area += a.x * b.y - b.x * a.y; }
                // Halving the doubled sum gives the true signed area: 1 for a unit square listed
                // counter-clockwise.
                area *= 0.5f;

                // Closest on chain to desired
                float cd; Vector2 ct;
                Vector2 closest = ClosestPointOnPolylineWithTangent(ch, desiredXZ, out cd, out ct);

                sb.AppendLine($"    chain[{ci}] pts={ch.Count}  winding={(isCCW ? "CCW" : "CW")}  area={area:F3}");
                sb.AppendLine($"             insideDesired={insideDesired}  insideResult={insideResult}");
                sb.AppendLine($"             closestToDes=({closest.x:F4},{closest.y:F4})  dist={Mathf.Sqrt(cd):F4}");
                sb.AppendLine($"             tangent=({ct.x:F4},{ct.y:F4})");
            }

            sb.AppendLine($"    --- Grid at jump frame ---");
            MovementLog(sb.ToString());
            DumpGridSampleToLog(worldPos, grid, GridNodeSampleHalfWidth, m_cachedSmoothedBoundary);
        }

        private void MovementLog(string message)
        {
        }

        private void LogResolveHitEntry(Vector3 surfacePoint, float rotY, bool centreIsWalkable,
            Pathfinding.GridNodeBase centreGridNode, float halfNodeSize)
        {
        }

        private void LogWalkableTransition(bool centreIsWalkable, Vector3 surfacePoint,
            Pathfinding.GridGraph grid)
        {
        }

        /// <summary>
        /// True when the player's XZ position lies inside any walkable (CCW) chain.
        /// Each chain is checked independently. Returns true when no chain list exists.
        /// </summary>
        private bool IsPlayerInsideAnyBoundaryChain(Vector2 playerXZ)
        {
            // A null list counts as inside. An empty list falls through and returns false.
            if (m_cachedBoundaryChains == null) return true;
            for (int ci = 0, cc = m_cachedBoundaryChains.Count; ci < cc; ci++)
            {
                List<Vector2> ch = m_cachedBoundaryChains[ci];
                if (ch == null || ch.Count < 3) continue;
                // Only CCW chains define walkable zones; skip CW obstacles.
                if (!IsChainCCW(ch)) continue;
                if (IsInsidePolyline(playerXZ, ch)) return true;
            }
            // Clockwise chains and chains with fewer than 3 points never make this true.
            return false;
        }

        /// <summary>
        /// A frame of -999 and a floor height of float.MaxValue make both the cache check and the
        /// floor-change test force a rebuild on the first call after re-enabling.
        /// </summary>
        private void OnDisable()
        {
            // Reset all boundary state so the next enable triggers a fresh build.
            m_cachedBoundaryChains.Clear();
            m_cachedSmoothedBoundary.Clear();
            m_cachedBoundaryCentre     = new Vector2(float.MaxValue, 0f);
            m_cachedBoundaryFrame      = -999;
            m_cachedBoundaryFloorY     = float.MaxValue;
            m_cachedForwardAngle       = float.MaxValue;
            m_prevSurfaceXZ            = Vector2.zero;
            m_debugDataValid           = false;
        }

        private void OnDestroy()
        {
            m_logWriter?.Close();
            m_logWriter = null;
        }

        /// <summary>
        /// Resolves the push against nearby avatars through the local avoidance pusher, if one exists.
        /// </summary>
        public override void ResolvePushHit(Vector3 position, Quaternion rotation, out Vector3 resolvedPosition, out Quaternion resolvedRotation)
        {
            resolvedPosition = position;
            resolvedRotation = rotation;

            // Without a pusher, the input position and rotation pass through unchanged. The
            // rotation is never changed on either path.
            var instance = LocalAvoidancePusher.Instance;
            if (LocalAvoidancePusher.Instance != null)
            {
                Vector3 forward = Vector3.forward;
                instance.CalculatePushHits(position, forward, out resolvedPosition, out forward);
            }
        }

        /// <summary>
        /// Samples the grid to find the floor height and slope at a position.
        /// </summary>
        /// <param name="grid">Grid graph</param>
        /// <param name="position">Position of avatar</param>
        /// <param name="y">The height value from the grid</param>
        /// <param name="slopeRadians">The slope of the floor</param>
        /// <returns>true if height is from generated navigation mesh</returns>
        public static bool GetGridYAndSlope6(Pathfinding.GridGraph grid, Vector3 position, out float y, out float slopeRadians)
        {
            if(grid == null)
            {
                y = 0f;
                slopeRadians = 0f;
                return false;
            }

            // Convert to grid space
            var localPos = grid.transform.InverseTransform(position);

            // Check if outside grid XZ
            if(localPos.x < -GridBoundsEdgeTolerance || localPos.x > grid.width - 1 + GridBoundsEdgeTolerance
               || localPos.z < -GridBoundsEdgeTolerance || localPos.z > grid.depth - 1 + GridBoundsEdgeTolerance)
            {
                y = 0f;
                slopeRadians = 0f;
                return false;
            }

            int baseX = Mathf.FloorToInt(localPos.x);
            int baseZ = Mathf.FloorToInt(localPos.z);
            // Base cells are clamped to [1, width−1]. A local x of 0.3 floors to 0 and clamps to
            // 1, so tx becomes −0.7. Mathf.Lerp clamps t to [0,1], which makes that sample use
            // corner 1's height.
            baseX = Mathf.Clamp(baseX, 1, grid.width - 1);
            baseZ = Mathf.Clamp(baseZ, 1, grid.depth - 1);

            // Each corner height is the average of the walkable nodes around it.
            (float y00, int ok00) = GetCornerY(grid, baseX, baseZ, position.y);
            (float y10, int ok10)  = GetCornerY(grid, baseX + 1, baseZ, position.y);
            (float y01, int ok01)  = GetCornerY(grid, baseX, baseZ + 1, position.y);
            (float y11, int ok11)  = GetCornerY(grid, baseX + 1, baseZ + 1, position.y);

            // If any corner has no walkable node, the method falls back to the nearest node's
            // height with a slope of zero.
            if(ok00 == 0 || ok10 == 0 || ok01 == 0 || ok11 == 0)
            {
                // The search is restricted to walkable nodes only when at least one corner found
                // one. Otherwise any node is accepted, and it must then pass the Walkable check
                // below.
                Pathfinding.NNConstraint constraint = ok00 != 0 || ok10 != 0 || ok01 != 0 || ok11 != 0
                    ? NNConstraint.Walkable
                    : NNConstraint.None;

                Pathfinding.NNInfo fallback = grid.GetNearest(position, constraint);
                if(fallback.node != null && fallback.node.Walkable)
                {
                    y = ((Vector3)fallback.node.position).y;
                    slopeRadians = 0f;
                    return true;
                }

                y = 0f;
                slopeRadians = 0f;
                return false;
            }

            // Bilinear interpolation
            float tx = localPos.x - baseX;
            float tz = localPos.z - baseZ;

            float yBottom = Mathf.Lerp(y00, y10, tx);
            float yTop = Mathf.Lerp(y01, y11, tx);

            float interpolatedYLocal = Mathf.Lerp(yBottom, yTop, tz);

            // Convert back to world space
            var worldPoint = new Vector3(localPos.x, interpolatedYLocal, localPos.z);
            float interpolatedY = grid.transform.Transform(worldPoint).y;

            // Y-distance threshold: if the interpolated Y is 0.75 world units or more
            // away from the player, the grid sample is from a different floor level.
            if(Mathf.Abs(interpolatedY - position.y) >= GridYTransitionThreshold)
            {
                // With the 0.75 threshold, a player at y = 3.0 over an interpolated floor of 2.2
                // gets a failure, because 0.8 ≥ 0.75.
                y = 0f;
                slopeRadians = 0f;
                return false;
            }

            y = interpolatedY;

            // Calculate slope
            float dydx_local = (y10 - y00) / grid.nodeSize;
            // The slope comes only from the corner-00 differences along x and z. For y10 − y00 =
            // 0.3, y01 = y00 and nodeSize 0.3, the gradient is 1, so the slope is atan(1) ≈ 0.785
            // rad.
            float dydz_local = (y01 - y00) / grid.nodeSize;

            float dydxWorld = dydx_local;
            float dydzWorld = dydz_local;

            // Compute gradient magnitude and angle
            float gradientMagnitude = Mathf.Sqrt(dydxWorld * dydxWorld + dydzWorld * dydzWorld);
            slopeRadians = Mathf.Atan(gradientMagnitude);

            return true;
        }

        /// <summary>
        /// Averages the grid-space Y of the walkable nodes in the 2×2 block at offsets [-1, 0]
        /// around a corner, choosing on each cell the layer closest to the reference height.
        /// Returns the average and the number of nodes used (0 when none were walkable).
        /// </summary>
        private static (float, int) GetCornerY(Pathfinding.GridGraph grid, int cx, int cz, float referencePosition)
        {
            // Corner (cx, cz) averages the nodes at cx−1..cx and cz−1..cz. Cells outside the grid
            // are skipped, so an edge corner uses fewer nodes.
            float sum = 0;
            int count = 0;

            // Iterate the 2×2 block of nodes at offsets [-1, 0] × [-1, 0]
            for (int xo = -1; xo <= 0; xo++)
            {
                for (int zo = -1; zo <= 0; zo++)
                {
                    int nx = cx + xo;
                    int nz = cz + zo;

                    // Check bounds
                    if ((nx < 0) || (nx >= grid.width) || (nz < 0) || (nz >= grid.depth))
                        continue;

                    Pathfinding.GridNodeBase node = GetClosestLayerNode(grid, nx, nz, referencePosition);
                    if (node != null && node.Walkable)
                    {
                        // Convert back into local space before using it in bilinear interpolation
                        var local_node_point = grid.transform.InverseTransform((Vector3)node.position);

                        sum += local_node_point.y;
                        count++;
                    }
                }
            }

            // A count of zero is returned with a height of 0. The caller must check the count
            // before using the height.
            if (count <= 0)
                return (0, 0);

            return (sum / count, count);
        }

        /// <summary>
        /// Checks whether the position lies on a walkable node
        /// </summary>
        /// <param name="grid">the navmesh data</param>
        /// <param name="worldPos">the world position of the avatar</param>
        /// <param name="node">the grid node found</param>
        /// <returns>true if the nearest walkable point is at the position's XZ</returns>
        private bool IsPositionWalkable(Pathfinding.GridGraph grid, Vector3 worldPos, out Pathfinding.GridNodeBase node)
        {
            node = null;

            if (AstarPath.active == null)
                return false;

            // Get the nearest walkable position on the graph.
            Pathfinding.NNConstraint constraint = NNConstraint.Walkable;
            var nnInfo = AstarPath.active.GetNearest(worldPos, constraint);

            // Was a valid node found?
            if (nnInfo.node == null)
                return false;

            // Proximity check on XZ only: if the nearest walkable point had to be moved
            // away from the position, the position itself is not walkable.
            Vector3 nnXZ = nnInfo.position;

            float xzDist = Mathf.Sqrt((worldPos.x - nnXZ.x) * (worldPos.x - nnXZ.x) + (worldPos.z - nnXZ.z) * (worldPos.z - nnXZ.z));

            // The nearest walkable point is moved off the position whenever the position lies
            // outside walkable area. Any XZ shift over 0.005 therefore marks the position as
            // unwalkable.
            if (xzDist > 0.005f)
                return false;

            node = nnInfo.node as Pathfinding.GridNodeBase;
            return true;
        }

        /// <summary>
        /// Retrieves the grid graph covering the position whose node is closest in height
        /// </summary>
        private Pathfinding.GridGraph GetGridGraph(Vector3 position)
        {
            Pathfinding.NavGraph[] graphs = AstarPath.active.graphs;
            if(graphs == null)
            {
                DebugAssert.Assert(false, "[GetGridGraph] NavGraph[] graphs is empty - suggests the Pathfinding has not been generated yet");
                return null;
            }

            Pathfinding.GridGraph best = null;
            float bestYDist = float.MaxValue;
            // Null entries are skipped silently. Non-grid and unscanned graphs assert and are also
            // skipped.
            for (int graphIndex = 0; graphIndex < graphs.Length; ++graphIndex)
            {
                if (!(graphs[graphIndex] is Pathfinding.GridGraph g))
                {
                    if(graphs[graphIndex] != null)
                    {
                        DebugAssert.Assert(false, $"[GetGridGraph] graph[{graphIndex}] is '{graphs[graphIndex].GetType().Name}' — not a GridGraph subclass, movement boundary has no code for this type");
                    }
                    continue;
                }
                if(!g.isScanned)
                {
                    DebugAssert.Assert(false, $"[GetGridGraph] graph[{graphIndex}] is '{g.name}' — GridGraph is still scanning! That means the Movements is enabled before it is built");
                    continue;
                }

                // Check XZ: is the position within this grid's footprint?
                Vector3 gridPos = g.transform.InverseTransform(position);
                // A graph counts when the position is within half a cell of its outer node
                // centres. For width 10, local x must be in [-0.5, 9.5].
                if (gridPos.x >= -GridBoundsEdgeTolerance && gridPos.x <= g.width - 1 + GridBoundsEdgeTolerance
                    && gridPos.z >= -GridBoundsEdgeTolerance && gridPos.z <= g.depth - 1 + GridBoundsEdgeTolerance)
                {
                    // Player is within grid XZ footprint - pick closest Y.
                    int nx = Mathf.Clamp(Mathf.RoundToInt(gridPos.x), 0, g.width - 1);
                    int nz = Mathf.Clamp(Mathf.RoundToInt(gridPos.z), 0, g.depth - 1);
                    Pathfinding.GridNodeBase node = g.GetNode(nx, nz);
                    if (node != null)
                    {
                        // Among graphs that cover the XZ, the one whose node at the rounded cell
                        // is closest in height to the player wins. This separates stacked floors.
                        float yDist = Mathf.Abs(((Vector3)node.position).y - position.y);
                        if (yDist < bestYDist)
                        {
                            bestYDist = yDist;
                            best = g;
                        }
                    }
                }
            }

            DebugAssert.IsNotNull(best, "[GetGridGraph] Failed to find a single valid Grid");
            return best;
        }

        /// <summary>
        /// This checks only that a scanned grid covers the position, not that the spot is walkable.
        /// </summary>
        public override bool IsPositionValid(Vector3 position)
        {
            return GetGridGraph(position) != null;
        }

        // ----------------------------------------------------------------
        // DEBUG GIZMOS - Scene view only
        // ----------------------------------------------------------------
        private void OnDrawGizmos()
        {
            // IN sphere (magenta)
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(m_ballIn, HIT_RADIUS);

            // OUT sphere (red)
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(m_ballOut, HIT_RADIUS);

            // Boundary point (green)
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(m_debugClosestBoundaryPt, 0.1f);

            // ---- Spokes ----------------
            if (m_debugDataValid && m_boundaryDistances != null && m_sampleCount > 0)
            {
                // Scan centre
                Gizmos.color = Color.yellow;
                Gizmos.DrawWireSphere(m_scanCenter, 0.02f);

                // Boundary clamp radius
                Gizmos.color = new Color(0f, 1f, 1f, 0.3f);
                DrawWireCircle(m_scanCenter, m_minDistanceFromBoundary, 32);

                // Per-spoke: line from scan centre → edge hit → clamp circle
                for (int i = 0; i < m_sampleCount; i++)
                {
                    // With 5 samples, t takes the values 0, 0.25, 0.5, 0.75 and 1. The spokes
                    // sweep from 90° left of the forward angle to 90° right of it.
                    float t = (float)i / (m_sampleCount - 1);
                    // Spokes sweep a half circle centred on the forward angle.
                    float angle = m_cachedForwardAngle - (Mathf.PI / 2f) + t * Mathf.PI;
                    float nx    = Mathf.Cos(angle);
                    float nz    = Mathf.Sin(angle);

                    // Edge endpoint on this spoke
                    Vector3 edgePt = m_scanCenter
                        + new Vector3(nx * m_boundaryDistances[i], 0f, nz * m_boundaryDistances[i]);

                    // Clamp circle point on this spoke
                    Vector3 clampPt = m_scanCenter
                        + new Vector3(nx * m_minDistanceFromBoundary, 0f, nz * m_minDistanceFromBoundary);

                    if (m_boundaryFound[i])
                    {
                        Gizmos.color = Color.red;
                        Gizmos.DrawLine(m_scanCenter, edgePt);
                        Gizmos.DrawSphere(edgePt, 0.015f);

                        Gizmos.color = Color.yellow;
                        Gizmos.DrawLine(edgePt, clampPt);
                    }
                    else
                    {
                        Gizmos.color = Color.green;
                        Gizmos.DrawLine(m_scanCenter, clampPt);
                    }
                }

                // ---- Chord lines (white) - connects adjacent edge points
                Gizmos.color = Color.white;
                for (int i = 0; i < m_sampleCount - 1; i++)
                {
                    float ti   = (float)i       / (m_sampleCount - 1);
                    float tj   = (float)(i + 1) / (m_sampleCount - 1);
                    float ai   = m_cachedForwardAngle - (Mathf.PI / 2f) + ti * Mathf.PI;
                    float aj   = m_cachedForwardAngle - (Mathf.PI / 2f) + tj * Mathf.PI;
                    Vector3 edgeI = m_scanCenter + new Vector3(Mathf.Cos(ai) * m_boundaryDistances[i],   0f, Mathf.Sin(ai) * m_boundaryDistances[i]);
                    Vector3 edgeJ = m_scanCenter + new Vector3(Mathf.Cos(aj) * m_boundaryDistances[i+1], 0f, Mathf.Sin(aj) * m_boundaryDistances[i+1]);
                    Gizmos.DrawLine(edgeI, edgeJ);
                }

                // ---- Line (blue) between the first and last spoke edge points ----
                float firstAngle = m_cachedForwardAngle - (Mathf.PI / 2f);
                // The first and last spokes sit at forward ∓ 90°. The blue line joins them across
                // the open side of the half fan.
                float lastAngle  = m_cachedForwardAngle + (Mathf.PI / 2f); // end ray is m_sampleCount - 1
                Vector3 firstEdge = m_scanCenter
                    + new Vector3(Mathf.Cos(firstAngle) * m_boundaryDistances[0], 0f, Mathf.Sin(firstAngle) * m_boundaryDistances[0]);
                Vector3 lastEdge  = m_scanCenter
                    + new Vector3(Mathf.Cos(lastAngle) * m_boundaryDistances[m_sampleCount - 1], 0f, Mathf.Sin(lastAngle) * m_boundaryDistances[m_sampleCount - 1]);
                Gizmos.color = Color.blue;
                Gizmos.DrawLine(firstEdge, lastEdge);
            }

            // ---- Cached smoothed boundary edges ----
            if (m_cachedSmoothedBoundary != null && m_cachedSmoothedBoundary.Count > 1)
            {
                Gizmos.color = Color.cyan;
                // All chain points are 2D, so they are drawn at the height of the last rebuild.
                // The modulo adds the closing edge.
                float y = m_scanCenter.y;
                int n   = m_cachedSmoothedBoundary.Count;
                for (int k = 0; k < n; k++)
                {
                    Vector2 a    = m_cachedSmoothedBoundary[k];
                    Vector2 b    = m_cachedSmoothedBoundary[(k + 1) % n];
                    Gizmos.DrawLine(new Vector3(a.x, y, a.y),
                                    new Vector3(b.x, y, b.y));
                }
            }
        }

        private void DrawWireCircle(Vector3 center, float radius, int segments)
        {
            // With 32 segments each step is 11.25°. The loop's final point lands back on the
            // start, which closes the circle.
            float step        = Mathf.PI * 2f / segments;
            Vector3 prevPoint = center + new Vector3(radius, 0f, 0f);
            for (int i = 1; i <= segments; i++)
            {
                float angle    = i * step;
                Vector3 nextPoint = center + new Vector3(Mathf.Cos(angle) * radius, 0f, Mathf.Sin(angle) * radius);
                Gizmos.DrawLine(prevPoint, nextPoint);
                prevPoint = nextPoint;
            }
        }

        /// <summary>
        /// Rebuilds the grid-node boundary chains when the player has moved far enough or enough
        /// frames have passed. While off a walkable node, or outside every chain, an existing
        /// boundary is kept unless the player changed floor level.
        /// </summary>
        private void RebuildGridNodeBoundaryIfStale(Vector3 worldPosition, Pathfinding.GridGraph grid, float nodeSize,
            bool centreIsWalkable, bool playerIsInsideChain = true)
        {
            if (grid == null) return;

            bool hasBoundary = m_cachedSmoothedBoundary != null && m_cachedSmoothedBoundary.Count > 2;
            float floorYDelta = Mathf.Abs(worldPosition.y - m_cachedBoundaryFloorY);
            float maxYDiff = GetMaxYDiff(grid);
            // With maxStepHeight 0.4 the limit is 1.6 units. A height change larger than that
            // counts as a new floor, even while the hold conditions below apply.
            bool floorChanged = floorYDelta > maxYDiff;

            // While off a walkable node or outside every walkable chain, the old boundary is kept.
            // A flood fill from an unwalkable cell returns nothing. A floor change overrides this
            // hold.
            if (!centreIsWalkable && hasBoundary && !floorChanged) return;
            if (!playerIsInsideChain && hasBoundary && !floorChanged) return;

            Vector2 worldXZ = new Vector2(worldPosition.x, worldPosition.z);
            float movedDistance = (worldXZ - m_cachedBoundaryCentre).magnitude;
            int framesSinceBuild = Time.frameCount - m_cachedBoundaryFrame;
            // A rebuild needs either more than 0.15 units of movement or 6 frames since the last
            // build. A move of 0.1 three frames after a build keeps the cache. A move of 0.2
            // rebuilds at once.
            if (movedDistance <= BoundaryCacheDistance && framesSinceBuild < BoundaryCacheFrames) return;

            // These sets are cleared because phantomCells is read as input by
            // BuildBoundaryFromGrid, not only filled by it. Cells left over from an earlier
            // position would suppress real edges.
            m_debugPhantomCells.Clear();
            m_debugYRejectedCells.Clear();
            List<List<Vector2>> chains = BuildBoundaryFromGrid(worldPosition, grid, GridNodeSampleHalfWidth,
                GridNodeChaikinIterations, m_debugPhantomCells, m_debugYRejectedCells);
            m_cachedBoundaryChains   = chains;
            // This is the same List object as chains[0], not a copy. Clearing
            // m_cachedSmoothedBoundary, as ValmetixForget and OnDisable do, also empties chain 0 inside
            // m_cachedBoundaryChains.
            m_cachedSmoothedBoundary = chains != null && chains.Count > 0 ? chains[0] : new List<Vector2>();
            m_cachedBoundaryCentre   = worldXZ;
            m_cachedBoundaryFrame    = Time.frameCount;
            m_cachedBoundaryFloorY   = worldPosition.y;
            m_scanCenter             = worldPosition;
        }

        /// <summary>
        /// Builds smoothed boundary chains around the walkable cells near the player.
        /// Boundary edges of walkable cells are linked corner to corner into closed chains;
        /// chains not touching the cells reachable from the player are dropped.
        /// The result is sorted with the longest chain first.
        /// </summary>
        private static List<List<Vector2>> BuildBoundaryFromGrid(Vector3 worldPosition, Pathfinding.GridGraph grid,
            int sampleHalf, int chaikinIter, HashSet<(int, int)> phantomCells, HashSet<(int, int)> yRejectedCells)
        {
            Vector3 graphPos = grid.transform.InverseTransform(worldPosition);
            int centreX = Mathf.Clamp(Mathf.RoundToInt(graphPos.x), 0, grid.width - 1);
            int centreZ = Mathf.Clamp(Mathf.RoundToInt(graphPos.z), 0, grid.depth - 1);

            // Snap the reference height to the player's node when it is close enough.
            float playerNodeY;
            Pathfinding.GridNodeBase centreNode = GetClosestLayerNode(grid, centreX, centreZ, worldPosition.y);
            // The reference height snaps to the player's node only when that node is within 0.5
            // units. Otherwise the raw position height is used.
            if (centreNode != null && Mathf.Abs(((Vector3)centreNode.position).y - worldPosition.y) <= GridNodeFloorSnapDistance)
                playerNodeY = ((Vector3)centreNode.position).y;
            else
                playerNodeY = worldPosition.y;

            float maxYDiff = GetMaxYDiff(grid);
            // The fill is limited to the sample square. With a half-width of 4 that is at most 9 ×
            // 9 = 81 cells.
            HashSet<(int, int)> reachable = FloodFillWalkable(grid, centreX, centreZ, sampleHalf, playerNodeY, maxYDiff);
            // Phantom cells are collected before any segment is emitted because the edge tests
            // below skip edges that face a phantom cell. The phantom's own outer edges are added
            // later by InjectDiagonalPhantoms.
            CollectPhantomPositions(grid, centreX, centreZ, sampleHalf, phantomCells, playerNodeY, maxYDiff);

            List<(int, int)> startCorners = new List<(int, int)>();
            List<(int, int)> endCorners = new List<(int, int)>();
            List<Vector2> segUnwalkablePts = new List<Vector2>();

            for (int dz = -sampleHalf; dz <= sampleHalf; dz++)
            {
                for (int dx = -sampleHalf; dx <= sampleHalf; dx++)
                {
                    int nx = centreX + dx;
                    int nz = centreZ + dz;
                    if (nx < 0 || nx >= grid.width || nz < 0 || nz >= grid.depth)
                        continue;

                    Pathfinding.GridNodeBase node = GetClosestLayerNode(grid, nx, nz, playerNodeY);
                    if (node == null || !node.Walkable)
                        continue;

                    // A walkable cell on another floor is recorded for the dump and adds no edges.
                    if (Mathf.Abs(((Vector3)node.position).y - playerNodeY) > maxYDiff)
                    {
                        yRejectedCells.Add((nx, nz));
                        continue;
                    }

                    // +X edge
                    if (IsEdgeBoundary(grid, nx + 1, nz, centreX, centreZ, sampleHalf, playerNodeY, maxYDiff)
                        && !phantomCells.Contains((nx + 1, nz)))
                    {
                        // Each boundary segment runs between two cell corners, ordered so the
                        // walkable cell is on its left in grid space. Here the segment goes +Z
                        // along x = nx+1 with the cell on the -X side. Because of this ordering,
                        // outer boundaries link into counter-clockwise chains and holes around
                        // unwalkable cells into clockwise ones, which is what the CCW-walkable /
                        // CW-obstacle rule in the clamp depends on.
                        startCorners.Add((nx + 1, nz));
                        endCorners.Add((nx + 1, nz + 1));
                        // The chain point for a segment is the centre of the cell across the edge,
                        // so the polygon runs through neighbour centres about one node outside the
                        // walkable cell. When that neighbour lies beyond the sample square, the
                        // walkable cell's own centre is used. This keeps the outline from running
                        // past the sampled area.
                        bool outsideSample = nx + 1 - centreX > sampleHalf;
                        segUnwalkablePts.Add(outsideSample
                            ? NodeCenterXZ(grid, nx, nz)
                            : NodeCenterXZ(grid, Mathf.Clamp(nx + 1, 0, grid.width - 1), nz));
                    }

                    // -X edge
                    if (IsEdgeBoundary(grid, nx - 1, nz, centreX, centreZ, sampleHalf, playerNodeY, maxYDiff)
                        && !phantomCells.Contains((nx - 1, nz)))
                    {
                        startCorners.Add((nx, nz + 1));
                        endCorners.Add((nx, nz));
                        bool outsideSample = centreX - (nx - 1) > sampleHalf;
                        segUnwalkablePts.Add(outsideSample
                            ? NodeCenterXZ(grid, nx, nz)
                            : NodeCenterXZ(grid, Mathf.Clamp(nx - 1, 0, grid.width - 1), nz));
                    }

                    // +Z edge
                    if (IsEdgeBoundary(grid, nx, nz + 1, centreX, centreZ, sampleHalf, playerNodeY, maxYDiff)
                        && !phantomCells.Contains((nx, nz + 1)))
                    {
                        startCorners.Add((nx + 1, nz + 1));
                        endCorners.Add((nx, nz + 1));
                        bool outsideSample = nz + 1 - centreZ > sampleHalf;
                        segUnwalkablePts.Add(outsideSample
                            ? NodeCenterXZ(grid, nx, nz)
                            : NodeCenterXZ(grid, nx, Mathf.Clamp(nz + 1, 0, grid.depth - 1)));
                    }

                    // -Z edge
                    if (IsEdgeBoundary(grid, nx, nz - 1, centreX, centreZ, sampleHalf, playerNodeY, maxYDiff)
                        && !phantomCells.Contains((nx, nz - 1)))
                    {
                        startCorners.Add((nx, nz));
                        endCorners.Add((nx + 1, nz));
                        bool outsideSample = centreZ - (nz - 1) > sampleHalf;
                        segUnwalkablePts.Add(outsideSample
                            ? NodeCenterXZ(grid, nx, nz)
                            : NodeCenterXZ(grid, nx, Mathf.Clamp(nz - 1, 0, grid.depth - 1)));
                    }
                }
            }

            // Phantom cells emit their outer edges as if they were walkable. This joins chains
            // that would otherwise meet only at a diagonal corner.
            InjectDiagonalPhantoms(grid, centreX, centreZ, sampleHalf, startCorners, endCorners, segUnwalkablePts,
                phantomCells, playerNodeY, maxYDiff);

            if (startCorners.Count == 0)
                return new List<List<Vector2>>();

            // Link segments: the end corner of one segment is the start corner of the next.
            Dictionary<(int, int), int> segmentByStart = new Dictionary<(int, int), int>(startCorners.Count);
            // If two segments start at the same corner, as at a pinch point between diagonally
            // touching cells, the dictionary keeps only the later index.
            for (int s = 0; s < startCorners.Count; s++)
                segmentByStart[startCorners[s]] = s;

            bool[] used = new bool[startCorners.Count];
            List<List<Vector2>> rawChains = new List<List<Vector2>>();
            for (int first = 0; first < startCorners.Count; first++)
            {
                if (used[first])
                    continue;

                List<Vector2> chainPts = new List<Vector2>();
                int current = first;
                while (!used[current])
                {
                    used[current] = true;
                    chainPts.Add(segUnwalkablePts[current]);
                    // A chain ends when it comes back to its first segment, when no segment starts
                    // at this end corner, or when the next segment was already taken by another
                    // chain. An unclosed run still becomes a chain if it has 3 or more points.
                    if (!segmentByStart.TryGetValue(endCorners[current], out int next) || next == first)
                        break;
                    current = next;
                }

                // Runs of fewer than 3 points cannot form a polygon and are dropped.
                if (chainPts.Count >= 3)
                    rawChains.Add(chainPts);
            }

            if (rawChains.Count == 0)
                return new List<List<Vector2>>();

            // When the centre cell is not walkable, reachable is empty and every chain is kept,
            // because no cell exists to test against.
            if (reachable.Count > 0)
                rawChains.RemoveAll(chainPts => !IsChainBorderingReachable(chainPts, grid, reachable, playerNodeY));

            if (rawChains.Count == 0)
                return new List<List<Vector2>>();

            List<List<Vector2>> smoothedChains = new List<List<Vector2>>(rawChains.Count);
            foreach (List<Vector2> raw in rawChains)
            {
                if (raw.Count < 3)
                    continue;

                // Remove consecutive duplicates and a closing duplicate.
                for (int p = raw.Count - 1; p > 0; p--)
                {
                    // Equal consecutive points come from neighbouring segments that fall back to
                    // the same cell centre.
                    if (raw[p] == raw[p - 1])
                        raw.RemoveAt(p);
                }
                if (raw.Count > 1 && raw[raw.Count - 1] == raw[0])
                    raw.RemoveAt(raw.Count - 1);

                // Chains reach this point with at least 3 points. Only the duplicate removal above
                // can shrink them to 1 or 2, for example when several neighbours outside the
                // sample square collapse onto the same cell centre.
                if (raw.Count == 1)
                    SynthesiseSingleNodeIsland(raw, grid.nodeSize);
                else if (raw.Count == 2)
                    SynthesiseTwoNodeSausage(raw, grid.nodeSize);

                if (raw.Count >= 3)
                    smoothedChains.Add(s_ActiveBoundarySmoother.Smooth(raw, chaikinIter));
            }

            if (smoothedChains.Count == 0)
                return new List<List<Vector2>>();

            // The sort is by smoothed point count, not by area. Chain 0 is the one with the most
            // points, and that is also the chain copied into m_cachedSmoothedBoundary.
            smoothedChains.Sort((a, b) => b.Count.CompareTo(a.Count));
            return smoothedChains;
        }

        /// <summary>Replaces a single point with a diamond of half a node size.</summary>
        private static void SynthesiseSingleNodeIsland(List<Vector2> raw, float nodeSize)
        {
            Vector2 centre = raw[0];
            float half = nodeSize * 0.5f;
            raw.Clear();
            // The diamond is listed (-h,0), (0,h), (h,0), (0,-h). Its signed area is negative, so
            // IsChainCCW returns false and the clamp treats it as a clockwise obstacle. With
            // nodeSize 0.3 the half-size h is 0.15.
            raw.Add(centre + new Vector2(-half, 0f));
            raw.Add(centre + new Vector2(0f, half));
            raw.Add(centre + new Vector2(half, 0f));
            raw.Add(centre + new Vector2(0f, -half));
        }

        /// <summary>Replaces two points with a rectangle around the segment between them.</summary>
        private static void SynthesiseTwoNodeSausage(List<Vector2> raw, float nodeSize)
        {
            Vector2 a = raw[0];
            Vector2 b = raw[1];
            Vector2 delta = b - a;
            float length = delta.magnitude;
            float half = nodeSize * 0.5f;
            raw.Clear();

            if (length < 0.001f)
            {
                raw.Add(a + new Vector2(-half, 0f));
                raw.Add(a + new Vector2(0f, half));
                raw.Add(a + new Vector2(half, 0f));
                raw.Add(a + new Vector2(0f, -half));
                return;
            }

            Vector2 dir = delta / length;
            Vector2 perp = new Vector2(-dir.y, dir.x);
            // These corners are ordered clockwise in the same way. For a = (0,0), b = (0.3,0) and
            // nodeSize 0.3, the rectangle spans x -0.15..0.45 and z -0.15..0.15.
            raw.Add(a - dir * half + perp * half);
            raw.Add(b + dir * half + perp * half);
            raw.Add(b + dir * half - perp * half);
            raw.Add(a - dir * half - perp * half);
        }

        /// <summary>On a layered grid, returns the node of the cell whose height is closest to referenceY.</summary>
        private static Pathfinding.GridNodeBase GetClosestLayerNode(Pathfinding.GridGraph grid, int nx, int nz, float referenceY)
        {
            // On a plain grid there is one node per cell and referenceY is ignored.
            Pathfinding.LayerGridGraph layered = grid as Pathfinding.LayerGridGraph;
            if (layered == null)
                return grid.GetNode(nx, nz);

            Pathfinding.GridNodeBase best = null;
            float bestDist = float.MaxValue;
            for (int layer = 0, layerCount = layered.LayerCount; layer < layerCount; layer++)
            {
                Pathfinding.GridNodeBase node = layered.GetNode(nx, nz, layer);
                if (node == null)
                    continue;

                float dist = Mathf.Abs(((Vector3)node.position).y - referenceY);
                if (dist < bestDist)
                {
                    bestDist = dist;
                    best = node;
                }
            }
            return best;
        }

        private static float GetMaxYDiff(Pathfinding.GridGraph grid)
        {
            // The negated test also catches NaN, not only zero or negative values, and falls back
            // to 2 units. A positive step height gives four times that value.
            if (!(grid.maxStepHeight > 0f))
                return 2f;
            return grid.maxStepHeight * 4f;
        }

        /// <summary>
        /// A cell counts only if it is inside the grid, has a walkable node on the closest layer,
        /// and lies within maxYDiff of the reference height.
        /// </summary>
        private static bool IsWalkableCell(Pathfinding.GridGraph grid, int nx, int nz, float playerNodeY, float maxYDiff)
        {
            if (nx < 0 || nx >= grid.width || nz < 0 || nz >= grid.depth)
                return false;

            Pathfinding.GridNodeBase node = GetClosestLayerNode(grid, nx, nz, playerNodeY);
            if (node == null || !node.Walkable)
                return false;

            return Mathf.Abs(((Vector3)node.position).y - playerNodeY) <= maxYDiff;
        }

        /// <summary>4-neighbour flood fill of walkable cells within the sample square around the start cell.</summary>
        private static HashSet<(int, int)> FloodFillWalkable(Pathfinding.GridGraph grid, int startX, int startZ,
            int sampleHalf, float playerNodeY, float maxYDiff)
        {
            HashSet<(int, int)> reachable = new HashSet<(int, int)>();
            Queue<(int, int)> queue = new Queue<(int, int)>();

            // An unwalkable start cell gives an empty set, and BuildBoundaryFromGrid then keeps
            // every chain.
            if (!IsWalkableCell(grid, startX, startZ, playerNodeY, maxYDiff))
                return reachable;

            reachable.Add((startX, startZ));
            queue.Enqueue((startX, startZ));

            int[] stepX = { 1, -1, 0, 0 };
            int[] stepZ = { 0, 0, 1, -1 };

            while (queue.Count > 0)
            {
                (int x, int z) = queue.Dequeue();
                for (int dir = 0; dir < 4; dir++)
                {
                    int nx = x + stepX[dir];
                    int nz = z + stepZ[dir];
                    // The fill stays inside the same square the edges are sampled from.
                    if (Mathf.Abs(nx - startX) > sampleHalf || Mathf.Abs(nz - startZ) > sampleHalf)
                        continue;
                    if (reachable.Contains((nx, nz)))
                        continue;
                    if (!IsWalkableCell(grid, nx, nz, playerNodeY, maxYDiff))
                        continue;

                    reachable.Add((nx, nz));
                    queue.Enqueue((nx, nz));
                }
            }
            return reachable;
        }

        /// <summary>True when any chain point lies within one cell of a reachable cell.</summary>
        private static bool IsChainBorderingReachable(List<Vector2> chainPts, Pathfinding.GridGraph grid,
            HashSet<(int, int)> reachable, float playerNodeY)
        {
            foreach (Vector2 pt in chainPts)
            {
                Vector3 graphPos = grid.transform.InverseTransform(new Vector3(pt.x, playerNodeY, pt.y));
                int gx = Mathf.RoundToInt(graphPos.x);
                int gz = Mathf.RoundToInt(graphPos.z);
                // Chain points sit on neighbour centres, so a chain that borders the reachable
                // area has at least one point within one cell of it.
                for (int ox = -1; ox <= 1; ox++)
                {
                    for (int oz = -1; oz <= 1; oz++)
                    {
                        if (reachable.Contains((gx + ox, gz + oz)))
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Adds the boundary segments of a phantom cell, as if it were walkable.</summary>
        private static void EmitPhantomCellSegments(Pathfinding.GridGraph grid, int px, int pz, int cx, int cz, int sampleHalf,
            List<(int, int)> startCorners, List<(int, int)> endCorners, List<Vector2> segUnwalkablePts,
            float playerNodeY, float maxYDiff)
        {
            // Unlike the main loop, this has no outside-sample case. Neighbour coordinates are
            // only clamped to the grid.
            if (IsEdgeBoundary(grid, px + 1, pz, cx, cz, sampleHalf, playerNodeY, maxYDiff))
            {
                startCorners.Add((px + 1, pz));
                endCorners.Add((px + 1, pz + 1));
                segUnwalkablePts.Add(NodeCenterXZ(grid, Mathf.Clamp(px + 1, 0, grid.width - 1), pz));
            }
            if (IsEdgeBoundary(grid, px - 1, pz, cx, cz, sampleHalf, playerNodeY, maxYDiff))
            {
                startCorners.Add((px, pz + 1));
                endCorners.Add((px, pz));
                segUnwalkablePts.Add(NodeCenterXZ(grid, Mathf.Clamp(px - 1, 0, grid.width - 1), pz));
            }
            if (IsEdgeBoundary(grid, px, pz + 1, cx, cz, sampleHalf, playerNodeY, maxYDiff))
            {
                startCorners.Add((px + 1, pz + 1));
                endCorners.Add((px, pz + 1));
                segUnwalkablePts.Add(NodeCenterXZ(grid, px, Mathf.Clamp(pz + 1, 0, grid.depth - 1)));
            }
            if (IsEdgeBoundary(grid, px, pz - 1, cx, cz, sampleHalf, playerNodeY, maxYDiff))
            {
                startCorners.Add((px, pz));
                endCorners.Add((px + 1, pz));
                segUnwalkablePts.Add(NodeCenterXZ(grid, px, Mathf.Clamp(pz - 1, 0, grid.depth - 1)));
            }
        }

        /// <summary>
        /// Bridges diagonal-only walkable connections: for each 2×2 block with exactly one walkable
        /// diagonal, one of the unwalkable cells becomes a phantom cell and its segments are emitted.
        /// </summary>
        private static void InjectDiagonalPhantoms(Pathfinding.GridGraph grid, int cx, int cz, int sampleHalf,
            List<(int, int)> startCorners, List<(int, int)> endCorners, List<Vector2> segUnwalkablePts,
            HashSet<(int, int)> phantomCells, float playerNodeY, float maxYDiff)
        {
            // The loops stop one short of +sampleHalf, so x+1 and z+1 stay inside the sample
            // square.
            for (int dz = -sampleHalf; dz < sampleHalf; dz++)
            {
                for (int dx = -sampleHalf; dx < sampleHalf; dx++)
                {
                    int x = cx + dx;
                    int z = cz + dz;
                    bool w00 = IsWalkableCell(grid, x, z, playerNodeY, maxYDiff);
                    bool w10 = IsWalkableCell(grid, x + 1, z, playerNodeY, maxYDiff);
                    bool w01 = IsWalkableCell(grid, x, z + 1, playerNodeY, maxYDiff);
                    bool w11 = IsWalkableCell(grid, x + 1, z + 1, playerNodeY, maxYDiff);

                    // This is the case of exactly one walkable diagonal. The unwalkable cell at
                    // (x+1, z+1) becomes the phantom that links the two walkable cells.
                    if (w01 && w10 && !w11 && !w00
                        && HasWalkableNeighbour(grid, x, z) && HasWalkableNeighbour(grid, x + 1, z + 1))
                    {
                        phantomCells.Add((x + 1, z + 1));
                        EmitPhantomCellSegments(grid, x + 1, z + 1, cx, cz, sampleHalf, startCorners, endCorners,
                            segUnwalkablePts, playerNodeY, maxYDiff);
                    }

                    if (w11 && w00 && !w01 && !w10
                        && HasWalkableNeighbour(grid, x, z + 1) && HasWalkableNeighbour(grid, x + 1, z))
                    {
                        phantomCells.Add((x, z + 1));
                        EmitPhantomCellSegments(grid, x, z + 1, cx, cz, sampleHalf, startCorners, endCorners,
                            segUnwalkablePts, playerNodeY, maxYDiff);
                    }
                }
            }
        }

        /// <summary>Collects the phantom cells that InjectDiagonalPhantoms would create, without emitting segments.</summary>
        private static void CollectPhantomPositions(Pathfinding.GridGraph grid, int cx, int cz, int sampleHalf,
            HashSet<(int, int)> phantomCells, float playerNodeY, float maxYDiff)
        {
            // The conditions here have to match InjectDiagonalPhantoms exactly. If they differ,
            // edges get suppressed next to a cell that never emits its own segments, or the other
            // way round, and the chain stays open.
            for (int dz = -sampleHalf; dz < sampleHalf; dz++)
            {
                for (int dx = -sampleHalf; dx < sampleHalf; dx++)
                {
                    int x = cx + dx;
                    int z = cz + dz;
                    bool w00 = IsWalkableCell(grid, x, z, playerNodeY, maxYDiff);
                    bool w10 = IsWalkableCell(grid, x + 1, z, playerNodeY, maxYDiff);
                    bool w01 = IsWalkableCell(grid, x, z + 1, playerNodeY, maxYDiff);
                    bool w11 = IsWalkableCell(grid, x + 1, z + 1, playerNodeY, maxYDiff);

                    if (w01 && w10 && !w11 && !w00
                        && HasWalkableNeighbour(grid, x, z) && HasWalkableNeighbour(grid, x + 1, z + 1))
                    {
                        phantomCells.Add((x + 1, z + 1));
                    }

                    if (w11 && w00 && !w01 && !w10
                        && HasWalkableNeighbour(grid, x, z + 1) && HasWalkableNeighbour(grid, x + 1, z))
                    {
                        phantomCells.Add((x, z + 1));
                    }
                }
            }
        }

        private static Vector2 NodeCenterXZ(Pathfinding.GridGraph grid, int nx, int nz)
        {
            Pathfinding.GridNodeBase node = grid.GetNode(nx, nz);
            if (node != null)
            {
                Vector3 nodePos = (Vector3)node.position;
                return new Vector2(nodePos.x, nodePos.z);
            }

            // Without a node, the integer cell coordinates are transformed directly, so the point
            // still lies on the grid lattice.
            Vector3 world = grid.transform.Transform(new Vector3(nx, 0f, nz));
            return new Vector2(world.x, world.z);
        }

        /// <summary>True when the cell is outside the sample square or the grid, unwalkable, or on another floor.</summary>
        private static bool IsEdgeBoundary(Pathfinding.GridGraph grid, int nx, int nz, int cx, int cz, int sampleHalf,
            float playerNodeY, float maxYDiff)
        {
            // Cells beyond the sample square count as boundary, so chains close along the edge of
            // the sampled area.
            if (Mathf.Abs(nx - cx) > sampleHalf || Mathf.Abs(nz - cz) > sampleHalf)
                return true;

            if (nx < 0 || nx >= grid.width || nz < 0 || nz >= grid.depth)
                return true;

            Pathfinding.GridNodeBase node = GetClosestLayerNode(grid, nx, nz, playerNodeY);
            if (node == null || !node.Walkable)
                return true;

            if (Mathf.Abs(((Vector3)node.position).y - playerNodeY) > maxYDiff)
                return true;

            return false;
        }

        private static List<Vector2> ChainToWorld2D(Pathfinding.GridGraph grid, List<(int, int)> chain)
        {
            List<Vector2> result = new List<Vector2>(chain.Count);
            foreach ((int, int) corner in chain)
                result.Add(CornerToWorld2D(grid, corner.Item1, corner.Item2));
            return result;
        }

        /// <summary>Average world XZ of the up to four nodes sharing a grid corner.</summary>
        private static Vector2 CornerToWorld2D(Pathfinding.GridGraph grid, int cx, int cz)
        {
            Vector3 sum = Vector3.zero;
            int count = 0;
            // These offsets pick the up to four cells sharing corner (cx, cz). With none in range
            // the result is the zero vector.
            int[] offsetX = { -1, 0, -1, 0 };
            int[] offsetZ = { -1, -1, 0, 0 };

            for (int i = 0; i < 4; i++)
            {
                int nx = cx + offsetX[i];
                int nz = cz + offsetZ[i];
                if (nx < 0 || nx >= grid.width || nz < 0 || nz >= grid.depth)
                    continue;

                Pathfinding.GridNodeBase node = grid.GetNode(nx, nz);
                if (node != null)
                {
                    sum += (Vector3)node.position;
                    count++;
                }
            }

            if (count == 0)
                return Vector2.zero;

            Vector3 average = sum / count;
            return new Vector2(average.x, average.z);
        }

        /// <summary>
        /// A non-zero count means inside. Its sign follows the polygon's winding.
        /// </summary>
        private static int PolyWindingNumber(Vector2 p, List<Vector2> polygon)
        {
            int windingCount = 0;
            int count = polygon.Count;
            for (int i = 0; i < count; i++)
            {
                Vector2 v0 = polygon[i];
                Vector2 v1 = polygon[(i + 1) % count];
                if (v0.y <= p.y)
                {
                    if (v1.y > p.y && Cross2D(v0, v1, p) > 0) windingCount++;
                }
                else
                {
                    if (v1.y <= p.y && Cross2D(v0, v1, p) < 0) windingCount--;
                }
            }
            return windingCount;
        }

        /// <summary>Writes a character map of the grid cells around the player to the movement log.</summary>
        private void DumpGridSampleToLog(Vector3 worldPosition, Pathfinding.GridGraph grid, int sampleHalf, List<Vector2> smoothedCurvePts)
        {
            Vector3 graphPos = grid.transform.InverseTransform(worldPosition);
            int centreX = Mathf.Clamp(Mathf.RoundToInt(graphPos.x), 0, grid.width - 1);
            int centreZ = Mathf.Clamp(Mathf.RoundToInt(graphPos.z), 0, grid.depth - 1);
            // This is half a cell beyond the outer node centres, the same margin used by
            // GetGridGraph.
            bool outsideGrid = graphPos.x < -0.5f || graphPos.x > grid.width - 0.5f
                || graphPos.z < -0.5f || graphPos.z > grid.depth - 0.5f;

            Pathfinding.GridNodeBase centreNode = GetClosestLayerNode(grid, centreX, centreZ, worldPosition.y);
            // This uses the same 0.5-unit snap as BuildBoundaryFromGrid, so the map matches the
            // heights the boundary was built from.
            float playerFloorY = centreNode != null && Mathf.Abs(((Vector3)centreNode.position).y - worldPosition.y) <= GridNodeFloorSnapDistance
                ? ((Vector3)centreNode.position).y
                : worldPosition.y;
            float maxYDiff = GetMaxYDiff(grid);

            string centreInfo;
            if (centreNode != null)
            {
                float centreY = ((Vector3)centreNode.position).y;
                centreInfo = $"centreNode=walkable:{centreNode.Walkable}  centreNodeWorldY={centreY:F3}  yDiffFromPlayer={Mathf.Abs(centreY - worldPosition.y):F3}";
            }
            else
            {
                centreInfo = "centreNode=NULL (no node at player grid cell — player XZ may be off-grid or above a gap)";
            }
            string offGridNote = outsideGrid ? "  *** PLAYER OUTSIDE GRID XZ ***" : "";

            StringBuilder sb = new StringBuilder();
            sb.AppendLine($"=== GRID DUMP  Frame={Time.frameCount}  centre=({centreX},{centreZ}){offGridNote}");
            sb.AppendLine($"    worldPos=({worldPosition.x:F3},{worldPosition.y:F3},{worldPosition.z:F3})  graphSpace=({graphPos.x:F2},{graphPos.z:F2})  playerFloorY={playerFloorY:F3}");
            sb.AppendLine($"    grid='{grid.name}'  size=({grid.width}x{grid.depth})  nodeSize={grid.nodeSize:F3}");
            sb.AppendLine("    " + centreInfo);

            if (outsideGrid)
            {
                float overX = Mathf.Max(0f, -graphPos.x, graphPos.x - (grid.width - 1));
                float overZ = Mathf.Max(0f, -graphPos.z, graphPos.z - (grid.depth - 1));
                sb.AppendLine("--- [OFF-GRID STATE DUMP] -------------------------------------------------");
                sb.AppendLine($"    Player graphSpace=({graphPos.x:F2},{graphPos.z:F2}) is OUTSIDE grid bounds");
                sb.AppendLine($"    grid range: x=[0,{grid.width - 1}]  z=[0,{grid.depth - 1}]");
                sb.AppendLine($"    overX={overX:F3}  overZ={overZ:F3}  (distance past each axis boundary)");
                sb.AppendLine($"    worldPos Y={worldPosition.y:F3}  dumpPlayerNodeY={playerFloorY:F3}  (grid clamped to ({centreX},{centreZ}))");
                sb.AppendLine("--- grid content below is from the clamped-edge cell, NOT the true player position ---");
            }

            sb.AppendLine("G=walkable  R=unwalkable(interior)  B=boundary-edge  .=out-of-bounds  P=player-cell  X=phantom(diagonal-bridge)  Y=y-rejected(wrong-floor, any walkability)");
            sb.AppendLine("Rows: z+N at top. Cols: x-N at left.");

            float rejectedMinY = float.MaxValue;
            float rejectedMaxY = float.MinValue;
            int rejectedCount = 0;

            for (int dz = sampleHalf; dz >= -sampleHalf; dz--)
            {
                // The format gives "+0" for the centre row, so every row label keeps its sign.
                sb.Append($"z{dz:+0;-0;+0}({centreZ + dz,3}): ");
                for (int dx = -sampleHalf; dx <= sampleHalf; dx++)
                {
                    int nx = centreX + dx;
                    int nz = centreZ + dz;
                    if (nx < 0 || nx >= grid.width || nz < 0 || nz >= grid.depth)
                    {
                        sb.Append(".  ");
                        continue;
                    }
                    if (dx == 0 && dz == 0)
                    {
                        sb.Append("P  ");
                        continue;
                    }

                    Pathfinding.GridNodeBase node = GetClosestLayerNode(grid, nx, nz, playerFloorY);
                    if (node == null)
                    {
                        sb.Append(".  ");
                    }
                    else if (m_debugPhantomCells.Contains((nx, nz)))
                    {
                        // Phantom cells are checked before height and walkability, so a bridged
                        // cell always shows as X.
                        sb.Append("X  ");
                    }
                    else if (Mathf.Abs(((Vector3)node.position).y - playerFloorY) > maxYDiff)
                    {
                        float nodeY = ((Vector3)node.position).y;
                        rejectedCount++;
                        if (nodeY < rejectedMinY) rejectedMinY = nodeY;
                        if (nodeY > rejectedMaxY) rejectedMaxY = nodeY;
                        sb.Append("Y  ");
                    }
                    else if (m_debugYRejectedCells.Contains((nx, nz)))
                    {
                        rejectedCount++;
                        sb.Append("Y  ");
                    }
                    else if (node.Walkable)
                    {
                        sb.Append("G  ");
                    }
                    else if (HasWalkableNeighbour(grid, nx, nz))
                    {
                        sb.Append("B  ");
                    }
                    else
                    {
                        sb.Append("R  ");
                    }
                }
                sb.AppendLine();
            }

            sb.Append($"Smoothed curve pts ({smoothedCurvePts?.Count ?? 0}): ");
            if (smoothedCurvePts != null)
            {
                // At most 24 points are printed, followed by "..." when more exist.
                int shown = Mathf.Min(smoothedCurvePts.Count, 24);
                for (int i = 0; i < shown; i++)
                    sb.Append($"({smoothedCurvePts[i].x:F2},{smoothedCurvePts[i].y:F2}) ");
                if (smoothedCurvePts.Count > 24)
                    sb.Append("...");
            }
            sb.AppendLine();

            if (rejectedCount > 0)
            {
                string yRange = rejectedMinY <= rejectedMaxY ? $"{rejectedMinY:F3} to {rejectedMaxY:F3}" : "n/a";
                sb.AppendLine($"Y-rejected: count={rejectedCount}  yRange=({yRange})  threshold={maxYDiff:F3}  playerFloorY={playerFloorY:F3}");
            }

            sb.AppendLine("=== END GRID DUMP ===");
            MovementLog(sb.ToString());
        }

        /// <summary>Logs every graph's relation to the player when no grid covers the player, then dumps the closest grid.</summary>
        private void DumpOffGridCriticalToLog(Vector3 worldPosition)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("=========================================================");
            sb.AppendLine($"[OFF-GRID CRITICAL STATE DUMP]  Frame={Time.frameCount}");
            sb.AppendLine("  GetGridGraph returned null — no GridGraph covers the player.");
            sb.AppendLine($"  worldPos=({worldPosition.x:F3},{worldPosition.y:F3},{worldPosition.z:F3})");

            Pathfinding.NavGraph[] graphs = AstarPath.active != null ? AstarPath.active.graphs : null;
            if (graphs == null || graphs.Length == 0)
            {
                sb.AppendLine("  AstarPath.active.graphs is null or empty — no graphs to check.");
                MovementLog(sb.ToString());
                return;
            }

            Pathfinding.GridGraph closest = null;
            float closestDistSqr = float.MaxValue;
            sb.AppendLine($"  {graphs.Length} graph(s) in scene:");
            for (int graphIndex = 0; graphIndex < graphs.Length; graphIndex++)
            {
                if (!(graphs[graphIndex] is Pathfinding.GridGraph g))
                {
                    if (graphs[graphIndex] != null)
                        sb.AppendLine($"  [{graphIndex}] '{graphs[graphIndex].name}'  type={graphs[graphIndex].GetType().Name}  (not GridGraph — not used by boundary system)");
                    continue;
                }

                Vector3 graphPos = g.transform.InverseTransform(worldPosition);
                float overX = Mathf.Max(0f, -graphPos.x, graphPos.x - (g.width - 1));
                float overZ = Mathf.Max(0f, -graphPos.z, graphPos.z - (g.depth - 1));
                // A graph that covers the position has both overshoots at 0 and always ranks as
                // closest.
                float distSqr = overX * overX + overZ * overZ;
                string boundsInfo = overX < 0.001f && overZ < 0.001f
                    ? "IN-BOUNDS"
                    : $"OUT-OF-BOUNDS overX={overX:F3} overZ={overZ:F3}";
                sb.AppendLine($"  [{graphIndex}] '{g.name}'  size=({g.width}x{g.depth})  nodeSize={g.nodeSize:F3}  {boundsInfo}");
                sb.AppendLine($"         graphSpace=({graphPos.x:F2},{graphPos.y:F2},{graphPos.z:F2})  worldY-vs-playerY: gridOriginY={g.transform.Transform(Vector3.zero).y:F3}");
                if (distSqr < closestDistSqr)
                {
                    closestDistSqr = distSqr;
                    closest = g;
                }
            }

            if (closest != null)
            {
                Vector3 graphPos = closest.transform.InverseTransform(worldPosition);
                float overX = Mathf.Max(0f, -graphPos.x, graphPos.x - (closest.width - 1));
                float overZ = Mathf.Max(0f, -graphPos.z, graphPos.z - (closest.depth - 1));
                sb.AppendLine($"  Closest grid is '{closest.name}'  overX={overX:F3}  overZ={overZ:F3}");
                sb.AppendLine("  Forcing grid dump from closest grid (player position will be clamped to edge):");
                sb.AppendLine("=========================================================");
                MovementLog(sb.ToString());
                DumpGridSampleToLog(worldPosition, closest, GridNodeSampleHalfWidth, m_cachedSmoothedBoundary);
                return;
            }

            sb.AppendLine("  No GridGraph found in scene at all.");
            sb.AppendLine("=========================================================");
            MovementLog(sb.ToString());
        }

        /// <summary>
        /// This is a 4-neighbour test on the plain node at each cell. Layers and height are
        /// ignored.
        /// </summary>
        private static bool HasWalkableNeighbour(Pathfinding.GridGraph g, int nx, int nz)
        {
            if (nx + 1 < g.width)
            {
                Pathfinding.GridNodeBase node = g.GetNode(nx + 1, nz);
                if (node != null && node.Walkable) return true;
            }
            if (nx - 1 >= 0)
            {
                Pathfinding.GridNodeBase node = g.GetNode(nx - 1, nz);
                if (node != null && node.Walkable) return true;
            }
            if (nz + 1 < g.depth)
            {
                Pathfinding.GridNodeBase node = g.GetNode(nx, nz + 1);
                if (node != null && node.Walkable) return true;
            }
            if (nz - 1 >= 0)
            {
                Pathfinding.GridNodeBase node = g.GetNode(nx, nz - 1);
                if (node != null && node.Walkable) return true;
            }
            return false;
        }

        private void DrawGridNodeOverlay(Vector3 worldPosition)
        {
        }

        // ---------------------------------------------------------------
        // Cached boundary
        // ---------------------------------------------------------------
        private List<Vector2> m_cachedSmoothedBoundary = new List<Vector2>();

        // Boundary polylines, one per chain, longest first.
        // Populated by RebuildGridNodeBoundaryIfStale. When empty the code falls back
        // to m_cachedSmoothedBoundary.
        private List<List<Vector2>> m_cachedBoundaryChains = new List<List<Vector2>>();

        /// <summary>
        /// An X of float.MaxValue guarantees the first distance check triggers a build.
        /// </summary>
        private Vector2 m_cachedBoundaryCentre = new Vector2(float.MaxValue, 0f);
        /// <summary>
        /// Time.frameCount minus −999 is always over the 6-frame limit.
        /// </summary>
        private int     m_cachedBoundaryFrame = -999; // -999 = never built

        // Cached forward (heading) angle for spoke lines in OnDrawGizmos.
        private float  m_cachedForwardAngle = float.MaxValue;
        /// <summary>
        /// float.MaxValue makes the first floor-change test true.
        /// </summary>
        private float  m_cachedBoundaryFloorY = float.MaxValue;

        private bool m_prevCentreWasWalkable = true;

        /// <summary>
        /// The height gap in world units beyond which a grid sample counts as another floor.
        /// </summary>
        private const float GridYTransitionThreshold = 0.75f;

        // ---- DEBUG: grid dump and boundary state ----
        private const int GridNodeSampleHalfWidth = 4;
        private const int GridNodeChaikinIterations = 3;
        private const float GridNodeMaxYDiffMultiplier = 2f;
        /// <summary>
        /// The reference height snaps to the player's node only within this many units.
        /// </summary>
        private const float GridNodeFloorSnapDistance = 0.5f;
        private HashSet<(int, int)> m_debugPhantomCells = new HashSet<(int, int)>();
        private HashSet<(int, int)> m_debugYRejectedCells = new HashSet<(int, int)>();

        // Swap to new ChaikinClosedSmoother() to restore the original Chaikin-only path.
        private static readonly IClosedCurveSmoother s_ActiveBoundarySmoother = new ArcLengthChaikinSmoother();

        /// <summary>
        /// Implementations return a closed curve. Every later test wraps the last point back to the
        /// first.
        /// </summary>
        private interface IClosedCurveSmoother
        {
            List<Vector2> Smooth(List<Vector2> controlPoints, int passes);
        }

        // Plain Chaikin smoother — gentle rounded corners.
        private sealed class ChaikinClosedSmoother : IClosedCurveSmoother
        {
            public List<Vector2> Smooth(List<Vector2> controlPoints, int passes)
                => Maths.ChaikinSmoothClosed(controlPoints, passes);
        }

        // Arc-length Chaikin smoother — rounds blocky 45°/90° staircase corners.
        private sealed class ArcLengthChaikinSmoother : IClosedCurveSmoother
        {
            public List<Vector2> Smooth(List<Vector2> controlPoints, int passes)
                => Maths.ChaikinSmoothClosedArcLength(controlPoints, passes, 0);
        }
    }
}
