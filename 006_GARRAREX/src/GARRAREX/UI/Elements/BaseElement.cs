using System;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GARRAREX.UI.Elements
{
    /// <summary>
    /// The base class of all UI elements.
    /// </summary>
    public abstract class BaseElement : UIBehaviour, iGARRAREXComponentID, ILayoutElement, IOwnableComponent
    {
        /// <summary>
        /// The cached <see cref="RectTransform"/> of this element.
        /// </summary>
        public RectTransform cachedTrans
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed transform as null, so it
                // is fetched again. The cast yields null if the object has a plain Transform.
                if (m_CachedTrans == null)
                {
                    m_CachedTrans = transform as RectTransform;
                }
                return m_CachedTrans;
            }
        }

        /// <summary>
        /// GARRAREXComponent implementation.
        /// </summary>
        public string AUID { get; set; }

        /// <summary>
        /// <see cref="IOwnableComponent"/> implementation.
        /// </summary>
        public Transform ComponentTransform { get { return cachedTrans; } }

        /// <summary>
        /// <see cref="ILayoutElement"/> implementation.
        /// </summary>
        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }

        /// <summary>
        /// <see cref="ILayoutElement"/> implementation.
        /// </summary>
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }

        /// <summary>
        /// <see cref="ILayoutElement"/> implementation.
        /// </summary>
        public virtual float maxWidth { get { return m_MaxWidth; } set { m_MaxWidth = value; } }

        /// <summary>
        /// <see cref="ILayoutElement"/> implementation.
        /// </summary>
        public virtual float maxHeight { get { return m_MaxHeight; } set { m_MaxHeight = value; } }

        /// <summary>
        /// <see cref="ILayoutElement"/> implementation.
        /// </summary>
        public virtual float preferredWidth { get { return ClampPreferredWidth(cachedTrans.rect.width); } }

        /// <summary>
        /// <see cref="ILayoutElement"/> implementation.
        /// </summary>
        public virtual float preferredHeight { get { return ClampPreferredHeight(cachedTrans.rect.height); } }

        /// <summary>
        /// <see cref="ILayoutElement"/> implementation.
        /// </summary>
        public virtual float flexibleWidth { get { return 0; } }

        /// <summary>
        /// <see cref="ILayoutElement"/> implementation.
        /// </summary>
        public virtual float flexibleHeight { get { return 0; } }

        /// <summary>
        /// <see cref="ILayoutElement"/> implementation.
        /// </summary>
        public virtual int layoutPriority { get { return 0; } }

        /// <summary>
        /// <see cref="IOwnableComponent"/> implementation.
        /// </summary>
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

        /// <summary>
        /// Sets this element to be dirty, causing it or its layout to be updated on next cycle.
        /// </summary>
        public void SetDirty()
        {
            // The flag is set even with no manager, so the next Rebuild or UpdateElement call
            // still sees it.
            m_IsElementDirty = true;
            // Manager doesn't get created during editor. 
            if (Services.Ref.UIManager.Exists)
            {
                Services.UIManager.RegisterDirtyElement(this);
            }
        }

        /// <summary>
        /// Sets the layout of this element to be dirty, causing it to be recalculated on next cycle.
        /// The result of the dirty layout will not cause the visual of this element to be updated; to do that,
        /// call <see cref="SetDirty"/> after this method.
        /// </summary>
        public void SetLayoutDirty()
        {
            // This registers the same element as SetDirty does; the two flags tell Rebuild which
            // update to run.
            m_IsLayoutDirty = true;
            // Manager doesn't get created during editor.
            if (Services.Ref.UIManager.Exists)
            {
                Services.UIManager.RegisterDirtyElement(this);
            }
        }

        protected abstract void OnRegisterChildrenComponents();

        protected abstract void OnDeregisterChildrenComponents();

        protected override void Awake()
        {
            Initialize();
        }

        /// <summary>
        /// Releases ownership of the child parts so they do not keep pointing at a destroyed owner.
        /// </summary>
        protected override void OnDestroy()
        {
            OnDeregisterChildrenComponents();
        }

        /// <summary>
        /// A size change affects layout only, so the visual is not marked dirty.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            SetLayoutDirty();
        }

        /// <summary>
        /// Updates the element's visual.
        /// </summary>
        public virtual void UpdateElement()
        {
            // Runs OnInitialize before the flag is cleared. Unity never calls Awake on an object
            // that has never been active, so a direct call here may be the first one.
            Initialize();
            m_IsElementDirty = false;
        }

        /// <summary>
        /// Updates the element's layout. This method should not update the element's visual.
        /// </summary>
        public virtual void UpdateLayout()
        {
            Initialize();
            m_IsLayoutDirty = false;
        }

        /// <summary>
        /// The visual is updated before the layout, and each runs only if its own flag is set.
        /// Overrides must call base to clear the flag, or the update repeats on every Rebuild.
        /// </summary>
        public void Rebuild()
        {
            Initialize();
            if (m_IsElementDirty)
            {
                UpdateElement();
            }
            if (m_IsLayoutDirty)
            {
                UpdateLayout();
            }
        }

        protected void Initialize()
        {
            // OnInitialize runs at most once per element. The flag is set after the call, so if
            // OnInitialize throws, it runs again on the next call.
            if (m_Initialized == false)
            {
                OnInitialize();
                m_Initialized = true;
            }
        }

        protected virtual void OnInitialize()
        { /* Empty implementation */ }

        /// <summary>
        /// Empty implementation required by the layout system.
        /// </summary>
        public void CalculateLayoutInputHorizontal()
        { /* Empty implementation */ }

        /// <summary>
        /// Empty implementation required by the layout system.
        /// </summary>
        public void CalculateLayoutInputVertical()
        { /* Empty implementation */ }

        /// <summary>
        /// Registers the given <see cref="IOwnableComponent"/> as this object's component.
        /// </summary>
        protected void RegisterChildrenComponent(IOwnableComponent component)
        {
            // Null parts are ignored. Any existing owner is overwritten.
            if (component != null)
            {
                component.OwnerComponent = this;
            }
        }

        /// <summary>
        /// Deregisters the given <see cref="IOwnableComponent"/> from this object.
        /// </summary>
        protected void DeregisterChildrenComponent(IOwnableComponent component)
        {
            // Ownership is cleared only if this element still holds it, so a part already claimed
            // by another element keeps its new owner.
            if (component != null && component.OwnerComponent == this)
            {
                component.OwnerComponent = null;
            }
        }

        /// <summary>
        /// Resizes this element to its preferred size.
        /// </summary>
        public void ResizeToPreferredSize()
        {
            // sizeDelta equals the size only on axes whose two anchors meet. Stretched axes are
            // left alone; with anchors x 0 and 1, the width is not changed.
            var size = cachedTrans.sizeDelta;
            if (cachedTrans.anchorMin.x.Equals(cachedTrans.anchorMax.x))
            {
                size.x = preferredWidth;
            }
            if (cachedTrans.anchorMin.y.Equals(cachedTrans.anchorMax.y))
            {
                size.y = preferredHeight;
            }
            cachedTrans.sizeDelta = size;
        }

        /// <summary>
        /// Clamps preferred height, taking the element's <see cref="minHeight"/> and <see cref="maxHeight"/> into account.
        /// </summary>
        protected float ClampPreferredHeight(float height)
        {
            // A limit of zero or below means no limit. The max check runs last, so it wins if min
            // is greater than max: min 300, max 200, height 100 gives 200.
            if (m_MinHeight > 0 && height < m_MinHeight)
            {
                height = m_MinHeight;
            }

            if (m_MaxHeight > 0 && height > m_MaxHeight)
            {
                height = m_MaxHeight;
            }

            return height;
        }

        /// <summary>
        /// Clamps preferred width, taking the element's <see cref="minWidth"/> and <see cref="maxWidth"/> into account.
        /// </summary>
        protected float ClampPreferredWidth(float width)
        {
            if (m_MinWidth > 0 && width < m_MinWidth)
            {
                width = m_MinWidth;
            }

            if (m_MaxWidth > 0 && width > m_MaxWidth)
            {
                width = m_MaxWidth;
            }

            return width;
        }

        protected static T GetComponentIfNull<T>(ref T field, GameObject gameObject) where T : Component
        {
            // The given field is returned only if it sits on this GameObject. Otherwise
            // GetComponent runs, which may return null.
            if (field != null && field.gameObject == gameObject)
            {
                return field;
            }

            return gameObject.GetComponent<T>();
        }

        protected static T GetComponentIfNull<T>(ref T field, Component component) where T : Component
        {
            // A null component gives null and leaves the field untouched.
            if (component == null)
            {
                return null;
            }

            return GetComponentIfNull(ref field, component.gameObject);
        }
        
        /// <summary>
        /// Zero leaves the matching bound unset; see ClampPreferredWidth and ClampPreferredHeight.
        /// </summary>
        [SerializeField] protected float m_MinWidth;
        [SerializeField] protected float m_MaxWidth;
        [SerializeField] protected float m_MinHeight;
        [SerializeField] protected float m_MaxHeight;
        
        private RectTransform m_CachedTrans;
        /// <summary>
        /// Both start dirty, so the first Rebuild updates the visual and the layout.
        /// </summary>
        private bool m_IsElementDirty = true;
        private bool m_IsLayoutDirty = true;
        private bool m_Initialized;
        
        [SerializeField] private Component m_OwnerComponent;
    }
}
