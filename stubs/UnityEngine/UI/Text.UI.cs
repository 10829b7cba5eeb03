// Stand-in for Unity UI (UnityEngine.UI.Text): the flag that stops a font atlas rebuild from re-dirtying the text while it is being generated.
namespace UnityEngine.UI
{
    public partial class Text
    {
        protected bool m_DisableFontTextureRebuiltCallback = false;
    }
}
