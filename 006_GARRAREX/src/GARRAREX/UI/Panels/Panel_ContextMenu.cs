/*
 * Drives a swipeable context-interaction bar that shows one InteractionEntry at a time from the
 * list passed to Initialise. Left/right buttons or swipes cycle m_Index, and a center press either
 * runs the entry's single child or opens an InteractionPopup listing its children. Setup must run
 * before Initialise, because SetCurrent and the Minimised state invoke m_OnCurrentChanged
 * directly. Visibility is a small state machine in ChangeAnimState: DOTween slides the main rect
 * between y -120 and 10, and each tween's completion callback moves Minimise or Maximise into
 * Minimised or Maximised. The current entry's DirtyCallback is rebound on every change, so the
 * title, icon, spinner and interactivity follow that entry's updates.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using TMPro;
using GARRAREX.Utils.Extensions;
using DG.Tweening;
using JetBrains.Annotations;
using GARRAREX.UI.Emoji;
using UI.Overhaul.Components.ButtonPrompts;
using GARRAREX.UI.Components;

namespace GARRAREX.UI.Panels
{
    public class Panel_ContextMenu : Panel
    {
        /// <summary>
        /// Minimise and Maximise are in-flight tween states, and Minimised and Maximised are the
        /// settled states reached when a tween completes. MinimiseInstant uses a zero-duration
        /// tween and is the only state ChangeAnimState will re-enter when it is already current.
        /// </summary>
        enum AnimState
        {
            None,
            Minimise,
            Minimised,
            Maximise,
            Maximised,
            MinimiseInstant
        }
        
        /// <summary>
        /// Seconds the bar may stay maximised without input before Update minimises it; navigation,
        /// presses and new entries reset the counter.
        /// </summary>
        const float MaxIdleOpenTime = 5;

        [SerializeField] Texture2D m_Default;

        RectTransform m_Rect;
        GameObject m_Main;
        RectTransform m_MainTransform;
        InteractionPopup m_Popup;

        SwipeButton m_BtnCenter;
        Button m_BtnLeft, m_BtnRight;

        GARRAREXImage m_ImgHighlight, m_ImgCenterIcon;
        GARRAREXTextMeshProUGUI m_TxtTitle;
        GameObject m_Spinner;

        /// <summary>
        /// Position of m_Current within m_Entries. The wraparound in OnBtnLeft and OnBtnRight keeps
        /// it in range, and Refresh resets it to 0.
        /// </summary>
        int m_Index;
        List<InteractionEntry> m_Entries;
        InteractionEntry m_Current;
        /// <summary>
        /// Entry whose popup is open. While it is non-null, Update does not add idle time, and
        /// Refresh keeps the current entry instead of jumping back to index 0, as long as that
        /// entry is still in the list.
        /// </summary>
        InteractionEntry m_StickyEntry;

        Action<InteractionEntry> m_OnItemSelected, m_OnCurrentChanged;

        float m_CurrentIdleTime;
        Panel_Chat m_Chat;
        SidePanelInfo m_LiveSidePanel;
        
        /// <summary>
        /// Channel values are given on a 0–255 scale and divided by 255 into Unity's 0–1 range;
        /// used to tint the center icon background while a menu entry's popup is open.
        /// </summary>
        static Color Green = new Color(10,207,123, 255)/255;

        AnimState m_AnimState = AnimState.None;

        InteractionPipManger m_Pips;
        CanvasGroup m_CanvasGroup;

        bool m_IsStatic;

        public override ePanelLocation PanelLocation => ePanelLocation.Game;
        public bool IsStatic { get => m_IsStatic; set => m_IsStatic = value; }
        
        protected override void Awake()
        {
            base.Awake();

            m_Rect = transform.GetComponent<RectTransform>();
            m_Main = transform.FindGameObject("Panel/Main");
            m_MainTransform = m_Main.GetComponent<RectTransform>();
            m_Popup = transform.FindComponent<InteractionPopup>("Panel/Popup");

            m_BtnCenter = m_Main.transform.FindComponent<SwipeButton>("BtnCenter");
            m_BtnLeft = m_Main.transform.FindComponent<Button>("BtnLeft");
            m_BtnRight = m_Main.transform.FindComponent<Button>("BtnRight");

            m_ImgHighlight = m_BtnCenter.transform.FindComponent<GARRAREXImage>("Icon/ImgBg");
            m_ImgCenterIcon = m_BtnCenter.transform.FindComponent<GARRAREXImage>("Icon/ImgIcon");
            m_TxtTitle = m_BtnCenter.transform.FindComponent<GARRAREXTextMeshProUGUI>("Name/TxtTitle");
            m_Spinner = m_BtnCenter.transform.FindGameObject("ImgSpinner");
            m_Pips = m_Main.transform.FindComponent<InteractionPipManger>("Pips");

            // Swipe up acts like a press, swipe down starts the animated minimise, and the
            // horizontal swipes map to the arrow handlers.
            m_BtnCenter.OnPressed = OnBtnCenter;
            m_BtnCenter.OnSwipeDown = () => ChangeAnimState(AnimState.Minimise);
            m_BtnCenter.OnSwipeUp = OnBtnCenter;
            m_BtnCenter.OnSwipeLeft = OnBtnLeft;
            m_BtnCenter.OnSwipeRight = OnBtnRight;

            m_CanvasGroup = transform.GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// If the object was disabled while a tween state was in progress, that state is first
        /// reset to None. Otherwise ChangeAnimState would see it as already current and skip
        /// restarting the tween.
        /// </summary>
        void OnEnable()
        {
            // m_Current stays null until Initialise selects an entry, so the icon is only reloaded
            // when there is one to show.
            if (m_Current != null)
            {
                UpdateImage();
            }

            switch (m_AnimState)
            {
                case AnimState.Maximise:
                    m_AnimState = AnimState.None;
                    ChangeAnimState(AnimState.Maximise);
                    break;
                case AnimState.Minimise:
                    m_AnimState = AnimState.None;
                    ChangeAnimState(AnimState.Minimise);
                    break;
            }

            // Snaps the main rect to the hidden position with a zero-duration tween whose
            // completion calls OnMinimise.
            m_MainTransform.DOAnchorPosY(-120, 0, false).OnComplete(()=> OnMinimise());
        }

        /// <summary>
        /// Unbinds from the current entry, reports a null selection to the owner, and kills the
        /// tweens targeting the main rect so their completion callbacks do not run after
        /// destruction.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (m_Current != null)
                m_Current.DirtyCallback -= OnInteractionChange;

            m_OnItemSelected.AttemptInvoke(null);

            DOTween.Kill(m_MainTransform);
        }

        /// <summary>
        /// The idle timer only runs in the settled Maximised state, and holding the interaction
        /// prompt key counts as a center press. CheckForActiveChange is polled every frame while
        /// maximised, and UpdateWidth runs every frame in any state.
        /// </summary>
        void Update()
        {
            if (m_AnimState == AnimState.Maximised)
            {
                if (m_StickyEntry == null && !m_BtnCenter.IsSwiping && !IsStatic)
                {
                    m_CurrentIdleTime += Time.deltaTime;

                    if (m_CurrentIdleTime >= MaxIdleOpenTime)
                    {
                        ChangeAnimState(AnimState.Minimise);
                    }
                    else if (Services.PromptManager.Enabled && Services.PromptManager.CanUsePrompts() && Input.GetKey(Services.PromptManager.GetPrompt(PromptManager.PromptType.Interaction).Key))
                    {
                        OnBtnCenter();
                    }
                }

                m_Current?.CheckForActiveChange();
            }

            UpdateWidth();
        }

        /// <summary>
        /// Recomputes the horizontal offsets only when the manager's live side panel reference
        /// changes. When both the chat panel and the side panel exist, the right edge is inset by
        /// the chat panel's width, and the left edge moves to the side panel's Offset if it is
        /// enabled. Otherwise it only refreshes the chat panel reference.
        /// </summary>
        void UpdateWidth()
        {
            if (m_LiveSidePanel == Services.ContextInteractionManager.LiveSidePanel)
            {
                return;
            }
            
            m_LiveSidePanel = Services.ContextInteractionManager.LiveSidePanel;

            if (m_Chat != null && m_LiveSidePanel != null)
            {
                if (m_LiveSidePanel.IsEnabled)
                {
                    m_Rect.offsetMin = new Vector2(m_LiveSidePanel.Offset, m_Rect.offsetMin.y);
                }
                m_Rect.offsetMax = new Vector2(- m_Chat.rectTransform.rect.width, m_Rect.offsetMax.y);
            }
            else
            {
                m_Chat = Services.UIManager.Get<Panel_Chat>();
            }
        }

        #region Button Handlers
        /// <summary>
        /// Stores the owner's callbacks and routes the popup's selection into OnItemSelected. It
        /// then requests Minimised, which reports a null current entry through onCurrentChanged
        /// unless the panel is already Minimised.
        /// </summary>
        public void Setup(Action<InteractionEntry> onSelected, Action<InteractionEntry> onCurrentChanged)
        {
            m_OnItemSelected = onSelected;
            m_OnCurrentChanged = onCurrentChanged;

            m_Popup.OnItemSelected = OnItemSelected;
            m_Chat = Services.UIManager.Get<Panel_Chat>();
            ChangeAnimState(AnimState.Minimised);
        }

        /// <summary>
        /// Every show starts with a fresh idle timer and a closed popup, and tells the owner that
        /// nothing is selected.
        /// </summary>
        protected override void OnBeforeShow(bool showAnimation)
        {
            base.OnBeforeShow(showAnimation);
            UpdateWidth();
            m_CurrentIdleTime = 0;
            
            HidePopup();
            m_OnItemSelected.AttemptInvoke(null);
        }

        /// <summary>
        /// Keeps a reference to the caller's list itself, so later indexing and Contains checks see
        /// that list's current contents.
        /// </summary>
        public void Initialise(List<InteractionEntry> entries)
        {
            m_Entries = entries;
            m_CurrentIdleTime = 0;

            Refresh();
        }

        /// <summary>
        /// Resets to the first entry unless a sticky entry exists and the current entry is still
        /// listed. If the popup is visible and nothing is sticky yet, the current entry becomes
        /// sticky, which stops the idle timer. UpdateCenter then maximises the bar, or snaps it
        /// closed when there is nothing to show.
        /// </summary>
        void Refresh()
        {
            m_Pips.ShowPips(m_Entries.Count);

            if (m_Entries != null && m_Entries.Count > 0)
            {
                if (m_StickyEntry == null || !m_Entries.Contains(m_Current))
                {
                    m_Index = 0;
                    SetCurrent(m_Entries[m_Index]);
                }
            }

            if (m_StickyEntry == null && m_Popup.isActiveAndEnabled)
                m_StickyEntry = m_Current;

            UpdateCenter();
        }

        /// <summary>
        /// Moves the DirtyCallback subscription from the old entry to the new one, so only the
        /// displayed entry triggers OnInteractionChange. It also resets the idle timer and
        /// highlights the pip at m_Index, so m_Index must be set before calling. Reaching Maximised
        /// calls this again with the same entry; the unsubscribe followed by subscribe leaves one
        /// subscription, not two.
        /// </summary>
        void SetCurrent(InteractionEntry entry)
        {
            //Unbind the interaction callback
            if (m_Current != null)
                m_Current.DirtyCallback -= OnInteractionChange;

            m_CurrentIdleTime = 0;
            m_Current = entry;
            m_Pips.HighlightPip(m_Index);

            if (m_Current != null)
            {
                //Bind the new callback
                m_Current.DirtyCallback += OnInteractionChange;
            }

            m_OnCurrentChanged.Invoke(entry);
        }

        /// <summary>
        /// A missing entry, or the avatar's context menu control lock, minimises the bar instead.
        /// With the popup closed, an entry counts as a menu when it has more than one visible
        /// child, or exactly one child whose DisplayName differs from its own. For example, an
        /// entry 'Dance' with one child 'Dance' runs that child directly, while 'Dance' with a
        /// child 'Slow' opens the popup. A press while the popup is open closes it.
        /// </summary>
        public void OnBtnCenter()
        {
            if(m_Current == null || Services.LifeClient.LiveAvatar.Action.ContextMenuControlLock)
            {
                ChangeAnimState(AnimState.Minimise);
                return;
            }

            m_CurrentIdleTime = 0;

            if (!m_Popup.gameObject.activeSelf)
            {
                var children = m_Current.VisibleChildren;
                //If not a primitive interaction item open the dropdown popup
                if (children.Count > 1
                    || (children.Count == 1 && m_Current.DisplayName != children[0].DisplayName))
                {
                    //Opened a popup via validation from a swipe
                    m_StickyEntry = m_Current;
                    m_Popup.Initialise(m_Current);
                    m_OnItemSelected.AttemptInvoke(m_Current);
                }
                else //Else some Actionable item
                {
                    // After the child runs, OnItemSelected closes the popup and rebuilds from the
                    // entry list, and the interaction manager's focus is cleared.
                    m_Current.ExecuteFirstChild();
                    OnItemSelected(); //Calls ClearSticky
                    Services.ContextInteractionManager.ClearFocus(true);
                }
            }
            else
            {
                HidePopup();
            }

            // Passing true stops UpdateCenter from re-initialising the popup that this press just
            // opened.
            UpdateCenter(true);
        }

        /// <summary>
        /// Does nothing with zero or one entry. It steps back with wraparound, so with 3 entries
        /// index 0 goes to 2, and it reports the new current entry through m_OnItemSelected.
        /// </summary>
        public void OnBtnLeft()
        {
            if (m_Entries == null || m_Entries.Count <= 1)
            {
                return;
            }

            if(Services.LifeClient.LiveAvatar.Action.ContextMenuControlLock)
            {
                ChangeAnimState(AnimState.Minimise);
                return;
            }

            m_Index--;

            if (m_Index < 0)
                m_Index = m_Entries.Count - 1;

            SetCurrent(m_Entries[m_Index]);

            m_OnItemSelected.AttemptInvoke(m_Current);
            UpdateCenter();
        }

        /// <summary>
        /// Mirror of OnBtnLeft stepping forward; with 3 entries, index 2 wraps to 0.
        /// </summary>
        public void OnBtnRight()
        {
            if (m_Entries == null || m_Entries.Count <= 1)
            {
                return;
            }

            if(Services.LifeClient.LiveAvatar.Action.ContextMenuControlLock)
            {
                ChangeAnimState(AnimState.Minimise);
                return;
            }

            m_Index++;

            if (m_Index >= m_Entries.Count)
                m_Index = 0;

            SetCurrent(m_Entries[m_Index]);

            m_OnItemSelected.AttemptInvoke(m_Current);
            UpdateCenter();
        }

        /// <summary>
        /// Goes by the code rather than the name: with at least one entry it resets the idle timer
        /// and starts the Maximise tween, opening the bar.
        /// </summary>
        public void OnBtnMinimise()
        {
            if (m_Entries == null || m_Entries.Count <= 0)
                return;
            
            m_CurrentIdleTime = 0;
            ChangeAnimState(AnimState.Maximise);
        }
        
        /// <summary>
        /// Without entries or a current entry, the bar snaps closed. Otherwise it maximises and
        /// refreshes the title, spinner and icon. ProcessedDisplayName is rendered when present,
        /// and plain DisplayName is used otherwise.
        /// </summary>
        void UpdateCenter(bool centerPressed = false)
        {
            if (m_Entries == null || m_Entries.Count <= 0 || m_Current == null)
            {
                ForceMinimise();
                return;
            }

            ChangeAnimState(AnimState.Maximise);

            // Arrow visibility follows the list ends. With 3 entries, index 0 shows only the right
            // arrow, index 1 shows both and index 2 shows only the left; a single entry shows
            // neither.
            m_BtnLeft.gameObject.SetActive(m_Entries.Count != 1 && m_Index > 0);
            m_BtnRight.gameObject.SetActive(m_Entries.Count != 1 && m_Index < m_Entries.Count - 1);
            
            var display = m_Current.DisplayName;
            var processed = m_Current.ProcessedDisplayName;
            if (processed != null)
            {
                m_TxtTitle.SetProcessedText(processed, null, false, display);
            }
            else
            {
                m_TxtTitle.text = display;
            }

            UpdateSpinner();
            UpdateImage();

            //Determine if this entry is a proper context menu or a zero or single child interaction
            //If not a primitive interaction item open the dropdown popup
            var children = m_Current.VisibleChildren;
            // Same menu test as OnBtnCenter. The highlight turns green only while the popup is
            // showing for a menu entry, and it resets to white otherwise.
            if (children.Count > 1 || (children.Count == 1 && m_Current.DisplayName != children[0].DisplayName))
            {
                ToggleCenterInteractable();
                //Open popup from pressing the touch border (not from a swipe), maintain it's state if it's active
                if (m_Popup.isActiveAndEnabled)
                {
                    if (!centerPressed)
                    {
                        m_Popup.Initialise(m_Current);
                    }
                    m_ImgHighlight.color = Green;
                }
                else
                {
                    m_ImgHighlight.color = Color.white;
                }
            }
            else
            {
                // A primitive entry re-checks its active state before interactivity is set, and
                // any open popup is closed and unstuck.
                m_Current.CheckForActiveChange();
                ToggleCenterInteractable();
                //First child of current interaction entry is either an Actionable or not meant to be shown
                HidePopup(); //Hide the popup, there is nothing to show
            }
        }

        /// <summary>
        /// The center accepts input only while the entry is active and not waiting on a spinner.
        /// </summary>
        void ToggleCenterInteractable()
        {
            m_BtnCenter.ToggleInteractable(m_Current.Active && !m_Current.HasActiveSpinner);
        }

        /// <summary>
        /// Called by the current entry's DirtyCallback. It is skipped when the panel is inactive,
        /// when the entry is no longer current, or once the entry is Removed. It refreshes the same
        /// display parts as UpdateCenter but leaves the popup and the animation state alone.
        /// </summary>
        void OnInteractionChange(InteractionEntry entry)
        {
            if (gameObject.activeSelf && m_Current == entry)
            {
                if (!m_Current.Removed)
                {
                    var display = m_Current.DisplayName;
                    var processed = m_Current.ProcessedDisplayName;
                    if (processed != null)
                    {
                        m_TxtTitle.SetProcessedText(processed, null, false, display);
                    }
                    else
                    {
                        m_TxtTitle.text = display;
                    }
                    
                    UpdateImage();
                    ToggleCenterInteractable();
                    UpdateSpinner();
                }
            }
        }

        /// <summary>
        /// The spinner replaces the icon. When the spinner stops, the icon is shown again only if a
        /// sprite is assigned.
        /// </summary>
        void UpdateSpinner()
        {
            if (m_Current.HasActiveSpinner)
            {
                m_Spinner.SetActive(true);
                m_ImgCenterIcon.gameObject.SetActive(false);
            }
            else
            {
                m_Spinner.SetActive(false);
                if (m_ImgCenterIcon.sprite != null)
                    m_ImgCenterIcon.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Closing the popup always clears stickiness, so the idle timer can run again.
        /// </summary>
        void HidePopup()
        {
            ClearSticky();
            m_Popup.Hide();
            m_ImgHighlight.color = Color.white;
        }

        /// <summary>
        /// With hidePopup true, this delegates to HidePopup, which clears the sticky entry itself.
        /// </summary>
        public void ClearSticky(bool hidePopup = false)
        {
            if (hidePopup)
            {
                HidePopup();
                return;
            }
            
            m_StickyEntry = null;
        }

        void UpdateImage()
        {
            if (m_Current.ShopItem == null
                || m_Current.GetChildOfType<RewardInteractionEvent>() != null)
            {
                if(GARRAREXImage.CanLoad(m_Current.SpriteName))
                {
                    m_ImgCenterIcon.LoadImage(m_Current.SpriteName, OnImageLoaded, null);
                }
                else
                {
                    if (m_Current.SpriteName.Contains("photo://") &&
                        m_Current.GetChildEventOfType<AvakinInteractionEvent>() != null)
                    {
                        var id = m_Current.SpriteName.Split(new string[] { "photo://" },
                            StringSplitOptions.None);
                        if (id.Length > 1)
                        {
                            m_ImgCenterIcon.gameObject.SetActive(false);
                            m_ImgCenterIcon.LoadImage(
                                Cysharp.Text.ZString.Format("profileimg://{0}", id[1]),
                                OnImageLoaded, new GARRAREXImage.ImageSettings
                                {
                                    ProfileImageSize = ProfileImgData.eSize.x128
                                });
                        }
                    }
                    else
                    {
                        var texture = Services.ContextInteractionManager.GetImage(m_Current.SpriteName);
                        if (texture != null)
                        {
                            m_ImgCenterIcon.SetTexture(texture);
                        }

                        // Reports failure when the cache has no texture, so OnImageLoaded applies
                        // the default texture.
                        OnImageLoaded(texture != null);
                    }
                }
            }
            else
            {
                m_ImgCenterIcon.LoadImage(m_Current.ShopItem, OnImageLoaded);
            }
        }

        void HackJossleImage()
        {
            //Due to texture size update lag the context menu sometimes appears with no icon.
            //A hack to make it refresh itself is to 'Jossle the image', more notably set it's z pos
            if (m_ImgCenterIcon != null)
            {
                Vector3 pos = m_ImgCenterIcon.transform.localPosition;
                
                // Toggles z between 0 and 0.001, so every call actually changes the position.
                if (pos.z == 0)
                {
                    pos.z = 0.001f;
                }
                else
                {
                    pos.z = 0;
                }

                m_ImgCenterIcon.transform.localPosition = pos;
                m_ImgCenterIcon.SetLayoutDirty();    
            }
        }
        
        /// <summary>
        /// On failure, the default texture is set and the method re-enters once with success, so
        /// the fallback icon is shown unless a spinner is active. Every success also nudges the
        /// image through HackJossleImage.
        /// </summary>
        void OnImageLoaded(bool success)
        {
            if (success)
            {
                if (!m_Current.HasActiveSpinner)
                {
                    m_ImgCenterIcon.gameObject.SetActive(true);
                }
                HackJossleImage();
            }
            else
            {
                m_ImgCenterIcon.SetTexture(m_Default);
                OnImageLoaded(true);
            }
        }

        /// <summary>
        /// Handles the popup's selection and also runs after a primitive entry executes. It closes
        /// the popup, which clears the sticky entry, so Refresh then returns to index 0 of a
        /// non-empty list.
        /// </summary>
        void OnItemSelected()
        {
            m_CurrentIdleTime = 0;
            HidePopup();
            Refresh();
        }

        public void ForceMinimise()
        {
            ChangeAnimState(AnimState.MinimiseInstant);
        }

        /// <summary>
        /// Hides through the CanvasGroup instead of deactivating the object, so Update keeps
        /// running. Hiding also snaps the bar closed, while unhiding leaves it closed until
        /// something maximises it.
        /// </summary>
        public void SetHidden(bool hidden)
        {
            m_CanvasGroup.interactable = !hidden;
            m_CanvasGroup.blocksRaycasts = !hidden;
            m_CanvasGroup.alpha = hidden ? 0 : 1;
            if (hidden)
            {
                ChangeAnimState(AnimState.MinimiseInstant);
            }
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Requests for the current state are ignored, except MinimiseInstant. Minimise is also
        /// ignored while already closing or closed, Maximise while opening or open, and
        /// MinimiseInstant only when already Minimised. Both minimise paths close the popup and
        /// tween to -120, over 0.25 s or instantly, while Maximise tweens to 10. Tween completion
        /// calls OnMinimise or OnMaximised, which re-enter this method with the settled state.
        /// </summary>
        void ChangeAnimState(AnimState state)
        {
            if (m_AnimState == state && state != AnimState.MinimiseInstant)
            {
                return;
            }

            switch (state)
            {
                case AnimState.Maximised:
                    // Reaching Maximised re-runs SetCurrent on the same entry, which resets the
                    // idle timer and reports the entry to the owner again.
                    SetCurrent(m_Current);
                    m_AnimState = state;
                    HackJossleImage();
                    break;
                case AnimState.Minimise:
                    if (m_AnimState != AnimState.Minimise && m_AnimState != AnimState.Minimised && m_AnimState != AnimState.MinimiseInstant)
                    {
                        m_AnimState = state;
                        HidePopup();
                        m_MainTransform.DOAnchorPosY(-120, .25f, false).OnComplete(() => OnMinimise());
                    }
                    break;
                case AnimState.Minimised:
                    m_AnimState = state;
                    // Reports no current entry to the owner while the bar is closed.
                    m_OnCurrentChanged.Invoke(null);
                    break;
                case AnimState.Maximise:
                    if (m_AnimState != AnimState.Maximise && m_AnimState != AnimState.Maximised)
                    {
                        m_AnimState = state;
                        m_MainTransform.DOAnchorPosY(10, .25f, false).OnComplete(() => OnMaximised());
                    }
                    break;
                case AnimState.MinimiseInstant:
                    if (m_AnimState != AnimState.Minimised)
                    {
                        m_AnimState = state;
                        HidePopup();
                        m_MainTransform.DOAnchorPosY(-120, 0, false).OnComplete(() => OnMinimise());
                    }
                    break;
                default:
                    m_AnimState = state;
                    break;
            }
        }
        #endregion

        #region Service Callbacks
        void OnInteractionChanged(System.Collections.Hashtable table)
        {
            Services.ContextInteractionManager.OnInteractionUpdated = OnSFSInteractionChanged;
        }

        /// <summary>
        /// Replaces m_Current with the manager's registered entry for the same UniqueObject. It
        /// then rebuilds if that entry has visible children, or snaps the bar closed if it has
        /// none.
        /// </summary>
        void OnSFSInteractionChanged()
        {
            if (m_Current == null)
            {
                return;
            }

            var toolchainVersionOfCurrent = Services.ContextInteractionManager.GetRegistered(m_Current.UniqueObject);
            if (toolchainVersionOfCurrent != null)
            {
                m_Current = toolchainVersionOfCurrent;
                if( m_Current.VisibleChildren.Count > 0)
                {
                    Refresh();
                }
                else
                {
                    ForceMinimise();
                }
            }
        }

        /// <summary>
        /// Completion target of the Maximise tween, and OnMinimise below is the target of both
        /// minimise tweens; each moves the state machine to its settled state.
        /// </summary>
        public void OnMaximised()
        {
            ChangeAnimState(AnimState.Maximised);
        }

        public void OnMinimise()
        {
            ChangeAnimState(AnimState.Minimised);
        }
        #endregion
    }
}
