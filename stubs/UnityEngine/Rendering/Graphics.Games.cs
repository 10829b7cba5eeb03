// Stand-in for UnityEngine.Graphics.Blit: render textures keep no pixels here, so drawing into one changes nothing.
namespace UnityEngine
{
    public static partial class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }
    }
}
