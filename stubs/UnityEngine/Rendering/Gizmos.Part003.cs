// Stand-in for UnityEngine.Gizmos: editor-only drawing; it keeps the colour and matrix set on it and draws nothing.
namespace UnityEngine
{
    public static partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
