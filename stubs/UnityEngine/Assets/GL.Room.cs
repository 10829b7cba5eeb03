// Stand-in for UnityEngine.GL (the room group's part): nothing is drawn; a clear keeps what it was asked for.
namespace UnityEngine
{
    public static partial class GL
    {
        /// <summary>The colour of the last colour clear, and the render texture it was for.</summary>
        public static Color LastClearColor { get; private set; }
        public static RenderTexture LastClearTarget { get; private set; }

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
        {
            if (clearColor)
            {
                LastClearColor = backgroundColor;
                LastClearTarget = RenderTexture.active;
            }
        }
    }
}
