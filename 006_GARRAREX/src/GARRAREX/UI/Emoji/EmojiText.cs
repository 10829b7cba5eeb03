/*
 * A Unity UI Text component that prepares its text for right-to-left scripts and emoji, then draws
 * each emoji as a textured quad over a hidden placeholder glyph. Setting text runs PreprocessText,
 * then ProcessText (RTL conversion and EmojiHandler.InterpretEmojis), then the private
 * SetProcessedText, which stores the result, swaps emoji registrations with the EmojiHandler and
 * marks the graphic dirty. Rebuild re-wraps RTL text or cuts single-line ellipsis text into an
 * override string for the current width. OnPopulateMesh builds glyph quads from that string and
 * copies emoji quads into per-atlas EmojiRenderer children, which UpdateGeometry then draws.
 * Preferred-size methods measure the same displayed text, optionally against a max extent taken
 * from a parent layout group. The static builder, tag lists and vertex buffers are shared by every
 * instance and reused on each call.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Cysharp.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Brivator;
using RTLSupport;
using GARRAREX.Graphics;
using GARRAREX.UI.Components;

namespace GARRAREX.UI.Emoji
{
    /// <summary>
    /// A text after emoji and right-to-left processing, with the emojis found in it.
    /// </summary>
    public struct ProcessedText {
        /// <summary>
        /// The string to render: the input after RTL conversion and emoji interpretation.
        /// </summary>
        public string Text;
        /// <summary>
        /// Left null by GetProcessedText when no emoji were found; otherwise it holds its own copy
        /// of the replacements.
        /// </summary>
        public List<EmojiReplacement> EmojiReplacements;
        /// <summary>
        /// True only when an RTL check was requested and the input was detected as RTL text.
        /// </summary>
        public bool IsRTL;
    }

    /// <summary>
    /// Extends Unity's Text, so the base class still generates the glyphs; this class changes which
    /// string is generated and adds emoji geometry on top.
    /// </summary>
    public class EmojiText : Text, IOwnableComponent
    {
        /// <summary>
        /// None draws the text as generated. SingleLine makes Rebuild keep the first line, or the
        /// character limit, and end it with an ellipsis that fits the width.
        /// </summary>
        public enum eEllipsisMode
        {
            None,
            SingleLine
        }

        /// <summary>
        /// Wraps the working string so that it can be passed by ref between
        /// HandleSingleLineEllipsis and FindTags.
        /// </summary>
        private struct TextHolder
        {
            public string text;
        }

        /// <summary>
        /// Name for each emoji renderer child object; {0} receives the renderer's index in
        /// m_EmojiRenderers.
        /// </summary>
        private const string EMOJI_RENDERER_OBJECT_NAME = "__emoji{0}";
        /// <summary>
        /// Appended to truncated text. OnPopulateMesh checks for it as the last character so that
        /// its quad is not counted as an emoji slot.
        /// </summary>
        private const char Ellipsis = '\u2026';

        /// <summary>
        /// A positive component replaces the rect's width or height in Rebuild and in the
        /// preferred-size calculations; zero means the rect is used. While it is zero, Initialize
        /// turns on auto refresh from the parent layout group.
        /// </summary>
        [SerializeField] protected Vector2 m_OverrideMaxExtent = Vector2.zero;
        [SerializeField] protected bool m_AllowEmoji = false;
        /// <summary>
        /// In play mode, Initialize forces this to true when the current language is RTL.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("m_CheckArabic")]
        protected bool m_CheckRTL = false;
        /// <summary>
        /// In play mode, PreprocessText switches left-anchored alignments to right-anchored ones
        /// for RTL text.
        /// </summary>
        [SerializeField]
        private bool m_RightAlignedRTL;
        [SerializeField]
        private eEllipsisMode m_EllipsisMode = eEllipsisMode.None;
        /// <summary>
        /// Maximum characters kept before the ellipsis; zero means no limit. With rich text, tags
        /// are not counted toward it (see FindTags).
        /// </summary>
        [SerializeField]
        private int m_EllipsisCharLimit = 0;

        private RectTransform m_CachedRectTransform;
        private HorizontalOrVerticalLayoutGroup m_ParentLayoutGroup;

        /// <summary>
        /// Text produced by Rebuild after wrapping or truncation. While null or empty,
        /// m_ProcessedText is drawn instead. It is reset whenever new text is processed.
        /// </summary>
        private string m_OverrideTextForRendering;
        /// <summary>
        /// Settings returned by TextWrapFixer for RTL text. OnPopulateMesh takes its font size and
        /// best-fit flag from them. Preferred-size calls reuse them only when measuring the
        /// displayed string itself.
        /// </summary>
        private TextGenerationSettings? m_OverrideTextGenerationSettings;
        /// <summary>
        /// Last valid clip rect, kept so that renderers created later start clipped the same way.
        /// </summary>
        private Rect? m_ClipRect;

        private bool m_Initialized = false;
        private bool m_IsRTL = false;
        /// <summary>
        /// When set, Rebuild recomputes the override text for the current size. Set only when the
        /// text is RTL or an ellipsis mode is active.
        /// </summary>
        private bool m_RenderingTextDirty = false;
        /// <summary>
        /// When set, each layout pass recomputes the max extent from the parent layout group.
        /// </summary>
        private bool m_AutoRefreshMaxExtent = false;
        [SerializeField]
        private Component m_OwnerComponent;

        /// <summary>
        /// Emoji currently registered with the EmojiHandler for this component. Each RenderPosition
        /// is the index of a glyph quad in the displayed text.
        /// </summary>
        private List<EmojiReplacement> m_EmojiReplacements = new List<EmojiReplacement>();
        /// <summary>
        /// One renderer per emoji texture page. A renderer's list index becomes part of its child
        /// object's name.
        /// </summary>
        private List<EmojiRenderer> m_EmojiRenderers = new List<EmojiRenderer>();

        /// <summary>
        /// Shared by all instances through the static ellipsis and tag helpers.
        /// </summary>
        private static readonly StringBuilder m_StringBuilder = new StringBuilder();
        /// <summary>
        /// Holds the four vertices of one quad while it is copied or reshaped.
        /// </summary>
        private static readonly UIVertex[] m_TempVerts = new UIVertex[4];
        /// <summary>
        /// Supported rich-text tags that FindTags found, in text order. CalculateTags reads them.
        /// </summary>
        private static readonly List<RichTextFixer.Tag> m_Tags = new List<RichTextFixer.Tag>();
        /// <summary>
        /// Tracks opening tags that are still unclosed while CalculateTags walks m_Tags.
        /// </summary>
        private static readonly Stack<RichTextFixer.Tag> m_TagStack = new Stack<RichTextFixer.Tag>(3);

        /// <summary>
        /// Result of CheckTextCutOff from the last OnPopulateMesh.
        /// </summary>
        private bool m_IsTextCutOff;

        private string m_ProcessedText = string.Empty;
        private Color m_EmojiColor = Color.white;
        /// <summary>
        /// Scratch list that ProcessText always returns as its replacements. GetProcessedText and
        /// SetProcessedText copy out of it, so its contents are only valid until the next
        /// processing call.
        /// </summary>
        private static List<EmojiReplacement> m_TempPlacements = new List<EmojiReplacement>();

        private static Mesh m_EmojiWorkMesh = null;
        /// <summary>
        /// A single mesh created on first use and shared by every EmojiRenderer. Each renderer
        /// refills it right before handing it to its CanvasRenderer. The hide flags keep it out of
        /// saved scenes and builds.
        /// </summary>
        private static Mesh EmojiWorkMesh
        {
            get
            {
                if (m_EmojiWorkMesh == null)
                {
                    m_EmojiWorkMesh = new Mesh();
                    m_EmojiWorkMesh.name = "Emoji Work Mesh";
                    m_EmojiWorkMesh.hideFlags = HideFlags.DontSaveInBuild | HideFlags.HideAndDontSave;
                }

                return m_EmojiWorkMesh;
            }
        }

        /// <summary>
        /// Turning emoji on reprocesses the current text so that emoji are found and registered.
        /// Turning them off releases the registrations and clears the renderers. In both cases the
        /// vertices are rebuilt.
        /// </summary>
        public bool AllowEmoji
        {
            get { return m_AllowEmoji; }
            set
            {
                if (m_AllowEmoji != value)
                {
                    m_AllowEmoji = value;

                    if (value)
                    {
                        PreprocessText(text);
                    }
                    else
                    {
                        DeregisterAllEmojis();
                        DisableEmojiRenderers();
                    }

                    SetVerticesDirty();
                }
            }
        }

        private RectTransform CachedRectTransform
        {
            get
            {
                if (m_CachedRectTransform == null)
                {
                    m_CachedRectTransform = GetComponent<RectTransform>();
                }

                return m_CachedRectTransform;
            }
        }

        /// <summary>
        /// Emoji are drawn only when this component allows them and the shared handler exists, is
        /// initialized and is enabled.
        /// </summary>
        public bool EmojiSupported
        {
            get { return m_AllowEmoji && EmojiHandler != null && EmojiHandler.IsInitialized && EmojiHandler.IsEnabled; }
        }

        /// <summary>
        /// Writes go through SetMaxExtent. That does nothing outside play mode, and it turns auto
        /// refresh off, so a value set here is not later replaced by the parent layout group.
        /// </summary>
        public Vector2 OverrideMaxExtent
        {
            get { return m_OverrideMaxExtent; }
            set { SetMaxExtent(value); }
        }

        /// <summary>
        /// Rebuild's wrapped or truncated string when one exists; otherwise the processed text.
        /// </summary>
        public string DisplayedText
        {
            get { return string.IsNullOrEmpty(m_OverrideTextForRendering) ? m_ProcessedText : m_OverrideTextForRendering; }
        }

        /// <summary>
        /// Null when the UI manager service does not exist. Every use checks for null first.
        /// </summary>
        private static EmojiHandler EmojiHandler
        {
            get { return Services.Ref.UIManager.Exists ? Services.UIManager.EmojiHandler : null; }
        }

        public bool RightAlignedRTL 
        {
            get { return m_RightAlignedRTL; }
            set { m_RightAlignedRTL = value; }
        }

        public eEllipsisMode EllipsisMode
        {
            get { return m_EllipsisMode; }
        }
        
        public int EllipsisCharLimit
        {
            get { return m_EllipsisCharLimit; }
        }

        public Component OwnerComponent
        {
            get => m_OwnerComponent;
            set => m_OwnerComponent = value;
        }

        /// <summary>
        /// An equal value returns early, so the same text is not processed again. Processing runs
        /// before base.text is assigned, so the base setter's dirty marking already finds the new
        /// processed string in place.
        /// </summary>
        public override string text {
            get { return base.text; }
            set {
                if (base.text == value) return;

                PreprocessText(value);
                base.text = value;
            }
        }

        /// <summary>
        /// Keeps the current width but leaves the height unconstrained, giving the height of the
        /// text when wrapped at this width.
        /// </summary>
        public override float preferredHeight
        {
            get
            {
                Vector2 size = GetPixelAdjustedRect().size;
                size.y = 0f;
                return CalculatePreferredHeight(size, DisplayedText);
            }
        }

        /// <summary>
        /// Starts from zero extents, so the width is not constrained unless m_OverrideMaxExtent
        /// supplies one.
        /// </summary>
        public override float preferredWidth
        {
            get
            {
                return CalculatePreferredWidth(Vector2.zero, DisplayedText);
            }
        }

        #region Monobehaviour methods

        protected override void Awake()
        {
            base.Awake();
            // Runs before any text arrives through Start, so m_CheckRTL and the parent layout
            // group are settled first.
            Initialize();
        }

        protected override void Start()
        {
            base.Start();
            
            // Covers text that was serialized into the component and so never passed through the
            // text setter.
            if (string.IsNullOrEmpty(m_ProcessedText) && !string.IsNullOrEmpty(text))
            {
                PreprocessText(text);
            }
        }

        protected override void OnRectTransformDimensionsChange()
        {
            // RTL wrapping and ellipsis truncation both depend on the width, so a size change must
            // redo them in the next Rebuild.
            if (m_IsRTL || m_EllipsisMode != eEllipsisMode.None)
            {
                m_RenderingTextDirty = true;
            }
            
            base.OnRectTransformDimensionsChange();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Releases the registrations but keeps m_EmojiReplacements, so OnEnable can register
            // the same emoji again.
            DeregisterAllEmojis();
            DisableEmojiRenderers();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (EmojiSupported)
            {
                ReregisterAllEmojis();
                SetVerticesDirty();
            }
        }

        protected override void OnDestroy()
        {
            // Releases and empties the replacement list before the renderers are asked to destroy
            // their child objects.
            ClearEmojis();
            if (m_EmojiRenderers != null)
            {
                for (int i = 0; i < m_EmojiRenderers.Count; i++)
                {
                    m_EmojiRenderers[i].OnDestroy();
                }
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Computes the override text before the base rebuild generates vertices from it. Example:
        /// a rect of 300x50 with an override extent of (200, 0) is laid out at 200x50.
        /// </summary>
        public override void Rebuild(CanvasUpdate update)
        {
            if (m_RenderingTextDirty)
            {
                Vector2 size = CachedRectTransform.rect.size;
                if (m_OverrideMaxExtent.x > 0)
                {
                    size.x = m_OverrideMaxExtent.x;
                }
                if (m_OverrideMaxExtent.y > 0)
                {
                    size.y = m_OverrideMaxExtent.y;
                }
                TextGenerationSettings textGenerationSettings = GetGenerationSettings(size);

                if (m_IsRTL)
                {
                    // TextWrapFixer rewraps the processed text for this width and applies the
                    // ellipsis when SingleLine is set. The settings it returns are kept for
                    // OnPopulateMesh and for layout.
                    m_OverrideTextForRendering = RTLSupport.TextWrapFixer.Fix(textGenerationSettings, size.x, m_ProcessedText, m_EmojiReplacements, m_EllipsisMode == eEllipsisMode.SingleLine, m_EllipsisCharLimit, out var generationSettings);
                    m_OverrideTextGenerationSettings = generationSettings;
                    m_RenderingTextDirty = false;
                }
                else if (m_EllipsisMode == eEllipsisMode.SingleLine)
                {
                    // Non-RTL truncation measures with the layout text generator, so the generator
                    // used for drawing is left untouched.
                    m_OverrideTextForRendering = HandleSingleLineEllipsis(cachedTextGeneratorForLayout, textGenerationSettings, size.x, m_ProcessedText, m_EllipsisCharLimit);
                }

                if (m_OverrideTextGenerationSettings != null)
                {
                    // The preferred size can change with the override settings, so the layout is
                    // rebuilt as well.
                    SetLayoutDirty();
                }
            }

            base.Rebuild(update);
        }

        /// <summary>
        /// The base call runs OnPopulateMesh, which fills the renderers' vertex buffers. Only after
        /// that can the renderers draw those buffers.
        /// </summary>
        protected override void UpdateGeometry()
        {
            base.UpdateGeometry();

            if (EmojiSupported)
            {
                UpdateEmojiRenderer();
            }
            else
            {
                DisableEmojiRenderers();
            }
        }
        
        #endregion

        #region Main method

        /// <summary>
        /// Generates the glyph quads for DisplayedText, snaps them to the pixel grid and adds them
        /// to toFill. When emoji are supported, it then hides each emoji's placeholder glyph and
        /// sends a square, UV-mapped copy of that quad to the renderer for the emoji's texture
        /// page.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            if (font == null)
            {
                return;
            }

            // We don't care if we the font Texture changes while we are doing our Update.
            // The end result of cachedTextGenerator will be valid for this instance.
            // Otherwise we can get issues like Case 619238.
            m_DisableFontTextureRebuiltCallback = true;

            Vector2 extents = rectTransform.rect.size;
            // Uses the real rect for the extents, but the RTL settings' font size and best-fit
            // flag, so the glyphs match the wrapping that Rebuild computed.
            var settings = GetGenerationSettings(extents);

            if (m_OverrideTextGenerationSettings != null)
            {
                settings.resizeTextForBestFit = m_OverrideTextGenerationSettings.Value.resizeTextForBestFit;
                settings.fontSize = m_OverrideTextGenerationSettings.Value.fontSize;
            }

            string displayedText = DisplayedText;
            
            // Kept so that the cut-off check compares against the exact string that was generated.
            var orig = displayedText;

            cachedTextGenerator.PopulateWithErrors(displayedText, settings, gameObject);

            IList<UIVertex> verts = cachedTextGenerator.verts;
            
            // The generator works in pixels. For example, a pixelsPerUnit of 2 scales every
            // position by 0.5.
            float unitsPerPixel = 1 / pixelsPerUnit;
            int vertCount = verts.Count;

            // With no glyphs, both the text mesh and every emoji buffer are emptied, so no old
            // geometry is left behind.
            if (vertCount <= 0)
            {
                toFill.Clear();

                if (m_EmojiRenderers != null)
                {
                    for (int i = 0; i < m_EmojiRenderers.Count; i++)
                    {
                        if (m_EmojiRenderers[i] != null)
                        {
                            m_EmojiRenderers[i].ClearVertexHelper();
                        }
                    }
                }

                return;
            }

            // Snaps the first vertex to the pixel grid and applies the same shift to all vertices,
            // so the whole text moves together. For example, an x of 10.3 that snaps to 10 gives
            // an offset of -0.3.
            Vector2 roundingOffset = new Vector2(verts[0].position.x, verts[0].position.y) * unitsPerPixel;
            roundingOffset = PixelAdjustPoint(roundingOffset) - roundingOffset;
            toFill.Clear();
            if (roundingOffset != Vector2.zero)
            {
                for (int i = 0; i < vertCount; ++i)
                {
                    // Consecutive groups of four vertices form one glyph quad. i & 3 is the slot
                    // within the quad, and a full quad is added when slot 3 is filled.
                    int tempVertsIndex = i & 3;
                    m_TempVerts[tempVertsIndex] = verts[i];
                    m_TempVerts[tempVertsIndex].position *= unitsPerPixel;
                    m_TempVerts[tempVertsIndex].position.x += roundingOffset.x;
                    m_TempVerts[tempVertsIndex].position.y += roundingOffset.y;
                    if (tempVertsIndex == 3)
                        toFill.AddUIVertexQuad(m_TempVerts);
                }
            }
            else
            {
                for (int i = 0; i < vertCount; ++i)
                {
                    int tempVertsIndex = i & 3;
                    m_TempVerts[tempVertsIndex] = verts[i];
                    m_TempVerts[tempVertsIndex].position *= unitsPerPixel;
                    
                    if (tempVertsIndex == 3)
                    {
                        toFill.AddUIVertexQuad(m_TempVerts);
                    }
                }
            }

            m_DisableFontTextureRebuiltCallback = false;

            if (EmojiSupported)
            {
                // One quad per generated glyph. An emoji whose RenderPosition falls outside this
                // range, for example because it was cut off, is skipped below.
                int quadCount = toFill.currentVertCount / 4;

                // The ellipsis added to truncated text takes a quad that no emoji can use
                if (m_EllipsisMode != eEllipsisMode.None && displayedText.Length > 0 && displayedText[displayedText.Length - 1] == Ellipsis)
                {
                    quadCount--;
                }

                // Emoji are drawn white, but they take the graphic's alpha so that fading the text
                // also fades them.
                m_EmojiColor.a = color.a;

                // Buffers are cleared on every populate, so quads from earlier text are never
                // drawn again.
                if (m_EmojiRenderers != null)
                {
                    for (int i = 0; i < m_EmojiRenderers.Count; i++)
                    {
                        if (m_EmojiRenderers[i] != null)
                        {
                            m_EmojiRenderers[i].ClearVertexHelper();
                        }
                    }
                }

                // If any valid emoji is still loading, no emoji textures are drawn in this pass,
                // although placeholders are still hidden. Emoji are drawn only once every one has
                // finished loading.
                bool allEmojisLoaded = true;
                for (int i = 0; i < m_EmojiReplacements.Count; i++)
                {
                    if (m_EmojiReplacements[i].Invalid)
                    {
                        continue;
                    }

                    EmojiData emoji = m_EmojiReplacements[i].Emoji;
                    if (emoji == null || !emoji.IsLoadingFinished)
                    {
                        allEmojisLoaded = false;
                        break;
                    }
                }

                UIVertex vertex = default(UIVertex);
                for (int i = 0; i < m_EmojiReplacements.Count; i++)
                {
                    EmojiReplacement replacement = m_EmojiReplacements[i];
                    EmojiData emoji = replacement.Emoji;
                    // Skips replacements with no emoji data and those whose glyph was not
                    // generated.
                    if (emoji == null || replacement.RenderPosition >= quadCount)
                    {
                        continue;
                    }

                    // Each glyph takes four vertices. For example, RenderPosition 3 covers
                    // vertices 12 to 15.
                    int firstVertIndex = replacement.RenderPosition * 4;
                    TextureSegment segment = emoji.Segment?.TextureSegment;

                    // Hide the placeholder glyph, unless the emoji finished loading without a texture to draw instead
                    Color glyphColor = emoji.IsLoadingFinished && segment == null ? color : Color.clear;
                    // The untouched copy goes into m_TempVerts before the colour changes, so the
                    // emoji quad keeps the glyph's position and other attributes.
                    for (int j = 0; j < 4; j++)
                    {
                        toFill.PopulateUIVertex(ref vertex, firstVertIndex + j);
                        m_TempVerts[j] = vertex;
                        vertex.color = glyphColor;
                        toFill.SetUIVertex(vertex, firstVertIndex + j);
                    }

                    if (!allEmojisLoaded || segment == null)
                    {
                        continue;
                    }

                    // Vertices 0 and 1 are the top edge and 1 and 2 the right edge, as the width
                    // and height below show, so the texture rect is mapped with top-left at vertex
                    // 0.
                    Rect uvRect = segment.UVMapping;
                    for (int j = 0; j < 4; j++)
                    {
                        m_TempVerts[j].color = m_EmojiColor;
                    }
                    m_TempVerts[0].uv0 = new Vector2(uvRect.x, uvRect.yMax);
                    m_TempVerts[1].uv0 = new Vector2(uvRect.xMax, uvRect.yMax);
                    m_TempVerts[2].uv0 = new Vector2(uvRect.xMax, uvRect.y);
                    m_TempVerts[3].uv0 = new Vector2(uvRect.x, uvRect.y);

                    // Keep the emoji square and centred on the glyph quad
                    float width = m_TempVerts[1].position.x - m_TempVerts[0].position.x;
                    float height = m_TempVerts[1].position.y - m_TempVerts[2].position.y;
                    if (width < height)
                    {
                        float centreY = m_TempVerts[2].position.y + height / 2f;
                        m_TempVerts[0].position.y = centreY + width / 2f;
                        m_TempVerts[1].position.y = centreY + width / 2f;
                        m_TempVerts[2].position.y = centreY - width / 2f;
                        m_TempVerts[3].position.y = centreY - width / 2f;
                    }
                    else if (height < width)
                    {
                        float centreX = m_TempVerts[0].position.x + width / 2f;
                        m_TempVerts[0].position.x = centreX - height / 2f;
                        m_TempVerts[1].position.x = centreX + height / 2f;
                        m_TempVerts[2].position.x = centreX + height / 2f;
                        m_TempVerts[3].position.x = centreX - height / 2f;
                    }

                    // Returns null when the segment has no texture page, in which case this emoji
                    // gets no textured quad.
                    GetAvailableEmojiRenderer(segment.TexturePage)?.AddUIVertexQuad(m_TempVerts);
                }
            }

            m_IsTextCutOff = CheckTextCutOff(cachedTextGenerator, orig);
        }

        /// <summary>
        /// Emoji renderers use the same material as the glyphs, including any modifications applied
        /// for masking.
        /// </summary>
        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();

            for (int i = 0; i < m_EmojiRenderers.Count; i++)
            {
                m_EmojiRenderers[i].SetMaterial(materialForRendering);
            }
        }

        /// <summary>
        /// Forwards clipping to the existing renderers and stores the rect, or null, for renderers
        /// created later.
        /// </summary>
        public override void SetClipRect(Rect clipRect, bool validRect) {
            base.SetClipRect(clipRect, validRect);

            for (int i = 0; i < m_EmojiRenderers.Count; i++)
            {
                m_EmojiRenderers[i].SetRectClipping(clipRect, validRect);
            }

            if (validRect)
            {
                m_ClipRect = clipRect;
            }
            else
            {
                m_ClipRect = null;
            }
        }

        #endregion

        #region Layout methods

        /// <summary>
        /// While auto refresh is on, each layout pass recomputes the max extent from the parent
        /// layout group before preferred sizes are read.
        /// </summary>
        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();

            if (m_AutoRefreshMaxExtent)
            {
                // Have to calculate this here because the Rebuild isn't called before this.
                RefreshMaxExtent();
            }
        }

        public override void CalculateLayoutInputVertical()
        {
            base.CalculateLayoutInputVertical();

            if (m_AutoRefreshMaxExtent)
            {
                // Have to calculate this here because the Rebuild isn't called before this.
                RefreshMaxExtent();
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Replacements are applied before processing, so the emoji positions index the text as
        /// rendered and the replaced values are scanned for emoji and RTL too. RTL is checked by
        /// the current language, whatever this instance's m_CheckRTL says.
        /// </summary>
        public static ProcessedText GetProcessedTextWithReplacements(string text, KeyValuePair<string, string> replacement, bool richText = false)
        {
            // string.Replace replaces every occurrence of the key. RTL is checked whenever the
            // current language is RTL, and rich text follows the argument rather than this
            // component.
            ProcessedText processed = GetProcessedText(text.Replace(replacement.Key, replacement.Value), Localisation.IsRTLLanguage, richText);
            return processed;
        }

        public static ProcessedText GetProcessedTextWithReplacements(string text, Dictionary<string, string> replacements, bool richText = false)
        {
            // Replacements run in dictionary enumeration order, so a value that contains another
            // key can be replaced again by a later entry.
            foreach (var replacement in replacements)
            {
                text = text.Replace(replacement.Key, replacement.Value);
            }
            ProcessedText processed = GetProcessedText(text, Localisation.IsRTLLanguage, richText);
            return processed;
        }

        /// <summary>
        /// Copies the shared scratch list into a new list, so the result stays valid after later
        /// processing calls.
        /// </summary>
        public static ProcessedText GetProcessedText(string input, bool checkRTL, bool richText) 
        {
            ProcessedText processedText = new ProcessedText();
            ProcessText(input, out processedText.Text, out var replacements, out processedText.IsRTL, checkRTL, richText);
            if (replacements.Count > 0)
            {
                processedText.EmojiReplacements = new List<EmojiReplacement>(replacements);
            }

            return processedText;
        }

        public ProcessedText GetProcessedText(string input)
        {
            // Uses this component's RTL flag and rich-text setting.
            return GetProcessedText(input, m_CheckRTL, supportRichText);
        }

        /// <summary>
        /// Takes text that was processed elsewhere without processing it again. m_IsRTL is set
        /// first because the private overload uses it to decide whether Rebuild must rewrap.
        /// base.text bypasses the overridden setter, so the text property then returns the
        /// unprocessed string when one is given.
        /// </summary>
        public void SetProcessedText(string processedText, List<EmojiReplacement> replacements = null, bool isRTL = false, string unprocessedText = null)
        {
            m_IsRTL = isRTL;
            SetProcessedText(processedText, replacements);

            base.text = unprocessedText ?? processedText;
        }

        public void SetProcessedText(ProcessedText processedText, string unprocessedText = null)
        {
            SetProcessedText(processedText.Text, processedText.EmojiReplacements, processedText.IsRTL, unprocessedText);
        }

        /// <summary>
        /// Asks the handler to add the current list, removing nothing.
        /// </summary>
        public void ReregisterAllEmojis()
        {
            if (EmojiHandler != null && m_EmojiReplacements != null && m_EmojiReplacements.Count > 0)
            {
                EmojiHandler.RequestEmojis(this, m_EmojiReplacements, null);
            }
        }

        [ContextMenu("Deregister Emojis")]
        public void DeregisterAllEmojis()
        {
            if (EmojiHandler != null && m_EmojiReplacements != null && m_EmojiReplacements.Count > 0)
            {
                EmojiHandler.RequestEmojis(this, null, m_EmojiReplacements);
            }
        }

        /// <summary>
        /// Unlike DeregisterAllEmojis, this also forgets the replacements, so OnEnable has nothing
        /// to register again.
        /// </summary>
        public void ClearEmojis()
        {
            DeregisterAllEmojis();
            m_EmojiReplacements.Clear();
        }
        
        #endregion
        
        #region Text Processing methods
        
        /// <summary>
        /// RTL conversion runs before emoji interpretation, so emoji positions index the converted
        /// string that is rendered. When neither step applies, output equals input.
        /// emojiReplacements is always the shared scratch list.
        /// </summary>
        static private void ProcessText(string input, out string output, out List<EmojiReplacement> emojiReplacements, out bool isRTL, bool checkRTL, bool richText)
        {
            output = input;
            emojiReplacements = m_TempPlacements;
            isRTL = false;

            if (checkRTL && Localisation.IsRTLText(input))
            {
                output = Localisation.GetRTLTextForRendering(output, richText);
                isRTL = true;
            }
            
            if (EmojiHandler != null)
            {
                output = Services.UIManager.EmojiHandler.InterpretEmojis(output, m_TempPlacements);
            }
        }

        /// <summary>
        /// Initialize runs first so that m_CheckRTL is forced for RTL languages before it is read.
        /// The override is cleared so that stale wrapped text is never drawn.
        /// </summary>
        private void PreprocessText(string input)
        {
            Initialize();

            m_OverrideTextForRendering = null;
            ProcessText(input, out m_ProcessedText, out m_TempPlacements, out m_IsRTL, m_CheckRTL, supportRichText);
            
            SetProcessedText(m_ProcessedText, m_TempPlacements);

            // Only left-anchored alignments are changed. Centre and right alignments stay as they
            // are, and the change is not undone for later non-RTL text.
            if (Application.isPlaying && m_RightAlignedRTL)
            {
                if (Localisation.IsRTLLanguage || (m_IsRTL && Localisation.IsRTLText(input, true)))
                {
                    if (alignment == TextAnchor.MiddleLeft)
                    {
                        alignment = TextAnchor.MiddleRight;
                    }
                    else if (alignment == TextAnchor.LowerLeft)
                    {
                        alignment = TextAnchor.LowerRight;
                    }
                    else if (alignment == TextAnchor.UpperLeft)
                    {
                        alignment = TextAnchor.UpperRight;
                    }
                }
            }
        }
  
        /// <summary>
        /// Swaps in a new processed string. The handler receives the new list to add and the old
        /// list to remove before m_EmojiReplacements is overwritten. An inactive object only
        /// releases its old emoji. A null replacement list leaves the list empty. When no handler
        /// exists, the list is left as it was.
        /// </summary>
        private void SetProcessedText(string processedText, List<EmojiReplacement> replacements)
        {
            // This can be called in Destroy, so cease any operation in this case
            if (gameObject == null)
            {
                return;
            }
            
            m_ProcessedText = processedText;
            m_OverrideTextForRendering = null;
            m_OverrideTextGenerationSettings = null;
            // Only RTL text or an ellipsis mode needs Rebuild to compute an override string.
            m_RenderingTextDirty = m_IsRTL || m_EllipsisMode != eEllipsisMode.None;
            
            if (EmojiHandler != null)
            {
                if (gameObject.activeInHierarchy)
                {
                    EmojiHandler.RequestEmojis(this, replacements, m_EmojiReplacements);
                }
                else
                {
                    EmojiHandler.RequestEmojis(this, null, m_EmojiReplacements);
                }

                m_EmojiReplacements.Clear();
                if (replacements != null)
                {
                    m_EmojiReplacements.AddRange(replacements);
                }
            }
            
            SetVerticesDirty();
            SetLayoutDirty();
        }
        
        #endregion

        #region Emoji Rendering methods

        /// <summary>
        /// Pushes each renderer's buffered quads to its CanvasRenderer, or clears that renderer
        /// when it has none.
        /// </summary>
        private void UpdateEmojiRenderer()
        {
            if (m_EmojiRenderers == null)
            {
                return;
            }

            for (int i = 0; i < m_EmojiRenderers.Count; i++)
            {
                if (m_EmojiRenderers[i] != null)
                {
                    m_EmojiRenderers[i].Render();
                }
            }
        }

        /// <summary>
        /// Clears what the CanvasRenderers show but keeps the vertex buffers.
        /// </summary>
        private void DisableEmojiRenderers()
        {
            if (m_EmojiRenderers == null)
            {
                return;
            }

            for (int i = 0; i < m_EmojiRenderers.Count; i++)
            {
                if (m_EmojiRenderers[i] != null)
                {
                    m_EmojiRenderers[i].ClearRenderer();
                }
            }
        }

        /// <summary>
        /// Finds the renderer for an atlas page by a linear search, or creates one. A new renderer
        /// gets the next list index, the current material and any stored clip rect.
        /// </summary>
        private EmojiRenderer GetAvailableEmojiRenderer(TexturePage emojiAtlas)
        {
            if (emojiAtlas == null)
            {
                return null;
            }

            for (int i = 0; i < m_EmojiRenderers.Count; i++)
            {
                if (m_EmojiRenderers[i].m_Atlas == emojiAtlas)
                {
                    return m_EmojiRenderers[i];
                }
            }

            // No renderer uses this atlas yet, gotta create a new one. It is a bit expensive to do this, but such is life
            EmojiRenderer renderer = new EmojiRenderer(m_EmojiRenderers.Count, CachedRectTransform, materialForRendering, emojiAtlas);
            if (m_ClipRect != null)
            {
                renderer.SetRectClipping(m_ClipRect.Value, true);
            }
            m_EmojiRenderers.Add(renderer);
            return renderer;
        }

        /// <summary>
        /// True for an empty list; otherwise every emoji needs a texture segment whose load state
        /// is at least Loaded.
        /// </summary>
        private bool AreAllEmojiLoaded()
        {
            for (int i = 0; i < m_EmojiReplacements.Count; i++)
            {
                EmojiSegment segment = m_EmojiReplacements[i].Emoji?.Segment;
                if (segment?.TextureSegment == null || segment.TextureSegment.LoadState < TextureSegment.eLoadState.Loaded)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Hidden methods

        /// <summary>
        /// Works out how much room the parent layout group leaves for this text. Only width is
        /// constrained. For example, a horizontal parent 400 wide, with padding 10 and 10, spacing
        /// 5 and two other children of minimum widths 50 and 30, gives 400 - 20 - 55 - 35 = 290.
        /// </summary>
        private void RefreshMaxExtent()
        {
            // The extent only applies when the parent group is enabled and controls its children's
            // width.
            if (m_ParentLayoutGroup == null || !m_ParentLayoutGroup.enabled || !m_ParentLayoutGroup.childControlWidth)
            {
                return;
            }
            
            Vector2 maxExtent = Vector2.zero;
            RectTransform parentRectTransform = (RectTransform)transform.parent;
            LayoutGroup parent = m_ParentLayoutGroup;
            RectOffset parentPadding = parent.padding;
            
            maxExtent.x = parentRectTransform.rect.width - parentPadding.horizontal;
            maxExtent.y = 0f;

            // A vertical group, or a parent with a single child, only subtracts its padding.
            if (parent is HorizontalLayoutGroup && parentRectTransform.childCount > 1)
            {
                float spacing = m_ParentLayoutGroup.spacing;
                for (int i = 0; i < parentRectTransform.childCount; i++)
                {
                    RectTransform child = (RectTransform)parentRectTransform.GetChild(i);
                    if (!child.gameObject.activeSelf || child == CachedRectTransform)
                    {
                        continue;
                    }

                    if (child.GetComponent<ILayoutElement>() is ILayoutElement layoutElement)
                    {
                        // A child with a LayoutElement counts only when that element is enabled
                        // and not ignoring layout. Any other layout element always counts, and
                        // children without one count their rect width.
                        if (!(layoutElement is LayoutElement le) || (le.enabled && !le.ignoreLayout))
                        {
                            maxExtent.x -= layoutElement.minWidth;
                            maxExtent.x -= spacing;
                        }

                    }
                    else
                    {
                        maxExtent.x -= child.rect.width;
                        maxExtent.x -= spacing;
                    }
                }
            }

            // Passing true keeps auto refresh on for the next layout pass.
            SetMaxExtent(maxExtent, true);
        }

        /// <summary>
        /// Does nothing outside play mode. The text is only marked for rewrapping when RTL or
        /// ellipsis output depends on the new extent.
        /// </summary>
        private void SetMaxExtent(Vector2 extent, bool autoRefresh = false)
        {
            if (!Application.isPlaying)
            {
                return;
            }

            if (m_OverrideMaxExtent != extent)
            {
                m_OverrideMaxExtent = extent;
                
                if (m_IsRTL || m_EllipsisMode != eEllipsisMode.None)
                {
                    m_RenderingTextDirty = true;
                    SetLayoutDirty();
                }
            }

            m_AutoRefreshMaxExtent = autoRefresh;
        }
        
        /// <summary>
        /// Returns text that fits one line of rectWidth. A first pass cuts at the first newline or
        /// the character limit, backs up to a break, and appends an ellipsis and any closing tags;
        /// if that fits, it is returned. Otherwise the kept text is rebuilt from the start, one
        /// word or CJK character at a time, measuring each step with the ellipsis, and stops at the
        /// first step that overflows.
        /// </summary>
        public static string HandleSingleLineEllipsis(TextGenerator textGenerator, TextGenerationSettings tgs, float rectWidth, string text, int charLimit)
        {
            // Some character ranges do not belong with their next character, namely Japanese Hiragana & Katakana, and some characters from Chinese and Korean
            bool isNonSeparatingChar(char c)
            {
                return (c >= 0x3000 && c <= 0x9fff) || (c >= 0xac00 && c <= 0xd7ff) || (c >= 0xf900 && c <= 0xfaff);
            }
            
            TextHolder holder;
            holder.text = text;
            // Overflow mode with zero extents lets GetPreferredWidth report the natural width of
            // the line, unscaled, to compare against rectWidth.
            tgs.horizontalOverflow = HorizontalWrapMode.Overflow;
            tgs.generationExtents = Vector2.zero;
            tgs.scaleFactor = 1f;

            //SingleLine mode takes just the first line and adds an ellipsis to the end
            int index = holder.text.IndexOf('\n'); // First newline
            
            // Rich text shenanigans
            if (tgs.richText)
            {
                // Scans tags up to the newline or end of text. On return, startIndex is the
                // truncation point found by counting visible characters against charLimit.
                int startIndex = 0;
                int endIndex = index >= 0 ? index : holder.text.Length;
                FindTags(ref startIndex, ref endIndex, charLimit, ref holder);
                
                // The truncated index is before the first newline so the index needs updating
                if (index < 0 || startIndex < index)
                {
                    index = startIndex;
                }
            }
            else if (charLimit > 0)
            {
                // For example, a limit of 10 with the first newline at 25 cuts at 10.
                if (index < 0 || charLimit < index)
                {
                    index = charLimit;
                }
            }
            
            // Walks back to the nearest whitespace or CJK character at or before the cut, so that
            // a word is not split. For example, "Hello world again" cut at 8 backs up to the space
            // at 5 and becomes "Hello…". With no break found, it stops at 0.
            if (index < holder.text.Length)
            {
                for (; index > 0; index--)
                {
                    if (char.IsWhiteSpace(holder.text[index]) || isNonSeparatingChar(holder.text[index]))
                    {
                        break;
                    }
                }
            }
            
            m_StringBuilder.Clear();
            m_StringBuilder.Append(holder.text);
            // A cut at or past the last character keeps the whole text with no ellipsis.
            // holder.text becomes the truncated text, and the second pass below works on that.
            if (index >= 0 && index < holder.text.Length - 1)
            {
                m_StringBuilder.Length = index;
                
                holder.text = m_StringBuilder.ToString();
                m_StringBuilder.Append(Ellipsis);
            }

            if (tgs.richText)
            {
                // Closes any tags that are still open at the cut, so the rich text stays balanced.
                string tags = CalculateTags(m_StringBuilder.Length);
                m_StringBuilder.Append(tags);
            }

            if (textGenerator.GetPreferredWidth(m_StringBuilder.ToString(), tgs) < rectWidth)
            {
                return m_StringBuilder.ToString();
            }
            
            // The single line is longer than the rect so we need to go character by character, backwards so we can add tags (the tags could have been completed anywhere on the line)

            m_StringBuilder.Clear();
            // removeLength counts the characters appended in the current pass so that they can be
            // taken out on overflow. closingTag holds the closing tags of the last pass that fit.
            int removeLength = 0;
            int count = 0;
            bool lastIterationSuccessful = true;
            string closingTag = "";
            string openingTag = "";
            for (; count < holder.text.Length; count++)
            {
                // There are two passes to each loop
                // 1. A removal pass. This removes the last char which the ellipse replaced (along with additional previously removed spaces if any)
                // 2. An append pass. It appends additional characters with one being taken up by the ellipsis. If the rect width is too small,
                //    the latest iteration is removed; otherwise, the loop continues.

                // The ellipsis placement is one of a few cases:
                //  - separatable characters. Each CJK character counts as its own word so it needs to be appended one at a time:
                //     ran Apples and\n You...
                // - un-separatable characters. They cannot be removed so they have to be appended at the same time if possible (thankfully there's not too many of them in regular usage).
                //     One　two three　four five　six...
                // - separatable character that cannot be removed since it's the first one. Much like iteration 0, which has no removal pass, only the append pass.
                //    I likely\n need spaces here...

                bool foundWord = false;

                // Find the next set of nonwhitespace characters
                for (; count < holder.text.Length; count++)
                {
                    char c = holder.text[count];

                    if (char.IsWhiteSpace(c))
                    {
                        if (foundWord || lastIterationSuccessful)
                        {
                            count--;
                            break;
                        }
                        foundWord = true;
                    }
                    
                    m_StringBuilder.Append(c);
                    removeLength++;

                    if (isNonSeparatingChar(c))
                    {
                        break;
                    }
                }

                lastIterationSuccessful = false;
                // The ellipsis and any closing tags are appended only for measuring. After a fit
                // they are taken off again, so the next pass appends straight after the kept text.
                m_StringBuilder.Append(Ellipsis);
                if (tgs.richText && m_Tags.Count > 0)
                {
                    openingTag = CalculateTags(count);
                    if (!string.IsNullOrEmpty(openingTag))
                    {
                        m_StringBuilder.Append(openingTag);
                    }
                }
                
                if (textGenerator.GetPreferredWidth(m_StringBuilder.ToString(), tgs) > rectWidth)
                {
                    if (tgs.richText)
                    {
                        // Remove the tags we appended this iteration
                        m_StringBuilder.Remove(m_StringBuilder.Length - openingTag.Length, openingTag.Length);
                    }
                    // The ellipsis sits after this pass's characters, so removing removeLength
                    // characters just before it leaves the last fitting text followed by the
                    // ellipsis.
                    m_StringBuilder.Remove(m_StringBuilder.Length - removeLength - 1, removeLength);
                    
                    if (tgs.richText)
                    {
                        // Add the tags from the last iteration
                        m_StringBuilder.Append(closingTag);
                    }
                    
                    break;
                }
                else
                {
                    if (tgs.richText)
                    {
                        // Remove the tags we appended this iteration, but keep them for the next iteration for the fail case
                        m_StringBuilder.Remove(m_StringBuilder.Length - openingTag.Length, openingTag.Length);
                        closingTag = openingTag;
                        openingTag = "";
                    }
                }

                // Removes the trial ellipsis after a pass that fit.
                m_StringBuilder.Remove(m_StringBuilder.Length - 1, 1);
                
                removeLength = 0;
            }

            return m_StringBuilder.ToString();
        }

        /// <summary>
        /// Returns the closing tags for tags still open at charIndex, innermost first. For example,
        /// with tags b, i and /i before the index, only b remains on the stack, so b's closing tag
        /// is returned. It reads m_Tags, so FindTags must have run earlier for the same text.
        /// </summary>
        internal static string CalculateTags(int charIndex)
        {
            string closingTag = "";

            m_TagStack.Clear();
            for (int i = 0; i < m_Tags.Count; i++)
            {
                RichTextFixer.Tag tag = m_Tags[i];
                // FindTags adds tags in text order, so the first tag that ends after the index
                // stops the walk.
                if (charIndex < tag.End)
                {
                    break;
                }

                if (tag.Type == RichTextFixer.eTagType.OPENING)
                {
                    m_TagStack.Push(tag);
                }
                else if (tag.Type == RichTextFixer.eTagType.CLOSING && m_TagStack.Count > 0)
                {
                    m_TagStack.Pop();
                }
            }
            while (m_TagStack.Count > 0)
            {
                closingTag += m_TagStack.Pop().GetClosingTag();
            }

            return closingTag;
        }
        
        /// <summary>
        /// Scans holder.text from reference up to reference2 and records the supported tags in
        /// m_Tags. Text between tags, and the full text of unsupported tags, counts toward the
        /// limit, while supported tags do not. On return, reference is the truncation index. For
        /// example, with limit 5, "ab&lt;b&gt;cdefg&lt;/b&gt;" stops at 8, after "ab&lt;b&gt;cde".
        /// </summary>
        private static void FindTags(ref int reference, ref int reference2, int limit, ref TextHolder holder)
        {
            m_Tags.Clear();
                
            // Limit is TMP's upper text length limit. Due to the rich text tags, this is not 1:1 with the visible text length, so this limit is used to calculate a better truncation location.
            int textLength = 0;
            bool truncated = false;
                
            while (reference < reference2)
            {
                RichTextFixer.FindTag(holder.text, reference, out var tag, reference2);

                if (tag.Type == RichTextFixer.eTagType.NONE)
                {
                    break;
                }

                if (limit > 0)
                {
                    // The next tag would pass the limit. The cut lands at the tag's start if the
                    // limit allows it there, or otherwise inside the plain text before the tag.
                    if (textLength + tag.End - reference + 1 > limit)
                    {
                        if (textLength + tag.Start - reference <= limit)
                        {
                            textLength += tag.Start - reference;
                            reference = tag.Start;
                        }
                        else
                        {
                            reference += limit - textLength;
                            textLength = limit;
                        }

                        truncated = true;
                        break;
                    }
                }

                if (!RichTextFixer.IsUnityTextSupportedTag(tag.HashCode))
                {
                    textLength += tag.End - reference + 1;
                    reference = tag.End + 1;
                    continue;
                }

                m_Tags.Add(tag);
                textLength += tag.Start - reference;
                reference = tag.End + 1;
            }

            if (!truncated && limit > 0 && textLength < limit)
            {
                // When the scan reaches no tag past the limit, reference moves on by the unused
                // part of the limit through plain text. For example, a limit of 10 with no tags
                // moves it to 10.
                reference += limit - textLength;
            }
        }

        /// <summary>
        /// Owns a hidden child GameObject with a CanvasRenderer under the text's transform and
        /// draws every emoji quad from one atlas page. Quads gather in the VertexHelper during
        /// OnPopulateMesh and reach the screen in Render.
        /// </summary>
        private class EmojiRenderer
        {
            static readonly int s_Layer = LayerMask.NameToLayer("UI"); // You can hardcode UI layer here if you want

            readonly VertexHelper m_VertexHelper;
            CanvasRenderer m_CanvasRenderer;
            public TexturePage m_Atlas;
            Material m_Material;
        
            public EmojiRenderer(int index, Transform rendererParent, Material material, TexturePage atlas)
            {
                m_VertexHelper = new VertexHelper();

                var cachedGameObject = new GameObject(ZString.Format(EMOJI_RENDERER_OBJECT_NAME, index));
                // Puts the child on the layer named "UI", looked up once for all renderers.
                cachedGameObject.layer = s_Layer;

                m_CanvasRenderer = cachedGameObject.AddComponent<CanvasRenderer>();
                m_CanvasRenderer.hideFlags = HideFlags.DontSave;
                // DontSave keeps the child and its renderer out of saved scenes and prefabs.
                cachedGameObject.hideFlags = HideFlags.DontSave;

                // Keeping local values puts the child at the text's origin, so vertices in the
                // text's local space line up.
                cachedGameObject.transform.SetParent(rendererParent, false);
                SetMaterial(material);
                SetAtlas(atlas);
            }

            /// <summary>
            /// A null atlas is ignored. Otherwise the texture-change subscription moves from the
            /// old page to the new one, and the old geometry is cleared.
            /// </summary>
            public void SetAtlas(TexturePage atlas)
            {
                if (atlas != null)
                {
                    if (m_Atlas != null)
                    {
                        m_Atlas.OnTextureChangedEvent -= OnEmojiAtlasResized;
                    }

                    ClearVertexHelper();
                    ClearRenderer();

                    m_Atlas = atlas;
                    m_Atlas.OnTextureChangedEvent += OnEmojiAtlasResized;
                }
            }

            /// <summary>
            /// The material is stored so that Render can set it again each time it draws.
            /// </summary>
            public void SetMaterial(Material material)
            {
                if (m_CanvasRenderer != null)
                {
                    m_Material = material;

                    m_CanvasRenderer.materialCount = 1;
                    m_CanvasRenderer.SetMaterial(material, 0);
                }
            }

            public void SetRectClipping(Rect rect, bool valid)
            {
                if (valid)
                {
                    m_CanvasRenderer.EnableRectClipping(rect);
                }
                else
                {
                    m_CanvasRenderer.DisableRectClipping();
                }
            }

            /// <summary>
            /// Fills the single shared work mesh from this renderer's vertices just before SetMesh,
            /// then binds this page's texture. An empty buffer clears the renderer instead.
            /// </summary>
            public void Render()
            {
                if (m_Atlas != null)
                {
                    if (m_VertexHelper.currentVertCount > 0)
                    {
                        m_CanvasRenderer.materialCount = 1;
                        m_CanvasRenderer.SetMaterial(m_Material, 0);
                        m_VertexHelper.FillMesh(EmojiWorkMesh);
                        m_CanvasRenderer.SetMesh(EmojiWorkMesh);
                        m_CanvasRenderer.SetTexture(m_Atlas.TextureHandle);
                    }
                    else
                    {
                        ClearRenderer();
                    }
                }
            }

            public void AddUIVertexQuad(UIVertex[] vertices)
            {
                m_VertexHelper.AddUIVertexQuad(vertices);
            }

            /// <summary>
            /// Unsubscribes from the atlas, then destroys the child. In play mode the destruction
            /// is deferred; in edit mode it is immediate, because Destroy is not allowed there.
            /// </summary>
            public void OnDestroy()
            {
                if (m_Atlas != null)
                {
                    m_Atlas.OnTextureChangedEvent -= OnEmojiAtlasResized;
                }
                
                if (Application.isPlaying)
                {
                    if (m_CanvasRenderer != null)
                    {
                        Destroy(m_CanvasRenderer.gameObject);
                    }
                }
                else
                {
                    if (m_CanvasRenderer != null)
                    {
                        DestroyImmediate(m_CanvasRenderer.gameObject);
                    }
                }
            }
            
            public void ClearVertexHelper()
            {
                m_VertexHelper.Clear();
            }

            public void ClearRenderer()
            {
                if (m_CanvasRenderer != null)
                {
                    m_CanvasRenderer.Clear();
                }
            }

            /// <summary>
            /// When the atlas texture is replaced, the renderer switches to the new texture without
            /// rebuilding its quads.
            /// </summary>
            private void OnEmojiAtlasResized(Texture2D texture)
            {
                m_CanvasRenderer.SetTexture(texture);
            }
        }
        #endregion

        /// <summary>
        /// Calculation methods. When dealing with Emojis, the Emojis must be injected into the input for height/width calculations,
        /// as they are individually sized
        /// </summary>

        #region Prefered Width/Height methods

        private void Initialize()
        {
            // Runs once, from Awake or the first PreprocessText, whichever comes first.
            if (m_Initialized)
            {
                return;
            }

            if (Application.isPlaying && Localisation.IsRTLLanguage)
            {
                m_CheckRTL = true;
            }
            
            if (Application.isPlaying && transform.parent != null)
            {
                // The parent group is looked up once. Auto refresh starts only when no manual
                // extent is set.
                m_ParentLayoutGroup = transform.parent.GetComponent<HorizontalOrVerticalLayoutGroup>();
                if (m_OverrideMaxExtent == Vector2.zero)
                {
                    m_AutoRefreshMaxExtent = true;
                }
            }

            m_Initialized = true;
        }
        
        public float GetPreferredWidth(Vector2 extent)
        {
            return CalculatePreferredWidth(extent, DisplayedText);
        }

        public float GetPreferredHeight(Vector2 extent)
        {
            return CalculatePreferredHeight(extent, DisplayedText);
        }

        /// <summary>
        /// Measured at the current width with no height limit. With process true, the text first
        /// goes through this component's processing; with false, it is measured as given.
        /// </summary>
        public float GetPreferredWidth(string text, bool process = true)
        {
            Vector2 size = GetPixelAdjustedRect().size;
            size.y = 0f;
            return GetPreferredWidth(size, text, process);
        }

        public float GetPreferredHeight(string text, bool process = true)
        {
            // Zero extents leave both axes unconstrained unless m_OverrideMaxExtent sets the
            // width.
            Vector2 size = Vector2.zero;
            return GetPreferredHeight(size, text, process);
        }

        public float GetPreferredWidth(ProcessedText text)
        {
            Vector2 size = GetPixelAdjustedRect().size;
            size.y = 0f;
            return GetPreferredWidth(size, text);
        }

        public float GetPreferredHeight(ProcessedText text)
        {
            Vector2 size = Vector2.zero;
            return GetPreferredHeight(size, text);
        }

        public float GetPreferredWidth(Vector2 extent, string text, bool process = true)
        {
            if (process)
            {
                return CalculatePreferredWidth(extent, GetProcessedText(text).Text);
            }
            else
            {
                return CalculatePreferredWidth(extent, text);
            }
        }

        public float GetPreferredHeight(Vector2 extent, string text, bool process = true)
        {
            if (process)
            {
                return CalculatePreferredHeight(extent, GetProcessedText(text).Text);
            }
            else
            {
                return CalculatePreferredHeight(extent, text);
            }
        }

        public float GetPreferredWidth(Vector2 extent, ProcessedText text)
        {
            return CalculatePreferredWidth(extent, text.Text);
        }

        public float GetPreferredHeight(Vector2 extent, ProcessedText text)
        {
            return CalculatePreferredHeight(extent, text.Text);
        }

        /// <summary>
        /// Only the override width applies here. The cached RTL settings are used only when text is
        /// the same string instance as DisplayedText, with the extents replaced. Dividing by
        /// pixelsPerUnit converts the generator's pixels into units.
        /// </summary>
        private float CalculatePreferredHeight(Vector2 extent, string text)
        {
            if (m_OverrideMaxExtent.x > 0)
            {
                extent.x = m_OverrideMaxExtent.x;
            }

            TextGenerationSettings generationSettings;
            
            // We might have a cached settings for this text. This can occur when the width of the rect is implicit, like in an Horizontal Layout Group (and arabian strings enabled)
            if (m_OverrideTextGenerationSettings != null && ReferenceEquals(DisplayedText, text))
            {
                generationSettings = m_OverrideTextGenerationSettings.Value;
                generationSettings.generationExtents = extent;
            }
            else
            {
                generationSettings = GetGenerationSettings(extent);
            }

            return cachedTextGeneratorForLayout.GetPreferredHeight(text, generationSettings) / pixelsPerUnit;
        }

        /// <summary>
        /// Same as the height calculation, except that both override axes apply.
        /// </summary>
        private float CalculatePreferredWidth(Vector2 extent, string text)
        {
            if (m_OverrideMaxExtent.x > 0)
            {
                extent.x = m_OverrideMaxExtent.x;
            }

            if (m_OverrideMaxExtent.y > 0)
            {
                extent.y = m_OverrideMaxExtent.y;
            }

            TextGenerationSettings generationSettings;
            
            // We might have a cached settings for this text. This can occur when the width of the rect is implicit, like in an Horizontal Layout Group (and arabian strings enabled)
            if (m_OverrideTextGenerationSettings != null && ReferenceEquals(DisplayedText, text))
            {
                generationSettings = m_OverrideTextGenerationSettings.Value;
                generationSettings.generationExtents = extent;
            }
            else
            {
                generationSettings = GetGenerationSettings(extent);
            }

            return cachedTextGeneratorForLayout.GetPreferredWidth(text, generationSettings) / pixelsPerUnit;
        }

        #endregion

        /// <summary>
        /// Updated on each OnPopulateMesh.
        /// </summary>
        public bool IsTextCutOff
        {
            get
            {
                return m_IsTextCutOff;
            }
        }

        /// <summary>
        /// Counts glyphs with positive width as visible and compares that count with the text
        /// length minus the characters EmojiHandler reports as non-printable. For example, a
        /// 3-character string with only 2 visible glyphs counts as cut off.
        /// </summary>
        public bool CheckTextCutOff(TextGenerator textGenerator, string text)
        {
            // TextGenerator.characterCountVisible can't be relied on to work with emojis (It will return 1 character if the first character is an emoji)
            // In fact, relying on this method for a lot of reasons is a bad idea, so this function is a tidied up copy of what happens in the real text component

            // Step 1 - Calculate visible characters manually (the real implementation does this in textGenerator.characterCountVisible)
            int actualTextLength = text.Length - EmojiHandler.GetNonPrintableCharCount(text, false);
            int visibleTextLength = 0;

            IList<UICharInfo> characters = textGenerator.characters;
            for (int i = 0; i < characters.Count; i++)
            {
                if (characters[i].charWidth > 0)
                {
                    visibleTextLength++;
                }
            }

            // Step 2 - Compare the number of actual characters against the # of visible characers in the TextGenerator generated character count
            return actualTextLength > visibleTextLength;
        }
    }
}
