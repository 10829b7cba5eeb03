// Stand-in for the engine's scene render settings (UnityEngine.RenderSettings): the values set on it are kept.
namespace UnityEngine
{
    public sealed partial class RenderSettings : Object
    {
        public static Material skybox { get; set; }
    }
}
