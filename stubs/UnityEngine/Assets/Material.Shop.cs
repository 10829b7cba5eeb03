// Stand-in for Material.rawRenderQueue: the queue set on the material, or -1 when it follows its shader's.
namespace UnityEngine
{
    public partial class Material
    {
        public int rawRenderQueue => m_RenderQueue;
    }
}
