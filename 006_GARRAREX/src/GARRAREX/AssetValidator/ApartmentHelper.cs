/*
 * Picks camera positions for screenshots of a loaded apartment scene. SelectCapturePoints gathers
 * Entry and Transition room nodes as seeds and sorts them by name. It then flood-fills the active
 * A* graph from each seed whose nearest node is not already in a cluster, so each connected region
 * is gathered once and tagged with that seed's room index. Clusters are sorted by room index and
 * each room is applied to the scene in turn. Nodes spread through each cluster then become raised
 * positions, each looking toward the most open side found by sphere casts.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace GARRAREX.AssetValidator
{
    public class ApartmentHelper
    {
        /// <summary>
        /// Nodes reachable from one seed, tagged with the seed's room index. The struct is also its
        /// own comparer, so a default instance passed to List.Sort orders clusters by room index.
        /// </summary>
        public struct GraphNodeCluster : IComparer<GraphNodeCluster>
        {
            public int RoomIdx;
            public List<GraphNode> Nodes;

            public int Compare(GraphNodeCluster lX, GraphNodeCluster lY)
            {
                return lX.RoomIdx.CompareTo(lY.RoomIdx);
            }
        }

        /// <summary>
        /// Start point for a flood fill, taken from a room node. As a comparer it orders by Name
        /// with the culture-sensitive string.Compare, which gives the fixed seed order that the
        /// cluster loop depends on.
        /// </summary>
        private struct Seed : IComparer<Seed>
        {
            public string Name;
            public int RoomIdx;
            public Vector3 Position;

            public int Compare(Seed lX, Seed lY)
            {
                return string.Compare(lX.Name, lY.Name);
            }
        }

        /// <summary>
        /// World-space camera position and a normalized view direction; the capture code aims with
        /// LookAt(Position + LookDirection).
        /// </summary>
        public struct CapturePoint
        {
            public Vector3 Position;
            public Vector3 LookDirection;
        }

        /// <summary>
        /// Returns one seed per node of the given type, using the node's GameObject name, its room
        /// index from the apartment service and its world position; a null node list gives an empty
        /// result.
        /// </summary>
        private static List<Seed> CollectApartmentNodes(NodeType lNodeType)
        {
            List<Seed> result = new List<Seed>();
            List<RoomNode> nodes = Services.NodeManager.GetNodes(lNodeType);
            if (nodes != null)
            {
                for (int idx = 0; idx < nodes.Count; idx++)
                {
                    result.Add(new Seed()
                    {
                        Name = nodes[idx].name,
                        RoomIdx = Services.Apartment.GetRoomIndexForGameObject(nodes[idx].gameObject),
                        Position = nodes[idx].transform.position
                    });
                }
            }
            return result;
        }

        public static List<CapturePoint> SelectCapturePoints()
        {
            List<Seed> seeds = new List<Seed>();
            Services.Main.DebugForceEnableLifeScene();

            //gather all the seeds, spaghetti start point
            seeds.AddRange(CollectApartmentNodes(NodeType.Entry));
            seeds.AddRange(CollectApartmentNodes(NodeType.Transition));
            // With no Entry or Transition nodes, one seed at the world origin in room 0 is still
            // searched, so at least one cluster is built.
            if (seeds.Count == 0)
            {
                seeds.Add(new Seed()
                {
                    Name = "default",
                    RoomIdx = 0,
                    Position = Vector3.zero
                });
            }
            //order seeds by predictable name so we can reliably select a set of representative seeds
            seeds.Sort(new Seed());

            //select the source that will be the anchor for the 
            //  first graph and split the graph space by room iunformation
            List<GraphNodeCluster> graphSpace = new List<GraphNodeCluster>();
            // A seed starts a new cluster only when its nearest graph node is in no cluster yet,
            // so the first-named seed of each connected region decides that region's room index.
            // Example: if seeds A and B are both nearest to nodes of one region, there is one
            // cluster and it carries A's room.
            for (int idx = 0; idx < seeds.Count; idx++)
            {
                bool found = false;
                NNInfo lNNInfo = AstarPath.active.GetNearest(seeds[idx].Position);
                for (int idj = 0; idj < graphSpace.Count; idj++)
                {
                    // Contains scans each cluster linearly, so this check costs the total number
                    // of clustered nodes for every seed.
                    found |= graphSpace[idj].Nodes.Contains(lNNInfo.node);
                }

                if (found == false)
                {
                    graphSpace.Add(new GraphNodeCluster()
                    {
                        RoomIdx = seeds[idx].RoomIdx,
                        Nodes = CollectGraphNodeCluster(seeds[idx].Position)
                    });
                }
            }
            //sort the clustered by room idx for more predictable workflow
            graphSpace.Sort(new GraphNodeCluster());

            //evenly space out some capture points over the graph node for each room
            List<CapturePoint> result = new List<CapturePoint>();
            for (int idx = 0; idx < graphSpace.Count; idx++)
            {
                // The room is applied before this cluster's look directions are computed by the
                // physics casts below.
                Services.Apartment.ApplySceneRoom(graphSpace[idx].RoomIdx);
                List<GraphNode> nodes = graphSpace[idx].Nodes;

                // One division per 200 nodes, with a minimum of 2. The loop starts at 1, so a room
                // yields one point fewer than its divisions. Example: 150 nodes give 2 divisions
                // and one point at index 75; 1000 nodes give 5 divisions and points at 200, 400,
                // 600 and 800.
                int capuresPerRoom = Mathf.Max(nodes.Count / 200, 2); //limit captures per room
                for (int jdx = 1; jdx < capuresPerRoom; jdx++)
                {
                    // Integer division comes first, so the index stays below nodes.Count. The node
                    // can be null when the flood fill started from a null nearest node, because
                    // that node is kept in the list.
                    GraphNode node = nodes[nodes.Count / capuresPerRoom * jdx];
                    if (node == null)
                        continue;

                    // The position sits 1.8 above the node, and adding 0.3 downward before
                    // normalizing tilts the view slightly toward the floor.
                    Vector3 position = (Vector3)node.position + (Vector3.up * 1.8f);
                    Vector3 lookDirection = (FindBestDirectionToLook(position) + Vector3.down * 0.3f).normalized;

                    result.Add(new CapturePoint()
                    {
                        Position = position,
                        LookDirection = lookDirection,
                    }
                    );
                }
            }

            return result;
        }

        /// <summary>
        /// Casts a radius-1 sphere in eight horizontal directions 45 degrees apart, starting at +Z
        /// and turning toward +X, and returns the direction with the longest free distance, capped
        /// at 8; an unblocked cast counts as 8. Ties keep the earlier direction because the
        /// comparison is strict. If every cast hits at distance 0, the result stays
        /// Vector3.forward.
        /// </summary>
        private static Vector3 FindBestDirectionToLook(Vector3 lPosition)
        {
            Vector3 result = Vector3.forward;
            float furthestDistanceFound = 0;
            for (int idx = 0; idx < 8; idx++)
            {
                // For example, idx 2 gives PI/2, so the direction is (1,0,0).
                float radians = Mathf.PI * 0.25f * idx;
                Vector3 direction = Vector3.zero;
                direction.x += Mathf.Sin(radians);
                direction.z += Mathf.Cos(radians);
                float distance = 8;
                if (Physics.SphereCast(lPosition, 1, direction, out RaycastHit hit, 8))
                {
                    distance = hit.distance;
                }
                if (distance > furthestDistanceFound)
                {
                    furthestDistanceFound = distance;
                    result = direction;
                }
            }

            return result.normalized;
        }

        //graph search to find all connected nodes from a seed
        private static List<GraphNode> CollectGraphNodeCluster(Vector3 lPosition)
        {
            // Breadth-first search from the node nearest lPosition. The returned list holds the
            // start node, even if null, followed by every reached node in visit order, and the
            // capture points are sampled in that order.
            List<GraphNode> lSearchList = new List<GraphNode>();
            List<GraphNode> lTrackedList = new List<GraphNode>();

            NNInfo lNNInfo = AstarPath.active.GetNearest(lPosition);
            lSearchList.Add(lNNInfo.node);
            lTrackedList.Add(lNNInfo.node);

            while (lSearchList.Count > 0)
            {
                GraphNode lNode = lSearchList[0];
                lSearchList.RemoveAt(0);

                if (lNode == null)
                    continue;

                // Nodes are marked as tracked when queued, not when dequeued, so none is queued
                // twice. Contains on the tracked list is linear, so cost grows roughly with the
                // square of the region size.
                lNode.GetConnections((GraphNode lNode) =>
                {
                    if (!lTrackedList.Contains(lNode))
                    {
                        lSearchList.Add(lNode);
                        lTrackedList.Add(lNode);
                    }
                }
            , 32);
            }

            return lTrackedList;
        }

    }
}
