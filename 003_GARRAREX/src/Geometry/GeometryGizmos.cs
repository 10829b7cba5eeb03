/*
 * Draws Gizmos lines along a vertex sequence or along a polygon's edge list; 2D points are drawn
 * in the z = 0 plane.
 */
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.Geometry
{
    public static class GeometryGizmos
    {
        public static void DrawLines(Vector2[] verts, bool loop = true)
        {
            // With loop on, the last segment wraps back to vertex 0 through Mathf.Repeat. With
            // loop off, the bound stops one earlier, so n points give n-1 segments.
            for(int i = 0; i < verts.Length - (loop ? 0 : 1); ++i)
            {
                Gizmos.DrawLine(
                    verts[i],
                    verts[(int)Mathf.Repeat(i+1, verts.Length)]);
            }
        }
        
        public static void DrawLines(Vector3[] verts, bool loop = true)
        {
            for(int i = 0; i < verts.Length - (loop ? 0 : 1); ++i)
            {
                Gizmos.DrawLine(
                    verts[i],
                    verts[(int)Mathf.Repeat(i+1, verts.Length)]);
            }
        }

        public static void DrawPolygon(Polygon poly)
        {
            for(int i = 0; i < poly.edges.Length; ++i)
            {
                Gizmos.DrawLine(
                    poly.vertices[poly.edges[i].iVertex1],
                    poly.vertices[poly.edges[i].iVertex2]);
            }
        }
    }
}
