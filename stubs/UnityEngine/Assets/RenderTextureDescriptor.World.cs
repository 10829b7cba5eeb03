// Stand-in for UnityEngine.RenderTextureDescriptor (engine): the texture's dimension, kept as set.
namespace UnityEngine
{
    public partial struct RenderTextureDescriptor
    {
        public UnityEngine.Rendering.TextureDimension dimension { get; set; }
    }
}
