/*
 * Holds a 2D polygon as vertices plus index-based edges, with copy helpers and with containment
 * and overlap tests that pass both arrays to Geometry2d.
 */
using System;
using UnityEngine;

namespace GARRAREX.Geometry
{
    /// <summary>
    /// Represents a mesh slice of a voroni face.
    /// </summary>
    [Serializable]
    public struct Polygon
    {
        public Vector2[]    vertices;
        public Edge[]       edges;

        /// <summary>
        /// Creates a copy of this object with memory independant from this one.
        /// </summary>
        public Polygon Copy()
        {
            Polygon p = new Polygon()
            {
                vertices    = new Vector2[vertices.Length],
                edges       = new Edge[edges.Length]
            };

            vertices.CopyTo(p.vertices, 0);
            edges.CopyTo(p.edges, 0);

            return p;
        }

        /// <summary>
        /// Copies this into the specified target
        /// </summary>
        /// <param name="dst"></param>
        public void CopyTo(ref Polygon dst)
        {
            // A new array is made when dst still shares this polygon's array (as after a plain
            // struct assignment), when it is null, or when its length differs. Otherwise dst's
            // existing arrays are reused and overwritten.
            if( dst.vertices == vertices        ||
                dst.vertices == null            ||
                dst.vertices.Length != vertices.Length)
            {
                dst.vertices = new Vector2[vertices.Length];
            }

            if( dst.edges == edges          ||
                dst.edges == null           ||
                dst.edges.Length != edges.Length)
            {
                dst.edges = new Edge[edges.Length];
            }

            vertices.CopyTo(dst.vertices, 0);
            edges.CopyTo(dst.edges, 0);
        }

        public bool Contains(Vector2 point)
        {
            return Geometry2d.PolyContainsPoint(point, vertices, edges);
        }

        public bool Contains(Polygon other)
        {
            // Fails if any edges touch, because of how PolyContainsPoly treats segment contact.
            return Geometry2d.PolyContainsPoly(vertices, edges, other.vertices, other.edges);
        }

        public bool Intersects(Polygon other)
        {
            // True only when a vertex of one polygon lies inside the other.
            return Geometry2d.PolyIntersectsPoly(vertices, edges, other.vertices, other.edges);
        }
    }
}
