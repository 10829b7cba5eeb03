// Stand-in for the Unity engine's TextCore module (UnityEngine.TextCore): glyph rectangles, metrics and glyphs, as TextMeshPro's sprite assets use them.
using System;

namespace UnityEngine.TextCore
{
    [Serializable]
    public partial struct GlyphRect : IEquatable<GlyphRect>
    {
        public int x;
        public int y;
        public int width;
        public int height;

        public GlyphRect(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public GlyphRect(Rect rect)
        {
            x = (int)rect.x;
            y = (int)rect.y;
            width = (int)rect.width;
            height = (int)rect.height;
        }

        public static GlyphRect zero => new GlyphRect(0, 0, 0, 0);

        public bool Equals(GlyphRect other) => x == other.x && y == other.y && width == other.width && height == other.height;
        public override bool Equals(object obj) => obj is GlyphRect other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(x, y, width, height);
        public static bool operator ==(GlyphRect a, GlyphRect b) => a.Equals(b);
        public static bool operator !=(GlyphRect a, GlyphRect b) => !a.Equals(b);
    }

    [Serializable]
    public partial struct GlyphMetrics : IEquatable<GlyphMetrics>
    {
        public float width;
        public float height;
        public float horizontalBearingX;
        public float horizontalBearingY;
        public float horizontalAdvance;

        public GlyphMetrics(float width, float height, float bearingX, float bearingY, float advance)
        {
            this.width = width;
            this.height = height;
            horizontalBearingX = bearingX;
            horizontalBearingY = bearingY;
            horizontalAdvance = advance;
        }

        public bool Equals(GlyphMetrics other) => width == other.width && height == other.height && horizontalBearingX == other.horizontalBearingX
            && horizontalBearingY == other.horizontalBearingY && horizontalAdvance == other.horizontalAdvance;
        public override bool Equals(object obj) => obj is GlyphMetrics other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(width, height, horizontalBearingX, horizontalBearingY, horizontalAdvance);
        public static bool operator ==(GlyphMetrics a, GlyphMetrics b) => a.Equals(b);
        public static bool operator !=(GlyphMetrics a, GlyphMetrics b) => !a.Equals(b);
    }

    [Serializable]
    public partial class Glyph
    {
        public uint index { get; set; }
        public GlyphMetrics metrics { get; set; }
        public GlyphRect glyphRect { get; set; }
        public float scale { get; set; } = 1f;
        public int atlasIndex { get; set; }

        public Glyph() { }

        public Glyph(uint index, GlyphMetrics metrics, GlyphRect glyphRect, float scale = 1f, int atlasIndex = 0)
        {
            this.index = index;
            this.metrics = metrics;
            this.glyphRect = glyphRect;
            this.scale = scale;
            this.atlasIndex = atlasIndex;
        }
    }
}
