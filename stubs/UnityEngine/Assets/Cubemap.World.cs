// Stand-in for UnityEngine.Cubemap: a six-faced texture (reflection probes' bakes); it keeps its size and format only.
namespace UnityEngine
{
    public partial class Cubemap : Texture
    {
        public Cubemap() { }

        public Cubemap(int width, TextureFormat format, bool mipChain)
        {
            m_Width = width;
            m_Height = width;
            this.format = format;
        }

        public TextureFormat format { get; private set; }
    }
}
