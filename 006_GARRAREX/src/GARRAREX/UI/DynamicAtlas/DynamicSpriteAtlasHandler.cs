/*
 * A DynamicSprite-typed atlas handler. The first constructor supplies the default size table; the
 * second takes a caller-supplied table. Both pass the other arguments to the base unchanged.
 */
using UnityEngine;

namespace GARRAREX.UI.DynamicAtlas
{
    public class DynamicSpriteAtlasHandler : DynamicAtlasHandler<DynamicSprite>
    {
        public static readonly int[] DefaultAtlasSizes = new[] { 128, 256, 512 };

        public DynamicSpriteAtlasHandler(string atlasName, Vector2? fixedSegmentSegmentSize = null,
            int maximumAtlasCount = 0)
            : base(atlasName, DefaultAtlasSizes, fixedSegmentSegmentSize, maximumAtlasCount)
        {
        }

        public DynamicSpriteAtlasHandler(string atlasName, int[] atlasSizes, Vector2? fixedSegmentSegmentSize = null,
            int maximumAtlasCount = 0)
            : base(atlasName, atlasSizes, fixedSegmentSegmentSize, maximumAtlasCount)
        {
        }
    }
}
