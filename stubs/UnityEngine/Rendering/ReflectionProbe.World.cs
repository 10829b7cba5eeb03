// Stand-in for UnityEngine.ReflectionProbe: keeps the texture set on it (a baked probe's cubemap) and nothing else.
namespace UnityEngine
{
    public partial class ReflectionProbe : Behaviour
    {
        public Texture texture { get; set; }
        public Texture bakedTexture { get => texture; set => texture = value; }
    }
}
