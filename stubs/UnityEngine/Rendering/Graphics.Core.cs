// Stand-in for UnityEngine.Graphics.CopyTexture: copies a region of pixels between Texture2Ds (their one pixel level); a texture array keeps no pixels here, as with its SetPixels32.
namespace UnityEngine
{
    public static partial class Graphics
    {
        public static void CopyTexture(Texture src, Texture dst)
        {
            if (src is Texture2D source && dst is Texture2D)
            {
                CopyTexture(src, 0, 0, 0, 0, source.width, source.height, dst, 0, 0, 0, 0);
            }
        }

        public static void CopyTexture(Texture src, int srcElement, int srcMip, int srcX, int srcY, int srcWidth, int srcHeight, Texture dst, int dstElement, int dstMip, int dstX, int dstY)
        {
            if (!(src is Texture2D source) || !(dst is Texture2D destination) || srcMip != 0 || dstMip != 0)
            {
                return;
            }
            for (int y = 0; y < srcHeight; y++)
            {
                for (int x = 0; x < srcWidth; x++)
                {
                    int sx = srcX + x, sy = srcY + y, dx = dstX + x, dy = dstY + y;
                    if (sx < source.width && sy < source.height && dx < destination.width && dy < destination.height)
                    {
                        destination.SetPixel(dx, dy, source.GetPixel(sx, sy));
                    }
                }
            }
        }
    }
}
