// Stand-in for Unity UI (UnityEngine.UI.GraphicRaycaster): the layers whose objects block UI rays.
namespace UnityEngine.UI
{
    public partial class GraphicRaycaster
    {
        [SerializeField] protected LayerMask m_BlockingMask = -1;
    }
}
