// Stand-in for the A* Pathfinding Project (Pathfinding, AstarPath): grid graphs of nodes (positions in Int3, 1000 per
// unit) with their neighbours, nearest-node queries under a constraint, scanning and its event. A graph's nodes come from
// a scan over its width and depth at its centre height (the engine stand-in has no colliders to probe, so every node is
// walkable); the graphs themselves come from the scene's AstarPath data, which is not in this build, so AstarPath starts empty.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public struct Int3 : IEquatable<Int3>
    {
        public const int Precision = 1000;
        public int x;
        public int y;
        public int z;

        public Int3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Int3(Vector3 v)
        {
            x = (int)Math.Round(v.x * Precision);
            y = (int)Math.Round(v.y * Precision);
            z = (int)Math.Round(v.z * Precision);
        }

        public static explicit operator Vector3(Int3 i) => new Vector3(i.x / (float)Precision, i.y / (float)Precision, i.z / (float)Precision);
        public static explicit operator Int3(Vector3 v) => new Int3(v);
        public bool Equals(Int3 other) => x == other.x && y == other.y && z == other.z;
        public override bool Equals(object obj) => obj is Int3 other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
    }

    public abstract class GraphNode
    {
        public Int3 position;
        public bool Walkable = true;
        public uint Tag;
        public NavGraph Graph { get; internal set; }
        internal readonly List<GraphNode> m_Connections = new List<GraphNode>();

        /// <summary>
        /// The node's connections that match connectionFilter (which of outgoing and incoming ones
        /// to list). A grid node's connections go both ways, so any filter but 0 lists them all.
        /// </summary>
        public void GetConnections(Action<GraphNode> action, int connectionFilter = ~0)
        {
            if (connectionFilter == 0) return;
            foreach (GraphNode n in m_Connections) action(n);
        }
    }

    public abstract class GridNodeBase : GraphNode
    {
        public int XCoordinateInGrid { get; internal set; }
        public int ZCoordinateInGrid { get; internal set; }
    }

    public class GridNode : GridNodeBase { }

    public class LevelGridNode : GridNodeBase
    {
        public int LayerCoordinateInGrid { get; internal set; }
    }

    public struct NNInfo
    {
        public GraphNode node;
        public Vector3 position;

        public NNInfo(GraphNode node, Vector3 position)
        {
            this.node = node;
            this.position = position;
        }
    }

    public class NNConstraint
    {
        public bool constrainWalkability = true;
        public bool walkable = true;
        public bool constrainTags = true;
        public int tags = -1;
        public bool constrainDistance = true;

        public static NNConstraint Default => new NNConstraint();

        public static NNConstraint None => new NNConstraint { constrainWalkability = false, constrainTags = false, constrainDistance = false };

        public static NNConstraint Walkable => new NNConstraint { constrainWalkability = true, walkable = true, constrainTags = false };

        public virtual bool Suitable(GraphNode node)
        {
            if (constrainWalkability && node.Walkable != walkable) return false;
            if (constrainTags && ((tags >> (int)node.Tag) & 1) == 0) return false;
            return true;
        }
    }

    /// <summary>Moves points between world space and a graph's node space.</summary>
    public class GraphTransform
    {
        readonly Matrix4x4 m_Matrix;
        readonly Matrix4x4 m_Inverse;

        public GraphTransform(Matrix4x4 matrix)
        {
            m_Matrix = matrix;
            m_Inverse = matrix.inverse;
        }

        public Vector3 Transform(Vector3 point) => m_Matrix.MultiplyPoint3x4(point);
        public Vector3 InverseTransform(Vector3 point) => m_Inverse.MultiplyPoint3x4(point);
    }

    public abstract class NavGraph
    {
        public string name;
        public bool isScanned { get; protected set; }
        public GraphTransform transform { get; protected set; } = new GraphTransform(Matrix4x4.identity);

        public abstract void GetNodes(Action<GraphNode> action);

        public abstract void Scan();

        /// <summary>The nearest node that suits the constraint (by world distance), and where it is.</summary>
        public virtual NNInfo GetNearest(Vector3 position, NNConstraint constraint = null)
        {
            GraphNode best = null;
            float bestDist = float.PositiveInfinity;
            GetNodes(n =>
            {
                if (constraint != null && !constraint.Suitable(n)) return;
                float d = ((Vector3)n.position - position).sqrMagnitude;
                if (d < bestDist)
                {
                    bestDist = d;
                    best = n;
                }
            });
            return new NNInfo(best, best != null ? (Vector3)best.position : position);
        }
    }

    /// <summary>A grid of width × depth nodes of nodeSize, centred on center and turned by rotation; neighbours on the four sides.</summary>
    public class GridGraph : NavGraph
    {
        public int width;
        public int depth;
        public float nodeSize = 1f;
        public Vector3 center;
        public Vector3 rotation;
        public float maxStepHeight = 0.4f;
        public GridNodeBase[] nodes = new GridNodeBase[0];

        public void SetDimensions(int width, int depth, float nodeSize)
        {
            this.width = width;
            this.depth = depth;
            this.nodeSize = nodeSize;
            UpdateTransform();
        }

        protected void UpdateTransform()
        {
            Vector3 size = new Vector3(width * nodeSize, 0f, depth * nodeSize);
            Matrix4x4 m = Matrix4x4.TRS(center, Quaternion.Euler(rotation), new Vector3(nodeSize, 1f, nodeSize))
                          * Matrix4x4.TRS(-new Vector3(size.x / nodeSize, 0f, size.z / nodeSize) * 0.5f, Quaternion.identity, Vector3.one);
            transform = new GraphTransform(m);
        }

        public virtual GridNodeBase GetNode(int x, int z) => x < 0 || z < 0 || x >= width || z >= depth || nodes.Length < width * depth ? null : nodes[z * width + x];

        public override void GetNodes(Action<GraphNode> action)
        {
            foreach (GridNodeBase n in nodes)
            {
                if (n != null) action(n);
            }
        }

        public override void Scan()
        {
            UpdateTransform();
            nodes = new GridNodeBase[width * depth];
            for (int z = 0; z < depth; z++)
            {
                for (int x = 0; x < width; x++)
                {
                    var n = new GridNode { XCoordinateInGrid = x, ZCoordinateInGrid = z, Graph = this };
                    n.position = (Int3)transform.Transform(new Vector3(x + 0.5f, 0f, z + 0.5f));
                    nodes[z * width + x] = n;
                }
            }
            for (int z = 0; z < depth; z++)
            {
                for (int x = 0; x < width; x++)
                {
                    GridNodeBase n = nodes[z * width + x];
                    if (x > 0) n.m_Connections.Add(nodes[z * width + x - 1]);
                    if (x < width - 1) n.m_Connections.Add(nodes[z * width + x + 1]);
                    if (z > 0) n.m_Connections.Add(nodes[(z - 1) * width + x]);
                    if (z < depth - 1) n.m_Connections.Add(nodes[(z + 1) * width + x]);
                }
            }
            isScanned = true;
        }
    }

    /// <summary>A grid graph with several layers of nodes per cell (one layer when scanned here).</summary>
    public class LayerGridGraph : GridGraph
    {
        public int layerCount = 1;

        public int LayerCount => layerCount;

        public GridNodeBase GetNode(int x, int z, int layer) => layer == 0 ? GetNode(x, z) : null;
    }

    public class StartEndModifier
    {
        public enum Exactness { SnapToNode, Original, Interpolate, ClosestOnNode, NodeConnection }

        public Exactness exactStartPoint = Exactness.ClosestOnNode;
        public Exactness exactEndPoint = Exactness.ClosestOnNode;
    }

    public static class VectorMath
    {
        /// <summary>How far along the line from lineStart to lineEnd the point nearest to point lies (0 at the start, 1 at the end; not clamped).</summary>
        public static float ClosestPointOnLineFactor(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
        {
            Vector3 dir = lineEnd - lineStart;
            float sqr = dir.sqrMagnitude;
            return sqr <= 0.000001f ? 0f : Vector3.Dot(point - lineStart, dir) / sqr;
        }
    }
}

/// <summary>The scene's pathfinding component: its graphs, nearest-node queries over them, and scanning.</summary>
public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public static event Action<AstarPath> OnLatePostScan;

    public Pathfinding.NavGraph[] graphs { get; set; } = new Pathfinding.NavGraph[0];
    public bool isScanning { get; private set; }

    void Awake()
    {
        active = this;
    }

    void OnDestroy()
    {
        if (active == this) active = null;
    }

    public void Scan()
    {
        isScanning = true;
        try
        {
            foreach (Pathfinding.NavGraph g in graphs) g?.Scan();
        }
        finally
        {
            isScanning = false;
        }
        OnLatePostScan?.Invoke(this);
    }

    public Pathfinding.NNInfo GetNearest(Vector3 position) => GetNearest(position, Pathfinding.NNConstraint.Default);

    public Pathfinding.NNInfo GetNearest(Vector3 position, Pathfinding.NNConstraint constraint)
    {
        var best = new Pathfinding.NNInfo(null, position);
        float bestDist = float.PositiveInfinity;
        foreach (Pathfinding.NavGraph g in graphs)
        {
            if (g == null) continue;
            Pathfinding.NNInfo nn = g.GetNearest(position, constraint);
            if (nn.node == null) continue;
            float d = (nn.position - position).sqrMagnitude;
            if (d < bestDist)
            {
                bestDist = d;
                best = nn;
            }
        }
        return best;
    }
}
