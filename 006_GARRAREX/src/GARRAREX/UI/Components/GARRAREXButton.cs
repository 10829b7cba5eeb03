/*
 * Extends the Unity Button so that a press scales a target RectTransform down with DOTween and the
 * click fires from the release path. It also adds hover scaling with a border fade, toggle state,
 * double-tap and long-press events, and a faded or recoloured disabled look. Pointer down sets
 * m_Pressing, may start the drag-threshold and long-press coroutines, and plays the press tween.
 * Pointer up decides whether the release counts as a tap, then ReleaseTween plays the sound,
 * invokes onClick or onDoubleTap, and rescales; if the press tween is still running,
 * OnPressTweenComplete finishes that release. DoStateTransition drives the disabled fade, and
 * ResetState clears transient flags, coroutines and tweens on disable or focus change.
 */
using DG.Tweening;
using GARRAREX.Testing;
using GARRAREX.UI.Style;
using GARRAREX.Utils.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static UnityEngine.UI.Button;
using UnityEngine.Events;
using Homebrew.Elements;
using static SFXManager;
using static GARRAREX.Services;

namespace GARRAREX.UI.Components
{
    /// <summary>
    /// The base click handler never fires onClick, because OnPointerClick is left empty. Click and
    /// double-tap events are raised from ReleaseTween, and long-press events come from pointer-up,
    /// ResetState and LongPressCR.
    /// </summary>
    public class GARRAREXButton : Button, iGARRAREXComponentID, IOwnableComponent, IRemoteTestableComponent
    {
        #region Constants
        /// <summary>
        /// This is the index into s_EligibleSounds used when no sound override is set; 1 selects
        /// Select.
        /// </summary>
        private const int SOUND_IDX = 1;
        /// <summary>
        /// Tween indices are cast to DOTween's Ease. An index of 0 means no scale tween for that
        /// phase.
        /// </summary>
        private const int PRESSED_TWEEN_IDX = 1;
        private const int RELEASED_TWEEN_IDX = 1;
        private const int HOVER_TWEEN_IDX = 1;
        private const int HOVER_EXIT_TWEEN_IDX = 1;
        /// <summary>
        /// Scales are absolute local scales: a press shrinks to 0.9, a hover grows to 1.05, and a
        /// release or hover exit tweens back to 1.
        /// </summary>
        private const float PRESS_SCALE_AMOUNT = 0.9f;
        private const float PRESS_DURATION_TRUE = 0.1f;
        private const float PRESS_DURATION_FALSE = 0.1f;
        private const float HOVER_SCALE_AMOUNT = 1.05f;
        private const float HOVER_DURATION_TRUE = 0.1f;
        private const float HOVER_DURATION_FALSE = 0.1f;
        private const float DISABLE_FADE_AMOUNT = 0.5f;
        private const float DISABLE_TRUE_DURATION = 0.4f;
        private const float DISABLE_FALSE_DURATION = 0.2f;
        /// <summary>
        /// The distance is measured in screen pixels against Input.mousePosition. A press at
        /// (100,100) dragged to (125,120) has moved about 32 pixels, so it is released without a
        /// click.
        /// </summary>
        private const float DRAG_THRESHOLD = 30f;
        /// <summary>
        /// This is the maximum number of seconds between the stamp left by an invoked ReleaseTween
        /// and the next pointer-up for that release to count as a double tap.
        /// </summary>
        private const float DOUBLE_TAP_THRESHOLD = 0.25f;
        private const float LONG_PRESS_THRESHOLD = 0.5f;
        #endregion

        /// <summary>
        /// This hides the base property rather than overriding it. Code holding a Button or
        /// Selectable reference sets base.interactable directly and skips the forced release in
        /// SetInteractable.
        /// </summary>
        public bool interactable
        {
            get
            {
                return base.interactable;
            }

            set
            {
                // Skipping equal values keeps SetInteractable from forcing a release tween when
                // nothing changed.
                if (base.interactable != value)
                {
                    SetInteractable(value);
                }
            }
        }
        public string AUID
        {
            get
            {
                return m_AUID;
            }
            set
            {
                m_AUID = value;
            }
        }

        /// <summary>
        /// This is true only while onDoubleTap listeners run inside ReleaseTween. It is cleared
        /// again before that method returns, at every pointer down, and in ResetState.
        /// </summary>
        public bool DoubleTapActive => m_DoubleTapActive;
        public bool IsToggle
        {
            get
            {
                return m_IsToggle;
            }
            set
            {
                m_IsToggle = value;
            }
        }

        public bool ToggleActive => m_ToggleActive;

        public List<GARRAREXTextMeshProUGUI> ToggleTexts
        {
            get
            {
                return m_ToggleTexts;
            }

            set
            {
                m_ToggleTexts = value;
            }
        }

        public List<GameObject> ToggleGraphics
        {
            get
            {
                return m_ToggleGraphics;
            }

            set
            {
                m_ToggleGraphics = value;
            }
        }

        public Transform ComponentTransform
        {
            get
            {
                return this.transform;
            }
        }

        public Component OwnerComponent
        {
            get
            {
                return m_OwnerComponent;
            }

            set
            {
                m_OwnerComponent = value;
            }
        }

        public enum eDisableType { NONE, CanvasGroup, Alternative}     

        #region Static Accessors
        /// <summary>
        /// This is a global switch shared by all instances. While it is true, OnPointerDown and
        /// OnPointerEnter return early, but pointer up, pointer exit and release handling still
        /// run.
        /// </summary>
        public static bool DisableInput { get; set; } = false;
        #endregion

        #region Public Accessors

        /// <summary>
        /// Wraps base.onClick in a tracker and rebuilds the wrapper whenever the underlying event
        /// object has been replaced, so the returned tracker refers to the event the base Button
        /// currently holds.
        /// </summary>
        public UnityEventTracker<ButtonClickedEvent> onClick 
        {
            get
            {
                if (m_OnClickTracker == null || m_OnClickTracker.Event != base.onClick)
                {
                    m_OnClickTracker = new UnityEventTracker<ButtonClickedEvent>(base.onClick);
                }

                return m_OnClickTracker;
            }
        }
        /// <summary>
        /// The same lazy tracker pattern backs the double-tap event and the three long-press
        /// events, each wrapping its serialized ButtonClickedEvent.
        /// </summary>
        public UnityEventTracker<ButtonClickedEvent> onDoubleTap 
        {
            get
            {
                if (m_OnDoubleTapTracker == null || m_OnDoubleTapTracker.Event != m_DoubleTapAction)
                {
                    m_OnDoubleTapTracker = new UnityEventTracker<ButtonClickedEvent>(m_DoubleTapAction);
                }

                return m_OnDoubleTapTracker;
            }
        }
        public UnityEventTracker<ButtonClickedEvent> OnLongPressBegin 
        { 
            get
            {
                if (m_OnLongPressBeginTracker == null || m_OnLongPressBeginTracker.Event != m_OnLongPressBeginAction)
                {
                    m_OnLongPressBeginTracker = new UnityEventTracker<ButtonClickedEvent>(m_OnLongPressBeginAction);
                }

                return m_OnLongPressBeginTracker;
            }
        }
        public UnityEventTracker<ButtonClickedEvent> OnLongPress 
        { 
            get
            {
                if (m_OnLongPressTracker == null || m_OnLongPressTracker.Event != m_OnLongPressAction)
                {
                    m_OnLongPressTracker = new UnityEventTracker<ButtonClickedEvent>(m_OnLongPressAction);
                }

                return m_OnLongPressTracker;
            }
        }
        public UnityEventTracker<ButtonClickedEvent> OnLongPressEnd 
        { 
            get
            {
                if (m_OnLongPressEndTracker == null || m_OnLongPressEndTracker.Event != m_OnLongPressEndAction)
                {
                    m_OnLongPressEndTracker = new UnityEventTracker<ButtonClickedEvent>(m_OnLongPressEndAction);
                }

                return m_OnLongPressEndTracker;
            }
        }

        [SerializeField] private List<GameObject> m_ToggleGraphics = new List<GameObject>();
        [SerializeField] private List<GARRAREXTextMeshProUGUI> m_ToggleTexts = new List<GARRAREXTextMeshProUGUI>();

        /// <summary>
        /// With the Alternative disable type, these images and texts are recoloured when disabled
        /// and restored from colours captured in PopulateDisableEffect. A repeated entry would make
        /// Dictionary.Add throw during that capture.
        /// </summary>
        [SerializeField] public List<Image> m_DisableImages = new List<Image>();
        [SerializeField] public List<GARRAREXTextMeshProUGUI> m_DisableText = new List<GARRAREXTextMeshProUGUI>();
        /// <summary>
        /// This is the canvas group alpha used while disabled; enabling fades the alpha back to 1.
        /// </summary>
        [SerializeField] private float m_DisabledFadeAmount = 0.5f;
        /// <summary>
        /// This is the number of seconds a press must be held before LongPressCR raises
        /// OnLongPressBegin.
        /// </summary>
        [SerializeField] private float m_LongPressThreshold = 0.5f;

        /// <summary>
        /// The map is filled once, only while both maps are empty. A colour changed after that
        /// first capture is not what re-enabling restores.
        /// </summary>
        private Dictionary<Image, Color> m_DisableImageColor = new Dictionary<Image, Color>();
        private Dictionary<GARRAREXTextMeshProUGUI, Color> m_DisableTextColor = new Dictionary<GARRAREXTextMeshProUGUI, Color>();
        #endregion

        #region SoundEffect Accessors
        /// <summary>
        /// Order matters here, because m_SoundIDX and SOUND_IDX are positions in this list.
        /// SetHomebrewValues stores Accept as 2, and the default of 1 plays Select.
        /// </summary>
        public static readonly List<SFXManager.eButtonType> s_EligibleSounds = new List<SFXManager.eButtonType>()
        {
            SFXManager.eButtonType.None,
            SFXManager.eButtonType.Select,
            SFXManager.eButtonType.Accept,
            SFXManager.eButtonType.Decline,
            SFXManager.eButtonType.Back,
        };
        #endregion

        #region Tween Accessors
        public float m_PressScaleAmount = PRESS_SCALE_AMOUNT;
        public float m_HoverScaleAmount = HOVER_SCALE_AMOUNT;
        /// <summary>
        /// These indices replace the constants only when m_OverrideTweens is true. The scale
        /// amounts above likewise need m_OverrideScaleAmount to be set.
        /// </summary>
        public int m_PressedTweenIDX = PRESSED_TWEEN_IDX;
        public int m_HoverTweenIDX = HOVER_TWEEN_IDX;
        public int m_HoverExitTweenIDX = HOVER_EXIT_TWEEN_IDX;
        public int m_ReleasedTweenIDX = RELEASED_TWEEN_IDX;
        public int m_SoundIDX = SOUND_IDX;
        #endregion

        #region Object References
        /// <summary>
        /// The press, release and hover tweens scale this target. When it is null, press and hover
        /// go straight to their completion handlers and a release does not rescale.
        /// </summary>
        public RectTransform m_TweenTarget;
        public CanvasGroup m_DisableCanvasGroup;
        #endregion

        #region Bools Accessors
        public bool m_OverrideTweens = false;
        public bool m_OverrideScaleAmount = false;
        public bool m_OverrideSound = false;
        /// <summary>
        /// When this is set, pointer down starts DragThresholdCR, which cancels the press once the
        /// pointer moves too far.
        /// </summary>
        public bool m_DragThresholdEnabled = false;
        #endregion

        #region Serialize field display
        [SerializeField] private eDisableType m_DisableType = eDisableType.NONE;

        [SerializeField] private bool m_IsToggle = false;
        [SerializeField] private bool m_ToggleActive = false;
        [SerializeField] private string m_AUID;

        [SerializeField] private ButtonClickedEvent m_DoubleTapAction;
        [SerializeField] private ButtonClickedEvent m_OnLongPressBeginAction;
        [SerializeField] private ButtonClickedEvent m_OnLongPressAction;
        [SerializeField] private ButtonClickedEvent m_OnLongPressEndAction;

        /// <summary>
        /// SetupComponents zeroes this image's alpha, and hover and release fade it in and out.
        /// </summary>
        [SerializeField] private GameObject m_HoverHightlightImg;

        public event Action<bool> m_ToggleChangedEvent;
        #endregion

        #region Private Variables
        /// <summary>
        /// This holds the real-time stamp of the last invoked release. It is 0 until the first one
        /// happens and again after ResetState.
        /// </summary>
        private float m_LastReleaseTime = 0;
        private Image m_HoverHighlightBorder;

        #region Unity Event Trackers
        private UnityEventTracker<ButtonClickedEvent> m_OnClickTracker;
        private UnityEventTracker<ButtonClickedEvent> m_OnDoubleTapTracker;
        private UnityEventTracker<ButtonClickedEvent> m_OnLongPressBeginTracker;
        private UnityEventTracker<ButtonClickedEvent> m_OnLongPressTracker;
        private UnityEventTracker<ButtonClickedEvent> m_OnLongPressEndTracker;
        #endregion

        #region Status
        /// <summary>
        /// The previous state is kept so DoStateTransition can tell when the state crosses into or
        /// out of Disabled.
        /// </summary>
        private SelectionState m_CurrentState;
        private SelectionState m_PreviousState;
        private Tweener m_DisableTween;

        /// <summary>
        /// This stays false until OnEnable runs after base.OnEnable, and ResetState can clear it.
        /// While it is false, TweenDisable applies its fade instantly.
        /// </summary>
        private bool m_WasEnabled;
        /// <summary>
        /// m_Pressing marks a press accepted in OnPointerDown that has not yet been released.
        /// m_PointerUp and m_Cancelled tell OnPressTweenComplete whether a release arrived and
        /// whether it may still invoke.
        /// </summary>
        private bool m_Pressing;
        private bool m_Hovering;
        private bool m_Cancelled;
        private bool m_PointerUp;
        private bool m_DoubleTapActive;
        private bool m_IsLongPressing;

        #endregion
        #region Animators
        private Tween m_PressTween;
        private Tween m_ReleaseTween;
        private Tween m_HoverTween;
        private Tween m_HoverExitTween;
        private Tween m_HoverBorderExitTween;
        private Tween m_HoverBorderTween;
        private Tween m_ReleaseHoverTween;
        #endregion

        /// <summary>
        /// Both coroutines are stopped and nulled on pointer up and in ResetState.
        /// </summary>
        private Coroutine m_DragThresholdCR;
        private Coroutine m_LongPressCR;
        #endregion

        #region Colors
        private Color m_OriginalColor;
        private Color m_DisabledColor;
        #endregion

        #region Events
        private UnityAction m_ButtonAction;
        private UnityAction m_ButtonDownAction;
        #endregion

        [SerializeField]
        private Component m_OwnerComponent;

        #region Component Interface
        /// <summary>
        /// Each call builds a fresh snapshot. PrintComponentStatus logs that snapshot as JSON with
        /// the detailed fields included.
        /// </summary>
        public IComponentStatus GetComponentStatus() => new Status(this);

        [ContextMenu("Print Component Status")]
        public void PrintComponentStatus()
        {
            LogService.Log(JsonConvert.SerializeObject(GetComponentStatus().ToDictionary(true)));
        }

        /// <summary>
        /// The flags are copied when the snapshot is constructed, so they describe the moment
        /// GetComponentStatus was called.
        /// </summary>
        public class Status : SelectableComponentStatus
        {
            public eDisableType DisableType;

            public bool IsToggle;
            public bool ToggleActive;
            public bool WasEnabled;
            public bool Pressing;
            public bool Hovering;
            public bool Cancelled;
            public bool PointerUp;
            public bool DoubleTapActive;
            public bool IsLongPressing;

            public UnityEventTracker<ButtonClickedEvent> OnClick;
            public UnityEventTracker<ButtonClickedEvent> OnDoubleTap;
            public UnityEventTracker<ButtonClickedEvent> OnLongPressBegin;
            public UnityEventTracker<ButtonClickedEvent> OnLongPress;
            public UnityEventTracker<ButtonClickedEvent> OnLongPressEnd;

            public Status(GARRAREXButton component) : base(component)
            {
                DisableType = component.m_DisableType;

                IsToggle = component.IsToggle;
                ToggleActive = component.ToggleActive;
                WasEnabled = component.m_WasEnabled;
                Pressing = component.m_Pressing;
                Hovering = component.m_Hovering;
                Cancelled = component.m_Cancelled;
                PointerUp = component.m_PointerUp;
                DoubleTapActive = component.DoubleTapActive;
                IsLongPressing = component.m_IsLongPressing;
                OnClick = component.onClick;
                OnDoubleTap = component.onDoubleTap;
                OnLongPressBegin = component.OnLongPressBegin;
                OnLongPress = component.OnLongPress;
                OnLongPressEnd = component.OnLongPressEnd;
            }

            /// <summary>
            /// Disable type, toggle state and the five tracker dictionaries are always written. The
            /// transient press, hover and long-press flags are written only when detailed is true.
            /// </summary>
            protected override void PopulateFields(IDictionary<string, object> dict, bool detailed)
            {
                base.PopulateFields(dict, detailed);

                dict[nameof(DisableType)] = DisableType.ToString();

                dict[nameof(IsToggle)] = IsToggle;
                dict[nameof(ToggleActive)] = ToggleActive;

                dict[nameof(OnClick)] = OnClick.GetStatusDictionary();
                dict[nameof(OnDoubleTap)] = OnDoubleTap.GetStatusDictionary();
                dict[nameof(OnLongPressBegin)] = OnLongPressBegin.GetStatusDictionary();
                dict[nameof(OnLongPress)] = OnLongPress.GetStatusDictionary();
                dict[nameof(OnLongPressEnd)] = OnLongPressEnd.GetStatusDictionary();

                if(detailed)
                {
                    dict[nameof(IsLongPressing)] = IsLongPressing;

                    dict[nameof(WasEnabled)] = WasEnabled;
                    dict[nameof(Pressing)] = Pressing;
                    dict[nameof(Hovering)] = Hovering;
                    dict[nameof(Cancelled)] = Cancelled;
                    dict[nameof(PointerUp)] = PointerUp;
                    dict[nameof(DoubleTapActive)] = DoubleTapActive;
                }
            }
        }
        #endregion

        #region Homebrew Interface
        /// <summary>
        /// Clears the onClick listeners first, then applies the element's data. It reruns
        /// SetupComponents so a newly chosen disable type gets its canvas group and colour capture.
        /// </summary>
        public void SetHomebrewValues(GARRAREXButtonElement buttonData)
        {
            ResetButtonListener();

            // None is excluded, so data with no sound leaves any earlier override in place.
            if (s_EligibleSounds.Contains(buttonData.OverrideSound) && buttonData.OverrideSound != SFXManager.eButtonType.None)
            {
                m_OverrideSound = true;
                m_SoundIDX = s_EligibleSounds.IndexOf(buttonData.OverrideSound);
            }

            // This goes through the interactable setter, so an actual change forces a non-invoking
            // release.
            interactable = buttonData.Interactable;

            m_DisableType = buttonData.DisableType;

            m_DragThresholdEnabled = buttonData.EnableDragThreshold;

            m_OverrideTweens = buttonData.OverrideTween;

            // A zero scale in the data means unset, so the current press scale is kept.
            if (buttonData.OverrideTweenScale != 0)
            {
                m_PressScaleAmount = buttonData.OverrideTweenScale;
            }
            if (buttonData.OverrideHoverTweenScale != 0)
            {
                m_HoverScaleAmount = buttonData.OverrideHoverTweenScale;
            }
            else
            {
                // The hover tween defaults to 1.05 scale but it appears as though homebrew defaults to 0, this makes it so the default 0 does nothing
                // unless specified otherwise
                m_OverrideTweens = true;
                m_OverrideScaleAmount = true;
                m_HoverScaleAmount = HOVER_SCALE_AMOUNT;
            }

            m_IsToggle = buttonData.IsToggle;
            m_ToggleActive = buttonData.ToggleActive;

            // Ease indices come from the data whenever overriding is on, including when the hover
            // branch above switched it on.
            if (m_OverrideTweens)
            {
                m_PressedTweenIDX = (int)buttonData.PressedTweenEnum;
                m_ReleasedTweenIDX = (int)buttonData.ReleasedTweenEnum;
                m_HoverTweenIDX = (int)buttonData.HoverTweenEnum;
            }
            SetupComponents();
        }

        /// <summary>
        /// This also switches the disable type to CanvasGroup, so later disable transitions fade
        /// this group.
        /// </summary>
        public void AddDisabledCanvasGroup()
        {
            m_DisableCanvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
            m_DisableType = eDisableType.CanvasGroup;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// With m_ToggleActive false, this hides the toggle graphics and fires the change event
        /// with false. When it is already true, SetToggle's guard returns before anything changes.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            SetToggle(m_ToggleActive, true);
            SetupComponents();
        }

        /// <summary>
        /// Tweens are killed both by stored handle and by target object, so tweens on the scale
        /// target and canvas group that are not held in a field also stop.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            DOTween.Kill(m_DisableTween);
            DOTween.Kill(m_PressTween);
            DOTween.Kill(m_ReleaseTween);
            DOTween.Kill(m_HoverTween);
            DOTween.Kill(m_HoverBorderTween);
            DOTween.Kill(m_HoverBorderExitTween);
            DOTween.Kill(m_HoverExitTween);
            DOTween.Kill(m_TweenTarget);
            DOTween.Kill(m_DisableCanvasGroup);
            DOTween.Kill(m_ReleaseHoverTween);
        }

        /// <summary>
        /// This runs on both gaining and losing focus, dropping any press, hover or long press in
        /// progress.
        /// </summary>
        void OnApplicationFocus(bool hasFocus)
        {
            ResetState();
        }

        private void SetupComponents()
        {
            // Both Start and SetHomebrewValues run this; later runs find the added
            // GARRAREXHitArea, so only one is added.
            Graphic targetGraphic = gameObject.GetComponent<Graphic>();
            if (targetGraphic == null)
            {
                targetGraphic = gameObject.AddComponent<GARRAREXHitArea>();
            }
            // Button needs a Graphic for raycasts and colour transitions, so a GARRAREXHitArea is
            // added when the object has none.
            base.targetGraphic = targetGraphic;

            PopulateDisableEffect();

            if (m_HoverHightlightImg != null)
            {
                m_HoverHighlightBorder = m_HoverHightlightImg.GetComponent<Image>();
                // The border starts fully transparent, and hovering fades it in.
                m_HoverHighlightBorder.color = m_HoverHighlightBorder.color.SetAlpha(0);
            }
        }

        /// <summary>
        /// Both the CanvasGroup and Alternative types need the group, since Alternative fades it as
        /// well as recolouring.
        /// </summary>
        private void PopulateDisableEffect()
        {
            if (this.m_DisableType == eDisableType.CanvasGroup || this.m_DisableType == eDisableType.Alternative)
            {
                if (this.m_DisableCanvasGroup == null)
                {
                    m_DisableCanvasGroup = GetComponent<CanvasGroup>();
                    if (m_DisableCanvasGroup == null)
                    {
                        m_DisableCanvasGroup = gameObject.AddComponent<CanvasGroup>();
                    }
                }

                // Every listed image and text must be captured here before TweenDisable re-enables
                // the button, or its dictionary lookup throws.
                if (m_DisableType == eDisableType.Alternative && m_DisableImageColor.Count == 0 && m_DisableTextColor.Count == 0)
                {
                    for (int i = 0; i < m_DisableImages.Count; ++i)
                    {
                        m_DisableImageColor.Add(m_DisableImages[i], m_DisableImages[i].color);
                    }

                    for (int i = 0; i < m_DisableText.Count; ++i)
                    {
                        m_DisableTextColor.Add(m_DisableText[i], m_DisableText[i].color);
                    }
                }
            }
        }

        /// <summary>
        /// m_WasEnabled is set only after base.OnEnable, so on the first enable any disable
        /// transition raised inside base.OnEnable is applied without a fade.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            m_WasEnabled = true;

            m_Pressing = false;
            m_PointerUp = false;
            m_Hovering = false;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            ResetState();
        }

        public void ResetState()
        {
            // Taking activeInHierarchy means that, after a deactivation, transitions raised while
            // the button comes back are applied instantly.
            m_WasEnabled = this.gameObject.activeInHierarchy;

            if (m_DragThresholdCR != null)
            {
                StopCoroutine(m_DragThresholdCR);
                m_DragThresholdCR = null;
            }

            if (m_LongPressCR != null)
            {
                StopCoroutine(m_LongPressCR);
                m_LongPressCR = null;
                // OnLongPressEnd fires whenever the coroutine was running, even if
                // OnLongPressBegin had not fired yet.
                OnLongPressEnd.Invoke();
            }

            m_Cancelled = false;
            m_Pressing = false;
            m_PointerUp = false;
            m_Hovering = false;
            m_IsLongPressing = false;
            m_DoubleTapActive = false;

            // Resetting the stamp stops the next release from pairing with an earlier one as a
            // double tap.
            m_LastReleaseTime = 0;

            m_PressTween?.Kill();
            m_PressTween = null;

            m_ReleaseTween?.Kill();
            m_ReleaseTween = null;
            m_ReleaseHoverTween?.Kill();
            m_ReleaseHoverTween = null;

            m_HoverTween?.Kill();
            m_HoverTween = null;

            m_HoverBorderTween?.Kill();
            m_HoverBorderTween = null;

            m_HoverExitTween?.Kill();
            m_HoverExitTween = null;

            m_HoverBorderExitTween?.Kill();
            m_HoverBorderExitTween = null;

            if (m_HoverHighlightBorder != null)
            {
                m_HoverHighlightBorder.color = m_HoverHighlightBorder.color.SetAlpha(0);
            }

            if (m_TweenTarget != null)
            {
                // The scale snaps to 1 because the tweens that would have returned it were just
                // killed.
                m_TweenTarget.localScale = Vector3.one;
            }
        }

        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            base.DoStateTransition(state, instant);

            m_PreviousState = m_CurrentState;
            m_CurrentState = state;

            // For example, Normal to Disabled fades out, Disabled to Highlighted fades back in,
            // and Normal to Pressed changes nothing here.
            if (state == SelectionState.Disabled && m_PreviousState != SelectionState.Disabled
                || state != SelectionState.Disabled && m_PreviousState == SelectionState.Disabled)
            {
                TweenDisable(state == SelectionState.Disabled);
            }

            // A press that drops back to Normal without a pointer up is released with null event
            // data. IsOnTarget then stays false, so no click fires.
            if (state == SelectionState.Normal && m_Pressing)
            {
                OnPointerUp(null);
            }
        }
        /// <summary>
        /// When set, this action runs on pointer down in place of the press tween. m_PressTween
        /// then stays null, so the release is not deferred.
        /// </summary>
        public void OnButtonPressAction(UnityAction onPointerDown)
        {
            m_ButtonDownAction = onPointerDown;
        }

        /// <summary>
        /// Only the latest action is kept in m_ButtonAction, but each call adds another listener to
        /// onClick.
        /// </summary>
        public void AddPersistentListener(UnityAction buttonAction)
        {
            m_ButtonAction = buttonAction;
            onClick.AddListener(m_ButtonAction);
        }

        public void ResetButtonListener()
        {
            onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Public so GARRAREXButton can be fired as a dummy if GARRAREXHitArea hits it. Function should not be called elsewhere.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {

        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            // The flag is cleared before the input checks, so it never carries into a new press,
            // even one that is ignored.
            m_DoubleTapActive = false;

            if (DisableInput || !IsInteractable())
            {
                return;
            }

            // A new press is ignored while a press tween is still running, so taps landing within
            // its 0.1 seconds are dropped.
            if ((m_PressTween == null) || (m_PressTween.active == false))
            {
                m_Pressing = true;

                if (m_DragThresholdEnabled)
                {
                    m_DragThresholdCR = StartCoroutine(DragThresholdCR(eventData.pressPosition));
                }

                // The long-press coroutine runs only when some long-press event has listeners.
                // Without listeners, a long hold cannot suppress the click.
                if (OnLongPressBegin.GetTotalEventCount() > 0 || OnLongPress.GetTotalEventCount() > 0 || OnLongPressEnd.GetTotalEventCount() > 0)
                {
                    m_LongPressCR = StartCoroutine(LongPressCR());
                }

                // DoStateTransition is called directly, which also updates m_CurrentState and
                // m_PreviousState.
                DoStateTransition(SelectionState.Pressed, false);

                if (m_ButtonDownAction != null)
                {
                    m_ButtonDownAction();
                }
                else
                {
                    PlayTween();
                }
                base.OnPointerEnter(eventData);
            }
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            // A hover tween that is still running blocks re-entry, so a quick exit and enter
            // cannot restart it partway through.
            if (!DisableInput && IsInteractable() && (m_HoverTween == null || m_HoverTween.active == false))
            {
                m_Hovering = true;
                DoStateTransition(SelectionState.Highlighted, false);
                PlayHoverTween();
                base.OnPointerEnter(eventData);
            }
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            // Clearing m_Hovering first means ExitHoverTween takes its exit path from here,
            // killing any hover tween in progress.
            m_Hovering = false;
            ExitHoverTween();

            // eventData is null when "base.InstantClearState()" is called
            if (eventData != null)
            {
                base.OnPointerExit(eventData);
            }
        }

        public void SetToggle(bool state, bool fireEvents = true)
        {
            // By precedence, the guard reads "not a toggle, or already active and asked to turn
            // on". Re-activating an active toggle does nothing, while setting it to false always
            // proceeds and refires the event.
            if (m_IsToggle == false || (m_IsToggle && m_ToggleActive) && state == true)
            {
                return;
            }

            m_ToggleActive = state;

            if (fireEvents)
            {
                m_ToggleChangedEvent.AttemptInvoke(state);
            }

            if (m_ToggleGraphics != null)
            {
                for (int i = 0; i < m_ToggleGraphics.Count; i++)
                {
                    m_ToggleGraphics[i].SetActive(state);
                }
            }

            if (m_ToggleTexts != null)
            {
                for (int i = 0; i < m_ToggleTexts.Count; i++)
                {
                    // Texts for the on state become white, and texts for the off state take
                    // ColorLibrary.InactiveText.
                    m_ToggleTexts[i].color = state ? Color.white : ColorLibrary.InactiveText;
                }
            }
        }

        /// <summary>
        /// Public so GARRAREXButton can be fired as a dummy if GARRAREXHitArea hits it. Function should not be called elsewhere.
        /// </summary>
        public override void OnPointerUp(PointerEventData eventData)
        {
            // The coroutines are stopped first so a long press cannot fire again while the release
            // is being handled.
            if (m_DragThresholdCR != null)
            {
                StopCoroutine(m_DragThresholdCR);
                m_DragThresholdCR = null;
            }
            if (m_LongPressCR != null)
            {
                StopCoroutine(m_LongPressCR);
                m_LongPressCR = null;
            }

            // Cancelled starts true and is cleared below only for a clean release on the target.
            // That cleared flag is what lets a deferred release in OnPressTweenComplete invoke the
            // click.
            m_PointerUp = true;
            m_Cancelled = true;

            bool IsOnTarget = false;

            // For example, a click released at 10.00 s stamps m_LastReleaseTime, and a release at
            // 10.20 s is 0.20 s later, within 0.25, so it counts as a double tap. This needs
            // onDoubleTap listeners, and the first tap has already fired onClick.
            bool releaseIsDoubleTap = onDoubleTap.GetTotalEventCount() > 0
                && Time.realtimeSinceStartup - m_LastReleaseTime <= DOUBLE_TAP_THRESHOLD;

            #region Tap Condition
            // A double tap passes this check even when m_Pressing is false.
            if (IsInteractable() && (m_Pressing
                || releaseIsDoubleTap))
            {
                if (eventData != null)
                {
                    // A release counts only when the current raycast object passes IsChildOf
                    // against the target graphic. A null event leaves IsOnTarget false and
                    // m_Cancelled true.
                    if (eventData.pointerCurrentRaycast.gameObject.IsChildOf(targetGraphic.gameObject))
                    {
                        // By precedence, this reads "not long-pressing and not dragging, or a
                        // double tap". A double tap also sets m_Cancelled, so a deferred release
                        // cannot fire onClick as well.
                        IsOnTarget = !m_IsLongPressing && !eventData.dragging
                            || releaseIsDoubleTap;
                        m_Cancelled = eventData.dragging || m_IsLongPressing
                            || releaseIsDoubleTap;
                    }
                }

                // The toggle flips before the release invokes onClick, so click listeners already
                // see the new ToggleActive.
                if (IsOnTarget)
                {
                    SetToggle(!m_ToggleActive);
                }

                // While the press tween still runs, this call returns early, except for a double
                // tap. m_Pressing is cleared just below, and OnPressTweenComplete finishes the
                // release later.
                ReleaseTween(IsOnTarget, false, releaseIsDoubleTap);
            }
            #endregion

            m_Pressing = false;

            // A long press ends here instead of clicking, since IsOnTarget was false for it.
            if (m_IsLongPressing)
            {
                OnLongPressEnd.Invoke();
                m_IsLongPressing = false;
            }

            // eventData is null when "base.InstantClearState()" is called
            if (eventData != null)
            {
                base.OnPointerUp(eventData);
            }
        }

        public void PlayDummyAnimation()
        {
            // With m_Cancelled and m_PointerUp set and m_Pressing false, the completed press tween
            // runs a release that does not invoke.
            m_PointerUp = true;
            m_Cancelled = true;
            PlayTween();
        }

        public void OverrideDisabledColourAlpha(float alpha)
        {
            // ColorBlock is a struct, so it is copied, edited and assigned back for the change to
            // take effect.
            ColorBlock newColor = colors;
            Color currentColor = colors.disabledColor;
            currentColor.a = alpha;
            newColor.disabledColor = currentColor;
            colors = newColor;
        }

        public void SetInteractable(bool enabled)
        {
            base.interactable = enabled;
            // A forced, non-invoking release returns a button disabled mid-press to its normal
            // scale.
            ReleaseTween(false, true);
        }

        private void PlayTween()
        {
            // The override index is used only when m_OverrideTweens is set. By default the press
            // shrinks to 0.9 over 0.1 seconds.
            int ease = m_OverrideTweens ? m_PressedTweenIDX : PRESSED_TWEEN_IDX;

            if (ease == 0)
            {
                OnPressTweenComplete();
                return;
            }
            if (m_TweenTarget != null)
            {
                m_PressTween?.Kill();
                float scale = m_OverrideScaleAmount ? m_PressScaleAmount : PRESS_SCALE_AMOUNT;
                m_PressTween = m_TweenTarget.DOScale(scale, PRESS_DURATION_TRUE).SetEase((Ease)ease).OnComplete(OnPressTweenComplete);
            }
            else
            {
                OnPressTweenComplete();
            }
        }

        private void OnPressTweenComplete()
        {
            m_PressTween?.Kill();
            m_PressTween = null;

            // This is the deferred release point. A clean tap that ended during the tween has
            // m_Cancelled false and clicks now, a cancelled one releases without invoking, and a
            // press still held does nothing.
            if (m_Pressing == false)
            {
                // A left mouse button that is still held also blocks the invoking branch.
                if (Input.GetMouseButton(0) == false && m_Cancelled == false)
                {
                    ReleaseTween(true, false);
                }
                else if (m_PointerUp == true)
                {
                    ReleaseTween(false, false);
                }
            }
        }

        private void PlayHoverTween()
        {
            int ease = m_OverrideTweens ? m_HoverTweenIDX : HOVER_TWEEN_IDX;

            if (ease == 0)
            {
                OnHoverTweenComplete();
                return;
            }
            if (m_TweenTarget != null)
            {
                DOTween.Kill(m_HoverTween);
                DOTween.Kill(m_HoverBorderTween);
                // An override hover scale is capped at 1.05: an override of 1.2 gives 1.05, and
                // one of 1.02 gives 1.02.
                float scale = m_OverrideScaleAmount ? Mathf.Min(m_HoverScaleAmount, HOVER_SCALE_AMOUNT) : HOVER_SCALE_AMOUNT;
                m_HoverTween = m_TweenTarget.DOScale(scale, HOVER_DURATION_TRUE).SetEase((Ease)ease).OnComplete(OnHoverTweenComplete);
                DoHoverTweenColor(true);
            }
            else
            {
                OnHoverTweenComplete();
            }
        }

        private void OnHoverTweenComplete()
        {
            DOTween.Kill(m_HoverTween);
            m_HoverTween = null;

            DOTween.Kill(m_HoverBorderTween);
            m_HoverBorderTween = null;

            // If the pointer left while the hover tween ran, the exit is played now.
            if (m_Hovering == false)
            {
                ExitHoverTween();
            }
        }

        private void DoHoverTweenColor(bool show)
        {
            if (m_HoverHighlightBorder != null)
            {
                // Any tween on the border image is killed first, so a fade in and a fade out never
                // run together. Both directions are stored in m_HoverBorderExitTween.
                DOTween.Kill(m_HoverHighlightBorder);

                m_HoverBorderExitTween = m_HoverHighlightBorder.DOColor(m_HoverHighlightBorder.color.SetAlpha(show ? 1 : 0), show ? HOVER_DURATION_TRUE : HOVER_DURATION_FALSE);
            }
        }

        private void ExitHoverTween()
        {
             if (m_HoverTween != null && m_Hovering)
             {
                return;
             }

            m_Hovering = false;

            DOTween.Kill(m_HoverTween);
            m_HoverTween = null;

            DOTween.Kill(m_HoverBorderTween);
            m_HoverBorderTween = null;

            int ease = m_OverrideTweens ? m_HoverExitTweenIDX : HOVER_EXIT_TWEEN_IDX;

            // An exit index of 0 leaves both the hover scale and the border as they are.
            if (ease == 0)
            {
                return;
            }

            DoHoverTweenColor(false);

            if (m_TweenTarget != null)
            {
                m_HoverExitTween = m_TweenTarget.DOScale(1, HOVER_DURATION_FALSE).SetEase((Ease)ease).OnComplete(() =>
                {
                    m_HoverExitTween = null;
                    return;
                });
            }
        }

        /// <summary>
        /// invoke plays the sound and raises onClick, or onDoubleTap when isDouble is set. force
        /// skips waiting for a running press tween, as SetInteractable and the drag threshold
        /// require.
        /// </summary>
        private void ReleaseTween(bool invoke, bool force = false, bool isDouble = false)
        {
            void ReleaseTweens()
            {
                if (m_TweenTarget == null)
                {
                    return;
                }

                int ease = m_OverrideTweens ? m_ReleasedTweenIDX : RELEASED_TWEEN_IDX;

                if (ease != 0)
                {
                    m_ReleaseTween = m_TweenTarget.DOScale(1, PRESS_DURATION_FALSE).SetEase((Ease)ease).OnComplete(() =>
                    {
                        m_ReleaseTween = null;
                        return;
                    });
                }

                // The border fades out unless hover tweens are overridden with index 0.
                if (m_OverrideTweens == false || m_HoverTweenIDX != 0)
                {
                    DoHoverTweenColor(false);
                }
            }

            // When the user is pressing the button and has not just released it,
            // the release tween should not occur.
            if ((m_PressTween != null) && (m_Pressing) && (force == false) && !isDouble) 
            {
                return;
            }

            m_Pressing = false;
            m_PointerUp = false;

            m_PressTween?.Kill();
            m_PressTween = null;

            if (invoke && !isDouble)
            {
                int sfxId = m_OverrideSound ? m_SoundIDX : SOUND_IDX;

                // Double taps play no sound.
                Services.SFXManager.PlaySound(s_EligibleSounds[sfxId], 1f, 1f);
            }

            if (invoke)
            {
                 // The flag is set only during the invoke, so listeners can tell a double tap
                 // apart, and is cleared right after.
                 m_DoubleTapActive = isDouble;

                if (!isDouble)
                {
                    onClick.Invoke();
                }
                else
                {
                    onDoubleTap.Invoke();
                }

                m_DoubleTapActive = false;

                // Just incase
                m_Cancelled = true;
                // The next OnPointerUp compares against this stamp to detect a double tap.
                m_LastReleaseTime = Time.realtimeSinceStartup;
            }

            ReleaseTweens();
        }

        // If you initialize after start, this will run before the button,
        // account for null check.
        private void TweenDisable(bool state)
        {
            float duration = 0.0f;
            // For example, a transition raised before m_WasEnabled is set applies in 0 seconds.
            // Later transitions take 0.4 s to disable and 0.2 s to enable.
            if (m_WasEnabled)
            {
                duration = state ? DISABLE_TRUE_DURATION : DISABLE_FALSE_DURATION;
            }

            ReleaseTween(false); // Button could be pressing
            // Passing true completes the earlier fade before killing it, so its end value is
            // applied before the new fade starts.
            DOTween.Kill(m_DisableTween, true);
            DOTween.Kill(m_DisableCanvasGroup, true);
            PopulateDisableEffect();
            // Alternative also fades the group, which PopulateDisableEffect has just made sure
            // exists.
            if (m_DisableType == eDisableType.CanvasGroup && m_DisableCanvasGroup != null || m_DisableType == eDisableType.Alternative)
            {
                if (state)
                {
                    m_DisableTween = m_DisableCanvasGroup.DOFade(m_DisabledFadeAmount, duration);
                }
                else
                {
                    m_DisableTween = m_DisableCanvasGroup.DOFade(1, duration);
                }

                if (m_DisableType == eDisableType.Alternative)
                {
                    for (int i = 0; i < m_DisableImages.Count; ++i)
                    {
                        // Disabling applies fixed colours, and enabling restores the captured
                        // ones. A list entry missing from the dictionary throws
                        // KeyNotFoundException.
                        m_DisableImages[i].color = state == true ? new Color(.294117647f, .294117647f, .294117647f, .5f) : m_DisableImageColor[m_DisableImages[i]];
                    }

                    for (int i = 0; i < m_DisableText.Count; ++i)
                    {
                        m_DisableText[i].color = state == true ? new Color(.5568628f, .5568628f, .5568628f, .5f) : m_DisableTextColor[m_DisableText[i]];
                    }
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Polls every frame while the left mouse button is held, and each frame past 30 pixels
        /// forces another non-invoking release. Because m_Pressing is then false, the later pointer
        /// up fires no click unless it is a double tap.
        /// </summary>
        private IEnumerator DragThresholdCR(Vector2 pointerDownPosition)
        {
            while (Input.GetMouseButton(0))
            {
                if (((Vector2)Input.mousePosition - pointerDownPosition).magnitude > DRAG_THRESHOLD)
                {
                    ReleaseTween(false, true);
                }

                yield return null;
            }
        }

        /// <summary>
        /// Runs until pointer up or ResetState stops it. Once the accumulated hold time exceeds
        /// m_LongPressThreshold (0.5 s by default), the next frame fires OnLongPressBegin, and
        /// every frame after that fires OnLongPress.
        /// </summary>
        private IEnumerator LongPressCR()
        {
            float holdTime = 0;
            while (true)
            {
                if (holdTime > m_LongPressThreshold)
                {
                    if (!m_IsLongPressing)
                    {
                        m_IsLongPressing = true;
                        OnLongPressBegin.Invoke();
                    }
                    else
                    {
                        OnLongPress.Invoke();
                    }
                }

                holdTime += Time.deltaTime;
                yield return null;
            }
        }
        #endregion
    }
}
