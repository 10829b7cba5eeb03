// Stand-in for TextMesh Pro (TMPro, a Unity package): font and sprite assets, settings and text utilities. Assets keep
// what is set on them; a font asset has every character.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.TextCore;

namespace TMPro
{
    public enum AtlasPopulationMode { Static = 0, Dynamic = 1, DynamicOS = 2 }

    public abstract partial class TMP_Asset : ScriptableObject
    {
        public int instanceID => GetInstanceID();
        /// <summary>
        /// The setter ignores its value, and the getter hashes the name with string.GetHashCode on
        /// each read. TextMesh Pro stores the value it is given.
        /// </summary>
        public int hashCode { get { return name.GetHashCode(); } set { } }
        public Material material { get; set; }
        public int materialHashCode { get; set; }
        public FaceInfo faceInfo { get; set; } = new FaceInfo { pointSize = 36, lineHeight = 43, ascentLine = 33, descentLine = -9, baseline = 0, scale = 1f };
    }

    [Serializable]
    public partial class TMP_TextElement
    {
        public TMP_TextElementType elementType { get; set; }
        public uint unicode { get; set; }
        public TMP_Asset textAsset { get; set; }
        public Glyph glyph { get; set; }
        public uint glyphIndex { get; set; }
        public float scale { get; set; } = 1f;
    }

    [Serializable]
    public partial class TMP_Character : TMP_TextElement
    {
        public TMP_Character() { elementType = TMP_TextElementType.Character; }
        public TMP_Character(uint unicode, Glyph glyph) : this() { this.unicode = unicode; this.glyph = glyph; glyphIndex = glyph?.index ?? 0; }
    }

    [Serializable]
    public partial class TMP_SpriteCharacter : TMP_TextElement
    {
        public TMP_SpriteCharacter() { elementType = TMP_TextElementType.Sprite; }
        public TMP_SpriteCharacter(uint unicode, TMP_SpriteGlyph glyph) : this() { this.unicode = unicode; this.glyph = glyph; glyphIndex = glyph?.index ?? 0; }
        public TMP_SpriteCharacter(uint unicode, TMP_SpriteAsset spriteAsset, TMP_SpriteGlyph glyph) : this(unicode, glyph) { textAsset = spriteAsset; }
        public string name { get; set; } = "";
        public int hashCode => name.GetHashCode();
    }

    [Serializable]
    public partial class TMP_SpriteGlyph : Glyph
    {
        public Sprite sprite;

        public TMP_SpriteGlyph() { }
        public TMP_SpriteGlyph(uint index, GlyphMetrics metrics, GlyphRect glyphRect, float scale, int atlasIndex) : base(index, metrics, glyphRect, scale, atlasIndex) { }
        public TMP_SpriteGlyph(uint index, GlyphMetrics metrics, GlyphRect glyphRect, float scale, int atlasIndex, Sprite sprite) : base(index, metrics, glyphRect, scale, atlasIndex) { this.sprite = sprite; }
    }

    [Serializable]
    public partial class TMP_Sprite
    {
        public int id;
        public string name = "";
        public int hashCode;
        public int unicode;
        public float x;
        public float y;
        public float width;
        public float height;
        public Vector2 pivot;
        public float xOffset;
        public float yOffset;
        public float xAdvance;
        public float scale = 1f;
        public Sprite sprite;
    }

    public partial class TMP_SpriteAsset : TMP_Asset
    {
        public Texture spriteSheet;
        public List<TMP_Sprite> spriteInfoList = new List<TMP_Sprite>();
        public List<TMP_SpriteAsset> fallbackSpriteAssets = new List<TMP_SpriteAsset>();

        public List<TMP_SpriteCharacter> spriteCharacterTable { get; set; } = new List<TMP_SpriteCharacter>();
        public List<TMP_SpriteGlyph> spriteGlyphTable { get; set; } = new List<TMP_SpriteGlyph>();
        /// <summary>
        /// Both lookup tables are rebuilt from the lists on every read and keep the first entry for
        /// a repeated key, so UpdateLookupTables has nothing to refresh here. TextMesh Pro caches
        /// these tables and rebuilds them only in UpdateLookupTables.
        /// </summary>
        public Dictionary<uint, int> spriteCharacterLookupTable => spriteCharacterTable.Select((c, i) => new { c, i }).GroupBy(x => x.c.unicode).ToDictionary(g => g.Key, g => g.First().i);
        public Dictionary<uint, TMP_SpriteGlyph> spriteGlyphLookupTable => spriteGlyphTable.GroupBy(g => g.index).ToDictionary(g => g.Key, g => g.First());
        public string version { get; set; } = "1.1.0";

        public void UpdateLookupTables() { }
        public int GetSpriteIndexFromHashcode(int hashCode) => spriteCharacterTable.FindIndex(c => c.hashCode == hashCode);
        public int GetSpriteIndexFromUnicode(uint unicode) => spriteCharacterTable.FindIndex(c => c.unicode == unicode);
        public int GetSpriteIndexFromName(string name) => spriteCharacterTable.FindIndex(c => c.name == name);
        /// <summary>
        /// includeFallbacks is ignored in both searches: only the given asset is searched. TextMesh
        /// Pro also searches fallbackSpriteAssets and the default sprite asset when it is true.
        /// </summary>
        public static TMP_SpriteAsset SearchForSpriteByUnicode(TMP_SpriteAsset spriteAsset, uint unicode, bool includeFallbacks, out int spriteIndex)
        {
            spriteIndex = spriteAsset != null ? spriteAsset.GetSpriteIndexFromUnicode(unicode) : -1;
            return spriteIndex >= 0 ? spriteAsset : null;
        }
        public static TMP_SpriteAsset SearchForSpriteByHashCode(TMP_SpriteAsset spriteAsset, int hashCode, bool includeFallbacks, out int spriteIndex)
        {
            spriteIndex = spriteAsset != null ? spriteAsset.GetSpriteIndexFromHashcode(hashCode) : -1;
            return spriteIndex >= 0 ? spriteAsset : null;
        }
        public void SortGlyphTable() => spriteGlyphTable = spriteGlyphTable.OrderBy(g => g.index).ToList();
    }

    public partial class TMP_FontAsset : TMP_Asset
    {
        public List<TMP_FontAsset> fallbackFontAssetTable = new List<TMP_FontAsset>();

        public Font sourceFontFile { get; set; }
        public AtlasPopulationMode atlasPopulationMode { get; set; }
        public Texture2D[] atlasTextures { get; set; } = new Texture2D[0];
        public Texture2D atlasTexture => atlasTextures.Length > 0 ? atlasTextures[0] : null;
        public int atlasWidth { get; set; } = 1024;
        public int atlasHeight { get; set; } = 1024;
        public int atlasPadding { get; set; } = 9;
        public bool isMultiAtlasTexturesEnabled { get; set; }
        public List<TMP_Character> characterTable { get; set; } = new List<TMP_Character>();
        public List<Glyph> glyphTable { get; set; } = new List<Glyph>();
        public Dictionary<uint, TMP_Character> characterLookupTable => characterTable.GroupBy(c => c.unicode).ToDictionary(g => g.Key, g => g.First());
        public string version { get; set; } = "1.1.0";
        public float normalStyle { get; set; }
        public float boldStyle { get; set; } = 0.75f;

        public static TMP_FontAsset CreateFontAsset(Font font)
            => new TMP_FontAsset { sourceFontFile = font, name = font != null ? font.name : "Font", atlasPopulationMode = AtlasPopulationMode.Dynamic };
        public static TMP_FontAsset CreateFontAsset(Font font, int samplingPointSize, int atlasPadding, UnityEngine.TextCore.LowLevel.GlyphRenderMode renderMode, int atlasWidth, int atlasHeight, AtlasPopulationMode atlasPopulationMode = AtlasPopulationMode.Dynamic, bool enableMultiAtlasSupport = true)
            => new TMP_FontAsset { sourceFontFile = font, name = font != null ? font.name : "Font", atlasPadding = atlasPadding, atlasWidth = atlasWidth, atlasHeight = atlasHeight, atlasPopulationMode = atlasPopulationMode, isMultiAtlasTexturesEnabled = enableMultiAtlasSupport };

        /// <summary>
        /// Every HasCharacter, HasCharacters and TryAddCharacters overload reports success and no
        /// missing characters without looking at characterTable. TextMesh Pro checks the table and,
        /// for a dynamic atlas, tries to add glyphs from the source font.
        /// </summary>
        public bool HasCharacter(int character) => true;
        public bool HasCharacter(char character) => true;
        public bool HasCharacter(char character, bool searchFallbacks) => true;
        public bool HasCharacter(char character, bool searchFallbacks, bool tryAddCharacter) => true;
        public bool HasCharacters(string text) => true;
        public bool HasCharacters(string text, out List<char> missingCharacters)
        {
            missingCharacters = new List<char>();
            return true;
        }
        public bool HasCharacters(string text, out uint[] missingCharacters, bool searchFallbacks = false, bool tryAddCharacter = false)
        {
            missingCharacters = new uint[0];
            return true;
        }
        public bool TryAddCharacters(string characters) => true;
        public bool TryAddCharacters(string characters, out string missingCharacters)
        {
            missingCharacters = "";
            return true;
        }
        public bool TryAddCharacters(uint[] unicodes, bool includeFontFeatures = false) => true;
        public void ClearFontAssetData(bool setAtlasSizeToZero = false) { characterTable.Clear(); glyphTable.Clear(); }
        public void ReadFontAssetDefinition() { }
    }

    [Serializable]
    public partial class TMP_Settings : ScriptableObject
    {
        static TMP_Settings s_Instance;

        /// <summary>
        /// A blank settings object is created on first use. TextMesh Pro loads its settings asset
        /// from Resources instead.
        /// </summary>
        public static TMP_Settings instance => s_Instance ?? (s_Instance = CreateInstance<TMP_Settings>());
        public static TMP_FontAsset defaultFontAsset { get; set; }
        /// <summary>The settings' default sprite asset: a blank one, as the settings asset names one.</summary>
        public static TMP_SpriteAsset defaultSpriteAsset { get; set; } = CreateInstance<TMP_SpriteAsset>();
        public static TMP_StyleSheet defaultStyleSheet { get; set; }
        public static List<TMP_FontAsset> fallbackFontAssets { get; set; } = new List<TMP_FontAsset>();
        public static bool matchMaterialPreset { get; set; } = true;
        public static bool enableEmojiSupport { get; set; } = true;
        public static bool enableWordWrapping { get; set; } = true;
        public static bool enableKerning { get; set; } = true;
        public static bool enableExtraPadding { get; set; }
        public static bool enableTintAllSprites { get; set; }
        public static bool enableParseEscapeCharacters { get; set; } = true;
        public static bool enableRaycastTarget { get; set; } = true;
        public static bool getFontFeaturesAtRuntime { get; set; } = true;
        public static int missingGlyphCharacter { get; set; }
        public static bool warningsDisabled { get; set; }
        public static float defaultFontSize { get; set; } = 36f;
        public static string defaultFontAssetPath { get; set; } = "Fonts & Materials/";
        public static string defaultSpriteAssetPath { get; set; } = "Sprite Assets/";
        public static string defaultColorGradientPresetsPath { get; set; } = "Color Gradient Presets/";
        public static TMP_SpriteAsset GetSpriteAsset() => defaultSpriteAsset;
        public static TMP_StyleSheet GetStyleSheet() => defaultStyleSheet;
        public static TMP_Settings LoadDefaultSettings() => instance;
        public static TMP_Settings GetSettings() => instance;
        public static TMP_FontAsset GetFontAsset() => defaultFontAsset;
    }

    public static partial class TMP_TextUtilities
    {
        /// <summary>There is no pointer position here: no link or character is under it.</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera) => -1;
        public static int FindIntersectingCharacter(TMP_Text text, Vector3 position, Camera camera, bool visibleOnly) => -1;
        /// <summary>
        /// The nearest-character, nearest-line and nearest-link finders return index 0 whenever the
        /// text has one such element, ignoring position and camera. TextMesh Pro returns the
        /// element closest to the position.
        /// </summary>
        public static int FindNearestCharacter(TMP_Text text, Vector3 position, Camera camera, bool visibleOnly) => text.textInfo.characterCount > 0 ? 0 : -1;
        public static int FindIntersectingWord(TMP_Text text, Vector3 position, Camera camera) => -1;
        public static int FindNearestLine(TMP_Text text, Vector3 position, Camera camera) => text.textInfo.lineCount > 0 ? 0 : -1;
        public static int FindIntersectingLine(TMP_Text text, Vector3 position, Camera camera) => -1;
        public static int FindNearestLink(TMP_Text text, Vector3 position, Camera camera) => text.textInfo.linkCount > 0 ? 0 : -1;
        /// <summary>
        /// This always reports no hit, whereas TextMesh Pro tests the position against the
        /// rectangle's corners.
        /// </summary>
        public static bool IsIntersectingRectTransform(RectTransform rectTransform, Vector3 position, Camera camera) => false;
        public static int GetSimpleHashCode(string s)
        {
            int hash = 0;
            foreach (char c in s ?? "") hash = ((hash << 5) + hash) ^ c;
            return hash;
        }
        public static uint GetSimpleHashCodeLowercase(string s)
        {
            uint hash = 5381;
            foreach (char c in s ?? "") hash = ((hash << 5) + hash) ^ char.ToLowerInvariant(c);
            return hash;
        }
        public static char ToLowerFast(char c) => char.ToLowerInvariant(c);
        public static char ToUpperFast(char c) => char.ToUpperInvariant(c);
    }

    public static partial class TMP_FontAssetUtilities
    {
        public static TMP_Character GetCharacterFromFontAsset(uint unicode, TMP_FontAsset sourceFontAsset, bool includeFallbacks, FontStyles fontStyle, FontWeight fontWeight, out bool isAlternativeTypeface)
        {
            isAlternativeTypeface = false;
            if (sourceFontAsset == null) return null;
            // A character missing from the table is made up here with a glyph whose index equals
            // the code point, so a non-null font asset never gives null. includeFallbacks,
            // fontStyle and fontWeight are ignored. TextMesh Pro returns null when neither the
            // asset nor its fallbacks hold the character.
            return sourceFontAsset.characterTable.FirstOrDefault(c => c.unicode == unicode) ?? new TMP_Character(unicode, new Glyph { index = unicode }) { textAsset = sourceFontAsset };
        }
        /// <summary>
        /// includeFallbacks is ignored: only the given asset's table is searched, and a miss gives
        /// null.
        /// </summary>
        public static TMP_SpriteCharacter GetSpriteCharacterFromSpriteAsset(uint unicode, TMP_SpriteAsset spriteAsset, bool includeFallbacks)
            => spriteAsset?.spriteCharacterTable.FirstOrDefault(c => c.unicode == unicode);
    }

    public static partial class TMPro_EventManager
    {
        public static readonly FastAction<bool, Material> MATERIAL_PROPERTY_EVENT = new FastAction<bool, Material>();
        public static readonly FastAction<bool, UnityEngine.Object> FONT_PROPERTY_EVENT = new FastAction<bool, UnityEngine.Object>();
        public static readonly FastAction<bool, UnityEngine.Object> SPRITE_ASSET_PROPERTY_EVENT = new FastAction<bool, UnityEngine.Object>();
        public static readonly FastAction<bool, UnityEngine.Object> TEXTMESHPRO_PROPERTY_EVENT = new FastAction<bool, UnityEngine.Object>();
        public static readonly FastAction<UnityEngine.Object> TEXT_CHANGED_EVENT = new FastAction<UnityEngine.Object>();
        public static void ON_TEXT_CHANGED(UnityEngine.Object obj) => TEXT_CHANGED_EVENT.Call(obj);
    }

    public partial class FastAction<A>
    {
        readonly List<Action<A>> m_Delegates = new List<Action<A>>();
        public void Add(Action<A> rhs) { if (!m_Delegates.Contains(rhs)) m_Delegates.Add(rhs); }
        public void Remove(Action<A> rhs) => m_Delegates.Remove(rhs);
        public void Call(A a) { foreach (Action<A> d in m_Delegates.ToArray()) d(a); }
    }

    public partial class FastAction<A, B>
    {
        readonly List<Action<A, B>> m_Delegates = new List<Action<A, B>>();
        public void Add(Action<A, B> rhs) { if (!m_Delegates.Contains(rhs)) m_Delegates.Add(rhs); }
        public void Remove(Action<A, B> rhs) => m_Delegates.Remove(rhs);
        public void Call(A a, B b) { foreach (Action<A, B> d in m_Delegates.ToArray()) d(a, b); }
    }
}

namespace UnityEngine.TextCore
{
    [Serializable]
    public partial struct FaceInfo
    {
        public string familyName { get; set; }
        public string styleName { get; set; }
        public int pointSize { get; set; }
        public float scale { get; set; }
        public float lineHeight { get; set; }
        public float ascentLine { get; set; }
        public float capLine { get; set; }
        public float meanLine { get; set; }
        public float baseline { get; set; }
        public float descentLine { get; set; }
        public float superscriptOffset { get; set; }
        public float subscriptOffset { get; set; }
        public float underlineOffset { get; set; }
        public float tabWidth { get; set; }
    }

    [Serializable]
    public partial struct GlyphRect
    {
        public GlyphRect(int x, int y, int width, int height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public GlyphRect(Rect rect) : this((int)rect.x, (int)rect.y, (int)rect.width, (int)rect.height) { }
        public int x { get; set; }
        public int y { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public static GlyphRect zero => new GlyphRect(0, 0, 0, 0);
    }

    [Serializable]
    public partial struct GlyphMetrics
    {
        public GlyphMetrics(float width, float height, float bearingX, float bearingY, float advance)
        {
            this.width = width; this.height = height; horizontalBearingX = bearingX; horizontalBearingY = bearingY; horizontalAdvance = advance;
        }
        public float width { get; set; }
        public float height { get; set; }
        public float horizontalBearingX { get; set; }
        public float horizontalBearingY { get; set; }
        public float horizontalAdvance { get; set; }
    }

    [Serializable]
    public partial class Glyph
    {
        public Glyph() { }
        public Glyph(uint index, GlyphMetrics metrics, GlyphRect glyphRect, float scale, int atlasIndex)
        {
            this.index = index; this.metrics = metrics; this.glyphRect = glyphRect; this.scale = scale; this.atlasIndex = atlasIndex;
        }
        public uint index { get; set; }
        public GlyphMetrics metrics { get; set; }
        public GlyphRect glyphRect { get; set; }
        public float scale { get; set; } = 1f;
        public int atlasIndex { get; set; }
    }
}

namespace UnityEngine.TextCore.LowLevel
{
    public enum GlyphRenderMode
    {
        SMOOTH_HINTED = 4121, SMOOTH = 4117, RASTER_HINTED = 4105, RASTER = 4101,
        SDF = 4134, SDF8 = 8230, SDF16 = 16422, SDF32 = 32806, SDFAA_HINTED = 4169, SDFAA = 4165
    }
}
