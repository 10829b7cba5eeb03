// Stand-in for the Unity engine (UnityEngine.UI, from the UGUI package): layout components, masks, the canvas
// scaler and raycaster. Values are kept; layout is not computed.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController { }
    public interface ILayoutSelfController : ILayoutController { }
    public interface ILayoutIgnorer { bool ignoreLayout { get; } }

    public partial class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] bool m_IgnoreLayout;
        [SerializeField] float m_MinWidth = -1f;
        [SerializeField] float m_MinHeight = -1f;
        [SerializeField] float m_PreferredWidth = -1f;
        [SerializeField] float m_PreferredHeight = -1f;
        [SerializeField] float m_FlexibleWidth = -1f;
        [SerializeField] float m_FlexibleHeight = -1f;
        [SerializeField] int m_LayoutPriority = 1;

        /// <summary>
        /// Each setter here only stores the value, while Unity's LayoutElement setters also mark
        /// the layout for rebuild when the value changes.
        /// </summary>
        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }
        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }
        public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; } }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }
        protected RectTransform rectTransform => transform as RectTransform;
        /// <summary>
        /// This builds a new list on every read and keeps children whose ignoreLayout is true;
        /// Unity returns a cached list, filled during CalculateLayoutInputHorizontal, that leaves
        /// such children out.
        /// </summary>
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                foreach (Transform t in transform)
                {
                    if (t is RectTransform rt && t.gameObject.activeInHierarchy) list.Add(rt);
                }
                return list;
            }
        }

        /// <summary>
        /// This is empty here; Unity's LayoutGroup gathers its layout children in this call.
        /// </summary>
        public virtual void CalculateLayoutInputHorizontal() { }
        public abstract void CalculateLayoutInputVertical();
        /// <summary>
        /// These are fixed values; in Unity they are the totals the group computed from its
        /// children, so LayoutUtility sees 0 here where Unity sees a size.
        /// </summary>
        public virtual float minWidth => 0f;
        public virtual float preferredWidth => 0f;
        public virtual float flexibleWidth => -1f;
        public virtual float minHeight => 0f;
        public virtual float preferredHeight => 0f;
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();
        /// <summary>
        /// This does nothing; Unity marks the group's layout for rebuild.
        /// </summary>
        protected void SetDirty() { }
    }

    public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;
        [SerializeField] protected bool m_ChildControlWidth = true;
        [SerializeField] protected bool m_ChildControlHeight = true;
        [SerializeField] protected bool m_ChildScaleWidth;
        [SerializeField] protected bool m_ChildScaleHeight;
        [SerializeField] protected bool m_ReverseArrangement;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }
        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }
        public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; } }
        public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; } }
        public bool childScaleWidth { get { return m_ChildScaleWidth; } set { m_ChildScaleWidth = value; } }
        public bool childScaleHeight { get { return m_ChildScaleHeight; } set { m_ChildScaleHeight = value; } }
        public bool reverseArrangement { get { return m_ReverseArrangement; } set { m_ReverseArrangement = value; } }
    }

    public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        /// <summary>
        /// These overrides are empty, so no child is measured, moved or resized as Unity would do.
        /// </summary>
        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }

    public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }

    public partial class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        [SerializeField] protected Corner m_StartCorner;
        [SerializeField] protected Axis m_StartAxis;
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
        [SerializeField] protected Constraint m_Constraint;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Corner startCorner { get { return m_StartCorner; } set { m_StartCorner = value; } }
        public Axis startAxis { get { return m_StartAxis; } set { m_StartAxis = value; } }
        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }
        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode
        {
            Unconstrained = 0,
            MinSize = 1,
            PreferredSize = 2
        }

        [SerializeField] protected FitMode m_HorizontalFit;
        [SerializeField] protected FitMode m_VerticalFit;

        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }
        /// <summary>
        /// This is empty, so the size never changes; Unity sets each axis to the minimum or
        /// preferred size its fit mode names.
        /// </summary>
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
        protected void SetDirty() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class AspectRatioFitter : UIBehaviour, ILayoutSelfController
    {
        public enum AspectMode
        {
            None = 0,
            WidthControlsHeight = 1,
            HeightControlsWidth = 2,
            FitInParent = 3,
            EnvelopeParent = 4
        }

        [SerializeField] AspectMode m_AspectMode;
        [SerializeField] float m_AspectRatio = 1f;

        public AspectMode aspectMode { get { return m_AspectMode; } set { m_AspectMode = value; } }
        public float aspectRatio { get { return m_AspectRatio; } set { m_AspectRatio = value; } }
        /// <summary>
        /// This is empty; Unity resizes the RectTransform to keep aspectRatio under the chosen
        /// aspectMode.
        /// </summary>
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
        public bool IsComponentValidOnObject() => true;
        /// <summary>
        /// This always returns true; Unity returns false for FitInParent or EnvelopeParent when the
        /// object has no parent.
        /// </summary>
        public bool IsAspectModeValid() => true;
    }

    public partial class LayoutRebuilder
    {
        /// <summary>
        /// Both methods do nothing; Unity rebuilds the layout at once or queues it for rebuild.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }

    public static partial class LayoutUtility
    {
        static float Get(RectTransform rect, Func<ILayoutElement, float> property, float fallback)
        {
            float best = fallback;
            int priority = int.MinValue;
            if (rect == null) return 0f;
            foreach (Component c in rect.GetComponents<Component>())
            {
                if (!(c is ILayoutElement e) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                float v = property(e);
                if (v < 0f) continue;
                if (e.layoutPriority > priority) { priority = e.layoutPriority; best = v; }
                else if (e.layoutPriority == priority && v > best) best = v;
            }
            return best;
        }
        public static float GetMinWidth(RectTransform rect) => Get(rect, e => e.minWidth, 0f);
        public static float GetPreferredWidth(RectTransform rect) => Mathf.Max(GetMinWidth(rect), Get(rect, e => e.preferredWidth, 0f));
        public static float GetFlexibleWidth(RectTransform rect) => Get(rect, e => e.flexibleWidth, 0f);
        public static float GetMinHeight(RectTransform rect) => Get(rect, e => e.minHeight, 0f);
        public static float GetPreferredHeight(RectTransform rect) => Mathf.Max(GetMinHeight(rect), Get(rect, e => e.preferredHeight, 0f));
        public static float GetFlexibleHeight(RectTransform rect) => Get(rect, e => e.flexibleHeight, 0f);
        public static float GetMinSize(RectTransform rect, int axis) => axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect);
        public static float GetPreferredSize(RectTransform rect, int axis) => axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect);
        public static float GetFlexibleSize(RectTransform rect, int axis) => axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect);
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class Mask : UIBehaviour, IMaterialModifier
    {
        [SerializeField] bool m_ShowMaskGraphic = true;

        public bool showMaskGraphic { get { return m_ShowMaskGraphic; } set { m_ShowMaskGraphic = value; } }
        public RectTransform rectTransform => transform as RectTransform;
        public Graphic graphic => GetComponent<Graphic>();
        public virtual bool MaskEnabled() => IsActive() && graphic != null;
        /// <summary>
        /// This always returns true; Unity accepts only points inside the mask's rectangle while
        /// the mask is active.
        /// </summary>
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => true;
        /// <summary>
        /// This returns the material unchanged; Unity returns a stencil material that does the
        /// masking.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
    }

    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public partial class RectMask2D : UIBehaviour
    {
        [SerializeField] Vector4 m_Padding;
        [SerializeField] Vector2Int m_Softness;

        public Vector4 padding { get { return m_Padding; } set { m_Padding = value; } }
        public Vector2Int softness { get { return m_Softness; } set { m_Softness = value; } }
        /// <summary>
        /// This is the local rect; Unity gives the rectangle in the canvas's space.
        /// </summary>
        public Rect canvasRect => rectTransform.rect;
        public RectTransform rectTransform => transform as RectTransform;
        /// <summary>
        /// This always returns true; Unity accepts only points inside the rectangle.
        /// </summary>
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => true;
        /// <summary>
        /// Clipping and the clippable methods do nothing here; Unity clips its registered children
        /// to the rectangle.
        /// </summary>
        public virtual void PerformClipping() { }
        public void AddClippable(IClippable clippable) { }
        public void RemoveClippable(IClippable clippable) { }
    }

    [RequireComponent(typeof(Canvas))]
    [DisallowMultipleComponent]
    public partial class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public enum Unit { Centimeters = 0, Millimeters = 1, Inches = 2, Points = 3, Picas = 4 }

        [SerializeField] ScaleMode m_UiScaleMode;
        [SerializeField] protected float m_ReferencePixelsPerUnit = 100f;
        [SerializeField] protected float m_ScaleFactor = 1f;
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] protected ScreenMatchMode m_ScreenMatchMode;
        [SerializeField] protected float m_MatchWidthOrHeight;
        [SerializeField] protected Unit m_PhysicalUnit = Unit.Points;
        [SerializeField] protected float m_FallbackScreenDPI = 96f;
        [SerializeField] protected float m_DefaultSpriteDPI = 96f;
        [SerializeField] protected float m_DynamicPixelsPerUnit = 1f;

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
        public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
        public Unit physicalUnit { get { return m_PhysicalUnit; } set { m_PhysicalUnit = value; } }
        public float fallbackScreenDPI { get { return m_FallbackScreenDPI; } set { m_FallbackScreenDPI = value; } }
        public float defaultSpriteDPI { get { return m_DefaultSpriteDPI; } set { m_DefaultSpriteDPI = value; } }
        public float dynamicPixelsPerUnit { get { return m_DynamicPixelsPerUnit; } set { m_DynamicPixelsPerUnit = value; } }
        /// <summary>
        /// This is empty, so the canvas scale never changes; Unity applies the scale mode to the
        /// Canvas here.
        /// </summary>
        protected virtual void Handle() { }
    }

    [RequireComponent(typeof(Canvas))]
    public partial class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

        [SerializeField] bool m_IgnoreReversedGraphics = true;
        [SerializeField] BlockingObjects m_BlockingObjects;

        public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }
        public BlockingObjects blockingObjects { get { return m_BlockingObjects; } set { m_BlockingObjects = value; } }
        /// <summary>
        /// This is always null; Unity returns null for overlay canvases and otherwise a camera.
        /// </summary>
        public override Camera eventCamera => null;
        /// <summary>
        /// This appends nothing, so no graphic is ever hit; Unity adds each raycast-target graphic
        /// under the pointer.
        /// </summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }

    /// <summary>How the UI controls show on the player's screen and take its clicks and typing.</summary>
    internal static class UIScreen
    {
        static string Q(string s) => "\"" + (s ?? "").Replace("\n", "\\n") + "\"";

        internal static void Register()
        {
            PlayerScreen.AddDescriber(c =>
            {
                switch (c)
                {
                    case Button b:
                        return "button " + Q(LabelOf(b.gameObject)) + (b.IsInteractable() ? "" : " (disabled)");
                    case Toggle t:
                        return "toggle " + (t.isOn ? "[x] " : "[ ] ") + Q(LabelOf(t.gameObject));
                    case InputField f:
                        return "input " + Q(f.text) + (f.placeholder is Text p && f.text.Length == 0 ? " (" + p.text + ")" : "");
                    case Slider s:
                        return "slider " + s.value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " of " + s.minValue + ".." + s.maxValue;
                    case Dropdown d:
                        return "dropdown " + Q(d.captionText != null ? d.captionText.text : d.value.ToString());
                    case Text x:
                        return x.GetComponentInParent<Selectable>() == null && x.text.Length > 0 ? "text " + Q(x.text) : null;
                    case TMPro.TMP_InputField f:
                        return "input " + Q(f.text) + (f.placeholder is TMPro.TMP_Text tp && f.text.Length == 0 && tp.text.Length > 0 ? " (" + tp.text + ")" : "");
                    case TMPro.TMP_Dropdown d:
                        return "dropdown " + Q(d.captionText != null ? d.captionText.text : d.value.ToString());
                    case TMPro.TMP_Text x:
                        return x.GetComponentInParent<Selectable>() == null && x.text.Length > 0 ? "text " + Q(x.GetParsedText()) : null;
                    case RawImage r:
                        return r.texture != null && !string.IsNullOrEmpty(r.texture.name) ? "image " + Q(r.texture.name) + " " + r.texture.width + "x" + r.texture.height + Middle(r) : null;
                }
                return null;
            });
            PlayerScreen.AddClicker(c =>
            {
                if (!(c is Selectable) && !(c is IPointerClickHandler)) return false;
                // The pointer rests on what a raycast would hit: the control's target graphic, else the control.
                GameObject hit = c is Selectable s && s.targetGraphic != null ? s.targetGraphic.gameObject : c.gameObject;
                var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, clickCount = 1, pointerPress = c.gameObject, eligibleForClick = true,
                    pointerCurrentRaycast = new RaycastResult { gameObject = hit } };
                ExecuteEvents.Execute(c.gameObject, data, ExecuteEvents.pointerDownHandler);
                ExecuteEvents.Execute(c.gameObject, data, ExecuteEvents.pointerUpHandler);
                ExecuteEvents.Execute(c.gameObject, data, ExecuteEvents.pointerClickHandler);
                return true;
            });
            PlayerScreen.AddTyper((c, text, replace) =>
            {
                if (c is InputField f)
                {
                    f.TypeFromPlayer(text, replace);
                    return true;
                }
                if (c is TMPro.TMP_InputField t)
                {
                    t.TypeFromPlayer(text, replace);
                    return true;
                }
                // A number typed at a slider moves it there, as a person who drags it does.
                if (c is Slider s && float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float value))
                {
                    s.value = value;
                    return true;
                }
                // An option's text typed at a dropdown picks it, as a person who opens the list and presses the option does.
                if (c is TMPro.TMP_Dropdown d && d.options.FindIndex(o => o.text == text) is int option && option >= 0)
                {
                    d.value = option;
                    return true;
                }
                return false;
            });
        }

        /// <summary>The colour a raw image shows at its middle (the middle of its uvRect on its texture), as " middle #RRGGBBAA".</summary>
        static string Middle(RawImage r)
        {
            if (!(r.texture is Texture2D t)) return "";
            Rect uv = r.uvRect;
            Color32 c = t.GetPixel((int)((uv.x + uv.width / 2f) * t.width), (int)((uv.y + uv.height / 2f) * t.height));
            return " middle #" + c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2");
        }

        /// <summary>The text a control shows: its own Text children's, joined.</summary>
        internal static string LabelOf(GameObject go)
        {
            var texts = new List<string>();
            foreach (Graphic g in go.GetComponentsInChildren<Graphic>())
            {
                string t = g is Text x ? x.text : g is TMPro.TMP_Text m ? m.GetParsedText() : "";
                if (t.Length > 0) texts.Add(t);
            }
            return texts.Count > 0 ? string.Join(" ", texts) : go.name;
        }
    }
}
