// Stand-in for TextMeshPro (TMPro), the game's fork of it (006): alpha, the shader ids, the text the parse reads (RenderingText), the parse with
// its hooks (ParseUnicodeChar, GARRAREXGetTextElement), the pre-render hooks, the measuring helpers and the material slots.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    /// <summary>A material slot of the mesh: slot 0 is the font's; each sprite asset the text uses gets one.</summary>
    public partial struct MaterialReference
    {
        public int index;
        public TMP_FontAsset fontAsset;
        public TMP_SpriteAsset spriteAsset;
        public Material material;
        public bool isDefaultMaterial;
        public int referenceCount;
    }

    /// <summary>TextMeshPro's shader property ids.</summary>
    public static partial class ShaderUtilities
    {
        public static int ID_MainTex = Shader.PropertyToID("_MainTex");
    }

    public abstract partial class TMP_Text
    {
        static readonly Regex s_ForkTag = new Regex("<[^>]+>", RegexOptions.Compiled);

        protected bool m_isLayoutDirty;
        protected bool m_isCalculatingPreferredValues;
        protected MaterialReference[] m_materialReferences = { new MaterialReference { isDefaultMaterial = true } };

        /// <summary>The alpha of the text's colour.</summary>
        public float alpha
        {
            get { return color.a; }
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }

        /// <summary>The text the parse reads; the fork lets a subclass hand in a processed one.</summary>
        public virtual string RenderingText => text;

        /// <summary>
        /// The fork's parse of RenderingText into textInfo: rich-text tags skipped, each element read through ParseUnicodeChar
        /// (a subclass may take several characters as one code point) and looked up through GARRAREXGetTextElement; each sprite
        /// asset used gets a material slot.
        /// </summary>
        protected virtual void ParseInputText()
        {
            if (m_TextInfo == null) m_TextInfo = new TMP_TextInfo(this);
            Fill(m_TextInfo, RenderingText);
            string source = RenderingText ?? string.Empty;
            var sb = new StringBuilder(source);
            var characters = new List<TMP_CharacterInfo>();
            var slots = new List<MaterialReference> { new MaterialReference { index = 0, fontAsset = m_fontAsset, material = m_sharedMaterial, isDefaultMaterial = true } };
            int line = 0;
            int i = 0;
            while (i < sb.Length)
            {
                if (m_isRichText && sb[i] == '<')
                {
                    Match tag = s_ForkTag.Match(source, i);
                    if (tag.Success && tag.Index == i)
                    {
                        i += tag.Length;
                        continue;
                    }
                }
                if (!ParseUnicodeChar(sb, i, out int unicode, out int length) || length <= 0)
                {
                    length = char.IsHighSurrogate(sb[i]) && i + 1 < sb.Length && char.IsLowSurrogate(sb[i + 1]) ? 2 : 1;
                    unicode = length == 2 ? char.ConvertToUtf32(sb[i], sb[i + 1]) : sb[i];
                }
                TMP_TextElement element = GARRAREXGetTextElement((uint)unicode, m_fontAsset, m_fontStyle, FontWeight.Regular, out bool _);
                var ci = new TMP_CharacterInfo { character = unicode <= char.MaxValue ? (char)unicode : '\uFFFC', index = i, stringLength = length, lineNumber = line, isVisible = unicode > ' ', color = m_faceColor, fontAsset = m_fontAsset };
                if (element is TMP_SpriteCharacter sprite)
                {
                    ci.elementType = TMP_TextElementType.Sprite;
                    ci.spriteAsset = sprite.textAsset as TMP_SpriteAsset;
                    int slot = slots.FindIndex(s => s.spriteAsset != null && s.spriteAsset == ci.spriteAsset);
                    if (slot < 0)
                    {
                        slot = slots.Count;
                        slots.Add(new MaterialReference { index = slot, spriteAsset = ci.spriteAsset, material = ci.spriteAsset != null ? ci.spriteAsset.material : null });
                    }
                    ci.materialReferenceIndex = slot;
                }
                else if (unicode == '\n')
                {
                    line++;
                }
                characters.Add(ci);
                i += length;
            }
            m_TextInfo.characterInfo = characters.ToArray();
            m_TextInfo.characterCount = characters.Count;
            m_TextInfo.materialCount = slots.Count;
            var meshes = new TMP_MeshInfo[slots.Count];
            for (int s = 0; s < slots.Count; s++)
            {
                int visible = 0;
                foreach (TMP_CharacterInfo c in characters) if (c.materialReferenceIndex == s && c.isVisible) visible++;
                meshes[s] = new TMP_MeshInfo { vertexCount = visible * 4, vertices = new Vector3[visible * 4], colors32 = new Color32[visible * 4], uvs0 = new Vector2[visible * 4] };
            }
            m_TextInfo.meshInfo = meshes;
            m_materialReferences = slots.ToArray();
            m_InfoDirty = false;
        }

        /// <summary>A hook of the fork: a subclass may read an element of several characters at index (true, with its code point and length).</summary>
        protected virtual bool ParseUnicodeChar(StringBuilder sourceText, int index, out int unicode, out int length)
        {
            unicode = 0;
            length = 0;
            return false;
        }

        /// <summary>A hook of the fork: the element for a code point: a sprite of the text's (or the default) sprite asset when it has one, else a font character.</summary>
        protected virtual TMP_TextElement GARRAREXGetTextElement(uint unicode, TMP_FontAsset fontAsset, FontStyles fontStyle, FontWeight fontWeight, out bool isUsingAlternativeTypeface)
        {
            isUsingAlternativeTypeface = false;
            TMP_SpriteAsset sprites = m_spriteAsset != null ? m_spriteAsset : TMP_Settings.defaultSpriteAsset;
            TMP_SpriteCharacter sprite = unicode > char.MaxValue ? TMP_FontAssetUtilities.GetSpriteCharacterFromSpriteAsset(unicode, sprites, true) : null;
            if (sprite != null) return sprite;
            return new TMP_Character { unicode = unicode, textAsset = fontAsset };
        }

        /// <summary>A hook of the fork: the parse result, before the mesh would be drawn.</summary>
        protected virtual void OnPreRenderTextInternal(TMP_TextInfo info) { }

        /// <summary>A hook of the fork: before the canvas would draw this text.</summary>
        protected virtual void OnPreRenderCanvas() { }

        /// <summary>A hook of the fork: the font size changed.</summary>
        protected virtual void OnFontSizeChanged() { }

        /// <summary>The area the text may fill: its rect less the margins.</summary>
        protected virtual Vector2 GetMaxExtents()
        {
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);
            return new Vector2(Mathf.Max(0f, r.width - m_margin.x - m_margin.z), Mathf.Max(0f, r.height - m_margin.y - m_margin.w));
        }

        protected float CalculatePreferredWidth(string text, Vector2 extent) => GetPreferredValues(text, extent.x, extent.y).x;

        protected float CalculatePreferredHeight(string text, Vector2 extent) => GetPreferredValues(text, extent.x, extent.y).y;

        /// <summary>The largest size in [min, max] (to half a point) at which the text fits the size, as auto sizing picks it.</summary>
        protected float CalculatePreferredFontSize(string text, Vector2 size, float fontSizeMin, float fontSizeMax)
        {
            float keep = m_fontSize;
            try
            {
                float lo = fontSizeMin;
                float hi = Mathf.Max(fontSizeMin, fontSizeMax);
                if (FitsAt(text, hi, size)) return hi;
                while (hi - lo > 0.5f)
                {
                    float mid = (lo + hi) * 0.5f;
                    if (FitsAt(text, mid, size)) lo = mid;
                    else hi = mid;
                }
                return Mathf.Floor(lo * 2f) / 2f;
            }
            finally
            {
                m_fontSize = keep;
            }
        }

        bool FitsAt(string text, float fontSize, Vector2 size)
        {
            m_fontSize = fontSize;
            Vector2 v = GetPreferredValues(text, size.x, size.y);
            return v.x <= size.x + 0.01f && v.y <= size.y + 0.01f;
        }
    }
}
