// Stand-in for TextMeshPro (TMPro): font and sprite assets, text elements, the settings and the utilities the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.TextCore;

namespace TMPro
{
    public abstract partial class TMP_Asset : ScriptableObject
    {
        public int hashCode;
        public Material material;
        public int materialHashCode;
    }

    public partial class TMP_FontAsset : TMP_Asset
    {
        public List<TMP_FontAsset> fallbackFontAssetTable = new List<TMP_FontAsset>();
        public Texture2D[] atlasTextures = new Texture2D[0];
        public Texture2D atlasTexture => atlasTextures.Length > 0 ? atlasTextures[0] : null;

        /// <summary>This stand-in draws no glyphs: every character is taken as present.</summary>
        public bool HasCharacter(char character, bool searchFallbacks = false, bool tryAddCharacter = false) => true;

        public bool HasCharacter(int character) => true;

        public bool HasCharacters(string text) => true;
    }

    public partial class TMP_Sprite
    {
        public int id;
        public string name;
        public int hashCode;
        public int unicode;
        public Vector2 pivot;
        public Sprite sprite;
        public float x, y, width, height, xOffset, yOffset, xAdvance, scale;
    }

    public partial class TMP_TextElement
    {
        public TextElementType elementType { get; protected set; }
        public uint unicode { get; set; }
        public Glyph glyph { get; set; }
        public uint glyphIndex { get; set; }
        public float scale { get; set; } = 1f;
        public TMP_Asset textAsset { get; set; }
    }

    public partial class TMP_Character : TMP_TextElement
    {
        public TMP_Character()
        {
            elementType = TextElementType.Character;
        }
    }

    public partial class TMP_SpriteGlyph : Glyph
    {
        public Sprite sprite;

        public TMP_SpriteGlyph() { }

        public TMP_SpriteGlyph(uint index, GlyphMetrics metrics, GlyphRect glyphRect, float scale, int atlasIndex)
            : base(index, metrics, glyphRect, scale, atlasIndex) { }

        public TMP_SpriteGlyph(uint index, GlyphMetrics metrics, GlyphRect glyphRect, float scale, int atlasIndex, Sprite sprite)
            : base(index, metrics, glyphRect, scale, atlasIndex)
        {
            this.sprite = sprite;
        }
    }

    public partial class TMP_SpriteCharacter : TMP_TextElement
    {
        public string name { get; set; }

        public TMP_SpriteCharacter()
        {
            elementType = TextElementType.Sprite;
        }

        public TMP_SpriteCharacter(uint unicode, TMP_SpriteGlyph glyph) : this()
        {
            this.unicode = unicode;
            this.glyph = glyph;
            glyphIndex = glyph != null ? glyph.index : 0;
        }

        public TMP_SpriteCharacter(uint unicode, TMP_SpriteAsset spriteAsset, TMP_SpriteGlyph glyph) : this(unicode, glyph)
        {
            textAsset = spriteAsset;
        }
    }

    /// <summary>A sprite sheet with its characters and glyphs; characters are found by unicode, name or index through the lookup tables.</summary>
    public partial class TMP_SpriteAsset : TMP_Asset
    {
        public Texture spriteSheet;
        public List<TMP_Sprite> spriteInfoList = new List<TMP_Sprite>();
        public List<TMP_SpriteAsset> fallbackSpriteAssets = new List<TMP_SpriteAsset>();

        List<TMP_SpriteCharacter> m_SpriteCharacterTable = new List<TMP_SpriteCharacter>();
        List<TMP_SpriteGlyph> m_SpriteGlyphTable = new List<TMP_SpriteGlyph>();
        Dictionary<uint, int> m_UnicodeLookup;
        Dictionary<int, int> m_NameLookup;
        Dictionary<uint, TMP_SpriteGlyph> m_GlyphLookup;

        public List<TMP_SpriteCharacter> spriteCharacterTable { get { return m_SpriteCharacterTable; } internal set { m_SpriteCharacterTable = value; } }
        public List<TMP_SpriteGlyph> spriteGlyphTable { get { return m_SpriteGlyphTable; } internal set { m_SpriteGlyphTable = value; } }

        public Dictionary<uint, int> spriteCharacterLookupTable
        {
            get
            {
                if (m_UnicodeLookup == null) UpdateLookupTables();
                return m_UnicodeLookup;
            }
        }

        /// <summary>Rebuilds the unicode, name and glyph lookups from the tables (call after changing them).</summary>
        public void UpdateLookupTables()
        {
            m_UnicodeLookup = new Dictionary<uint, int>();
            m_NameLookup = new Dictionary<int, int>();
            m_GlyphLookup = new Dictionary<uint, TMP_SpriteGlyph>();
            foreach (TMP_SpriteGlyph g in m_SpriteGlyphTable)
            {
                if (g != null) m_GlyphLookup[g.index] = g;
            }
            for (int i = 0; i < m_SpriteCharacterTable.Count; i++)
            {
                TMP_SpriteCharacter c = m_SpriteCharacterTable[i];
                if (c == null) continue;
                c.textAsset = this;
                if (c.glyph == null && m_GlyphLookup.TryGetValue(c.glyphIndex, out TMP_SpriteGlyph g)) c.glyph = g;
                if (c.unicode != 0 && c.unicode != 0xFFFE && !m_UnicodeLookup.ContainsKey(c.unicode)) m_UnicodeLookup[c.unicode] = i;
                if (c.name != null && !m_NameLookup.ContainsKey(c.name.GetHashCode())) m_NameLookup[c.name.GetHashCode()] = i;
            }
        }

        public int GetSpriteIndexFromUnicode(uint unicode) => spriteCharacterLookupTable.TryGetValue(unicode, out int i) ? i : -1;

        public int GetSpriteIndexFromName(string name)
        {
            if (m_NameLookup == null) UpdateLookupTables();
            return name != null && m_NameLookup.TryGetValue(name.GetHashCode(), out int i) ? i : -1;
        }
    }

    public static partial class TMP_Settings
    {
        public static TMP_SpriteAsset defaultSpriteAsset { get; set; }
        public static TMP_FontAsset defaultFontAsset { get; set; }
        public static List<TMP_FontAsset> fallbackFontAssets { get; set; } = new List<TMP_FontAsset>();
        public static float defaultFontSize { get; set; } = 36f;
        public static bool enableEmojiSupport { get; set; } = true;
        public static string defaultSpriteAssetPath { get; set; } = "Sprite Assets/";
    }

    public static partial class TMP_FontAssetUtilities
    {
        /// <summary>The sprite character of that unicode in the asset, or (when includeFallbacks) in its fallbacks and then the default sprite asset.</summary>
        public static TMP_SpriteCharacter GetSpriteCharacterFromSpriteAsset(uint unicode, TMP_SpriteAsset spriteAsset, bool includeFallbacks)
            => Find(unicode, spriteAsset, includeFallbacks, new HashSet<TMP_SpriteAsset>())
               ?? (includeFallbacks && TMP_Settings.defaultSpriteAsset != spriteAsset ? Find(unicode, TMP_Settings.defaultSpriteAsset, true, new HashSet<TMP_SpriteAsset>()) : null);

        static TMP_SpriteCharacter Find(uint unicode, TMP_SpriteAsset asset, bool fallbacks, HashSet<TMP_SpriteAsset> seen)
        {
            if (asset == null || !seen.Add(asset)) return null;
            int i = asset.GetSpriteIndexFromUnicode(unicode);
            if (i >= 0) return asset.spriteCharacterTable[i];
            if (!fallbacks) return null;
            foreach (TMP_SpriteAsset f in asset.fallbackSpriteAssets)
            {
                TMP_SpriteCharacter c = Find(unicode, f, true, seen);
                if (c != null) return c;
            }
            return null;
        }
    }

    public static partial class ShaderUtilities
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        public static int ID_MainTex = Id("_MainTex");
        public static int ID_FaceColor = Id("_FaceColor");
        public static int ID_OutlineColor = Id("_OutlineColor");
        public static int ID_OutlineWidth = Id("_OutlineWidth");
        public static int ID_FaceDilate = Id("_FaceDilate");
        public static int ID_UnderlayColor = Id("_UnderlayColor");
        public static int ID_StencilComp = Id("_StencilComp");

        // the engine's shader property ids stand in as one number per name
        static int Id(string name)
        {
            lock (s_Ids)
            {
                if (!s_Ids.TryGetValue(name, out int id))
                {
                    id = s_Ids.Count + 1;
                    s_Ids[name] = id;
                }
                return id;
            }
        }
    }
}
