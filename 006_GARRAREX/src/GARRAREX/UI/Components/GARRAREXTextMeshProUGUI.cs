/*
 * A TextMeshPro UI text that feeds its base class a processed copy of its string, adding
 * right-to-left handling, emoji substitution and localisation. Assigning text or a localisation
 * key stores the raw string and marks the rendering text dirty. FinalizeRenderingText then lazily
 * processes it, picks an RTL-aware alignment and, when RTL wrapping is dirty, re-wraps it to
 * GetMaxExtents before ParseInputText hands it to TextMeshPro. Emoji replacements are indexed by
 * raw position in a static lookup that ParseUnicodeChar reads, so every measurement or parse fills
 * that lookup first. Max extents can be overridden per axis or, under a layout group, recomputed
 * from the parent's width during layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using Brivator;
using GARRAREX.Testing;
using GARRAREX.UI.Emoji;
using GARRAREX.UI.Style;
using GARRAREX.UI.Data;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using HorizontalWrapMode = UnityEngine.HorizontalWrapMode;
using VerticalWrapMode = UnityEngine.VerticalWrapMode;

namespace GARRAREX.UI.Components
{
    [SelectionBase]
    public class GARRAREXTextMeshProUGUI : TextMeshProUGUI, IRemoteTestableComponent, IOwnableComponent
    {
        #region Public Properties and Variables
        [SerializeField] private string m_Localise = string.Empty; //[Localisation key] loaded in Awake
        [SerializeField] private bool m_LocaliseUpper = false;
        /// <summary>
        /// Any negative value has every bit set, so every FontRegions test in CanRegionBestFit
        /// matches; a positive mask such as 10 (2 | 8) matches only English and French.
        /// </summary>
        [SerializeField] private int m_BestFitRegions = -1; // Negative will result in all regions to be best fit cacheable.
        [SerializeField] protected bool m_CheckRTL;
        [SerializeField] private bool m_RightAlignedRTL;
        [SerializeField] protected Vector2 m_OverrideMaxExtent = Vector2.zero;
        [SerializeField] protected bool m_AdvancedSettings;
        [SerializeField] private UnityEvent<string> OnHyperlinkTriggered;
        /// <summary>
        /// Float driven by the DOTween in AnimateNumeralText; it is floored to an int for display
        /// on each update.
        /// </summary>
        private float m_TextAnimationValue = 0f;
        /// <summary>
        /// Raised after every assignment to base.text made through SetTextGARRAREXInternal,
        /// including localisation refreshes and each step of the text tweens.
        /// </summary>
        public event Action m_TextSetEvent;

        public Component OwnerComponent { get; set; }

        public bool CheckRTL   
        {
            get => m_CheckRTL;
            // Only RTL text is re-dirtied, because RTL detection and wrapping is all that this
            // flag changes for rendering.
            set
            {
                if (m_CheckRTL != value)
                {
                    m_CheckRTL = value;
                    if (Localisation.IsRTLText(text))
                    {
                        this.SetAllDirty();
                    }
                }
            }
        }

        [Flags]
        public enum FontRegions
        {
            /// <summary>
            /// Bit 0 is left unused, so English starts at 2.
            /// </summary>
            English = 1 << 1,
            USEnglish = 1 << 2,
            French = 1 << 3,
            Spanish = 1 << 4,
            Italian = 1 << 5,
            German = 1 << 6,
            Japanese = 1 << 7,
            Russian = 1 << 8,
            Korean = 1 << 9,
            Portuguese = 1 << 10,
            Indonesian = 1 << 11,
            ChineseSimplified = 1 << 12,
            ChineseTraditional = 1 << 13,
            Arabic = 1 << 14,
        }

        public Vector2 OverrideMaxExtent
        {
            get => m_OverrideMaxExtent;
            // Assigning here calls SetMaxExtent without auto refresh, so a manual extent also
            // stops the layout-driven refresh set up in Awake.
            set => SetMaxExtent(value);
        }

        public bool IsLayoutDirty => m_isLayoutDirty;

        public override string text
        {
            get => base.text;
            // Assigning text clears the localisation key and the cached processed text, so a later
            // language refresh will not overwrite it.
            set => SetTextGARRAREXInternal(value);
        }

        public string LocalisationKey
        {
            get => m_Localise;
            set
            {
                m_Localise = value;
                SetLocalisation();
            }
        }

        public bool LocalisationUpper
        {
            get => m_LocaliseUpper;
            set
            {
                m_LocaliseUpper = value;
                SetLocalisation();
            }
        }

        public Dictionary<string, object> LocalisationKeyDict
        {
            // Write-only: picks the entry whose key is the current language's name; when none
            // exists it logs an error and leaves the text unchanged.
            set
            {
                string languageType = Localisation.m_LanguageType[(int)Localisation.GetLanguage];
                if (value.ContainsKey(languageType))
                {
                    text = value[languageType].ToString();
                    return;
                }
                LogService.LogError("Failed to find localisation!");
            }
        }
        #endregion

        #region Private Properties and Variable
        /// <summary>
        /// Emoji codes this instance collected during its last parse, filled by ParseUnicodeChar
        /// and traded with the emoji handler in ParseInputText.
        /// </summary>
        private HashSet<int> m_EmojiKeys = new HashSet<int>();
        /// <summary>
        /// Static scratch set shared by all instances; it holds the previous keys only for the
        /// duration of one ParseInputText call.
        /// </summary>
        private static HashSet<int> m_TempEmojiKeys = new HashSet<int>();
        private static readonly Color s_DefaultColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        /// <summary>
        /// Processed form of the current text; null means FinalizeRenderingText must process
        /// base.text again.
        /// </summary>
        private ProcessedText? m_ProcessedText;
        /// <summary>
        /// String actually given to TextMeshPro: the processed text, possibly re-wrapped for RTL.
        /// </summary>
        private string m_RenderingText;
        private bool m_IsRenderingTextDirty = true;
        /// <summary>
        /// Set when an RTL layout may have changed (new text, size, font size or extent) so the
        /// wrap fix runs again.
        /// </summary>
        private bool m_IsRTLWrappingDirty;
        /// <summary>
        /// True only while the extent is being derived from the parent layout group; SetMaxExtent
        /// resets it on each call.
        /// </summary>
        private bool m_AutoRefreshMaxExtent;
        private RectTransform m_CachedRectTransform;
        private HorizontalOrVerticalLayoutGroup m_ParentLayoutGroup;
        /// <summary>
        /// Distinct objects currently asking for forced culling; lazily created on first
        /// registration.
        /// </summary>
        private HashSet<object> m_ForceCullingReferences;

        public override string RenderingText
        {
            // Reading the value forces processing and wrapping to be up to date, so it can run the
            // wrap fixer as a side effect.
            get
            {
                FinalizeRenderingText();
                return m_RenderingText;
            }
        }

        private static bool EmojiReady
        {
            // False when the UI manager is absent or its emoji handler is null, not initialised or
            // disabled, so callers skip all emoji requests.
            get
            {
                if (!Services.Ref.UIManager.Exists)
                {
                    return false;
                }

                EmojiHandler emojiHandler = Services.UIManager.EmojiHandler;
                return emojiHandler != null && emojiHandler.IsInitialized && emojiHandler.IsEnabled;
            }
        }
        /// <summary>
        /// Static and shared by every instance, keyed by raw character position; each measurement
        /// or parse clears and refills it, so it only reflects the replacements of the most recent
        /// call.
        /// </summary>
        private static Dictionary<int, EmojiReplacement> m_ProcessedEmojiReplacementsLookup = new Dictionary<int, EmojiReplacement>();
        #endregion

        #region Public Methods

        public void SetSizeToPreferredSize(bool horizontal = true, bool vertical = true)
        {
            // Sizes along the current anchors; preferredWidth and preferredHeight come from the
            // TextMeshPro base class.
            RectTransform rectTransform = this.rectTransform;
            
            if (horizontal)
            {
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, preferredWidth);
            }
            if(vertical)
            {
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, preferredHeight);
            }
        }

        public float GetPreferredWidth(Vector2 extent)
        {
            // RenderingText is already processed, so it is passed with process false to avoid
            // processing it twice.
            return GetPreferredWidth(extent, RenderingText, false);
        }

        public float GetPreferredHeight(Vector2 extent)
        {
            return GetPreferredHeight(extent, RenderingText, false);
        }

        public Vector2 GetPreferredSize(Vector2 extent)
        {
            // Unlike the width and height forms above, this passes true, so the rendered text goes
            // through the processor again.
            return GetPreferredSize(extent, RenderingText, true);
        }

        public float GetPreferredWidth(string text, bool process = true)
        {
            Vector2 extent = GetMaxExtents();
            // Height is made unbounded so that only the width limits wrapping; the width still
            // honours any override extent.
            extent.y = float.PositiveInfinity;
            return GetPreferredWidth(extent, text, process);
        }
        
        public float GetPreferredHeight(string text, bool process = true)
        {
            Vector2 extent = GetMaxExtents();
            extent.y = float.PositiveInfinity;
            return GetPreferredHeight(extent, text, process);
        }

        public float GetPreferredWidth(ProcessedText text)
        {
            Vector2 extent = GetMaxExtents();
            extent.y = float.PositiveInfinity;
            return GetPreferredWidth(extent, text);
        }
        
        public float GetPreferredHeight(ProcessedText text)
        {
            Vector2 extent = GetMaxExtents();
            extent.y = float.PositiveInfinity;
            return GetPreferredHeight(extent, text);
        }
        
        public Vector2 GetPreferredSize(ProcessedText text)
        {
            Vector2 extent = GetMaxExtents();
            extent.y = float.PositiveInfinity;
            return GetPreferredSize(extent, text);
        }

        public float GetPreferredWidth(Vector2 extent, string text, bool process = true)
        {
            // With process false the string is measured as given, with no emoji replacements and
            // no RTL flag.
            ProcessedText processedText = (process ? GetProcessedText(text) : new ProcessedText { Text = text });
            return CalculatePreferredWidth(extent, processedText);
        }

        public float GetPreferredHeight(Vector2 extent, string text, bool process = true)
        {
            ProcessedText processedText = (process ? GetProcessedText(text) : new ProcessedText { Text = text });
            return CalculatePreferredHeight(extent, processedText);
        }

        public Vector2 GetPreferredSize(Vector2 extent, string text, bool process = true)
        {
            ProcessedText processedText = (process ? GetProcessedText(text) : new ProcessedText { Text = text });
            return CalculatePreferredSize(extent, processedText);
        }

        public float GetPreferredWidth(Vector2 extent, ProcessedText text)
        {
            return CalculatePreferredWidth(extent, text);
        }

        public float GetPreferredHeight(Vector2 extent, ProcessedText text)
        {
            return CalculatePreferredHeight(extent, text);
        }

        public Vector2 GetPreferredSize(Vector2 extent, ProcessedText text)
        {
            return CalculatePreferredSize(extent, text);
        }

        private float CalculatePreferredHeight(Vector2 extent, ProcessedText processedText)
        {
            // The static lookup must hold these replacements before the base measurement, since
            // ParseUnicodeChar reads it while the text is laid out.
            PopulateEmojiIndexLookup(processedText.EmojiReplacements);
            return base.CalculatePreferredHeight(processedText.Text, extent);
        }

        private float CalculatePreferredWidth(Vector2 extent, ProcessedText processedText)
        {
            PopulateEmojiIndexLookup(processedText.EmojiReplacements);
            return base.CalculatePreferredWidth(processedText.Text, extent);
        }

        private Vector2 CalculatePreferredSize(Vector2 extent, ProcessedText processedText)
        {
            PopulateEmojiIndexLookup(processedText.EmojiReplacements);
            return GetPreferredValues(processedText.Text, extent.x, extent.y);
        }

        public IComponentStatus GetComponentStatus()
        {
            // A snapshot of the component at call time; reading RenderingText for it may finalise
            // the text.
            return new Status(this);
        }

        public void SetProcessedText(string processedText, List<EmojiReplacement> replacements = null, bool isRTL = false, string unprocessedText = null)
        {
            // Lets a caller supply text it has already processed, skipping ProcessedTextFactory;
            // the unprocessedText argument is not read here.
            ProcessedText forceProcessedText = new ProcessedText { Text = processedText, EmojiReplacements = replacements, IsRTL = isRTL };
            SetProcessedTextInternal(forceProcessedText);
        }

        public void SetProcessedText(ProcessedText processedText, string unprocessedText = null)
        {
            SetProcessedTextInternal(processedText);
        }

        private ProcessedText GetProcessedText(string input)
        {
            // RTL processing is requested when either this text opts in or the current language is
            // RTL.
            return ProcessedTextFactory.GetProcessedText(input, m_CheckRTL || Localisation.IsRTLLanguage, richText);
        }
        
        private void SetProcessedTextInternal(ProcessedText processedText)
        {
            m_ProcessedText = processedText;
            // Only RTL text needs its wrapping recomputed for the new string.
            m_IsRTLWrappingDirty = processedText.IsRTL;
            // Passing false keeps the processed text just stored, instead of discarding it as a
            // plain text assignment would; the localisation key is still cleared.
            SetTextGARRAREXInternal(processedText.Text, false /* disposeProcessedText */);
        }

        /// <summary>
        /// Copies size, best-fit range and line spacing from the preset; font, colour and alignment
        /// are left as they are.
        /// </summary>
        public void SetTextStyle(TextStyleLibrary.eTextStyle style)
        {
            TextStyleLibrary.TextPreset preset = TextStyleLibrary.GetPreset(style);
            fontSize = preset.FontSize;
            fontSizeMax = preset.BestFitMax;
            fontSizeMin = preset.BestFitMin;
            lineSpacing = preset.LineSpacing;
        }

        public void SetColour(string htmlColour, Color defaultColour)
        {
            // Both an empty string and an unparsable one fall back to defaultColour.
            if (string.IsNullOrEmpty(htmlColour))
            {
                color = defaultColour;
                return;
            }

            bool result = ColorUtility.TryParseHtmlString(htmlColour, out Color newColour);
            color = result ? newColour : defaultColour;
        }

        public void AnimateNumeralText(int from, int to, float duration, Ease ease = Ease.Linear)
        {
            // Shows the start value at once, before the tween's first update.
            text = from.ToString();
            m_TextAnimationValue = from;
            
            DOTween.To(() => m_TextAnimationValue, (x) =>
            {
                m_TextAnimationValue = x;
                // Floors each step, so going from 0 to 10 a value of 3.7 shows "3"; every update
                // goes through the text setter, clearing the localisation key.
                text = Mathf.FloorToInt(m_TextAnimationValue).ToString();
            }, to, duration).SetEase(ease).Play();
        }

        public void AnimateText(string endStr, float duration, Ease ease = Ease.Linear)
        {
            // Starting from empty lets DOTween's string tween reveal endStr over the duration;
            // each step is a full text assignment.
            text = "";

            DOTween.To(() => text, x => text = x, endStr, duration).SetEase(ease).Play();
        }
        #endregion

        #region Override Methods

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            // Runs after the base pass so that, inside a layout group, the width limit is
            // recomputed whenever layout is rebuilt.
            if (m_AutoRefreshMaxExtent)
            {
                RefreshMaxExtent();
            }
        }

        public override void CalculateLayoutInputVertical()
        {
            base.CalculateLayoutInputVertical();
            if(m_AutoRefreshMaxExtent)
            {
                RefreshMaxExtent();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            
            // The RTL override and layout-group lookup only happen in play mode; edit mode keeps
            // the serialised values.
            if (Application.isPlaying)
            {
                if (Localisation.IsRTLLanguage)
                {
                    m_CheckRTL = true;
                }

                if (transform.parent != null)
                {
                    m_ParentLayoutGroup = transform.parent.GetComponent<HorizontalOrVerticalLayoutGroup>();

                    // Only a text without an explicit extent follows its parent; a serialised
                    // non-zero extent disables auto refresh.
                    if (m_OverrideMaxExtent == Vector2.zero)
                    {
                        m_AutoRefreshMaxExtent = true;
                    }
                }
            }

            if (Localisation.IsRTLLanguage)
            {
                m_CheckRTL = true;
            }

            if (enableAutoSizing)
            {
                // Auto sizing set in the inspector is turned off when the current language's bit
                // is absent from the region mask.
                enableAutoSizing = CanRegionBestFit((FontRegions)m_BestFitRegions);
            }
            // Raycasts are always disabled here; hyperlink hits are found through
            // CheckPositionIntersectsWithHyperlink instead.
            raycastTarget = false;

            // Last, so the RTL flag and auto-sizing decision are in place before the localised
            // text is assigned.
            SetLocalisation();
        }

        public void CheckPositionIntersectsWithHyperlink(Vector2 inputPosition)
        {
            // Does nothing until an inspector or RegisterHyperlinkListener listener exists.
            if (OnHyperlinkTriggered != null)
            {
                var linkIndex = TMP_TextUtilities.FindIntersectingLink(this, inputPosition, Services.UIManager.UICamera);
                // FindIntersectingLink returns -1 on a miss; the upper bound check also guards
                // against stale link info.
                if(linkIndex >= 0 && linkIndex < textInfo.linkInfo.Length)
                {
                    string linkID = textInfo.linkInfo[linkIndex].GetLinkID();
                    OnHyperlinkTriggered.Invoke(linkID);
                }
            }
        }

        protected override void OnEnable()
        {
            // Re-requests the emoji codes collected while enabled before, ahead of the base
            // enable.
            if (EmojiReady)
            {
                Services.UIManager.EmojiHandler.RequestEmojis(this, m_EmojiKeys);
            }
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            if (EmojiReady)
            {
                // Passes the same keys in the third argument with null in the second, the order
                // ParseInputText uses for the previous frame's keys.
                Services.UIManager.EmojiHandler.RequestEmojis(this, null, m_EmojiKeys);
            }
            base.OnDisable();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            // RTL wrapping is baked into the rendering string, so a size change requires
            // re-wrapping; other text relies on TextMeshPro's own wrapping.
            if (m_ProcessedText.HasValue && m_ProcessedText.Value.IsRTL)
            {
                m_IsRTLWrappingDirty = true;
            }
            base.OnRectTransformDimensionsChange();
        }

        public void RegisterHyperlinkListener(UnityAction<string> listener)
        {
            // Creates the event when none was serialised, so code-registered listeners work on any
            // instance.
            if (OnHyperlinkTriggered == default(UnityEvent<string>))
            {
                OnHyperlinkTriggered = new UnityEvent<string>();
            }
            OnHyperlinkTriggered.AddListener(listener);
        }

        protected override async void ParseInputText()
        {
            // Guarantees m_ProcessedText has a value, which the next line relies on.
            FinalizeRenderingText();
            PopulateEmojiIndexLookup(m_ProcessedText.Value.EmojiReplacements);
            
            bool isReady = EmojiReady;
            if (isReady)
            {
                // The old keys are moved aside and the live set cleared so the base parse, through
                // ParseUnicodeChar, rebuilds it from scratch.
                m_TempEmojiKeys.Clear();
                foreach (int key in m_EmojiKeys)
                {
                    m_TempEmojiKeys.Add(key);
                }
                m_EmojiKeys.Clear();
            }
            
            // Cleared so that this parse is treated as a render parse rather than a measurement.
            m_isCalculatingPreferredValues = false;
            base.ParseInputText();
            
            if (isReady)
            {
                // Hands the handler both the newly collected keys and the previous ones in one
                // call.
                Services.UIManager.EmojiHandler.RequestEmojis(this, m_EmojiKeys, m_TempEmojiKeys);
            }
        }
        
        protected override void OnPreRenderCanvas()
        {
            if (EmojiReady)
            {
                Services.UIManager.EmojiHandler.UpdateSpriteAssets();
            }
            base.OnPreRenderCanvas();
        }

        protected override void OnPreRenderTextInternal(TMP_TextInfo info)
        {
            // No emojis collected means nothing to hide.
            if (m_EmojiKeys.Count < 1)
            {
                return;
            }

            bool emojisReady = true;
            foreach (int emojiKey in m_EmojiKeys)
            {
                // A single emoji still loading is enough to hide all sprite meshes, so emojis
                // never appear partially.
                if (!Services.UIManager.EmojiHandler.GetEmojiData(emojiKey).IsLoadingFinished)
                {
                    emojisReady = false;
                    break;
                }
            }

            if (emojisReady)
            {
                return;
            }
            
            TMP_MeshInfo[] meshInfo = info.meshInfo;
            // Starting at 1 leaves the first mesh untouched; of the rest, only meshes drawn from a
            // sprite asset have their vertex count zeroed for this render.
            for (int i = 1; i < info.materialCount; i++)
            {
                if (m_materialReferences[i].spriteAsset != null)
                {
                    meshInfo[i].vertexCount = 0;
                }
            }
        }
        
        protected override TMP_TextElement GARRAREXGetTextElement(uint unicode, TMP_FontAsset fontAsset, FontStyles fontStyle, FontWeight fontWeight, out bool isUsingAlternativeTypeface)
        {
            isUsingAlternativeTypeface = false;
            
            const uint UPPER_CASE_UNICODE = 1048576;

            // Code points at or above this constant are looked up first in the default sprite
            // asset and fall back to the font only when no sprite matches.
            if (unicode >= UPPER_CASE_UNICODE)
            {
                if (TMP_Settings.defaultSpriteAsset != null)
                {
                    TMP_SpriteCharacter sprite = TMP_FontAssetUtilities.GetSpriteCharacterFromSpriteAsset(unicode, TMP_Settings.defaultSpriteAsset, true);
                    if (sprite != null)
                    {
                        return sprite;
                    }
                }
            }

            return base.GARRAREXGetTextElement(unicode, fontAsset, fontStyle, fontWeight, out isUsingAlternativeTypeface);
        }

        protected override bool ParseUnicodeChar(StringBuilder sourceText, int index, out int unicode, out int length)
        {
            unicode = 0;
            length = 0;
            
            // Positions without a replacement return false so the base class parses the character
            // normally.
            if (!m_ProcessedEmojiReplacementsLookup.TryGetValue(index, out EmojiReplacement emojiReplacement))
            {
                return false;
            }

            // Invalid or keyless replacements also fall back to normal parsing.
            if (emojiReplacement.Invalid
                || emojiReplacement.Emoji == null
                || emojiReplacement.Emoji.Key <= 0)
            {
                return false;
            }
            
            unicode = emojiReplacement.Emoji.Key;
            // Length tells the parser how many source characters the emoji code replaces.
            length = emojiReplacement.CharCount;
            // Recording the key here is how ParseInputText learns which emojis this text needs.
            m_EmojiKeys.Add(unicode);
            return true;
        }

        protected override void OnFontSizeChanged()
        {
            // Font size changes the wrap points, so the stored RTL wrapping must be recomputed.
            m_IsRTLWrappingDirty = true;
        }
        #endregion

        #region Text Refresh
        private void FinalizeRenderingText()
        {
            // Lazily processes whatever base.text holds, which is the case after any plain text
            // assignment.
            if (!m_ProcessedText.HasValue)
            {
                m_ProcessedText = GetProcessedText(text);
                m_IsRenderingTextDirty = true;
                m_IsRTLWrappingDirty = m_ProcessedText.Value.IsRTL;
            }

            // Both flags clear means m_RenderingText still matches the processed text and extents.
            if (!m_IsRenderingTextDirty && !m_IsRTLWrappingDirty)
            {
                return;
            }

            m_RenderingText = m_ProcessedText.Value.Text;

            if (Application.isPlaying && m_RightAlignedRTL)
            {
                // Only left or right alignment is switched: Left when neither the language nor the
                // text is RTL, otherwise Right; centred or justified text is left alone.
                if (horizontalAlignment == HorizontalAlignmentOptions.Left || horizontalAlignment == HorizontalAlignmentOptions.Right)
                {
                    horizontalAlignment = !Localisation.IsRTLLanguage && !m_ProcessedText.Value.IsRTL
                        ? HorizontalAlignmentOptions.Left
                        : HorizontalAlignmentOptions.Right;
                }
            }
            
            if (m_IsRTLWrappingDirty)
            {
                Vector2 extent = GetMaxExtents();
                // Wraps against the current max extents, so the result depends on rect size and
                // any override.
                m_RenderingText = RTLSupport.TextWrapFixer.Fix(this, extent, m_RenderingText, null, richText);

                ProcessedText processedText = m_ProcessedText.Value;
                List<EmojiReplacement> emojiReplacements = processedText.EmojiReplacements;
                if (emojiReplacements != null && emojiReplacements.Count > 0)
                {
                    // Emoji positions are re-derived from the wrapped string, then the struct copy
                    // is written back to the nullable field.
                    Services.UIManager.EmojiHandler.InterpretEmojis(m_RenderingText, processedText.EmojiReplacements);
                    m_ProcessedText = processedText;
                }
                    
                m_IsRTLWrappingDirty = false;
            }

            m_IsRenderingTextDirty = false;
        }

        private void SetLocalisation()
        {
            // Localisation only runs in play mode and only with a key; edit mode shows the
            // serialised text.
            if (!String.IsNullOrEmpty(LocalisationKey) && Application.isPlaying)
            {
                string translationText = Localisation.GetText(m_Localise).Trim();
                // Keeps the key, unlike the text setter, so a later LocalisationUpper change can
                // reload it.
                SetTextGARRAREXInternal(m_LocaliseUpper ? translationText.ToUpper() : translationText, disposeLocalisationKey: false);
            }
        }

        private void SetTextGARRAREXInternal(string text, bool disposeProcessedText = true, bool disposeLocalisationKey = true)
        {
            if (disposeLocalisationKey)
            {
                m_Localise = null;
            }
            
            if (disposeProcessedText)
            {
                // Dropping the cached result makes FinalizeRenderingText process the new string on
                // next use.
                m_ProcessedText = null;
            }
            
            m_IsRenderingTextDirty = true;
            base.text = text;
            m_TextSetEvent.AttemptInvoke();
        }

        private void PopulateEmojiIndexLookup(List<EmojiReplacement> emojiReplacements)
        {
            m_ProcessedEmojiReplacementsLookup.Clear();
            if (emojiReplacements != null && emojiReplacements.Count > 0)
            {
                for (int i = 0; i < emojiReplacements.Count; i++)
                {
                    var emojiReplacement = emojiReplacements[i];
                    // Dictionary.Add throws if two replacements share one raw position.
                    m_ProcessedEmojiReplacementsLookup.Add(emojiReplacement.RawPosition, emojiReplacement);
                }
            }
        }
        #endregion

        #region Overflow Handling
        protected override Vector2 GetMaxExtents()
        {
            // Starts from the rect size and substitutes any positive override axis; for a 300x50
            // rect with override (200, 0) the result is (200, 50).
            Vector2 size = CachedRectTransform.rect.size;
            return GetMaxExtent(size);
        }

        private Vector2 GetMaxExtent(Vector2 size)
        {
            if (m_OverrideMaxExtent.x > 0f)
            {
                size.x = m_OverrideMaxExtent.x;
            }
            if (m_OverrideMaxExtent.y > 0f)
            {
                size.y = m_OverrideMaxExtent.y;
            }
            return size;
        }

        private void RefreshMaxExtent()
        {
            // Only a width-controlling, enabled layout group drives the extent; otherwise the
            // current extent is kept.
            if (m_ParentLayoutGroup == null || !m_ParentLayoutGroup.enabled || !m_ParentLayoutGroup.childControlWidth)
                return;
            
            Vector2 extent = Vector2.zero;
            RectTransform parent = transform.parent as RectTransform;
            RectOffset parentPadding = m_ParentLayoutGroup.padding;
            extent.x = parent.rect.width - parentPadding.horizontal;
            // Zero height means no vertical override, since GetMaxExtent only applies positive
            // axes.
            extent.y = 0;
            
            // Subtract exclusive sizes for specific components
            if (m_ParentLayoutGroup is HorizontalLayoutGroup && parent.childCount > 1)
            {
                float spacing = m_ParentLayoutGroup.spacing;
                for (int i = 0; i < parent.childCount; i++)
                {
                    RectTransform child = parent.GetChild(i) as RectTransform;
                    if (child == null || !child.gameObject.activeSelf || child == CachedRectTransform)
                        continue;

                    ILayoutElement iLayoutElement = child.GetComponent<ILayoutElement>();
                    if (iLayoutElement != null)
                    {
                        // Disabled or ignored LayoutElements take no room; other layout elements
                        // cost their minimum width.
                        if (iLayoutElement is not LayoutElement layoutElement || layoutElement.enabled && !layoutElement.ignoreLayout)
                        {
                            extent.x -= iLayoutElement.minWidth;
                            // One spacing per other child gives the gaps between all children,
                            // this one included: parent 400, padding 10 + 10, siblings of min
                            // width 50 and rect width 100, spacing 5 leaves 380 - 55 - 105 = 220.
                            extent.x -= spacing;
                        }
                    }
                    else
                    {
                        extent.x -= child.rect.width;
                        extent.x -= spacing;
                    }
                }
            }

            // The true flag keeps auto refresh on so the next layout pass repeats this.
            SetMaxExtent(extent, true);
        }

        private void SetMaxExtent(Vector2 extent, bool autoRefresh = false)
        {
            // In edit mode the call returns early and leaves the auto-refresh flag as it was.
            if (!Application.isPlaying)
            {
                return;
            }

            if (m_OverrideMaxExtent != extent)
            {
                m_OverrideMaxExtent = extent;

                // Only RTL text re-wraps for a new extent, so only it is marked dirty and queued
                // for layout.
                if (m_ProcessedText.HasValue && m_ProcessedText.Value.IsRTL)
                {
                    m_IsRTLWrappingDirty = true;
                    this.SetLayoutDirty();
                }
            }
                
            m_AutoRefreshMaxExtent = autoRefresh;
        }

        private RectTransform CachedRectTransform
        {
            get
            {
                if (m_CachedRectTransform == null)
                {
                    m_CachedRectTransform = rectTransform;
                }
                return m_CachedRectTransform;
            }
        }
        #endregion

        #region Text Sizing
        public float GetPreferredFontSize(string text, Vector2 size, bool processText = true)
        {
            return GetPreferredFontSize(text, size, fontSizeMin, fontSizeMax, processText);
        }

        public float GetPreferredFontSize(string text, Vector2 size, float fontSizeMin, float fontSizeMax, bool processText = true)
        {
            // The same per-axis override used for rendering is applied to the requested size
            // before measuring.
            size = GetMaxExtent(size);
            
            if (processText)
            {
                ProcessedText processedText = GetProcessedText(text);
                text = processedText.Text;
                // RTL text is wrapped at the target size first, since the measured string must
                // match what would be rendered.
                if (processedText.IsRTL)
                {
                    var replacements = processedText.EmojiReplacements;
                    text = RTLSupport.TextWrapFixer.Fix(this, size, text, replacements, richText);
                }
            }
            
            return CalculatePreferredFontSize(text, size, fontSizeMin, fontSizeMax);
        }
        #endregion

        #region Culling
        public void RegisterForcedCulling(object obj)
        {
            if (m_ForceCullingReferences == null)
            {
                m_ForceCullingReferences = new HashSet<object>();
            }

            // HashSet.Add returns false for a duplicate, so registering the same object twice
            // changes nothing.
            if (m_ForceCullingReferences.Add(obj))
            {
                SetForceCulling(true);
            }
        }

        /// <summary>
        /// A culled text draws nothing, whatever its canvas says.
        /// </summary>
        private void SetForceCulling(bool cull)
        {
            canvasRenderer.cull = cull;
        }

        public void UnregisterForcedCulling(object obj)
        {
            if (m_ForceCullingReferences == null)
            {
                return;
            }

            if (m_ForceCullingReferences.Remove(obj))
            {
                // Culling stays on until every registered object has unregistered.
                SetForceCulling(m_ForceCullingReferences.Count > 0);
            }
        }
        #endregion

        public static bool CanRegionBestFit(FontRegions bestFitRegion)
        {
            bool bestFit;
            // Languages without a case here always allow best fit.
            switch (Localisation.GetLanguage)
            {
                case Localisation.Language.English:
                    bestFit = (bestFitRegion & FontRegions.English) != 0;
                    break;
                case Localisation.Language.USEnglish:
                    bestFit = (bestFitRegion & FontRegions.USEnglish) != 0;
                    break;
                case Localisation.Language.French:
                    bestFit = (bestFitRegion & FontRegions.French) != 0;
                    break;
                case Localisation.Language.Spanish:
                    bestFit = (bestFitRegion & FontRegions.Spanish) != 0;
                    break;
                case Localisation.Language.Italian:
                    bestFit = (bestFitRegion & FontRegions.Italian) != 0;
                    break;
                case Localisation.Language.German:
                    bestFit = (bestFitRegion & FontRegions.German) != 0;
                    break;
                case Localisation.Language.Japanese:
                    bestFit = (bestFitRegion & FontRegions.Japanese) != 0;
                    break;
                case Localisation.Language.Russian:
                    bestFit = (bestFitRegion & FontRegions.Russian) != 0;
                    break;
                case Localisation.Language.Korean:
                    bestFit = (bestFitRegion & FontRegions.Korean) != 0;
                    break;
                case Localisation.Language.Portuguese:
                    bestFit = (bestFitRegion & FontRegions.Portuguese) != 0;
                    break;
                case Localisation.Language.Indonesian:
                    bestFit = (bestFitRegion & FontRegions.Indonesian) != 0;
                    break;
                case Localisation.Language.ChineseSimplified:
                    bestFit = (bestFitRegion & FontRegions.ChineseSimplified) != 0;
                    break;
                case Localisation.Language.ChineseTraditional:
                    bestFit = (bestFitRegion & FontRegions.ChineseTraditional) != 0;
                    break;
                case Localisation.Language.Arabic:
                    bestFit = (bestFitRegion & FontRegions.Arabic) != 0;
                    break;
                default:
                    bestFit = true;
                    break;
            }

            return bestFit;
        }

        public static TextAlignmentOptions ConvertUnityTextAnchor(TextAnchor alignment, bool alignByGeometry = false)
        {
            // alignByGeometry only affects the centre column and middle row; for example
            // MiddleLeft gives MidlineLeft with it and Left without.
            switch (alignment)
            {
                case TextAnchor.UpperLeft:
                    return TextAlignmentOptions.TopLeft;
                case TextAnchor.UpperCenter:
                    return alignByGeometry ? TextAlignmentOptions.TopGeoAligned : TextAlignmentOptions.Top;
                case TextAnchor.UpperRight:
                    return TextAlignmentOptions.TopRight;
                case TextAnchor.MiddleLeft:
                    return alignByGeometry ? TextAlignmentOptions.MidlineLeft : TextAlignmentOptions.Left;
                case TextAnchor.MiddleCenter:
                    return alignByGeometry ? TextAlignmentOptions.MidlineGeoAligned : TextAlignmentOptions.Center;
                case TextAnchor.MiddleRight:
                    return alignByGeometry ? TextAlignmentOptions.MidlineRight : TextAlignmentOptions.Right;
                case TextAnchor.LowerLeft:
                    return TextAlignmentOptions.BottomLeft;
                case TextAnchor.LowerCenter:
                    return alignByGeometry ? TextAlignmentOptions.BottomGeoAligned : TextAlignmentOptions.Bottom;
                case TextAnchor.LowerRight:
                    return TextAlignmentOptions.BottomRight;
                default:
                    return alignByGeometry ? TextAlignmentOptions.MidlineGeoAligned : TextAlignmentOptions.Center;
            }
        }

        public static TextOverflowModes ConvertUnityOverflow(HorizontalWrapMode horizontalWrapMode, VerticalWrapMode verticalOverflow, bool ellipsis)
        {
            // Checks run in priority order: ellipsis first, then horizontal overflow, then
            // vertical truncation; wrap with truncate gives Truncate, wrap with overflow gives
            // Overflow.
            if (ellipsis)
            {
                return TextOverflowModes.Ellipsis;
            }

            if (horizontalWrapMode == HorizontalWrapMode.Overflow)
            {
                return TextOverflowModes.Overflow;
            }

            if (verticalOverflow == VerticalWrapMode.Truncate)
            {
                return TextOverflowModes.Truncate;
            }
            
            return TextOverflowModes.Overflow;
        }

        public GARRAREXTextMeshProUGUI() { }
        /// <summary>
        /// Copies the component's text, localisation, sizing, alignment, RTL, extent and culling
        /// state into fields for remote test reporting.
        /// </summary>
        public class Status : MaskableGraphicComponentStatus
        {
            public string Text;
            public string DisplayedText;
            public string LocaliseKey;
            public bool LocaliseUpper;
            public float FontSize;
            public bool BestFit;
            public float BestFit_Min;
            public float BestFit_Max;
            public float LineSpacing;
            public bool RichText;
            public TextAlignmentOptions TextAlignment;
            public TextOverflowModes OverflowMode;
            public bool CheckRTL;
            public bool RightAlignedRTL;
            public Vector2 OverrideMaxExtent;
            public bool ForcedCulling;

            public Status(GARRAREXTextMeshProUGUI component) : base(component)
            {
                Text = component.text;
                DisplayedText = component.RenderingText;
                LocaliseKey = component.LocalisationKey;
                LocaliseUpper = component.m_LocaliseUpper;
                FontSize = component.fontSize;
                BestFit = component.enableAutoSizing;
                BestFit_Min = component.fontSizeMin;
                BestFit_Max = component.fontSizeMax;
                LineSpacing = component.lineSpacing;
                RichText = component.richText;
                TextAlignment = component.alignment;
                OverflowMode = component.overflowMode;
                CheckRTL = component.m_CheckRTL;
                RightAlignedRTL = component.m_RightAlignedRTL;
                OverrideMaxExtent = component.m_OverrideMaxExtent;
                // True when at least one object still holds a forced-culling registration.
                ForcedCulling = component.m_ForceCullingReferences != null && component.m_ForceCullingReferences.Count > 0;
            }

            protected override void PopulateFields(IDictionary<string, object> dict, bool detailed)
            {
                base.PopulateFields(dict, detailed);
                dict["Text"] = Text;
                dict["DisplayedText"] = DisplayedText;
                dict["LocaliseKey"] = LocaliseKey;
                dict["LocaliseUpper"] = LocaliseUpper;
                dict["FontSize"] = FontSize;
                dict["BestFit"] = BestFit;
                dict["BestFit_Min"] = BestFit_Min;
                dict["BestFit_Max"] = BestFit_Max;
                dict["LineSpacing"] = LineSpacing;
                dict["RichText"] = RichText;
                // Enums are written as their names rather than numeric values.
                dict["TextAlignment"] = TextAlignment.ToString();
                dict["OverflowMode"] = OverflowMode.ToString();
                dict["CheckRTL"] = CheckRTL;
                dict["RightAlignedRTL"] = RightAlignedRTL;
                dict["OverrideMaxExtent"] = OverrideMaxExtent;
                dict["ForcedCulling"] = ForcedCulling;
            }
        }
    }
}
