/*
 * Manages a UI panel that lives on a Canvas: it runs the panel's show and hide lifecycle, its
 * links to other panels, its depth, its letterboxing and its key routing. Show only raises
 * showingEvent, so a subscriber has to call InternalShow. Hide raises hidingEvent and calls
 * InternalHide itself only when nobody is subscribed. InternalShow and InternalHide run coroutines
 * that play Animator states or tween hooks and track progress in m_AnimationState; AfterHide then
 * deactivates or destroys the object. Tail and attachment panels are hidden along with this one,
 * and offset children keep shifting indices. Renderer bounds give SizeZ, which Services.UIManager
 * uses to reposition panels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// Subclasses customise behaviour by overriding the virtual properties and the On* hooks. Awake
    /// must run before CheckLetterbox, because CheckLetterbox restores the anchors that Awake
    /// caches.
    /// </summary>
    [Serializable]
    [RequireComponent(typeof(Canvas))]
    public abstract class Panel : MonoBehaviour 
    {
        /// <summary>
        /// m_AnimationState starts at Hidden, and this class never assigns NONE. ShowCoroutine sets
        /// Showing and then Shown. HideCoroutine sets Hiding and then Hidden, or InternalHide sets
        /// Hidden directly when the object is inactive. DestroySelf sets Destroying.
        /// </summary>
        public enum eAnimationState
        {
            NONE,
            Showing,
            Shown,
            Hiding,
            Hidden,
            Destroying,
        }
        
        /// <summary>
        /// GetPositionFromSide reads this value. Center has no case there, so it maps to a zero x/y
        /// offset.
        /// </summary>
        protected enum eSide
        {
            TopLeft,
            Top,
            TopRight,

            CenterLeft,
            Center,
            CenterRight,

            BottomLeft,
            Bottom,
            BottomRight,
        }
        
	    public virtual ePanelLocation PanelLocation => ePanelLocation.Menu;
	    public virtual eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.None;
	    public virtual bool IsUnique => true;
	    /// <summary>
	    /// Subclasses may set this flag themselves, unlike the location-driven flags below.
	    /// </summary>
	    public virtual bool IsFullScreen { get; protected set; }
        public virtual bool IsProtected { get; protected set; }
        /// <summary>
        /// InternalHide resets this flag to false on every hide, so it does not survive a hide/show
        /// cycle.
        /// </summary>
        public bool IsHiddenDueToFullscreen { get; set; }
        /// <summary>
        /// HideViaLocation sets this flag, and ShowViaLocation clears it before re-showing. Other
        /// hides and shows leave it alone.
        /// </summary>
        public bool IsHiddenDueLocation { get; private set; }
	    public bool IsControlLocked { get; set; }
        public bool IsNetActor { get; set; }

        public RectTransform CachedTrans { get { return m_CachedTrans; } }
        public Canvas Canvas { get { return m_Canvas; } }
        public List<Canvas> Canvases { get { return m_Canvases; } }
        public eAnimationState AnimationState { get { return m_AnimationState; } }
        public bool IsDestroying { get { return m_IsDestroying; } }
        public bool IsOverlay { get { return m_IsOverlay; } }
        public bool HasMesh { get { return m_HasMesh; } }
        public float SizeZ { get { return m_SizeZ; } }
        /// <summary>
        /// This is a fixed 20% margin on the measured depth; for example, a SizeZ of 50 gives a
        /// padding of 10.
        /// </summary>
        public float SizeZPadding { get { return (m_SizeZ * 0.2f); } }

        public int OrderIDX { get { return m_OrderIDX; } }
        public int SortingIDX {  get { return m_SortingIDX; } }

        public bool IsLetterboxed { get { return m_IsLetterboxedHorizontal || m_IsLetterboxedVertical; } }
        public bool IgnoreUIScale { get { return m_IgnoreUIScale; } }
        /// <summary>
        /// The setter also locks the flag. Setting false makes m_LockedInteractable true, so
        /// InternalShow and ShowCanvasGroup stop turning interactivity back on. Setting true clears
        /// the lock, so later hides can switch it off again.
        /// </summary>
        public bool Interactable { get { return m_Interactable; }
            set
            {
                m_Interactable = value;
                LogService.Log("Interactable  " + m_Interactable);
                m_LockedInteractable = !m_Interactable;
            }
        }

        /// <summary>
        /// This reports only whether the root Canvas is enabled, which ShowCanvasGroup and
        /// HideCanvasGroup toggle. It does not report the animation state, and it returns false
        /// before a Canvas has been cached.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                if (gameObject == null)
                {
                    return false;
                }

                if (m_Canvas == null)
                {
                    return false;
                }
                return m_Canvas.enabled;
            }
        }


        /// <summary>
        /// Both properties return the live lists, so callers that add to them skip the duplicate
        /// checks in SetHead and SetOwner.
        /// </summary>
        public List<Panel> Heads { get { return m_HeadPanels; } }
        public List<Panel> Owners { get { return m_OwnerPanels; } }
        private List<Canvas> m_Canvases = new List<Canvas>(0);

        /// <summary>
        /// This flag decides which Show/ShowReverse state is preferred and whether ShowCanvasGroup
        /// re-collects renderers. ShowCoroutine clears it only once a show actually reaches Shown.
        /// </summary>
        private bool m_FirstTimeShown = true;

        /// <summary>
        /// Head panels are only recorded. Tail panels are hidden and destroyed by InternalShow and
        /// by a destroying InternalHide.
        /// </summary>
        private List<Panel> m_HeadPanels = new List<Panel>();
        private List<Panel> m_TailPanels = new List<Panel>();

        private List<Panel> m_OwnerPanels = new List<Panel>();
        /// <summary>
        /// Attachments are shown by InternalShow and hidden by InternalHide with the same animation
        /// and destroy flags.
        /// </summary>
        private List<Panel> m_AttachmentPanels = new List<Panel>();

        /// <summary>
        /// This is the panel whose OffsetChildren list this panel's OffsetIDX indexes into.
        /// RemoveOffsetChild is called on it when this panel is destroyed.
        /// </summary>
        private Panel m_OffsetParent;

        public Panel OffsetParent { get { return m_OffsetParent; } }
        public int OffsetIDX { get { return m_OffsetIDX; } set { m_OffsetIDX = value; } }
        public bool IsInsertedOffset { get { return m_IsInsertedOffset; } }
        public List<Panel> OffsetChildren { get { return m_OffsetChildren; } }

        private List<Panel> m_OffsetChildren = new List<Panel>();
        /// <summary>
        /// These renderers are kept one sorting order above the Canvas by RegisterParticleSystem
        /// and SortingOrderCR.
        /// </summary>
        private List<ParticleSystemRenderer> m_ParticleRenderers = new List<ParticleSystemRenderer>();

        /// <summary>
        /// OnTweenHide passes this value to UniTask.Delay, which reads it as milliseconds. The
        /// default waits 10 ms, and 0 finishes the tween at once.
        /// </summary>
        public virtual int DelayHideTime { get; } = 10;

        public event Action<Panel, bool> showingEvent;
        /// <summary>
        /// The arguments arrive as (panel, shouldDestroy, showAnimation), which is not the order of
        /// Hide's own parameters.
        /// </summary>
        public event Action<Panel, bool, bool> hidingEvent;
        public event Action<Panel> hiddenEvent;
        public event Action<Panel> destroyedEvent;
        public event Action<bool> canvasEvent;

        /// <summary>
        /// The base OnAfterShow and OnBeforeHide raise these static events, so an override that
        /// skips the base call also skips them.
        /// </summary>
        public static event Action<Panel> AfterShowEvent;
        public static event Action<Panel> BeforeHideEvent;

        public Action<int> SortingOrderChangedEvent;

        protected struct RendererInfo
        {
            public Renderer Renderer;
            public bool Enabled;
        }

        protected Panel() { }

        /// <summary>
        /// The RectTransform's authored anchors are stored so that CheckLetterbox can put them back
        /// when letterboxing is no longer needed.
        /// </summary>
        protected virtual void Awake()
        {
            m_Animator = GetComponent<Animator>();
            m_Canvas = GetComponent<Canvas>();
            m_CachedTrans = GetComponent<RectTransform>();

            RefreshCanvases();

            m_AnchorMin = m_CachedTrans.anchorMin;
            m_AnchorMax = m_CachedTrans.anchorMax;
        }

        protected virtual void OnDestroy()
        {

        }

        /// <summary>
        /// The list is rebuilt from every Canvas under this object, including this panel's own
        /// Canvas and inactive children.
        /// </summary>
        public void RefreshCanvases()
        {
            m_Canvases.Clear();
            m_Canvases.AddRange(GetComponentsInChildren<Canvas>(true));
        }

        /// <summary>
        /// Null and duplicate canvases are ignored, so repeated registration keeps a single entry.
        /// </summary>
        public void AddCanvas(Canvas canvas)
        {
            if (canvas == null)
            {
                return;
            }

            if (m_Canvases.Contains(canvas))
            {
                return;
            }

            m_Canvases.Add(canvas);
        }

        public void RemoveCanvas(Canvas canvas)
        {
            m_Canvases.Remove(canvas);
        }

        /// <summary>
        /// The data a server-driven (net actor) panel was opened with; null for other panels.
        /// </summary>
        public object StaticData { get; private set; }

        /// <summary>
        /// The id the panel is tracked by (movement locks, test automation): its type name.
        /// </summary>
        public virtual string GetPanelID()
        {
            return GetType().Name;
        }

        /// <summary>
        /// Keeps the data a net actor opened the panel with; panels that show it read StaticData.
        /// </summary>
        public virtual void SetStaticData(object data)
        {
            StaticData = data;
        }

        /// <summary>
        /// immediately and noAnimation (the callers' other names for it) show without animation.
        /// </summary>
        public void Show(bool showAnimation = true, bool immediately = false, bool noAnimation = false)
        {
            LogService.Log($"Toggling Panel : [Show] : {name}");
            // The three flags fold into one value. For example, Show(true, immediately: true)
            // gives showAnimation false. With no showingEvent subscriber the call does nothing
            // visible.
            showAnimation = showAnimation && !immediately && !noAnimation;

            showingEvent?.Invoke(this, showAnimation);
        }

        /// <summary>
        /// The callers' other names: animation, transition and bDoAnim false or immediately and
        /// instant true hide without animation; destroy is shouldDestroy. The panel's attachments
        /// (an item picker's category bar among them) hide with it whatever hideCats says.
        /// </summary>
        public void Hide(bool showAnimation = true, bool shouldDestroy = false, bool immediately = false, bool hideCats = true,
            bool animation = true, bool destroy = false, bool transition = true, bool instant = false, bool bDoAnim = true)
        {
            LogService.Log($"Toggling Panel [Hide] : {name}");
            // Every "no animation" spelling turns animation off. For example, Hide(instant: true)
            // gives false, and Hide(bDoAnim: false) gives false as well.
            showAnimation = showAnimation && animation && transition && bDoAnim && !immediately && !instant;
            shouldDestroy = shouldDestroy || destroy;

            // Subscribers decide how the hide is carried out. Without any, InternalHide runs
            // directly with no completion callback.
            if (hidingEvent != null)
            {
                hidingEvent(this, shouldDestroy, showAnimation);
            }
            else
            {
                InternalHide(showAnimation, shouldDestroy, null);
            }
        }

        public void HideViaLocation()
        {
            IsHiddenDueLocation = true;
            // The current m_IsDestroying value is passed on, so a panel already on its way to
            // destruction stays on that path and is not turned into a plain hide.
            Hide(false, m_IsDestroying);
        }

        public void ShowViaLocation()
        {
            // Only panels that HideViaLocation hid are re-shown, and they are re-shown without
            // animation.
            if (IsHiddenDueLocation)
            {
                IsHiddenDueLocation = false;
                Show(false);
            }
        }

        public void SetDestroyAllState(bool isProtected)
        {
            // Protection spreads recursively to tails and attachments. The inequality check stops
            // at panels already in the requested state, which also ends recursion through links
            // that loop back.
            if (IsProtected != isProtected)
            {
                IsProtected = isProtected;
                int i = 0;
                for (; i < m_TailPanels.Count; ++i)
                {
                    m_TailPanels[i].SetDestroyAllState(isProtected);
                }

                i = 0;
                for (; i < m_AttachmentPanels.Count; ++i)
                {
                    m_AttachmentPanels[i].SetDestroyAllState(isProtected);
                }
            }
        }


        /// <summary>
        /// When letterbox bars are needed, this fits the panel to the reference resolution and adds
        /// black bars. Otherwise it restores the authored layout and removes the bars.
        /// </summary>
        public void CheckLetterbox()
        {
            if (!m_IsLetterboxedHorizontal && !m_IsLetterboxedVertical)
            {
                return;
            }

            // With IgnoreUIScale set, the unscaled reference resolution from UIManager replaces
            // the scaled one.
            float referenceWidth = Services.UIManager.ReferenceResolution.x;
            float referenceHeight = Services.UIManager.ReferenceResolution.y;
            if (IgnoreUIScale)
            {
                referenceWidth = Services.UIManager.GetUnscaledReferenceResolution().x;
                referenceHeight = Services.UIManager.GetUnscaledReferenceResolution().y;
            }

            float aspect = referenceWidth / referenceHeight;
            // && binds tighter than ||, so the first two comparisons form one "aspect matches
            // within 0.01" test. For example, a 1920x1080 reference gives 1.7778, and a camera
            // aspect of 1.78 counts as a match. The other two tests skip bars for a
            // horizontal-only letterbox on a narrower screen or a vertical-only letterbox on a
            // wider one.
            if (Services.UIManager.UICamera.aspect >= aspect - 0.01f && 
                Services.UIManager.UICamera.aspect <= aspect + 0.01f ||
                (m_IsLetterboxedHorizontal && !m_IsLetterboxedVertical && Services.UIManager.CachedTrans.rect.width < referenceWidth) ||
                (m_IsLetterboxedVertical && !m_IsLetterboxedHorizontal && Services.UIManager.CachedTrans.rect.width > referenceWidth))
            {
                // Only panels that follow UI scale restore their anchors and drop the bars here.
                // An IgnoreUIScale panel falls through and is always resized to the reference box.
                if (!IgnoreUIScale)
                {
                    // Anchors are written only when they differ, so repeated calls on an unchanged
                    // layout leave size and scale alone.
                    if (m_CachedTrans.anchorMin != m_AnchorMin || m_CachedTrans.anchorMax != m_AnchorMax)
                    {
                        m_CachedTrans.anchorMin = m_AnchorMin;
                        m_CachedTrans.anchorMax = m_AnchorMax;
                        m_CachedTrans.sizeDelta = Vector2.zero;
                        m_CachedTrans.localScale = Vector3.one;
                    }

                    if (m_LetterTransA != null && m_LetterTransB != null)
                    {
                        Destroy(m_LetterTransA.gameObject);
                        Destroy(m_LetterTransB.gameObject);
                    }

                    return;
                }
            }

            // The panel is centre-anchored at the reference size and scaled by UIManager's
            // letterbox scale, or by the unscaled letterbox scale when IgnoreUIScale is set.
            RectTransform cachedTrans = GetComponent<RectTransform>();

            Vector2 anchorMin = new Vector2(0.5f, 0.5f);
            Vector2 anchorMax = new Vector2(0.5f, 0.5f);
            Vector2 sizeDelta = new Vector2(referenceWidth, referenceHeight);

            cachedTrans.anchorMin = anchorMin;
            cachedTrans.anchorMax = anchorMax;
            cachedTrans.sizeDelta = sizeDelta;
            if (IgnoreUIScale)
            {
                cachedTrans.localScale = Vector3.one * Services.UIManager.UnscaledLetterboxScale;
            }
            else
            {
                cachedTrans.localScale = Vector3.one * Services.UIManager.LetterboxScale;
            }

            // Panels with a background fader are resized but get no bars.
            if (BackgroundFaderType != eBackgroundFaderType.None)
            {
                return;
            }

            // Each bar is created once as a black image that is a raycast target. It is placed as
            // the last child so it draws over the panel content and catches clicks in the bar
            // area.
            if (m_LetterTransA == null)
            {
                GARRAREXImage image = new GameObject("ImgLetterA").AddComponent<GARRAREXImage>();
                image.color = Color.black;
                image.raycastTarget = true;
                m_LetterTransA = image.GetComponent<RectTransform>();
                m_LetterTransA.SetParent(m_CachedTrans);
                m_LetterTransA.SetAsLastSibling();
                m_LetterTransA.localScale = Vector3.one;
            }

            if (m_LetterTransB == null)
            {
                GARRAREXImage image = new GameObject("ImgLetterB").AddComponent<GARRAREXImage>();
                image.color = Color.black;
                image.raycastTarget = true;
                m_LetterTransB = image.GetComponent<RectTransform>();
                m_LetterTransB.SetParent(m_CachedTrans);
                m_LetterTransB.SetAsLastSibling();
                m_LetterTransB.localScale = Vector3.one;
            }


            // The widths are reloaded because the aspect test above may have used unscaled values.
            // With IgnoreUIScale, the screen width is multiplied by the UI scale factor so that it
            // is compared in unscaled units.
            referenceWidth = Services.UIManager.ReferenceResolution.x;
            referenceHeight = Services.UIManager.ReferenceResolution.y;
            float screenWidth = (Services.UIManager.CachedTrans.rect.width);

            float scale = Services.UIManager.LetterboxScale;
            if (IgnoreUIScale)
            {
                screenWidth *= Services.UIManager.GetUIScaleFactor();
                referenceWidth = Services.UIManager.GetUnscaledReferenceResolution().x;
                referenceHeight = Services.UIManager.GetUnscaledReferenceResolution().y;
                scale = Services.UIManager.UnscaledLetterboxScale;
            }

            Vector2 letterSizeDelta = Vector2.zero;

            // On a wider screen the bars go left and right, with their inner edges pivoted at
            // ±referenceWidth/2. For example, with a screen of 2400 and a reference of 1920 x
            // 1080, each bar is 240 x 1080.
            if (screenWidth > referenceWidth)
            {
                m_LetterTransA.pivot = new Vector2(1f, 0.5f);
                m_LetterTransA.anchoredPosition3D = new Vector3(-referenceWidth / 2f, 0f);
                m_LetterTransB.pivot = new Vector2(0f, 0.5f);
                m_LetterTransB.anchoredPosition3D = new Vector3(referenceWidth / 2, 0f);

                letterSizeDelta = new Vector2((screenWidth - referenceWidth) / 2f, referenceHeight);
            }
            else
            {
                // Otherwise the bars go top and bottom. For example, with a scale of 0.8, a
                // reference of 1920 x 1080 and a screen width of 1600, the height is 0.2 * 1080 *
                // 1.2 / 2 = 129.6.
                m_LetterTransA.pivot = new Vector2(0.5f, 0f);
                m_LetterTransA.anchoredPosition3D = new Vector3(0f, referenceHeight / 2f);
                m_LetterTransB.pivot = new Vector2(0.5f, 1f);
                m_LetterTransB.anchoredPosition3D = new Vector3(0f, -referenceHeight / 2f);

                float height = (1f - scale) * referenceHeight * (referenceWidth / screenWidth) / 2f;
                letterSizeDelta = new Vector2(referenceWidth, height);
            }

            m_LetterTransA.sizeDelta = letterSizeDelta;
            m_LetterTransB.sizeDelta = letterSizeDelta;
        }

        #region Stacking

        public void SetHead(Panel panel)
        {
            if (!m_HeadPanels.Contains(panel))
            {
                m_HeadPanels.Add(panel);
            }
        }

        public void SetTail(Panel panel)
        {
            if (!m_TailPanels.Contains(panel))
            {
                m_TailPanels.Add(panel);
            }
        }


        public void SetOwner(Panel panel)
        {
            if (!m_OwnerPanels.Contains(panel))
            {
                m_OwnerPanels.Add(panel);
            }
        }

        public void SetAttachment(Panel panel)
        {
            if (!m_AttachmentPanels.Contains(panel))
            {
                m_AttachmentPanels.Add(panel);
            }
        }

        /// <summary>
        /// This records the parent and the index. With insert, siblings at or above the index move
        /// up by one; for example, indices 0, 1, 2 with an insert at 1 become 0, 2, 3. The parent's
        /// list is not changed here. Because m_OffsetIDX is assigned before the loop, this panel's
        /// own index is also bumped if it is already in the parent's OffsetChildren.
        /// </summary>
        public void SetOffsetParent(Panel panel, int offset, bool insert = false)
        {
            m_OffsetParent = panel;
            m_OffsetIDX = offset;
            m_IsInsertedOffset = insert;
            if (insert)
            {
                for (int i = 0; i < panel.OffsetChildren.Count; ++i)
                {
                    if (panel.OffsetChildren[i].OffsetIDX >= offset)
                    {
                        panel.OffsetChildren[i].OffsetIDX += 1;
                    }
                }
            }
        }

        /// <summary>
        /// Entries that compare equal to null (destroyed panels) are removed as the loop meets
        /// them, and then the panel is added once.
        /// </summary>
        public void SetOffsetChild(Panel panel)
        {
            for(int i = 0; i < m_OffsetChildren.Count; ++i)
            {
                if(m_OffsetChildren[i] == null)
                {
                    m_OffsetChildren.RemoveAt(i);
                }
            }

            if (!m_OffsetChildren.Contains(panel))
            {
                m_OffsetChildren.Add(panel);
            }
        }

        #endregion

        public void SetOrderIDX(int orderIDX)
        {
            m_OrderIDX = orderIDX;
            // Only a positive order counts as overlay, so 0 and negative orders do not.
            m_IsOverlay = orderIDX > 0;
        }

        /// <summary>
        /// This can run before Awake, so the Canvas and RectTransform are fetched lazily. The
        /// sibling index is set to the same number, which keeps the hierarchy order in step with
        /// the sorting order.
        /// </summary>
        public void SetSortingOrder(int orderIDX)
        {
            m_SortingIDX = orderIDX;
            if (m_Canvas == null)
            {
                m_Canvas = GetComponent<Canvas>();
                m_CachedTrans = transform as RectTransform;
            }

            // Work happens only on a real change, which avoids restarting the particle coroutine
            // and raising the change event for the same order again.
            if (m_Canvas.sortingOrder != orderIDX)
            {
                m_Canvas.overrideSorting = true;
                m_Canvas.sortingOrder = orderIDX;
                CachedTrans.SetSiblingIndex(orderIDX);
                // StartCoroutine needs an active object, so inactive panels skip the particle
                // update until the next change.
                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine(SortingOrderCR(orderIDX));
                }
                SortingOrderChangedEvent.AttemptInvoke(orderIDX);
                OnSortOrderChanged(orderIDX);
            }
        }

        protected virtual void OnSortOrderChanged(int orderIDX)
        {

        }
        
        private IEnumerator SortingOrderCR(int orderIDX)
        {   //this is here because of the particle system.
            //particle systems seem to hold on to a material from before the canvas is set to override sorting
            //if you change the sort order on two same frames then the particle wont change.
            //giving it at least 1 frame for the particle renderer to refresh is necessary
            yield return null;
            for (int i = 0; i < m_ParticleRenderers.Count; ++i)
            {
                // One above the Canvas order makes particles draw over the panel's own UI.
                m_ParticleRenderers[i].sortingOrder = orderIDX + 1;
            }
        }

        public void RegisterParticleSystem(ParticleSystem particleSystem)
        {
            if (particleSystem == null)
            {
                return;
            }

            ParticleSystemRenderer particleSystemRenderer = particleSystem.GetComponent<ParticleSystemRenderer>();
            if (!m_ParticleRenderers.Contains(particleSystemRenderer))
            {
                m_ParticleRenderers.Add(particleSystemRenderer);
            }
            // The order is applied immediately from the current Canvas order, and later
            // SetSortingOrder changes update it again.
            particleSystemRenderer.sortingOrder = m_Canvas.sortingOrder + 1;
        }

        protected void ClearHeads()
        {
            m_HeadPanels.Clear();
        }

        /// <summary>
        /// Showing starts from a visible, non-destroying state: the panel is activated, the
        /// letterbox is checked and the Canvas is enabled.
        /// </summary>
        public void InternalShow(bool showAnimation)
        {
            gameObject.SetActive(true);

            CheckLetterbox();
            m_IsDestroying = false;
            ShowCanvasGroup();

            // Tails are hidden with destroy true, so each show destroys the tail panels and
            // empties the tail list.
            HideTails(showAnimation, true);

            // A repeated show still re-runs the activation, letterbox, Canvas and tail steps
            // above, but it does not restart the animation.
            if (m_AnimationState == eAnimationState.Shown || m_AnimationState == eAnimationState.Showing)
            {
                return;
            }

            OnBeforeShow(showAnimation);

            if (!m_LockedInteractable)
            {
                m_Interactable = true;
            }

            // Stopping a running hide coroutine here keeps it from later setting Hidden and
            // deactivating the panel that is now being shown.
            StopCoroutines();

            if (gameObject.activeInHierarchy)
            {
                m_ShowCoroutine = StartCoroutine(ShowCoroutine(showAnimation));
            }
            else
            {
                // When a parent is inactive no coroutine can run, so the state jumps to Shown
                // without OnAfterShow or CheckFullScreen.
                m_AnimationState = eAnimationState.Shown;
            }

            foreach (Panel attachment in m_AttachmentPanels)
            {
                if (attachment != null)
                {
                    // Attachments go through Show, so their own showingEvent subscribers run.
                    attachment.Show(showAnimation);
                }
            }
        }

        public void InternalHide(bool showAnimation, bool shouldDestroy, Action onFinished)
        {
            // Equals(null) uses Unity's null check, so a destroyed object also returns here.
            if(gameObject == null || gameObject.Equals(null))
            {
                return;
            }

            m_IsDestroying = shouldDestroy;
            IsHiddenDueToFullscreen = false;
            // A destroying hide also takes down the tails and detaches this panel from its offset
            // parent, which shifts the parent's other indices back.
            if (shouldDestroy)
            {
                HideTails(showAnimation, true);
                if (m_OffsetParent != null)
                {
                    m_OffsetParent.RemoveOffsetChild(this);
                }
            }

            HideAttachments(showAnimation, shouldDestroy);

            // When the panel is already Hidden, or is Hiding and no animation is requested, the
            // panel is finished now and the caller is called back. A hide animation that is
            // already running is left to complete on its own.
            if (m_AnimationState == eAnimationState.Hidden || m_AnimationState == eAnimationState.Hiding)
            {
                if (m_AnimationState != eAnimationState.Hiding || !showAnimation)
                {
                    AfterHide();
                    onFinished?.Invoke();
                }
                return;
            }

            if (!m_LockedInteractable)
            {
                m_Interactable = false;
            }

            OnBeforeHide();
            // UIManager is told about the fullscreen change before the hide animation starts, not
            // after it finishes.
            Services.UIManager.CheckFullScreen(this, false);

            if (gameObject.activeInHierarchy)
            {
                StopCoroutines();

                m_HideCoroutine = StartCoroutine(HideCoroutine(showAnimation, onFinished));
            }
            else
            {
                // An inactive object cannot run a coroutine, so the hide finishes synchronously,
                // including the callback.
                m_AnimationState = eAnimationState.Hidden;
                AfterHide();
                onFinished?.Invoke();
            }
        }

        /// <summary>
        /// While locked, RefreshSizeZ keeps the current SizeZ, and so does a panel that is being
        /// destroyed.
        /// </summary>
        protected void LockSizeZ(bool l = true)
        {
            m_LockSizeZ = l;
        }

        private bool m_LockSizeZ;
        protected float m_SizeZ;
        private Renderer[] m_Renderers;
        private bool[] m_RendererEnabled;

        /// <summary>
        /// SizeZ is the largest value of (panel z − bounds centre z + bounds radius) over the
        /// counted renderers, and it never goes below 0. For example, a panel at z 100 with a
        /// centre at z 80 and extents (3, 4, 0) gives 20 + 5 = 25. By default only enabled
        /// renderers on active objects count, and MeshRenderers named "shadow" are always skipped.
        /// </summary>
        public virtual void RefreshSizeZ(bool includeInactive = false, bool refreshRenderers = false)
        {
            if (m_LockSizeZ || m_IsDestroying)
            {
                return;
            }

            if (refreshRenderers)
            {
                RefreshRenderers();
            }

            float sizeZ = 0f;
            if (m_Renderers != null)
            {
                for (int i = 0; i < m_Renderers.Length; ++i)
                {
                    var renderer = m_Renderers[i];
                    if (renderer != null)
                    {
                        if (includeInactive || (renderer.enabled && renderer.gameObject.activeInHierarchy))
                        {
                            if (!(renderer is MeshRenderer) || !renderer.name.Equals("shadow", StringComparison.OrdinalIgnoreCase))
                            {
                                Vector3 center = renderer.bounds.center;
                                float extentSqr = renderer.bounds.extents.sqrMagnitude;
                                // Skinned meshes walk up the parents until they find an
                                // LKWDUIModel or reach this panel. When that component has
                                // m_SpawnAtOrigin set and sits on a RectTransform, its position
                                // becomes the centre, and the radius becomes the larger distance
                                // to the bounds min or max.
                                if (renderer is SkinnedMeshRenderer)
                                {
                                    LKWDUIModel spawner = null;
                                    Transform parent = renderer.transform;
                                    do
                                    {
                                        parent = parent.parent;
                                        spawner = parent.GetComponent<LKWDUIModel>();
                                    }
                                    while (spawner == null
                                        && parent != CachedTrans);

                                    if (spawner != null && spawner.m_SpawnAtOrigin)
                                    {
                                        RectTransform par = parent as RectTransform;
                                        if (par != null)
                                        {
                                            extentSqr = Mathf.Max((renderer.bounds.min - par.position).sqrMagnitude, (renderer.bounds.max - par.position).sqrMagnitude);
                                            center = par.position;
                                        }
                                    }
                                }

                                float redundantDiff = transform.position.z - center.z;
                                float extentDiff = Mathf.Sqrt(extentSqr);
                                float currentSizeZ = redundantDiff + extentDiff;

                                sizeZ = Mathf.Max(sizeZ, currentSizeZ);
                            }
                        }
                    }
                }
            }

            // Panels are repositioned only when the depth actually changes.
            if (m_SizeZ != sizeZ)
            {
                m_SizeZ = sizeZ;
                Services.UIManager.RepositionPanels(this);
            }

            // The bars are pushed to the front edge of the measured depth so they are not hidden
            // behind 3D content.
            if (m_LetterTransA != null && m_LetterTransB != null)
            {
                m_LetterTransA.position = new Vector3(m_LetterTransA.position.x, m_LetterTransA.position.y, transform.position.z - m_SizeZ);
                m_LetterTransB.position = new Vector3(m_LetterTransB.position.x, m_LetterTransB.position.y, transform.position.z - m_SizeZ);
            }
        }

        public void SetLetterboxing(eLetterboxStyle letterboxStyle)
        {
            // Both sets both flags, and any other style clears both. CheckLetterbox then applies
            // the new layout.
            m_IsLetterboxedHorizontal = letterboxStyle == eLetterboxStyle.Horizontal || letterboxStyle == eLetterboxStyle.Both;
            m_IsLetterboxedVertical = letterboxStyle == eLetterboxStyle.Vertical || letterboxStyle == eLetterboxStyle.Both;
            CheckLetterbox();
        }

        /// <summary>
        /// On disable, each renderer's enabled state is saved before it is switched off.
        /// m_ActiveMeshDisabled stops a second disable in a row from overwriting the saved states
        /// with false. On enable, the saved states come back, and renderers with no saved entry
        /// turn on.
        /// </summary>
        protected void ShowActiveMesh(bool state, bool refreshRenderers = false)
        {
            if (refreshRenderers)
            {
                RefreshRenderers();
            }

            if(m_Renderers == null)
            {
                return;
            }

            if (!state)
            {
                // The buffer is reallocated when the renderer count has changed, which resets the
                // saved states to false.
                if(m_RendererEnabled == null || m_RendererEnabled.Length != m_Renderers.Length)
                {
                    m_RendererEnabled = new bool[m_Renderers.Length];
                }
            }

            for (int i = 0; i < m_Renderers.Length; ++i)
            {
                var renderer = m_Renderers[i];
                if (renderer != null)
                {
                    if (state)
                    {
                        renderer.enabled = (m_RendererEnabled == null || m_RendererEnabled.Length <= i) ? true : m_RendererEnabled[i];
                    }
                    else
                    {
                        if (!m_ActiveMeshDisabled)
                        {
                            m_RendererEnabled[i] = renderer.enabled;
                        }
                        renderer.enabled = false;
                    }
                }
            }

            m_ActiveMeshDisabled = !state;
        }

        /// <summary>
        /// Skinned renderers fill the array first and mesh renderers follow them, both including
        /// inactive children. HasMesh is true when either kind exists.
        /// </summary>
        private void RefreshRenderers()
        {
            var skRenderers = GetComponentsInChildren<SkinnedMeshRenderer>(true);
            var renderers = GetComponentsInChildren<MeshRenderer>(true);
            m_Renderers = new Renderer[skRenderers.Length + renderers.Length];
            for (int i = 0; i < skRenderers.Length; ++i)
            {
                m_Renderers[i] = skRenderers[i];
            }

            for(int i = 0; i < renderers.Length; ++i)
            {
                m_Renderers[skRenderers.Length + i] = renderers[i];
            }

            m_HasMesh = m_Renderers.Length > 0;
        }

        protected virtual void OnBeforeShow(bool showAnimation)
        {

        }

        protected virtual void OnAfterShow(bool showAnimation)
        {
            AfterShowEvent.AttemptInvoke(this);
        }

        protected virtual void OnBeforeHide()
        {
            BeforeHideEvent.AttemptInvoke(this);
        }

        protected virtual void OnAfterHide()
        {
        }

        protected virtual void OnBeforeDestroy()
        {
        }

        /// <summary>
        /// The default tween finishes at once, so a show without an Animator state goes straight to
        /// the end-of-frame wait.
        /// </summary>
        protected virtual void OnTweenShow(Action finishedCallback)
        {
            finishedCallback.AttemptInvoke();
        }

        protected virtual void OnTweenHide(Action finishedCallback)
        {
#pragma warning disable CS4014
            if(DelayHideTime == 0)
            {
                finishedCallback.AttemptInvoke();
                return;
            }
            
            // The continuation runs the callback after DelayHideTime milliseconds, which ends
            // HideCoroutine's wait loop.
            UniTask.Delay(DelayHideTime).ContinueWith(finishedCallback);
#pragma warning restore CS4014
        }

        public virtual void OnPanelRepositioned()
        {

        }

        protected virtual void OnSubmitPress()
        {

        }

        /// <summary>
        /// The result is true whenever a submit button is set, even when the button is not
        /// interactable; the press is then used up without any action. It is false only when no
        /// button is set, leaving the press to the caller.
        /// </summary>
        public bool HandleSubmitPress()
        {
            if (m_PanelSubmitButton != null)
            {
                if (!m_PanelSubmitButton.interactable)
                {
                    return true;
                }
                m_PanelSubmitButton.OnSubmit(null);
                OnSubmitPress();

                return true;
            }
            return false;
        }

        public bool HasSubmitButton()
        {
            return m_PanelSubmitButton != null;
        }

        public void SetSubmitButton(GARRAREXButton button)
        {
            m_PanelSubmitButton = button;
        }

        #region Tabs Logic
            //if the view is separated from the nav panels themselves
        public void HandleTabPress()
        {
            // The tab index wraps around; with 3 tabs it goes 0 → 1 → 2 → 0. The new tab's onClick
            // is then invoked.
            if (m_PanelTabs != null && m_PanelTabs.Count > 0)
            {
                m_currentTabIndex = (m_currentTabIndex < m_PanelTabs.Count - 1) ? ++ m_currentTabIndex : 0;
                m_PanelTabs[m_currentTabIndex].onClick.Invoke();
            }
        }
        
        /// <summary>
        /// Only the index is updated, without clicking, to match a view that was opened some other
        /// way. When nothing matches, the index stays as it was.
        /// </summary>
        public void SetCurrentViewToNavButtonView(GameObject view)
        {
            for (int i = 0; i < m_PanelTabs.Count; i++)
            {
                if (m_PanelTabs[i].gameObject == view)
                {
                    m_currentTabIndex = i;     
                    break;
                }
            }
        }

        public void SetCurrentTab(int index)
        {
            // Indices at or beyond the tab count are ignored. A valid index both selects the tab
            // and clicks it.
            if (m_PanelTabs != null && m_PanelTabs.Count > 0 && index < m_PanelTabs.Count)
            {
                m_currentTabIndex = index;
                m_PanelTabs[m_currentTabIndex].onClick.Invoke();
            }
        }

        public void AddTab(GARRAREXButton button)
        {
            // The list is created lazily, and null or duplicate buttons are skipped.
            if (m_PanelTabs == null) { m_PanelTabs = new List<GARRAREXButton>(); }
            if (button != null && !m_PanelTabs.Contains(button)) { m_PanelTabs.Add(button); }
        }

        public void ClearTabs()
        {
            m_PanelTabs.Clear();
        }

        #endregion

        [SerializeField, HideInInspector] protected bool m_IsLetterboxedHorizontal;
        [SerializeField, HideInInspector] protected bool m_IsLetterboxedVertical;
        [SerializeField, HideInInspector] private bool m_AdvanceSettings;
        [SerializeField, HideInInspector] protected GARRAREXButton m_PanelSubmitButton;
        [SerializeField, HideInInspector] protected List<GARRAREXButton> m_PanelTabs;
        /// <summary>
        /// When set, letterboxing uses the unscaled reference resolution, scale and screen width
        /// instead of the UI-scaled ones.
        /// </summary>
        [SerializeField] protected bool m_IgnoreUIScale;

        /// <summary>
        /// State names are looked up on layer 0 with HasState, and each name falls back to its
        /// counterpart when the preferred state is missing.
        /// </summary>
        private const int PanelAnimatorStateLayerIndex = 0;
        private const string PanelAnimatorTriggerShow = "Show";
        private const string PanelAnimatorTriggerShowReverse = "ShowReverse";
        private const string PanelAnimatorTriggerHide = "Hide";
        private const string PanelAnimatorTriggerHideReverse = "HideReverse";
        protected Animator m_Animator;

        /// <summary>
        /// The state starts as Hidden so that the first InternalShow passes its Showing/Shown
        /// guard.
        /// </summary>
        private eAnimationState m_AnimationState = eAnimationState.Hidden;
        private Coroutine m_ShowCoroutine;
        private Coroutine m_HideCoroutine;

        private Canvas m_Canvas;
        private RectTransform m_CachedTrans;
        private RectTransform m_LetterTransA;
        private RectTransform m_LetterTransB;
        private Vector2 m_AnchorMin;
        private Vector2 m_AnchorMax;

        private bool m_ActiveMeshDisabled;
        private bool m_HasMesh;
        private bool m_IsDestroying;
        private bool m_IsInsertedOffset;
        private bool m_IsOverlay;
        private int m_OrderIDX;
        private int m_SortingIDX;
        private int m_OffsetIDX;
        private bool m_Interactable;
        private bool m_LockedInteractable;
        private int m_currentTabIndex=0;

        /// <summary>
        /// A missing preferred state falls back to the other one; for example, a first show on an
        /// Animator that has only ShowReverse plays ShowReverse. Without animation the state is
        /// jumped to normalizedTime 1. With no Animator state and animation on, the OnTweenShow
        /// callback is awaited. After the end-of-frame wait, Shown is applied only if no hide has
        /// started meanwhile.
        /// </summary>
        private IEnumerator ShowCoroutine(bool showAnimation)
        {
            m_AnimationState = eAnimationState.Showing;

            // After the first completed show the preference flips, so ShowReverse is tried first
            // and Show becomes the fallback.
            string showTriggerState = m_FirstTimeShown ? PanelAnimatorTriggerShow : PanelAnimatorTriggerShowReverse;
            string showTriggerStateReverse = m_FirstTimeShown ? PanelAnimatorTriggerShowReverse : PanelAnimatorTriggerShow;

            string showState = GetAvailableStateName(showTriggerState, showTriggerStateReverse);

            if (m_Animator != null && !string.IsNullOrEmpty(showState))
            {
                if (showAnimation)
                {
                    yield return PlayAnimationCR(showState);
                }
                else
                {
                    m_Animator.Play(showState, PanelAnimatorStateLayerIndex, 1f);
                }
            }
            else if (showAnimation)
            {
                bool wait = true;
                OnTweenShow(() => { wait = false; });
                while (wait)
                {
                    yield return null;
                }
            }

            yield return new WaitForEndOfFrame();

            if (m_AnimationState != eAnimationState.Hiding && m_AnimationState != eAnimationState.Hidden)
            {
                m_AnimationState = eAnimationState.Shown;
                m_FirstTimeShown = false;

                
                Services.UIManager.CheckFullScreen(this, true);
                OnAfterShow(showAnimation);
            }
        }

        private IEnumerator HideCoroutine(bool showAnimation, Action onFinished)
        {
            m_AnimationState = eAnimationState.Hiding;

            // A destroying hide prefers HideReverse, and a plain hide prefers Hide.
            string hideTriggerState = !m_IsDestroying ? PanelAnimatorTriggerHide : PanelAnimatorTriggerHideReverse;
            string hideTriggerStateReverse = !m_IsDestroying ? PanelAnimatorTriggerHideReverse : PanelAnimatorTriggerHide;

            string hideState = GetAvailableStateName(hideTriggerState, hideTriggerStateReverse);

            if (m_Animator != null && !string.IsNullOrEmpty(hideState))
            {
                if (showAnimation)
                {
                    yield return PlayAnimationCR(hideState);
                }
                else
                {
                    m_Animator.Play(hideState, PanelAnimatorStateLayerIndex, 1f);
                }
            }
            else if (showAnimation)
            {
                bool wait = true;
                OnTweenHide(() => { wait = false; });
                while (wait)
                {
                    yield return null;
                }
            }

            // If a show set Showing or Shown while this coroutine waited, the hide is abandoned,
            // and neither AfterHide nor onFinished runs.
            if (m_AnimationState != eAnimationState.Showing && m_AnimationState != eAnimationState.Shown)
            {
                m_AnimationState = eAnimationState.Hidden;

                AfterHide();
                onFinished?.Invoke();
            }
        }

        /// <summary>
        /// hiddenEvent and OnAfterHide run first. After that, unless a show has taken over, the
        /// panel is either destroyed or deactivated and its Canvas disabled.
        /// </summary>
        private void AfterHide()
        {
            hiddenEvent?.Invoke(this);

            OnAfterHide();

            if (m_AnimationState != eAnimationState.Showing && m_AnimationState != eAnimationState.Shown)
            {
                if (m_IsDestroying)
                {
                    DestroySelf();
                }
                else
                {
                    gameObject.SetActive(false);
                    HideCanvasGroup();
                }
            }
        }

        /// <summary>
        /// The panel is unparented before Destroy because Unity defers the actual destruction. This
        /// takes the panel out of the hierarchy at once.
        /// </summary>
        private void DestroySelf()
        {
            m_AnimationState = eAnimationState.Destroying;
            OnBeforeDestroy();

            if (gameObject != null)
            {
                destroyedEvent?.Invoke(this);

                //if we don't refresh, the entire UI group after this will rebuild and shift down awkwardly.
                if (HasMesh)
                {
                    Services.UIManager.RepositionPanels(this);
                }
                gameObject.transform.SetParent(null);
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// The state is cross-faded over 0.2 seconds. The coroutine waits until the state becomes
        /// current and then until its normalizedTime reaches 1, which is one full play.
        /// </summary>
        private IEnumerator PlayAnimationCR(string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                m_Animator.CrossFadeInFixedTime(state, 0.2f);

                while (!m_Animator.GetCurrentAnimatorStateInfo(PanelAnimatorStateLayerIndex).IsName(state))
                {
                    yield return null;
                }

                while (m_Animator.GetCurrentAnimatorStateInfo(PanelAnimatorStateLayerIndex).normalizedTime < 1f)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Returns null when there is no Animator or neither state exists; callers treat null as
        /// "no Animator animation".
        /// </summary>
        private string GetAvailableStateName(string stateA, string stateB)
        {
            if (m_Animator != null)
            {
                if (m_Animator.HasState(PanelAnimatorStateLayerIndex, Animator.StringToHash(stateA)))
                {
                    return stateA;
                }

                if (m_Animator.HasState(PanelAnimatorStateLayerIndex, Animator.StringToHash(stateB)))
                {
                    return stateB;
                }
            }

            return null;
        }

        /// <summary>
        /// Handles are cleared after stopping so that a later call does not stop a coroutine that
        /// has already finished.
        /// </summary>
        private void StopCoroutines()
        {
            if (m_HideCoroutine != null)
            {
                StopCoroutine(m_HideCoroutine);
                m_HideCoroutine = null;
            }

            if (m_ShowCoroutine != null)
            {
                StopCoroutine(m_ShowCoroutine);
                m_ShowCoroutine = null;
            }
        }

        /// <summary>
        /// Interactivity returns only when a show is under way or complete and no lock is set.
        /// Renderers are restored, and SizeZ is recomputed, re-collecting renderers only on the
        /// first show. canvasEvent then reports true.
        /// </summary>
        public void ShowCanvasGroup()
        {
            if (m_Canvas == null)
            {
                return;
            }

            m_Canvas.enabled = true;

            if (m_AnimationState == eAnimationState.Showing || m_AnimationState == eAnimationState.Shown)
            {
                if (!m_LockedInteractable)
                {
                    m_Interactable = true;
                }
            }

            if (m_Animator != null)
            {
                m_Animator.enabled = true;
            }

            ShowActiveMesh(true);
            RefreshSizeZ(false, m_FirstTimeShown);
            canvasEvent.AttemptInvoke(true);
        }

        public void HideCanvasGroup()
        {
            if (m_Canvas == null)
            {
                return;
            }

            m_Canvas.enabled = false;
            if (!m_LockedInteractable)
            {
                m_Interactable = false;
            }

            if (m_Animator != null)
            {
                m_Animator.enabled = false;
            }

            // The renderer list is refreshed before the snapshot, and then every renderer is
            // disabled. That makes the following RefreshSizeZ count none of them, so SizeZ drops
            // to 0 unless it is locked or the panel is being destroyed.
            ShowActiveMesh(false, true);
            RefreshSizeZ();
            canvasEvent.AttemptInvoke(false);
        }

#region Offseting

        /// <summary>
        /// This undoes an inserted offset: siblings above the removed index shift down. For
        /// example, 0, 2, 3 after removing the child at 1 become 0, 1, 2. Indices are left alone
        /// for panels that were not inserted.
        /// </summary>
        public void RemoveOffsetChild(Panel panel)
        {
            if (!m_OffsetChildren.Contains(panel))
            {
                return;
            }

            if (panel.IsInsertedOffset)
            {
                for (int i = 0; i < m_OffsetChildren.Count; ++i)
                {
                    if (panel != m_OffsetChildren[i])
                    {
                        if (m_OffsetChildren[i].OffsetIDX > panel.OffsetIDX)
                        {
                            --m_OffsetChildren[i].OffsetIDX;
                        }
                    }
                }
            }
            m_OffsetChildren.Remove(panel);
        }

        #endregion

        #region Attachments

        /// <summary>
        /// Tails are hidden from last to first through Hide, so their hidingEvent subscribers run.
        /// The list is emptied only on destroy.
        /// </summary>
        private void HideTails(bool showAnimation, bool shouldDestroy)
        {
            for (int i = m_TailPanels.Count - 1; i > -1; --i)
            {
                if (m_TailPanels[i] != null)
                {
                    m_TailPanels[i].Hide(showAnimation, shouldDestroy);
                }
            }

            if (shouldDestroy)
            {
                m_TailPanels.Clear();
            }
        }

        /// <summary>
        /// Hiding follows the same pattern as HideTails: last to first through Hide, with the list
        /// cleared on destroy, so attachments are not hidden or shown again afterwards.
        /// </summary>
        private void HideAttachments(bool showAnimation, bool shouldDestroy)
        {
            for (int i = m_AttachmentPanels.Count - 1; i > -1; --i)
            {
                if (m_AttachmentPanels[i] != null)
                {
                    m_AttachmentPanels[i].Hide(showAnimation, shouldDestroy);
                }
            }

            if (shouldDestroy)
            {
                m_AttachmentPanels.Clear();
            }
        }

        #endregion

        /// <summary>
        /// The result is one full screen size away in the side's direction, keeping the panel's
        /// current local z. For example, Top with a ScreenSize of (1920, 1080) gives (0, 1080, z).
        /// </summary>
        protected Vector3 GetPositionFromSide(eSide side)
        {
            Vector3 dir = Vector3.zero;
            switch (side)
            {
                case eSide.TopLeft:
                    dir = new Vector2(-1f, 1f);
                    break;
                case eSide.Top:
                    dir = new Vector2(0f, 1f);
                    break;
                case eSide.TopRight:
                    dir = new Vector2(1f, 1f);
                    break;
                case eSide.CenterLeft:
                    dir = new Vector2(-1f, 0);
                    break;
                case eSide.CenterRight:
                    dir = new Vector2(1f, 0);
                    break;
                case eSide.BottomLeft:
                    dir = new Vector2(-1f, -1f);
                    break;
                case eSide.Bottom:
                    dir = new Vector2(0, -1f);
                    break;
                case eSide.BottomRight:
                    dir = new Vector2(1f, -1f);
                    break;
            }

            return new Vector3(Services.UIManager.ScreenSize.x * dir.x, Services.UIManager.ScreenSize.y * dir.y, CachedTrans.localPosition.z);
        }

        /// <summary>
        /// componentName is compared with the path string that GetPath builds for each component's
        /// transform relative to this panel, including inactive children. The first match in
        /// GetComponentsInChildren order is returned. Empty names and no match both give null.
        /// </summary>
        public T GetComponentViaName<T>(string componentName) where T : Component
        {
            if(string.IsNullOrEmpty(componentName))
            {
                return null;
            }

            T[] comps = GetComponentsInChildren<T>(true);
            foreach (T c in comps)
            {
                string path = c.transform.GetPath(transform, "");
                if (componentName == path)
                {
                    return c;
                }
            }
            return null;
        }
    }
}
