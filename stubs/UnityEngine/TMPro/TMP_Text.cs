// Stand-in for TextMesh Pro (TMPro, a Unity package): text components keep their text and settings; the text
// information (characters, lines, links) is worked out from the text with its rich-text tags; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264, TopFlush = 272, TopGeoAligned = 288,
        Left = 513, Center = 514, Right = 516, Justified = 520, Flush = 528, CenterGeoAligned = 544,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032, BottomFlush = 1040, BottomGeoAligned = 1056,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052, BaselineJustified = 2056, BaselineFlush = 2064, BaselineGeoAligned = 2080,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100, MidlineJustified = 4104, MidlineFlush = 4112, MidlineGeoAligned = 4128,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196, CaplineJustified = 8200, CaplineFlush = 8208, CaplineGeoAligned = 8224,
        Converted = 65535
    }

    public enum HorizontalAlignmentOptions { Left = 1, Center = 2, Right = 4, Justified = 8, Flush = 16, Geometry = 32 }
    public enum VerticalAlignmentOptions { Top = 256, Middle = 512, Bottom = 1024, Baseline = 2048, Geometry = 4096, Capline = 8192 }

    [Flags]
    public enum FontStyles
    {
        Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32,
        Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512
    }

    public enum FontWeight { Thin = 100, ExtraLight = 200, Light = 300, Regular = 400, Medium = 500, SemiBold = 600, Bold = 700, Heavy = 800, Black = 900 }
    public enum TextOverflowModes { Overflow = 0, Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5, Linked = 6 }
    public enum TextWrappingModes { NoWrap = 0, Normal = 1, PreserveWhitespace = 2, PreserveWhitespaceNoWrap = 3 }
    public enum TextureMappingOptions { Character = 0, Line = 1, Paragraph = 2, MatchAspect = 3 }
    public enum VertexSortingOrder { Normal = 0, Reverse = 1 }
    public enum TMP_VertexDataUpdateFlags { None = 0, Vertices = 1, Uv0 = 2, Uv2 = 4, Uv4 = 8, Colors32 = 16, All = 255 }
    public enum TMP_TextElementType { Character = 0, Sprite = 1 }

    [Serializable]
    public partial struct VertexGradient
    {
        public Color topLeft;
        public Color topRight;
        public Color bottomLeft;
        public Color bottomRight;

        public VertexGradient(Color color) { topLeft = topRight = bottomLeft = bottomRight = color; }
        public VertexGradient(Color color0, Color color1, Color color2, Color color3) { topLeft = color0; topRight = color1; bottomLeft = color2; bottomRight = color3; }
    }

    public partial struct TMP_CharacterInfo
    {
        public char character;
        public int index;
        public int stringLength;
        public TMP_TextElementType elementType;
        public int lineNumber;
        public int pageNumber;
        public int vertexIndex;
        public Vector3 bottomLeft;
        public Vector3 topLeft;
        public Vector3 topRight;
        public Vector3 bottomRight;
        public float origin;
        public float ascender;
        public float baseLine;
        public float descender;
        public float xAdvance;
        public float aspectRatio;
        public float scale;
        public Color32 color;
        public FontStyles style;
        public bool isVisible;
        public int materialReferenceIndex;
        public TMP_FontAsset fontAsset;
        public TMP_SpriteAsset spriteAsset;
        public int spriteIndex;
    }

    public partial struct TMP_LineInfo
    {
        public int characterCount;
        public int visibleCharacterCount;
        public int spaceCount;
        public int wordCount;
        public int firstCharacterIndex;
        public int firstVisibleCharacterIndex;
        public int lastCharacterIndex;
        public int lastVisibleCharacterIndex;
        public float length;
        public float lineHeight;
        public float ascender;
        public float baseline;
        public float descender;
        public float width;
        public Extents lineExtents;
    }

    public partial struct Extents
    {
        public Vector2 min;
        public Vector2 max;
        public Extents(Vector2 min, Vector2 max) { this.min = min; this.max = max; }
    }

    public partial struct TMP_WordInfo
    {
        public TMP_Text textComponent;
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public int characterCount;
        public string GetWord()
        {
            string t = textComponent.GetParsedText();
            return firstCharacterIndex >= 0 && lastCharacterIndex < t.Length ? t.Substring(firstCharacterIndex, characterCount) : "";
        }
    }

    public partial struct TMP_LinkInfo
    {
        public TMP_Text textComponent;
        public int hashCode;
        public int linkIdFirstCharacterIndex;
        public int linkIdLength;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        internal string m_Id;
        internal string m_Text;

        public string GetLinkID() => m_Id ?? "";
        public string GetLinkText() => m_Text ?? "";
    }

    public partial struct TMP_MeshInfo
    {
        public Mesh mesh;
        public int vertexCount;
        public Vector3[] vertices;
        public Vector3[] normals;
        public Vector4[] tangents;
        public Vector2[] uvs0;
        public Vector2[] uvs2;
        public Color32[] colors32;
        public int[] triangles;
        public Material material;
    }

    public partial class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int spriteCount;
        public int spaceCount;
        public int wordCount;
        public int linkCount;
        public int lineCount;
        public int pageCount = 1;
        public int materialCount = 1;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_WordInfo[] wordInfo = new TMP_WordInfo[0];
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
        public TMP_MeshInfo[] meshInfo = { new TMP_MeshInfo { vertices = new Vector3[0], colors32 = new Color32[0], uvs0 = new Vector2[0] } };

        public TMP_TextInfo() { }
        public TMP_TextInfo(TMP_Text textComponent) { this.textComponent = textComponent; }

        public void Clear()
        {
            characterCount = spriteCount = spaceCount = wordCount = linkCount = lineCount = 0;
        }
        public void ClearMeshInfo(bool updateMesh) { }
        public void ClearAllMeshInfo() { }
        public TMP_MeshInfo[] CopyMeshInfoVertexData() => (TMP_MeshInfo[])meshInfo.Clone();
    }

    public abstract partial class TMP_Text : MaskableGraphic
    {
        static readonly Regex s_Tags = new Regex("<[^<>]*>", RegexOptions.Compiled);
        static readonly Regex s_Links = new Regex("<link=\"?([^\">]*)\"?>(.*?)</link>", RegexOptions.Compiled | RegexOptions.Singleline);

        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected float m_fontSizeMin = 18f;
        [SerializeField] protected float m_fontSizeMax = 72f;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected FontStyles m_fontStyle;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected bool m_enableWordWrapping = true;
        [SerializeField] protected TextOverflowModes m_overflowMode;
        [SerializeField] protected float m_characterSpacing;
        [SerializeField] protected float m_wordSpacing;
        [SerializeField] protected float m_lineSpacing;
        [SerializeField] protected float m_paragraphSpacing;
        [SerializeField] protected Vector4 m_margin;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;
        [SerializeField] protected int m_maxVisibleLines = 99999;
        [SerializeField] protected int m_firstVisibleCharacter;
        [SerializeField] protected int m_pageToDisplay = 1;
        [SerializeField] protected TMP_SpriteAsset m_spriteAsset;
        [SerializeField] protected bool m_isRightToLeft;
        [SerializeField] protected bool m_enableKerning = true;
        [SerializeField] protected bool m_enableExtraPadding;
        [SerializeField] protected bool m_isOrthographic;
        [SerializeField] protected bool m_parseCtrlCharacters = true;
        [SerializeField] protected VertexGradient m_fontColorGradient = new VertexGradient(Color.white);
        [SerializeField] protected bool m_enableVertexGradient;
        [SerializeField] protected Color32 m_faceColor = new Color32(255, 255, 255, 255);
        [SerializeField] protected Color32 m_outlineColor = new Color32(0, 0, 0, 255);
        [SerializeField] protected float m_outlineWidth;
        [SerializeField] protected TMP_Text m_linkedTextComponent;
        [SerializeField] protected TMP_StyleSheet m_StyleSheet;

        TMP_TextInfo m_TextInfo;
        bool m_InfoDirty = true;

        public event Action<TMP_TextInfo> OnPreRenderText;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                if (m_text == value) return;
                m_text = value ?? "";
                m_InfoDirty = true;
                havePropertiesChanged = true;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public void SetText(string sourceText) => text = sourceText;
        public void SetText(string sourceText, bool syncTextInputBox) => text = sourceText;
        public void SetText(string sourceText, float arg0) => text = Format(sourceText, arg0);
        public void SetText(string sourceText, float arg0, float arg1) => text = Format(sourceText, arg0, arg1);
        public void SetText(string sourceText, float arg0, float arg1, float arg2) => text = Format(sourceText, arg0, arg1, arg2);
        public void SetText(string sourceText, float arg0, float arg1, float arg2, float arg3) => text = Format(sourceText, arg0, arg1, arg2, arg3);
        public void SetText(StringBuilder sourceText) => text = sourceText?.ToString();
        public void SetText(char[] sourceText) => text = sourceText == null ? "" : new string(sourceText);
        public void SetText(char[] sourceText, int start, int length) => text = new string(sourceText, start, length);
        public void SetCharArray(char[] sourceText) => SetText(sourceText);
        public void SetCharArray(char[] sourceText, int start, int length) => SetText(sourceText, start, length);

        /// <summary>TMP's SetText format: {n} or {n:d} places argument n with d decimals.</summary>
        static string Format(string source, params float[] args)
        {
            return Regex.Replace(source ?? "", "\\{(\\d)(?::(\\d+))?\\}", m =>
            {
                int i = m.Groups[1].Value[0] - '0';
                if (i >= args.Length) return m.Value;
                int decimals = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
                return args[i].ToString("F" + decimals, CultureInfo.InvariantCulture);
            });
        }

        public TMP_FontAsset font { get { return m_fontAsset; } set { m_fontAsset = value; } }
        public virtual Material fontSharedMaterial { get { return m_sharedMaterial; } set { m_sharedMaterial = value; } }
        public virtual Material[] fontSharedMaterials { get { return new[] { m_sharedMaterial }; } set { m_sharedMaterial = value != null && value.Length > 0 ? value[0] : null; } }
        public Material fontMaterial
        {
            get { return m_sharedMaterial ?? (m_sharedMaterial = new Material(Shader.Find("TextMeshPro/Distance Field"))); }
            set { m_sharedMaterial = value; }
        }
        public virtual Material[] fontMaterials { get { return new[] { fontMaterial }; } set { fontSharedMaterials = value; } }
        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
        public float fontSizeMin { get { return m_fontSizeMin; } set { m_fontSizeMin = value; } }
        public float fontSizeMax { get { return m_fontSizeMax; } set { m_fontSizeMax = value; } }
        public bool enableAutoSizing { get { return m_enableAutoSizing; } set { m_enableAutoSizing = value; } }
        public FontStyles fontStyle { get { return m_fontStyle; } set { m_fontStyle = value; } }
        public FontWeight fontWeight { get; set; } = FontWeight.Regular;
        public bool isUsingBold => (m_fontStyle & FontStyles.Bold) != 0;
        public TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = value; } }
        public HorizontalAlignmentOptions horizontalAlignment
        {
            get { return (HorizontalAlignmentOptions)((int)m_textAlignment & 0xFF); }
            set { m_textAlignment = (TextAlignmentOptions)(((int)m_textAlignment & 0xFF00) | (int)value); }
        }
        public VerticalAlignmentOptions verticalAlignment
        {
            get { return (VerticalAlignmentOptions)((int)m_textAlignment & 0xFF00); }
            set { m_textAlignment = (TextAlignmentOptions)(((int)m_textAlignment & 0xFF) | (int)value); }
        }
        public bool richText { get { return m_isRichText; } set { m_isRichText = value; m_InfoDirty = true; } }
        public bool enableWordWrapping { get { return m_enableWordWrapping; } set { m_enableWordWrapping = value; } }
        public TextWrappingModes textWrappingMode { get { return m_enableWordWrapping ? TextWrappingModes.Normal : TextWrappingModes.NoWrap; } set { m_enableWordWrapping = value != TextWrappingModes.NoWrap; } }
        public TextOverflowModes overflowMode { get { return m_overflowMode; } set { m_overflowMode = value; } }
        /// <summary>
        /// Always false here, whereas TextMesh Pro sets these flags during its layout pass.
        /// </summary>
        public bool isTextOverflowing => false;
        public bool isTextTruncated => false;
        public float characterSpacing { get { return m_characterSpacing; } set { m_characterSpacing = value; } }
        public float wordSpacing { get { return m_wordSpacing; } set { m_wordSpacing = value; } }
        public float lineSpacing { get { return m_lineSpacing; } set { m_lineSpacing = value; } }
        public float lineSpacingAdjustment { get; set; }
        public float paragraphSpacing { get { return m_paragraphSpacing; } set { m_paragraphSpacing = value; } }
        public float characterWidthAdjustment { get; set; }
        public Vector4 margin { get { return m_margin; } set { m_margin = value; } }
        public int maxVisibleCharacters { get { return m_maxVisibleCharacters; } set { m_maxVisibleCharacters = value; } }
        public int maxVisibleWords { get; set; } = 99999;
        public int maxVisibleLines { get { return m_maxVisibleLines; } set { m_maxVisibleLines = value; } }
        public int firstVisibleCharacter { get { return m_firstVisibleCharacter; } set { m_firstVisibleCharacter = value; } }
        public int pageToDisplay { get { return m_pageToDisplay; } set { m_pageToDisplay = value; } }
        public TMP_SpriteAsset spriteAsset { get { return m_spriteAsset; } set { m_spriteAsset = value; } }
        public TMP_StyleSheet styleSheet { get { return m_StyleSheet; } set { m_StyleSheet = value; } }
        public TMP_Style textStyle { get; set; }
        public bool isRightToLeftText { get { return m_isRightToLeft; } set { m_isRightToLeft = value; } }
        public bool enableKerning { get { return m_enableKerning; } set { m_enableKerning = value; } }
        public bool extraPadding { get { return m_enableExtraPadding; } set { m_enableExtraPadding = value; } }
        public bool isOrthographic { get { return m_isOrthographic; } set { m_isOrthographic = value; } }
        public bool parseCtrlCharacters { get { return m_parseCtrlCharacters; } set { m_parseCtrlCharacters = value; } }
        public bool enableVertexGradient { get { return m_enableVertexGradient; } set { m_enableVertexGradient = value; } }
        public VertexGradient colorGradient { get { return m_fontColorGradient; } set { m_fontColorGradient = value; } }
        public TMP_ColorGradient colorGradientPreset { get; set; }
        public bool overrideColorTags { get; set; }
        public Color32 faceColor { get { return m_faceColor; } set { m_faceColor = value; } }
        public Color32 outlineColor { get { return m_outlineColor; } set { m_outlineColor = value; } }
        public float outlineWidth { get { return m_outlineWidth; } set { m_outlineWidth = value; } }
        public TMP_Text linkedTextComponent { get { return m_linkedTextComponent; } set { m_linkedTextComponent = value; } }
        public bool isLinkedTextComponent { get; set; }
        public bool autoSizeTextContainer { get; set; }
        public bool havePropertiesChanged { get; set; }
        public bool isVolumetricText { get; set; }
        public bool ignoreVisibility { get; set; }
        public bool useMaxVisibleDescender { get; set; } = true;
        public TextureMappingOptions horizontalMapping { get; set; }
        public TextureMappingOptions verticalMapping { get; set; }
        public VertexSortingOrder geometrySortingOrder { get; set; }
        public bool isTextObjectScaleStatic { get; set; }
        public bool vertexBufferAutoSizeReduction { get; set; }
        public bool emojiFallbackSupport { get; set; } = true;
        public float flexibleHeight => -1f;
        public float flexibleWidth => -1f;
        public float minWidth => 0f;
        public float minHeight => 0f;
        public float maxWidth => 10000f;
        public float maxHeight => 10000f;
        public int layoutPriority => 0;
        public float pixelsPerUnit => 1f;
        public new RectTransform rectTransform => transform as RectTransform;
        public Mesh mesh { get; } = new Mesh();
        public ITextPreprocessor textPreprocessor { get; set; }

        public float preferredWidth => GetPreferredValues().x;
        public float preferredHeight => GetPreferredValues().y;
        public float renderedWidth => preferredWidth;
        public float renderedHeight => preferredHeight;
        /// <summary>
        /// Bounds here are centred at the origin and sized by the estimated preferred values,
        /// whereas TextMesh Pro takes them from the generated mesh.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(preferredWidth, preferredHeight, 0f));
        public Bounds textBounds => bounds;

        public Vector2 GetPreferredValues() => GetPreferredValues(m_text);
        public Vector2 GetPreferredValues(float width, float height) => GetPreferredValues(m_text, width, height);
        public Vector2 GetPreferredValues(string text) => GetPreferredValues(text, 0f, 0f);
        /// <summary>
        /// Sizes come from a fixed estimate, not from font metrics as in TextMesh Pro: each
        /// character is half the font size wide and each line is 1.2 font sizes tall. So "Hi" at
        /// size 36 gives 36 by 43.2 before margins, and wrapping only multiplies the height by
        /// Ceil(w / width).
        /// </summary>
        public Vector2 GetPreferredValues(string text, float width, float height)
        {
            string parsed = Parse(text ?? "");
            string[] lines = parsed.Split('\n');
            float w = 0f;
            foreach (string l in lines) w = Mathf.Max(w, l.Length * m_fontSize * 0.5f);
            float h = lines.Length * m_fontSize * 1.2f;
            if (width > 0f && m_enableWordWrapping && w > width)
            {
                h *= Mathf.Ceil(w / width);
                w = width;
            }
            return new Vector2(w + m_margin.x + m_margin.z, h + m_margin.y + m_margin.w);
        }
        public TMP_TextInfo GetTextInfo(string text)
        {
            var info = new TMP_TextInfo(this);
            Fill(info, text);
            return info;
        }
        /// <summary>
        /// Reading textInfo here reparses the text whenever it has changed, whereas TextMesh Pro
        /// fills textInfo only when it generates the mesh, so there it stays stale until
        /// ForceMeshUpdate or the next render.
        /// </summary>
        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_TextInfo == null) m_TextInfo = new TMP_TextInfo(this);
                if (m_InfoDirty)
                {
                    Fill(m_TextInfo, m_text);
                    m_InfoDirty = false;
                }
                return m_TextInfo;
            }
        }

        string Parse(string t) => m_isRichText ? s_Tags.Replace(t, "") : t;

        /// <summary>The text without its rich-text tags.</summary>
        public string GetParsedText() => Parse(m_text);

        /// <summary>
        /// Unlike TextMesh Pro, no geometry is computed here: character corners, extents and vertex
        /// data stay zero, lines break only at '\n' with no wrapping, and a word is any run of
        /// non-whitespace.
        /// </summary>
        void Fill(TMP_TextInfo info, string source)
        {
            source = source ?? "";
            string parsed = Parse(source);
            info.characterCount = parsed.Length;
            info.characterInfo = new TMP_CharacterInfo[parsed.Length];
            int line = 0;
            for (int i = 0; i < parsed.Length; i++)
            {
                info.characterInfo[i] = new TMP_CharacterInfo { character = parsed[i], index = i, lineNumber = line, isVisible = !char.IsWhiteSpace(parsed[i]), color = m_faceColor, fontAsset = m_fontAsset };
                if (parsed[i] == '\n') line++;
            }
            string[] lines = parsed.Split('\n');
            info.lineCount = lines.Length;
            info.lineInfo = new TMP_LineInfo[lines.Length];
            int start = 0;
            for (int l = 0; l < lines.Length; l++)
            {
                info.lineInfo[l] = new TMP_LineInfo { firstCharacterIndex = start, lastCharacterIndex = start + Math.Max(0, lines[l].Length - 1), characterCount = lines[l].Length, lineHeight = m_fontSize * 1.2f };
                start += lines[l].Length + 1;
            }
            info.spaceCount = 0;
            foreach (char c in parsed) if (c == ' ') info.spaceCount++;
            var words = new List<TMP_WordInfo>();
            foreach (Match m in Regex.Matches(parsed, "\\S+")) words.Add(new TMP_WordInfo { textComponent = this, firstCharacterIndex = m.Index, lastCharacterIndex = m.Index + m.Length - 1, characterCount = m.Length });
            info.wordInfo = words.ToArray();
            info.wordCount = words.Count;
            var links = new List<TMP_LinkInfo>();
            if (m_isRichText)
            {
                foreach (Match m in s_Links.Matches(source))
                {
                    int first = Parse(source.Substring(0, m.Index)).Length;
                    string linkText = Parse(m.Groups[2].Value);
                    // hashCode here is string.GetHashCode of the ID, not the hash TextMesh Pro
                    // computes for link IDs, so values taken from the real package will not match.
                    links.Add(new TMP_LinkInfo { textComponent = this, m_Id = m.Groups[1].Value, m_Text = linkText, hashCode = m.Groups[1].Value.GetHashCode(), linkTextfirstCharacterIndex = first, linkTextLength = linkText.Length });
                }
            }
            info.linkInfo = links.ToArray();
            info.linkCount = links.Count;
        }

        public void ForceMeshUpdate() => ForceMeshUpdate(false, false);
        public void ForceMeshUpdate(bool ignoreActiveState, bool forceTextReparsing)
        {
            m_InfoDirty = true;
            OnPreRenderText?.Invoke(textInfo);
        }
        /// <summary>
        /// These mesh and layout calls do nothing here, while TextMesh Pro rebuilds or uploads
        /// geometry in them.
        /// </summary>
        public void UpdateMeshPadding() { }
        public void UpdateVertexData() { }
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }
        public void UpdateGeometry(Mesh mesh, int index) { }
        public void ClearMesh() { }
        public void ClearMesh(bool uploadGeometry) { }
        public void SetVertices(Vector3[] vertices) { }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual void ComputeMarginSize() { }
        /// <summary>
        /// onlyVisibleCharacters is ignored here, whereas TextMesh Pro measures only the visible
        /// characters when it is true.
        /// </summary>
        public float GetRenderedValues(bool onlyVisibleCharacters, int axis) => axis == 0 ? renderedWidth : renderedHeight;
        public Vector2 GetRenderedValues() => new Vector2(renderedWidth, renderedHeight);
        public Vector2 GetRenderedValues(bool onlyVisibleCharacters) => GetRenderedValues();
        /// <summary>
        /// Graphic.CrossFadeColor tweens the CanvasRenderer colour over the duration and leaves the
        /// color property alone, but here color is set at once and duration and ignoreTimeScale are
        /// ignored.
        /// </summary>
        public override void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => color = targetColor;
        /// <summary>
        /// Likewise, the alpha is written straight into color rather than tweened on the renderer.
        /// </summary>
        public override void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Color c = color;
            c.a = alpha;
            color = c;
        }
        public static void ClearTextPreprocessor() { }
    }

    public interface ITextPreprocessor
    {
        string PreprocessText(string text);
    }

    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public partial class TextMeshProUGUI : TMP_Text, ILayoutElement
    {
        public override Material materialForRendering => fontSharedMaterial;
        public void SetAllDirtyUGUI() => SetAllDirty();
    }

    [DisallowMultipleComponent]
    [RequireComponent(typeof(MeshRenderer))]
    public partial class TextMeshPro : TMP_Text, ILayoutElement
    {
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        public Renderer renderer => GetComponent<Renderer>();
        public MeshFilter meshFilter => GetComponent<MeshFilter>();
    }

    [Serializable]
    public partial class TMP_ColorGradient : ScriptableObject
    {
        public Color topLeft = Color.white;
        public Color topRight = Color.white;
        public Color bottomLeft = Color.white;
        public Color bottomRight = Color.white;
    }

    [Serializable]
    public partial class TMP_Style
    {
        public string name { get; set; } = "";
        /// <summary>
        /// TextMesh Pro hashes style names with its own function, but string.GetHashCode here gives
        /// other values, so GetStyle(int) matches only hashes made by this stub.
        /// </summary>
        public int hashCode => name.GetHashCode();
        public string styleOpeningDefinition { get; set; } = "";
        public string styleClosingDefinition { get; set; } = "";
    }

    [Serializable]
    public partial class TMP_StyleSheet : ScriptableObject
    {
        public List<TMP_Style> styles { get; } = new List<TMP_Style>();
        public TMP_Style GetStyle(string name) => styles.Find(s => s.name == name);
        public TMP_Style GetStyle(int hashCode) => styles.Find(s => s.hashCode == hashCode);
        public void RefreshStyles() { }
    }
}
