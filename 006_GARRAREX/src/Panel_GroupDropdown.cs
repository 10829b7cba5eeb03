/*
 * Shows a dropdown under the top bar with badges for online friends, received friend requests and
 * a group count, and sends button presses on to the friends or groups states. SetupPanel places
 * the panel under a given rect and starts the slide-in tween. OnEnable and OnDisable subscribe and
 * unsubscribe the count events and the back handler. After a short delay set up in Start,
 * LateUpdate closes the panel on any scroll-wheel movement or on a click or touch outside it.
 * Close slides the panel out before popping it, while CloseViaButton pops it at once and also
 * closes the top bar Friends states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using GARRAREX.Groups;
using static GARRAREX.LocalisationKeys;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using Brivator;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GroupManager = GARRAREX.Groups.GroupManager;

public class Panel_GroupDropdown : Panel
{
    //===== CONSTANTS ==============================
    
    private const float TopBarWidth = 200;
    /// <summary>
    /// Badge text used when a count is above 99, so a count of 150 shows "99+".
    /// </summary>
    private const string MaxNotifications = "99+";
    
    
    //===== FIELDS ==============================
    
    [SerializeField] private RectTransform m_PanelParent;
    /// <summary>
    /// Reused buffer for IsPositionOverUnityUIObject. It is cleared before each RaycastAll so hits
    /// from earlier checks never count; 10 is only its starting capacity.
    /// </summary>
    private readonly List<RaycastResult> m_Results = new List<RaycastResult>(10);
    
    
    [Header("Notifications")] [SerializeField] private GameObject m_FriendNotification;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtFriendNotification;
    [Space] [SerializeField] private GameObject m_RequestsNotification;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtRequestsNotification;
    [Space] [SerializeField] private GameObject m_GroupNotification;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtGroupNotification;
    [SerializeField] private UI.Overhaul.Components.ButtonPrompts.ButtonPromptGroup m_ButtonPromptGroup;

    /// <summary>
    /// Created on the first hit test against the EventSystem current at that time, then reset and
    /// reused on every later check.
    /// </summary>
    private PointerEventData m_PointerEventData;
    private float m_width;
    /// <summary>
    /// Set by AnimateIn to minus half the panel height; OnAnimateHide tweens to its absolute value,
    /// the opposite offset.
    /// </summary>
    private float m_yPosition;
    /// <summary>
    /// Gates the outside-input checks in LateUpdate. It stays false until Start's delay has passed
    /// and is set false again by both close paths.
    /// </summary>
    private bool m_CheckForInputs;

    //===== PROPERTIES ==============================

    private GroupData CurrentGroup { get; set; }
    
    //===== PUBLIC ==============================
    
    public void SetupPanel(RectTransform rect)
    {
        // The width follows the anchor rect but is never below TopBarWidth: a 150-wide rect gives
        // 200, a 260-wide rect keeps 260.
        m_width = Mathf.Max(rect.rect.width, TopBarWidth);
 
        // The anchor's world position goes to screen space through the canvas camera and then back
        // into this panel's local space, so m_PanelParent ends up on the anchor's point.
        Vector2 pos = RectTransformUtility.WorldToScreenPoint(Canvas.worldCamera, rect.position);
        
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, pos, Canvas.worldCamera,  out Vector2 localPos);
        m_PanelParent.position = transform.TransformPoint(localPos);

        // Not awaited; AnimateIn waits until the end of the frame before it measures the panel.
        AnimateIn().Forget();
    }
    
    //===== BEHAVIOUR ==============================
    
    private void OnEnable()
    {
        m_ButtonPromptGroup.Enable();
        // Close becomes the back action for this gameObject until OnDisable deregisters it.
        Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, Close, false);
        
        FriendsManager.OnOnlineCountChanged += OnFriendsOnlineCount;
        FriendsManager.OnRequestsOrPendingChanged += OnPendingRequestsChanged;

        GroupAddListeners();
        // Fills the badges from the current values instead of waiting for the next change event.
        OnFriendsOnlineCount(FriendsManager.OnlineCount);
        OnPendingRequestsChanged();
    }

    private void OnDisable()
    {
        m_ButtonPromptGroup.Disable();
        // Deregistration is skipped when the back-handler service no longer exists.
        if (Services.Ref.ApplicationBackHandler.Exists)
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject, false);
        }
        
        GroupRemoveListeners();
        
        FriendsManager.OnOnlineCountChanged -= OnFriendsOnlineCount;
        FriendsManager.OnRequestsOrPendingChanged -= OnPendingRequestsChanged;
    }

    private IEnumerator Start()
    {
        // One frame, then 0.1 seconds more, before outside input can close the panel.
        yield return null;
        yield return new WaitForSeconds(.1f);

        m_CheckForInputs = true;
    }

    private void LateUpdate()
    {
        if(!m_CheckForInputs) { return; }
        
        // Any scroll-wheel movement closes the panel, wherever the pointer is.
        if (Input.GetAxis("Mouse ScrollWheel") != 0f )
        {
            Close();
            return;
        }
        
        // Only a key or mouse button pressed this frame, or an active touch, goes on to the hit
        // test.
        if (!Input.anyKeyDown && Input.touchCount <= 0) { return; }

        // Desktop and Unknown test the mouse position and Handheld tests the first touch. Console
        // and any unlisted device type never close the panel here.
        switch (SystemInfo.deviceType)
        {
            case DeviceType.Unknown:
            case DeviceType.Desktop:
                if (!IsPositionOverUnityUIObject(Input.mousePosition))
                {
                    Close();
                }
                break;
            case DeviceType.Console:
                break;
            case DeviceType.Handheld:
                if (Input.touchCount > 0 && !IsPositionOverUnityUIObject(Input.touches[0].position))
                {
                    Close();
                }
                break;
        }
    }
    
    /// <summary>
    /// Returns true when any UI raycast hit at the position is this panel's transform or one of its
    /// descendants.
    /// </summary>
    private bool IsPositionOverUnityUIObject(Vector2 position)
    {
        EventSystem current = EventSystem.current;
        if (m_PointerEventData == null)
        {
            m_PointerEventData = new PointerEventData(current);
        }
        
        m_PointerEventData.Reset();
        m_PointerEventData.position = position;
     
        m_Results.Clear();
        current.RaycastAll(m_PointerEventData, m_Results);
        return m_Results.Any(result => result.gameObject.transform.IsChildOf(transform));
    }
    
    //===== ANIMATIONS ==============================
    
    private async UniTaskVoid AnimateIn()
    {
        //need a frame delay to get the height of the object
        await UniTask.WaitForEndOfFrame(this);
        
        // Half the height measured after the frame delay, so a 300-tall panel gives m_yPosition =
        // -150.
        float height = m_PanelParent.rect.height / 2;
        m_yPosition = -height;
        m_PanelParent.sizeDelta = new Vector2(m_width, 0);

        Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn);
        // Slides to -150 in that example over 0.25 seconds; the hide tween later goes to +150.
        m_PanelParent.DOAnchorPosY(m_yPosition, 0.25f);
    }
    
    private void OnAnimateHide(TweenCallback callback)
    {
        Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn);
        // The callback runs only when the tween completes, so the pop in Close waits for the
        // slide-out.
        m_PanelParent.DOAnchorPosY(Mathf.Abs(m_yPosition), 0.25f).OnComplete(callback);
    }
    
    //===== TOP BAR ==============================

    private void Close()
    {
        // Stops outside-input checks, so clicks during the hide tween do not call Close a second
        // time.
        m_CheckForInputs = false;
        UIManager.TopBarManager.RemoveFromQueue(TopBarManager.Type.Friends);
        UIManager.TopBarManager.SetSocialArrow(false);
        // Pops with true once the slide-out ends. CloseViaButton pops straight away with false and
        // skips the tween.
        OnAnimateHide(() => UIManager.Pop(this, true));
    }
    
    private void CloseViaButton()
    {
        m_CheckForInputs = false;
        UIManager.TopBarManager.RemoveFromQueue(TopBarManager.Type.Friends);
        UIManager.TopBarManager.SetSocialArrow(false);
        UIManager.Pop(this, false);
        // Unlike Close, this also closes the top bar's Friends states.
        UIManager.TopBarManager.CloseStates(TopBarManager.Type.Friends);
    }
    
    //===== NOTIFICATIONS ==============================

    private void OnPendingRequestsChanged()
    {
        OnFriendRequestsCount(FriendsManager.RequestReceivedCount);
    }
    
    private void OnFriendsOnlineCount(int count)
    {
        m_FriendNotification.SetActive(count > 0);
        // The badge is hidden at zero; the text is still written, capped at "99+".
        m_TxtFriendNotification.text = count > 99 ? MaxNotifications : count.ToString();
    }
    
    private void OnFriendRequestsCount(long count)
    {
        m_RequestsNotification.SetActive(count > 0);
        m_TxtRequestsNotification.text = count > 99 ? MaxNotifications : count.ToString();
    }
    
    private void OnGroupOnlineCount(long count)
    {
        m_GroupNotification.SetActive(count > 0);
        m_TxtGroupNotification.text = count > 99 ? MaxNotifications : count.ToString();
    }
    
    //===== BUTTONS ==============================
    
    public void OnBtnFriendsPressed()
    {
        // Closes the dropdown before pushing the friends state.
        CloseViaButton();
        Services.GameStateManager.Push<State_Friends>();
    }
    
    public void OnBtnFriendRequestsPressed()
    {
        CloseViaButton();
        // Opens the friends state deep-linked to its Pending view.
        Services.GameStateManager.Push<State_Friends>(new State_Friends.DeeplinkInfo(State_Friends.ButtonType.Pending));
    }

    public void OnBtnGroupsPressed()
    {
        // Enabled opens groups, Locked shows the locked popup, Disabled does nothing and leaves
        // the panel open, and any other value throws.
        switch (Services.GroupManager.FeatureState)
        {
            case GroupManager.eFeatureState.Enabled:
                CloseViaButton();
                Services.GameStateManager.Push<State_Groups>();
                break;
            case GroupManager.eFeatureState.DisabledWithAccess:
                // When a retry is available, the panel stays open and AttemptToLoadGroups
                // refetches the group and calls this method again with the new state.
                if (Services.GroupManager.IsRetryAvailable)
                {
                    AttemptToLoadGroups().Forget();
                    return;
                }
                
                CloseViaButton();
                // When no retry is available, the panel closes and an error popup shows the
                // manager's last error message.
                GroupData.DisplayErrorPopup(LocalisationKeys.GroupsFeatureUnavailable, Services.GroupManager.LastErrorMessage);
                break;
            case GroupManager.eFeatureState.Locked:
                CloseViaButton();
                State_Groups.DisplayGroupLockedPopup();
                break;
            case GroupManager.eFeatureState.Disabled:
                return;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    //===== LISTENERS ==============================

    private void GroupAddListeners()
    {
        // With a group, only admins get a badge, showing the received join-request count; for
        // non-admins nothing is subscribed. Without a group, the badge follows GroupManager's
        // pending count.
        if (Services.GroupManager.HasGroup)
        {
            if (Services.GroupManager.CurrentGroup.IsAdmin())
            {
                // Kept so GroupRemoveListeners unsubscribes from this same instance, even if the
                // manager's current group changes later.
                CurrentGroup = Services.GroupManager.CurrentGroup;
                CurrentGroup.GroupUpdateAction += OnGroupDataUpdateAction;
                // Fills the badge straight away by simulating a JoinRequest update.
                OnGroupDataUpdateAction(GroupData.eUpdateAction.JoinRequest);
            }
        }
        else
        {
            Services.GroupManager.GroupUpdateAction += OnGroupManagerUpdateAction;
            // Fills the badge straight away from the pending count.
            OnGroupManagerUpdateAction(GroupManager.eUpdateAction.Pending, false);
        }
    }
    
    private void GroupRemoveListeners()
    {
        // Removing a handler that was never added is a no-op, so this runs for every case where
        // the manager still exists.
        if (Services.Ref.GroupManager.Exists)
        {
            Services.GroupManager.GroupUpdateAction -= OnGroupManagerUpdateAction;
        }

        if (CurrentGroup != null)
        {
            CurrentGroup.GroupUpdateAction -= OnGroupDataUpdateAction;
        }
    }
    
    //===== CALLBACKS ==============================

    private void OnGroupManagerUpdateAction(GroupManager.eUpdateAction action, bool userInitiated)
    {
        // Only Pending updates touch the badge; userInitiated is ignored.
        if (action == GroupManager.eUpdateAction.Pending)
        {
            OnGroupOnlineCount(Services.GroupManager.PendingCount);
        }
    }

    private void OnGroupDataUpdateAction(GroupData.eUpdateAction action)
    {
        if (CurrentGroup != null && action == GroupData.eUpdateAction.JoinRequest)
        {
            // The badge shows the number of received join requests, for example 3 requests shows
            // "3".
            OnGroupOnlineCount(CurrentGroup.ReceivedJoinRequestList.Count);
        }
    }
    
    //===== UTILITY ==============================
    
    private async UniTask AttemptToLoadGroups()
    {
        // The spinner is keyed by the class name so the PopSpinner call below removes the same
        // one.
        UIManager.PushSpinner(nameof(Panel_GroupDropdown), "", null);
        await Services.GroupManager.GetCurrentGroup();
        // Re-enters the branch with the refreshed feature state, which may close the panel and
        // push a state before the spinner is popped.
        OnBtnGroupsPressed();
        UIManager.PopSpinner(nameof(Panel_GroupDropdown));
    }
}
