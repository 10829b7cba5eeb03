/*
 * Draws a polygon's edges as debug lines, mapping each vertex through a matrix with z set to 0.
 */
using GARRAREX.Utils.Swizzles;
using UnityEngine;

namespace GARRAREX.Geometry
{
    public static class GeometryDebug
    {
        public static void DrawPolygon(
            Polygon poly,
            Matrix4x4 matrix = default,
            Color color = default,
            float duration = 0,
            bool depthTest = true)
        {
            // An all-zero matrix or a fully transparent black colour counts as unset, so passing
            // either one explicitly still gives identity or white.
            if(matrix == default(Matrix4x4)) matrix = Matrix4x4.identity;
            if(color == default(Color)) color = Color.white;
            for(int i = 0; i < poly.edges.Length; ++i)
            {
                Debug.DrawLine(
                    matrix.MultiplyPoint(poly.vertices[poly.edges[i].iVertex1]),
                    matrix.MultiplyPoint(poly.vertices[poly.edges[i].iVertex2]),
                    color,
                    duration,
                    depthTest);
            }
        }
    }
}
