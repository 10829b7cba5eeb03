// Stand-in for Unity UI (UnityEngine.UI.Graphic): the shared white texture graphics draw with.
namespace UnityEngine.UI
{
    public abstract partial class Graphic
    {
        protected static Texture2D s_WhiteTexture => Texture2D.whiteTexture;
    }
}
