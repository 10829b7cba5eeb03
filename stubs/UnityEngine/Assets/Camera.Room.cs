// Stand-in for UnityEngine.Camera's rendering path (the room group's part): the path is kept as set; nothing renders.
namespace UnityEngine
{
    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        VertexLit = 0,
        Forward = 1,
        DeferredLighting = 2,
        DeferredShading = 3,
    }

    public partial class Camera
    {
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
    }
}
