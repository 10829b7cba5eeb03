namespace GARRAREX.UI.Components
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    using UnityEngine.Sprites;
    using UnityEngine.UI;

    /// <summary>
    /// User interface for available in game colours
    /// </summary>
    [RequireComponent(typeof(CanvasRenderer))]
    public class GARRAREXColourWheel : MaskableGraphic, IOwnableComponent, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        #region Constants
        /// <summary>
        /// 72 segments × 5 degrees = 360 degrees.
        /// </summary>
        const int Resolution = 72; // Steps of 5 degrees
        const float TwoPI = Mathf.PI * 2f;
        #endregion

        #region Public Variables
        [SerializeField]
        [Tooltip("Use a white circle texture to mask the meshes for soft edges")]
        private Sprite m_MaskGraphic;

        /// <summary>
        /// Handler that represents the position of the colour that is currently selected
        /// </summary>
        [SerializeField]
        private RectTransform m_Handle;
        #endregion

        #region Private Variables
        private RectTransform m_CachedRect;

        [SerializeField]
        private Color m_Colour = Color.white;

        [SerializeField]
        [Range(0f, 1f)] 
        private float m_Brightness = 1f;

        /// <summary>
        /// Toggle to check if we should ignore mouse pointer
        /// </summary>
        bool m_IgnorePointer;

        /// <summary>
        /// If the colour is expecting to pick from pointer position
        /// </summary>
        Vector2? m_PointerPosition = null;

        /// <summary>
        /// Cached coroutine
        /// </summary>
        Coroutine m_UpdateColourCR;

        /// <summary>
        /// Previous frame hue
        /// </summary>
        float prevHue = 0f;

        /// <summary>
        /// Previous frame saturation
        /// </summary>
        float prevSaturation = 0f;
        #endregion

        #region Events & Callbacks
        public Component OwnerComponent { get; set; }

        [System.Serializable]
        public class OnColourChangedEvent : UnityEvent<Color> { }

        [SerializeField]
        OnColourChangedEvent m_OnColourChanged = new OnColourChangedEvent();

        private UnityEventTracker<OnColourChangedEvent, Color> m_OnColourChangedTracker;

        /// <summary>
        /// An event emitted when the toggle value is changed.
        /// </summary>
        public UnityEventTracker<OnColourChangedEvent, Color> OnColourChanged
        {
            get
            {
                if (null == m_OnColourChangedTracker ||
                    false == m_OnColourChangedTracker.Event.Equals(m_OnColourChanged))
                    m_OnColourChangedTracker = new UnityEventTracker<OnColourChangedEvent, Color>(m_OnColourChanged);
                
                return m_OnColourChangedTracker;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Working rect cache
        /// </summary>
        private RectTransform CachedRect
        {
            get
            {
                if (m_CachedRect == null)
                    m_CachedRect = GetComponent<RectTransform>();
                return m_CachedRect;
            }
        }

        /// <summary> 
        /// Returns the Color of our wheel at its current position
        /// </summary>
        public Color Colour
        {
            get
            {
                // A pick still waiting for the coroutine is resolved first, so a read returns the
                // latest pick. This can also raise OnColourChanged.
                if (true == m_PointerPosition.HasValue)
                    UpdateColour();
                return m_Colour;
            }
            set
            {
                // Setting the same colour still applies while a pointer pick is pending, so an
                // explicit value overrides the pick.
                if (m_Colour != value || m_PointerPosition.HasValue)
                {
                    m_Colour = value;

                    // White has hue 0 and saturation 0. Clearing the remembered hue and saturation
                    // makes a later brightness change stay grey instead of restoring an old hue.
                    if (m_Colour == Color.white ||
                        m_Colour == new Color(1, 1, 1, 0))
                    {
                        prevHue = 0f;
                        prevSaturation = 0f;
                    }

                    // Set the last observed brightness
                    Color.RGBToHSV(m_Colour, out float _, out float _, out m_Brightness);

                    // Reset any ongoing pointer position.
                    m_PointerPosition = null;

                    // Update the wheel.
                    OnColourUpdated();
                }
            }
        }

        /// <summary> 
        /// Gets or sets the brightness of the color wheel.  Value is the brightness of the wheel, from 0...1.
        /// </summary>
        public float Brightness
        {
            get
            {
                return m_Brightness;
            }
            set
            {
                // The comparison happens before clamping. A value of 1.5 while brightness is 1
                // therefore still triggers an update, clamped to 1.
                if( true == Mathf.Approximately(m_Brightness, value) )
                    return;

                m_Brightness = Mathf.Clamp01(value);
                UpdateColour();
            }
        }

        /// <summary>
        /// Public getter for the wheel handler
        /// </summary>
        public RectTransform Handle
        {
            get => m_Handle;
            set => m_Handle = value;
        }

        public override Texture mainTexture
        {
            get { return ( m_MaskGraphic != null ) ? m_MaskGraphic.texture : s_WhiteTexture; }
        }
        #endregion

        #region Initialization
        #endregion

        #region Core Processes
        protected override void OnEnable()
        {
            base.OnEnable();

            // Any coroutine from before a disable was stopped with it.
            m_UpdateColourCR = null;

            // A pick that arrived before the component was enabled is applied now.
            if (false == m_PointerPosition.HasValue)
                return;
            
            UpdateColour();
        }
        #endregion

        /// <summary>
        /// Builds the wheel mesh
        /// </summary>
        /// <param name="vh"></param>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            base.OnPopulateMesh(vh);

            // The default quad from the base class is discarded. The wheel is built as a triangle
            // fan around the centre vertex.
            vh.Clear();
            Rect drawRect = GetPixelAdjustedRect();
            Vector2 center = drawRect.center;

            float rad = Mathf.Min(drawRect.height, drawRect.width) / 2f;
            UIVertex vert = new UIVertex();

            // This uses the sprite's outer UV rect within its atlas. Without a mask, the full 0..1
            // texture is used.
            Vector4 mask = m_MaskGraphic != null ? DataUtility.GetOuterUV(m_MaskGraphic) : new Vector4(0, 0, 1, 1);

            //Center Vertex
            vert.color = Color.HSVToRGB(0, 0, m_Brightness); // White
            vert.position = center;
            vert.uv0 = GetAdjustedUV(new Vector2(0.5f, 0.5f), mask);
            vh.AddVert(vert);

            vert.color = Color.HSVToRGB(0, 1, m_Brightness); // Red
            vert.position = center + new Vector2(rad, 0f);
            vert.uv0 = GetAdjustedUV(new Vector2(1f, 0.5f), mask);
            vh.AddVert(vert);

            // Set up the iterative value
            float hue = 0f;
            float increment = 1f / Resolution;

            // This adds 73 rim vertices, at hue 0 through 1, so the fan closes on itself. With the
            // two starting vertices there are 75 vertices, indices 0..74. Index i + 2 is always
            // the vertex added in the same iteration.
            for (int i = 0, imax = Resolution + 1; i < imax; ++i )
            {
                vert.color = Color.HSVToRGB(hue, 1, m_Brightness);

                // Populate and multiply rather than lerp
                Vector2 pointer = GetPoint(hue, 1);
                vert.position = center + (pointer * rad);
                // The unit-circle point (-1..1) is mapped to 0..1 texture space. For example, (1,
                // 0) becomes (1, 0.5).
                vert.uv0 = GetAdjustedUV(new Vector2(pointer.x / 2 + 0.5f, pointer.y / 2 + 0.5f), mask);
                vh.AddVert(vert);

                vh.AddTriangle(0, i + 1, i + 2);
                hue += increment;
            }
        }

        /// <summary>
        /// Helper function for mask GetAdjustedUV
        /// </summary>
        /// <param name="uv"></param>
        /// <param name="mask"></param>
        /// <returns></returns>
        private Vector2 GetAdjustedUV(Vector2 uv, Vector4 mask)
        {
            uv.x = mask.x + (uv.x * (mask.z - mask.x));
            uv.y = mask.y + (uv.y * (mask.w - mask.y));
            return uv;
        }

        #region Helpers
        /// <summary>
        /// Move the slider and update the colour
        /// </summary>
        private void UpdateColour()
        { 
            float radius;
            float hue;
            
            if ( true == m_PointerPosition.HasValue )
            {
                var draw = GetPixelAdjustedRect();
                var edge = Mathf.Min(draw.height, draw.width) / 2f;
                
                // The screen position is taken through the UI camera into the wheel's local space.
                // Distance is divided by half the shorter side, and clamping gives full saturation
                // for points beyond the rim.
                var mousePos = (Vector2)Services.UIManager.UICamera.ScreenToWorldPoint(m_PointerPosition.Value);
                var local = (Vector2)CachedRect.InverseTransformPoint(mousePos);

                radius = Mathf.Clamp01(local.magnitude / edge);
                // Atan2 returns -π..π. It is shifted to 0..2π and then scaled to 0..1. A point
                // straight below the centre gives -π/2, then 3π/2, then a hue of 0.75.
                hue = Mathf.Atan2(local.y, local.x);

                if (hue < 0)
                {
                    hue += TwoPI;
                }

                hue = Mathf.Clamp01(hue / TwoPI);
                // The pick is consumed so later Colour reads don't recompute it.
                m_PointerPosition = null;

            }
            else 
            {
                // Without a pick, hue and saturation come from the current colour. Brightness
                // always comes from m_Brightness.
                Color.RGBToHSV(m_Colour, out hue, out radius, out float _);
            }

            // Attribute correct HSV values if invalid colours are selected
            if (m_Brightness == 0 || (hue == 0 && radius == 0))
            {
                m_Colour = Color.HSVToRGB(prevHue, prevSaturation, m_Brightness);
            }
            else
            {
                m_Colour = Color.HSVToRGB(hue, radius, m_Brightness);
                prevHue = hue;
                prevSaturation = radius;
            }

            // Set Dirty for updating
            OnColourUpdated();
        }

        /// <summary>
        /// Handle instead of pointer
        /// </summary>
        private void UpdateHandle()
        {
            if (m_Handle == null)
                return;

            Color.RGBToHSV(m_Colour, out float hueDegrees, out float saturationPercentage, out float _);
            
            // RGBToHSV gives 0..1 values, as GetPoint expects. Halving and offsetting turns the
            // point into anchors within the rect. For example, hue 0.25 at saturation 1 gives
            // (0.5, 1), the top centre.
            var point = GetPoint(hueDegrees, saturationPercentage) / 2f + new Vector2(0.5f, 0.5f);
            
            m_Handle.anchorMin = point;
            m_Handle.anchorMax = point;
            m_Handle.anchoredPosition =  Vector2.zero;
            
        }

        /// <summary>
        /// Deal with cross class call, update handle and mesh if colour is new
        /// </summary>
        private void OnColourUpdated()
        {
            UpdateHandle();
            SetVerticesDirty();
            // This fires on every update, including explicit sets of Colour and Brightness.
            OnColourChanged.Invoke(m_Colour);
        }

        /// <summary>
        /// OnPopulateMesh helper function
        /// </summary>
        /// <param name="hue"></param>
        /// <param name="radius"></param>
        private static Vector2 GetPoint(float hue, float radius)
        {
            var rad = hue * TwoPI;
            var xDist = radius * Mathf.Cos(rad);
            var yDist = radius * Mathf.Sin(rad);
            return new Vector2(xDist, yDist);
        }

        /// <summary>
        /// Interact and sets up the new colour and coroutine
        /// </summary>
        /// <param name="eventData"></param>
        private void OnInteract(PointerEventData eventData)
        {
            // Only the latest position is kept. Several pointer events in one frame cause a single
            // UpdateColour on the next frame.
            m_PointerPosition = eventData.position;

            if (m_UpdateColourCR == null)
            {
                m_UpdateColourCR = StartCoroutine(UpdateColourCR());
            }
        }

        /// <summary>
        /// Out of wheel interaction
        /// </summary>
        /// <param name="screenPosition"></param>
        /// <returns></returns>
        private bool IsOutsideCircle(Vector2 screenPosition)
        {
            Vector2 worldPosition = Services.UIManager.UICamera.ScreenToWorldPoint(screenPosition);
            Vector2 localPosition = CachedRect.InverseTransformPoint(worldPosition); // World to Local space of wheel
            Rect rect = CachedRect.rect;

            // Squared distance is compared with the squared radius, using half the shorter side.
            return (localPosition.sqrMagnitude > Mathf.Min(rect.width, rect.height) / 2 * Mathf.Min(rect.width, rect.height) / 2);
        }
        #endregion

        #region Callbacks
        public void OnPointerDown(PointerEventData eventData)
        {
            // A press that starts outside the circle is ignored until a drag enters it.
            m_IgnorePointer = IsOutsideCircle(eventData.position);

            if (m_IgnorePointer == false)
            {
                OnInteract(eventData);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (m_IgnorePointer == false)
            {
                OnInteract(eventData);
            }

            // The flag is cleared on release so the next press starts fresh.
            m_IgnorePointer = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Escape situation where mouse is initialized outside of the color wheel
            if (m_IgnorePointer)
            {
                // This is re-checked only while ignoring. Once a drag is inside, moving back
                // outside still picks, clamped to the rim.
                m_IgnorePointer = IsOutsideCircle(eventData.position);
            }

            if (m_IgnorePointer == false)
            {
                OnInteract(eventData);
            }
        }

        IEnumerator UpdateColourCR()
        {
            // Waiting one frame batches the pointer events of that frame into one update.
            yield return null;

            UpdateColour();
            m_UpdateColourCR = null;
        }
        #endregion
    }
}
