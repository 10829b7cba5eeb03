using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
namespace DebugDraw
{
    /// <summary>
    ///     A helper class for simple editor and debug wireframe drawing.
    /// </summary>
    public static class DebugDrawWireframe
    {
        /// <summary>
        /// Created on first use by GetMaterial and reused after that.
        /// </summary>
        private static Material s_material;
        private const int INITIAL_CAPACITY = 1024;
        /// <summary>
        /// Preallocated with room for 1024 entries.
        /// </summary>
        private static List<LineEntry> s_buffer = new List<LineEntry>(INITIAL_CAPACITY);
        private struct LineEntry
        {
            public Vector3 from;
            public Vector3 to;
            public Color color;
        }
        private static Material GetMaterial()
        {
            if (s_material != null)
                return s_material;
            s_material = new Material(Shader.Find("Hidden/Internal-Colored"));
            // HideAndDontSave keeps the material out of the hierarchy and scene saving.
            s_material.hideFlags = HideFlags.HideAndDontSave;
            // ZTest Always draws lines on top of scene geometry.
            s_material.SetInt("_ZTest", (int)CompareFunction.Always);
            // ZWrite 0 keeps lines from occluding anything drawn after them.
            s_material.SetInt("_ZWrite", 0);
            return s_material;
        }
        /// <summary>
        ///     Draw a line between two points.
        /// </summary>
        /// <param name="from">The start position of the line, in world space.</param>
        /// <param name="to">The end position of the line, in world space.</param>
        /// <param name="color">Color of the line.</param>
        public static void Line(Vector3 from, Vector3 to, Color color)
        {
        }
        /// <summary>
        ///     Draw a rectangle per the given parameters.
        /// </summary>
        /// <param name="centre">The centre of the form to draw.</param>
        /// <param name="dxHalf">A vector representing the form's half-width, in the direction of +x at this centre.</param>
        /// <param name="dzHalf">A vector representing the form's half-depth, in the direction of +z at this centre.</param>
        /// <param name="color">Color of the form.</param>
        public static void WireSquare(Vector3 centre, Vector3 dxHalf, Vector3 dzHalf,  Color color)
        {
        }
        /// <summary>
        ///     Draw an approximate circle per the given parameters.
        /// </summary>
        /// <param name="centre">The world space position to use as the centre of the circle.</param>
        /// <param name="radius">The world space radius of the circle.</param>
        /// <param name="color">Color of the circle.</param>
        /// <param name="segments">The number of straight segments, each representing an equal arc. If omitted uses 16.</param>
        public static void WireCircleXZ(Vector3 centre, float radius, Color color, int segments = 16)
        {
        }
        public static void Flush(Camera camera)
        {
        }
    }
}
