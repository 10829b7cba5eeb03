// Stand-in for TextMeshPro (TMPro): TMP_Text, TextMeshProUGUI and TextMeshPro. The text is kept (the player's screen
// print shows it), parsed into characters, sprites and links, and measured for layout with a plain metric (no glyphs are drawn).
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract partial class TMP_Text : MaskableGraphic
    {
        // a character's advance and a line's height, as fractions of the font size
        const float k_Advance = 0.55f;
        const float k_LineHeight = 1.2f;
        static readonly Regex s_Tag = new Regex("<(/?)([a-zA-Z\\-]+)(=\"?([^\">]*)\"?)?[^>]*>", RegexOptions.Compiled);

        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected TMP_SpriteAsset m_spriteAsset;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected float m_fontSizeMin = 18f;
        [SerializeField] protected float m_fontSizeMax = 72f;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected FontWeight m_fontWeight = FontWeight.Regular;
        [SerializeField] protected HorizontalAlignmentOptions m_HorizontalAlignment = HorizontalAlignmentOptions.Left;
        [SerializeField] protected VerticalAlignmentOptions m_VerticalAlignment = VerticalAlignmentOptions.Top;
        [SerializeField] protected TextOverflowModes m_overflowMode = TextOverflowModes.Overflow;
        [SerializeField] protected TextWrappingModes m_TextWrappingMode = TextWrappingModes.Normal;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected bool m_isRightToLeft;
        [SerializeField] protected Vector4 m_margin;
        [SerializeField] protected float m_characterSpacing;
        [SerializeField] protected float m_wordSpacing;
        [SerializeField] protected float m_lineSpacing;
        [SerializeField] protected float m_paragraphSpacing;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;
        [SerializeField] protected int m_maxVisibleLines = 99999;
        [SerializeField] protected int m_firstVisibleCharacter;
        [SerializeField] protected int m_pageToDisplay = 1;
        [SerializeField] protected bool m_enableKerning = true;
        [SerializeField] protected bool m_enableVertexGradient;
        [SerializeField] protected bool m_parseCtrlCharacters = true;
        [SerializeField] protected bool m_isOrthographic = true;
        [SerializeField] protected bool m_autoSizeTextContainer;
        [SerializeField] protected Color32 m_faceColor = new Color32(255, 255, 255, 255);
        [SerializeField] protected Color32 m_outlineColor = new Color32(0, 0, 0, 255);
        [SerializeField] protected float m_outlineWidth;

        protected bool m_havePropertiesChanged = true;
        protected bool m_isLayoutDirty = true;
        protected bool m_isCalculatingPreferredValues;
        protected MaterialReference[] m_materialReferences = new MaterialReference[1];
        protected TMP_TextInfo m_textInfo;
        string m_ParsedText = string.Empty;

        static TMP_Text()
        {
            TMP_Screen.Register();
        }

        // ---- text ----

        public virtual string text
        {
            get { return m_text; }
            set
            {
                value = value ?? string.Empty;
                if (m_text == value) return;
                m_text = value;
                m_havePropertiesChanged = true;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        /// <summary>The text the parse reads (the fork lets a subclass hand in a processed one).</summary>
        public virtual string RenderingText => text;

        public void SetText(string sourceText) => text = sourceText;
        public void SetText(string sourceText, bool syncTextInputBox) => text = sourceText;
        public void SetText(StringBuilder sourceText) => text = sourceText?.ToString();
        public void SetText(char[] sourceText) => text = sourceText == null ? string.Empty : new string(sourceText);
        public void SetText(char[] sourceText, int start, int length) => text = sourceText == null ? string.Empty : new string(sourceText, start, length);
        public void SetText(string sourceText, float arg0) => text = FormatNumbers(sourceText, arg0);
        public void SetText(string sourceText, float arg0, float arg1) => text = FormatNumbers(sourceText, arg0, arg1);
        public void SetText(string sourceText, float arg0, float arg1, float arg2) => text = FormatNumbers(sourceText, arg0, arg1, arg2);

        // TextMeshPro's SetText formats {0}, {0:2} (two decimals) and so on
        static string FormatNumbers(string source, params float[] args)
        {
            return Regex.Replace(source ?? string.Empty, "\\{(\\d)(?::(\\d))?\\}", m =>
            {
                int i = m.Groups[1].Value[0] - '0';
                if (i >= args.Length) return m.Value;
                int decimals = m.Groups[2].Success ? m.Groups[2].Value[0] - '0' : 0;
                return args[i].ToString("F" + decimals, System.Globalization.CultureInfo.InvariantCulture);
            });
        }

        /// <summary>The text as shown: tags taken out.</summary>
        public string GetParsedText()
        {
            EnsureParsed();
            return m_ParsedText;
        }

        // ---- font and style ----

        public TMP_FontAsset font { get { return m_fontAsset; } set { m_fontAsset = value; m_havePropertiesChanged = true; SetLayoutDirty(); } }
        public virtual Material fontSharedMaterial { get { return m_sharedMaterial != null ? m_sharedMaterial : m_fontAsset != null ? m_fontAsset.material : null; } set { m_sharedMaterial = value; } }
        public virtual Material fontMaterial { get { return fontSharedMaterial; } set { m_sharedMaterial = value; } }
        public virtual Material[] fontSharedMaterials { get { return new[] { fontSharedMaterial }; } set { m_sharedMaterial = value != null && value.Length > 0 ? value[0] : null; } }
        public TMP_SpriteAsset spriteAsset { get { return m_spriteAsset; } set { m_spriteAsset = value; m_havePropertiesChanged = true; } }

        public float fontSize
        {
            get { return m_fontSize; }
            set
            {
                if (m_fontSize == value) return;
                m_fontSize = value;
                m_havePropertiesChanged = true;
                OnFontSizeChanged();
                SetLayoutDirty();
            }
        }

        public float fontSizeMin { get { return m_fontSizeMin; } set { m_fontSizeMin = value; } }
        public float fontSizeMax { get { return m_fontSizeMax; } set { m_fontSizeMax = value; } }
        public bool enableAutoSizing { get { return m_enableAutoSizing; } set { m_enableAutoSizing = value; SetLayoutDirty(); } }
        public FontStyles fontStyle { get { return m_fontStyle; } set { m_fontStyle = value; m_havePropertiesChanged = true; } }
        public FontWeight fontWeight { get { return m_fontWeight; } set { m_fontWeight = value; m_havePropertiesChanged = true; } }
        public bool isUsingBold => (m_fontStyle & FontStyles.Bold) != 0 || m_fontWeight >= FontWeight.Bold;

        public TextAlignmentOptions alignment
        {
            get { return (TextAlignmentOptions)((int)m_HorizontalAlignment | (int)m_VerticalAlignment); }
            set
            {
                m_HorizontalAlignment = (HorizontalAlignmentOptions)((int)value & 0xFF);
                m_VerticalAlignment = (VerticalAlignmentOptions)((int)value & 0xFF00);
            }
        }

        public HorizontalAlignmentOptions horizontalAlignment { get { return m_HorizontalAlignment; } set { m_HorizontalAlignment = value; } }
        public VerticalAlignmentOptions verticalAlignment { get { return m_VerticalAlignment; } set { m_VerticalAlignment = value; } }
        public TextOverflowModes overflowMode { get { return m_overflowMode; } set { m_overflowMode = value; SetLayoutDirty(); } }
        public TextWrappingModes textWrappingMode { get { return m_TextWrappingMode; } set { m_TextWrappingMode = value; SetLayoutDirty(); } }

        public bool enableWordWrapping
        {
            get { return m_TextWrappingMode == TextWrappingModes.Normal || m_TextWrappingMode == TextWrappingModes.PreserveWhitespace; }
            set { m_TextWrappingMode = value ? TextWrappingModes.Normal : TextWrappingModes.NoWrap; SetLayoutDirty(); }
        }

        public bool richText { get { return m_isRichText; } set { m_isRichText = value; m_havePropertiesChanged = true; } }
        public bool isRightToLeftText { get { return m_isRightToLeft; } set { m_isRightToLeft = value; m_havePropertiesChanged = true; } }
        public Vector4 margin { get { return m_margin; } set { m_margin = value; SetLayoutDirty(); } }
        public float characterSpacing { get { return m_characterSpacing; } set { m_characterSpacing = value; SetLayoutDirty(); } }
        public float wordSpacing { get { return m_wordSpacing; } set { m_wordSpacing = value; SetLayoutDirty(); } }
        public float lineSpacing { get { return m_lineSpacing; } set { m_lineSpacing = value; SetLayoutDirty(); } }
        public float paragraphSpacing { get { return m_paragraphSpacing; } set { m_paragraphSpacing = value; SetLayoutDirty(); } }
        public int maxVisibleCharacters { get { return m_maxVisibleCharacters; } set { m_maxVisibleCharacters = value; } }
        public int maxVisibleLines { get { return m_maxVisibleLines; } set { m_maxVisibleLines = value; } }
        public int firstVisibleCharacter { get { return m_firstVisibleCharacter; } set { m_firstVisibleCharacter = value; } }
        public int pageToDisplay { get { return m_pageToDisplay; } set { m_pageToDisplay = value; } }
        public bool enableKerning { get { return m_enableKerning; } set { m_enableKerning = value; } }
        public bool enableVertexGradient { get { return m_enableVertexGradient; } set { m_enableVertexGradient = value; } }
        public bool parseCtrlCharacters { get { return m_parseCtrlCharacters; } set { m_parseCtrlCharacters = value; } }
        public bool isOrthographic { get { return m_isOrthographic; } set { m_isOrthographic = value; } }
        public bool autoSizeTextContainer { get { return m_autoSizeTextContainer; } set { m_autoSizeTextContainer = value; } }
        public bool extraPadding { get; set; }
        public bool havePropertiesChanged { get { return m_havePropertiesChanged; } set { m_havePropertiesChanged = value; } }
        public Color32 faceColor { get { return m_faceColor; } set { m_faceColor = value; } }
        public Color32 outlineColor { get { return m_outlineColor; } set { m_outlineColor = value; } }
        public float outlineWidth { get { return m_outlineWidth; } set { m_outlineWidth = value; } }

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

        // ---- parse ----

        public TMP_TextInfo textInfo
        {
            get
            {
                EnsureParsed();
                return m_textInfo;
            }
        }

        public bool isTextOverflowing
        {
            get
            {
                Vector2 extent = GetMaxExtents();
                return preferredHeight > extent.y + 0.01f || (!enableWordWrapping && preferredWidth > extent.x + 0.01f);
            }
        }

        public int firstOverflowCharacterIndex => isTextOverflowing ? Mathf.Max(0, textInfo.characterCount - 1) : -1;

        void EnsureParsed()
        {
            if (m_textInfo == null || m_havePropertiesChanged)
            {
                if (m_textInfo == null) m_textInfo = new TMP_TextInfo(this);
                ParseInputText();
                m_havePropertiesChanged = false;
            }
        }

        /// <summary>Turns the rendering text into characters: rich-text tags (with their links) out, each element looked up as font character or sprite.</summary>
        protected virtual void ParseInputText()
        {
            if (m_textInfo == null) m_textInfo = new TMP_TextInfo(this);
            TMP_TextInfo info = m_textInfo;
            info.Clear();
            string source = RenderingText ?? string.Empty;
            var sb = new StringBuilder(source);
            var characters = new List<TMP_CharacterInfo>();
            var links = new List<TMP_LinkInfo>();
            var materials = new List<MaterialReference> { new MaterialReference { index = 0, fontAsset = m_fontAsset, material = fontSharedMaterial, isDefaultMaterial = true } };
            var shown = new StringBuilder();
            int openLink = -1;
            int line = 0;

            int i = 0;
            while (i < sb.Length)
            {
                char c = sb[i];
                if (m_isRichText && c == '<')
                {
                    Match tag = s_Tag.Match(source, i);
                    if (tag.Success && tag.Index == i && i + tag.Length <= source.Length)
                    {
                        string name = tag.Groups[2].Value.ToLowerInvariant();
                        bool closing = tag.Groups[1].Value == "/";
                        if (name == "link")
                        {
                            if (!closing)
                            {
                                openLink = links.Count;
                                links.Add(new TMP_LinkInfo { textComponent = this, m_LinkId = tag.Groups[4].Value, linkTextfirstCharacterIndex = characters.Count, hashCode = tag.Groups[4].Value.GetHashCode() });
                            }
                            else if (openLink >= 0)
                            {
                                TMP_LinkInfo l = links[openLink];
                                l.linkTextLength = characters.Count - l.linkTextfirstCharacterIndex;
                                l.m_LinkText = shown.ToString(l.linkTextfirstCharacterIndex, Mathf.Min(l.linkTextLength, shown.Length - l.linkTextfirstCharacterIndex));
                                links[openLink] = l;
                                openLink = -1;
                            }
                        }
                        if (name == "br")
                        {
                            line++;
                            shown.Append('\n');
                        }
                        i += tag.Length;
                        continue;
                    }
                }

                int unicode;
                int length;
                if (!ParseUnicodeChar(sb, i, out unicode, out length) || length <= 0)
                {
                    if (char.IsHighSurrogate(c) && i + 1 < sb.Length && char.IsLowSurrogate(sb[i + 1]))
                    {
                        unicode = char.ConvertToUtf32(c, sb[i + 1]);
                        length = 2;
                    }
                    else
                    {
                        unicode = c;
                        length = 1;
                    }
                }

                TMP_TextElement element = GARRAREXGetTextElement((uint)unicode, m_fontAsset, m_fontStyle, m_fontWeight, out bool _);
                var ci = new TMP_CharacterInfo
                {
                    character = unicode <= char.MaxValue ? (char)unicode : '\uFFFD',
                    index = i,
                    stringLength = length,
                    textElement = element,
                    fontAsset = m_fontAsset,
                    lineNumber = line,
                    isVisible = !char.IsWhiteSpace((char)Mathf.Min(unicode, char.MaxValue)),
                    color = color,
                    style = m_fontStyle
                };
                if (element is TMP_SpriteCharacter sprite)
                {
                    ci.elementType = TMP_TextElementType.Sprite;
                    ci.spriteAsset = sprite.textAsset as TMP_SpriteAsset;
                    int slot = materials.FindIndex(m => m.spriteAsset != null && m.spriteAsset == ci.spriteAsset);
                    if (slot < 0)
                    {
                        slot = materials.Count;
                        materials.Add(new MaterialReference { index = slot, spriteAsset = ci.spriteAsset, material = ci.spriteAsset != null ? ci.spriteAsset.material : null });
                    }
                    ci.materialReferenceIndex = slot;
                    info.spriteCount++;
                    shown.Append('\uFFFC');
                }
                else
                {
                    if (unicode == ' ') info.spaceCount++;
                    if (unicode == '\n') line++;
                    shown.Append(unicode <= char.MaxValue ? ((char)unicode).ToString() : char.ConvertFromUtf32(unicode));
                }
                characters.Add(ci);
                i += length;
            }

            info.characterInfo = characters.ToArray();
            info.characterCount = characters.Count;
            info.linkInfo = links.ToArray();
            info.linkCount = links.Count;
            info.lineCount = characters.Count == 0 ? 0 : line + 1;
            info.wordCount = shown.ToString().Split(new[] { ' ', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries).Length;
            info.materialCount = materials.Count;
            info.meshInfo = new TMP_MeshInfo[materials.Count];
            for (int m = 0; m < materials.Count; m++)
            {
                int count = 0;
                foreach (TMP_CharacterInfo ci in characters) if (ci.materialReferenceIndex == m && ci.isVisible) count++;
                info.meshInfo[m] = new TMP_MeshInfo { vertexCount = count * 4, material = materials[m].material };
            }
            m_materialReferences = materials.ToArray();
            m_ParsedText = shown.ToString();
        }

        /// <summary>A hook of the game's TextMeshPro fork: a subclass may read an element of several characters at index (true, with its code and length).</summary>
        protected virtual bool ParseUnicodeChar(StringBuilder sourceText, int index, out int unicode, out int length)
        {
            unicode = 0;
            length = 0;
            return false;
        }

        /// <summary>A hook of the game's fork: the element for a code point (a sprite of the sprite asset when it has one, else the font's character).</summary>
        protected virtual TMP_TextElement GARRAREXGetTextElement(uint unicode, TMP_FontAsset fontAsset, FontStyles fontStyle, FontWeight fontWeight, out bool isUsingAlternativeTypeface)
        {
            isUsingAlternativeTypeface = false;
            TMP_SpriteAsset sprites = m_spriteAsset != null ? m_spriteAsset : TMP_Settings.defaultSpriteAsset;
            if (sprites != null && unicode > 0xFFFF)
            {
                TMP_SpriteCharacter sprite = TMP_FontAssetUtilities.GetSpriteCharacterFromSpriteAsset(unicode, sprites, true);
                if (sprite != null) return sprite;
            }
            return new TMP_Character { unicode = unicode, textAsset = fontAsset };
        }

        /// <summary>A hook of the game's fork: called with the parse result before the mesh would be drawn.</summary>
        protected virtual void OnPreRenderTextInternal(TMP_TextInfo info) { }

        /// <summary>Called before the canvas would draw this text.</summary>
        protected virtual void OnPreRenderCanvas() { }

        /// <summary>A hook of the game's fork: the font size changed.</summary>
        protected virtual void OnFontSizeChanged() { }

        /// <summary>Parses now and runs the pre-render steps, as the canvas update would.</summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            if (forceTextReparsing) m_havePropertiesChanged = true;
            OnPreRenderCanvas();
            EnsureParsed();
            OnPreRenderTextInternal(m_textInfo);
            m_isLayoutDirty = false;
        }

        public void UpdateMeshPadding() { }
        public void UpdateVertexData() { }
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }

        public override void SetVerticesDirty()
        {
            m_havePropertiesChanged = true;
            base.SetVerticesDirty();
        }

        public override void SetLayoutDirty()
        {
            m_isLayoutDirty = true;
            base.SetLayoutDirty();
        }

        public override void SetAllDirty()
        {
            m_havePropertiesChanged = true;
            m_isLayoutDirty = true;
            base.SetAllDirty();
        }

        // ---- measuring ----

        /// <summary>The area the text may fill: the rect less the margins (a subclass may widen it).</summary>
        protected virtual Vector2 GetMaxExtents()
        {
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
            return new Vector2(Mathf.Max(0f, r.width - m_margin.x - m_margin.z), Mathf.Max(0f, r.height - m_margin.y - m_margin.w));
        }

        public virtual float preferredWidth => CalculatePreferredWidth(RenderingText, new Vector2(float.PositiveInfinity, float.PositiveInfinity));

        public virtual float preferredHeight => CalculatePreferredHeight(RenderingText, GetMaxExtents());

        public float renderedWidth => Mathf.Min(preferredWidth, GetMaxExtents().x);
        public float renderedHeight => Mathf.Min(preferredHeight, GetMaxExtents().y);

        public Vector2 GetPreferredValues() => new Vector2(preferredWidth, preferredHeight);
        public Vector2 GetPreferredValues(float width, float height) => GetPreferredValues(RenderingText, width, height);
        public Vector2 GetPreferredValues(string text) => GetPreferredValues(text, float.PositiveInfinity, float.PositiveInfinity);

        public Vector2 GetPreferredValues(string text, float width, float height)
        {
            var extent = new Vector2(width, height);
            return new Vector2(CalculatePreferredWidth(text, extent), CalculatePreferredHeight(text, extent));
        }

        public Vector2 GetRenderedValues() => new Vector2(renderedWidth, renderedHeight);
        public Vector2 GetRenderedValues(bool onlyVisibleCharacters) => GetRenderedValues();

        public Bounds textBounds => new Bounds(Vector3.zero, new Vector3(renderedWidth, renderedHeight, 0f));
        public Bounds bounds => textBounds;

        protected float CalculatePreferredWidth(string text, Vector2 extent) => Measure(text, m_fontSize, extent.x).x;

        protected float CalculatePreferredHeight(string text, Vector2 extent) => Measure(text, m_fontSize, extent.x).y;

        /// <summary>The largest size in [min, max] (in steps of 0.5) at which the text fits the size, as auto sizing picks it.</summary>
        protected float CalculatePreferredFontSize(string text, Vector2 size, float fontSizeMin, float fontSizeMax)
        {
            float lo = fontSizeMin;
            float hi = Mathf.Max(fontSizeMin, fontSizeMax);
            if (Fits(text, hi, size)) return hi;
            while (hi - lo > 0.5f)
            {
                float mid = (lo + hi) * 0.5f;
                if (Fits(text, mid, size)) lo = mid;
                else hi = mid;
            }
            return Mathf.Floor(lo * 2f) / 2f;
        }

        bool Fits(string text, float size, Vector2 extent)
        {
            Vector2 m = Measure(text, size, extent.x);
            return m.x <= extent.x + 0.01f && m.y <= extent.y + 0.01f;
        }

        /// <summary>Width and height of the text at that size: plain advance per character, words wrapped at the width when wrapping is on.</summary>
        Vector2 Measure(string text, float size, float width)
        {
            string plain = m_isRichText ? s_Tag.Replace(text ?? string.Empty, string.Empty) : text ?? string.Empty;
            float advance = size * k_Advance + m_characterSpacing * 0.01f * size;
            float lineHeight = size * k_LineHeight + m_lineSpacing * 0.01f * size;
            float maxWidth = float.IsInfinity(width) || width <= 0f || !enableWordWrapping ? float.PositiveInfinity : width;
            float widest = 0f;
            int lines = 0;
            foreach (string paragraph in plain.Split('\n'))
            {
                lines++;
                float lineWidth = 0f;
                foreach (string word in paragraph.Split(' '))
                {
                    float w = word.Length * advance;
                    float withSpace = lineWidth > 0f ? lineWidth + advance + w : w;
                    if (withSpace > maxWidth && lineWidth > 0f)
                    {
                        widest = Mathf.Max(widest, lineWidth);
                        lines++;
                        lineWidth = w;
                    }
                    else
                    {
                        lineWidth = withSpace;
                    }
                }
                widest = Mathf.Max(widest, lineWidth);
            }
            if (plain.Length == 0) lines = 0;
            return new Vector2(widest + m_margin.x + m_margin.z, lines * lineHeight + m_margin.y + m_margin.w);
        }

        // ---- layout element ----

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0f;
        public virtual float flexibleWidth => -1f;
        public virtual float minHeight => 0f;
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;
    }

    public enum TMP_VertexDataUpdateFlags { None = 0x0, Vertices = 0x1, Uv0 = 0x2, Uv2 = 0x4, Uv4 = 0x8, Colors32 = 0x10, All = 0xFF }

    /// <summary>TextMeshPro's UI text (on a canvas).</summary>
    public partial class TextMeshProUGUI : TMP_Text, ILayoutElement
    {
        protected override void OnRectTransformDimensionsChange()
        {
            m_isLayoutDirty = true;
            base.OnRectTransformDimensionsChange();
        }
    }

    /// <summary>TextMeshPro's world-space text (on a mesh renderer).</summary>
    public partial class TextMeshPro : TMP_Text
    {
        public Renderer renderer => GetComponent<Renderer>();
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
    }
}
