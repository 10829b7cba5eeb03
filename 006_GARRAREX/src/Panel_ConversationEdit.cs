/*
 * Drives the settings screen of a chat thread. Initialise reads the thread to set the header,
 * notification toggle and add-friends button, and Reload fills the member scroller, refreshes the
 * count and rebuilds the options menu. The options menu is a pooled list of ChatSettingButton
 * instances under m_MenuOptionParent, reused by index on each rebuild and hidden past the last one
 * used. While the menu is open, LateUpdate closes it on scroll or on a press that lands outside
 * it. User actions leave the panel through the public Action fields, and menu actions close the
 * menu first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Brivator;
using LibChat.API;
using GARRAREX.LibChat;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Panel_ConversationEdit : Panel
{
    [Header("Scroller")]
    [SerializeField]
    private ScreenHeaderSizeAdjuster m_HeaderAdjuster;

    [SerializeField]
    private GARRAREXEnhancedScroller m_Scroller;

    [SerializeField]
    private GameObject m_SearchBox;

    [Header("Header")]
    [SerializeField]
    private LayoutElement m_HeaderLayout;

    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtUserCount;

    [SerializeField]
    private CanvasGroup m_BtnAddFriendsCanvasGroup;

    [SerializeField]
    private RectTransform m_BtnAddFriendsRectT;

    [SerializeField]
    [Space()]
    private ChatGroupTopBar m_ChatGroup;

    [Header("Menu Settings")]
    [SerializeField]
    private GARRAREXImage m_ToggleIcon;

    [SerializeField]
    private GARRAREXToggleWidget m_ToggleNotification;

    [Header("Menu Settings")]
    [SerializeField]
    private ChatSettingButton m_PrefabSetting;

    [SerializeField]
    private GARRAREXButton m_MenuOptionBtn;

    [SerializeField]
    private GameObject m_MenuOptionGo;

    [SerializeField]
    private Transform m_MenuOptionParent;

    [Header("Sprites")]
    [SerializeField]
    private SpriteCollection m_SpriteCollection;

    public Action OnExitAction;
    public Action OnEditGroupAction;
    public Action OnLeaveThreadAction;
    public Action OnDeleteThreadAction;
    public Action<RectTransform> OnAddUserAction;
    public Action<bool> OnNotificationAction;
    public Action<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView, int> OnCellCreated;

    private PointerEventData m_PointerEventData;
    private bool m_CheckForInput;
    /// <summary>
    /// Reused by every raycast in IsPositionOverUnityUIObject instead of allocating a list per
    /// call.
    /// </summary>
    private readonly List<RaycastResult> m_Results = new(10);
    private readonly List<SelectablePersonCell> m_Cells = new(8);

    /// <summary>
    /// Pool of menu buttons; GenerateButton reuses the entry at a given index and appends a new one
    /// when the pool is too short.
    /// </summary>
    private List<ChatSettingButton> m_ChatSettingsButtons = new();

    private const float HeaderSizeNoneAdmin = 90;

    private const float HeaderSizeAdmin = 140;

    private const int SearchBarCount = 20;

    private int m_UserCount;

    private ChatThread m_EditThread;

    private const string SpriteLeave = "exit_icon";
    private const string SpriteNotificationOff = "notification_off";
    private const string SpriteEdit = "EditableIcon";

    public ChatGroupTopBar ChatGroupTopBar => m_ChatGroup;

    public SpriteCollection SpriteCollection => m_SpriteCollection;

    public void Initialise(ChatThread thread)
    {
        m_Scroller.CellHandling = CellHandling;
        m_EditThread = thread;

        // The current user's admin rights decide the group header height and whether the
        // add-friends button shows.
        var isAdmin = m_EditThread.HasAdminRights(GARRAREX.Services.User.UserID);

        m_ChatGroup.Initialise(m_EditThread);
        m_ToggleNotification.Init(m_EditThread.Notifications);
        m_ToggleNotification.OnPressedEvent = OnBtnNotificationPressed;
        SetNotificationIcon(m_EditThread.Notifications);

        // Thread types other than DirectMessage and Group leave the header, layout and add button
        // unchanged.
        switch (m_EditThread.ThreadType)
        {
            case ThreadType.DirectMessage:
                m_HeaderAdjuster.SetText(Localisation.GetText("Chat_EditDM"));
                m_HeaderLayout.preferredHeight = HeaderSizeNoneAdmin;
                m_BtnAddFriendsRectT.gameObject.SetActive(false);
                break;
            case ThreadType.Group:
                m_HeaderAdjuster.SetText(Localisation.GetText("Chat_GroupSettings"));
                m_HeaderLayout.preferredHeight = isAdmin ? HeaderSizeAdmin : HeaderSizeNoneAdmin;
                m_BtnAddFriendsRectT.gameObject.SetActive(isAdmin);
                // The button stays active but is dimmed when the group is full: 10 of 10 members
                // gives 0.5, 9 of 10 gives 1.
                m_BtnAddFriendsCanvasGroup.alpha = m_EditThread.MaxMembers > m_EditThread.UserList.Count ? 1f : 0.5f;
                break;
        }
    }

    public void Reload(List<iEnhancedScrollerCellInformation> data, bool instant, bool keepPosition)
    {
        m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
        m_UserCount = data.Count;

        // The search box is only ever hidden here, never shown: with 20 or fewer users an active
        // box is turned off, and an inactive one stays off.
        if (m_SearchBox.activeInHierarchy)
        {
            m_SearchBox.SetActive(m_UserCount > SearchBarCount);
        }

        // Direct messages use the friends count text, groups the member count text.
        SetUserCount(m_UserCount, m_EditThread.ThreadType == ThreadType.DirectMessage);

        var isAdmin = m_EditThread.HasAdminRights(GARRAREX.Services.User.UserID);
        // The menu is rebuilt on every reload, so leave or delete follows the current member count
        // and rights.
        GenerateMenuOptions(isAdmin, m_EditThread.ThreadType);

        // keepPosition applies only to the immediate path; the delayed path ignores it and calls
        // Reload(count, 0) after two frames.
        if (instant || m_UserCount == 0)
        {
            if (keepPosition)
            {
                m_Scroller.ReloadKeepPosition(m_UserCount);
            }
            else
            {
                m_Scroller.Reload(m_UserCount, 0);
            }
        }
        else
        {
            StartCoroutine(ReloadDelay(m_UserCount));
        }
    }

    public void SetUserCount(int count, bool friends)
    {
        m_TxtUserCount.text = Localisation.GetTextWithReplacements(friends ? "Chat_FriendsCount" : "Chat_MemberCount", new KeyValuePair<string, string>("<COUNT>", count.ToString()));
    }

    public void SetNotificationToggle(bool interactable)
    {
        m_ToggleNotification.interactable = interactable;
    }

    public void SetNotificationIcon(bool active)
    {
        m_ToggleIcon.overrideSprite = active ? null : m_SpriteCollection.GetSprite(SpriteNotificationOff);
    }

    private IEnumerator ReloadDelay(int count)
    {
        yield return null;
        yield return null;
        m_Scroller.Reload(count, 0);
    }

    private void CellHandling(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cell, int index)
    {
        var selectableCell = cell as SelectablePersonCell;
        // OnCellCreated is called without a null check, so it must be set before the scroller
        // builds cells.
        OnCellCreated(cell, index);

        if (!m_Cells.Contains(selectableCell))
        {
            m_Cells.Add(selectableCell);
        }
    }

    private void GenerateMenuOptions(bool isAdmin, ThreadType threadType)
    {
        // For direct messages nothing is done once the parent holds any children; otherwise the
        // menu button is hidden below.
        if (m_MenuOptionParent.childCount != 0 && threadType == ThreadType.DirectMessage)
        {
            return;
        }

        switch (threadType)
        {
            case ThreadType.DirectMessage:
                m_MenuOptionBtn.gameObject.SetActive(false);
                break;
            case ThreadType.Group:
                var index = 0;

                m_MenuOptionBtn.gameObject.SetActive(true);

                // Slots are filled in order: an admin gets Edit at 0 and the exit option at 1;
                // anyone else gets only the exit option at 0.
                if (isAdmin)
                {
                    GenerateButton(SpriteEdit, Localisation.GetText("Chat_EditGroup"), true, OnBtnEditGroupPressed, true, index);

                    index += 1;
                }

                // Delete replaces Leave only for an admin who is the only member left.
                if (isAdmin && m_EditThread.UserList.Count == 1)
                {
                    GenerateButton(SpriteLeave, Localisation.GetText("Chat_DeleteGroup"), false, OnBtnDeletePressed, true, index);
                }
                else
                {
                    GenerateButton(SpriteLeave, Localisation.GetText("Chat_LeaveGroup"), false, OnBtnLeavePressed, true, index);
                }

                // Hides pool entries past the last slot used; after a non-admin rebuild, entry 1
                // and beyond are hidden.
                for (var i = index + 1; i < m_ChatSettingsButtons.Count; i++)
                {
                    m_ChatSettingsButtons[i].gameObject.SetActive(false);
                }

                break;
        }
    }

    private void GenerateButton(string sprite, string text, bool spacer, Action callback, bool usePool = false, int poolIndex = -1)
    {
        // The entry at poolIndex is reused if present; otherwise a new one is instantiated under
        // m_MenuOptionParent and appended, which lands at poolIndex only when the pool length
        // equals it, as with the sequential indices GenerateMenuOptions passes.
        if (usePool && m_ChatSettingsButtons.Count > poolIndex)
        {
            var settingButton = m_ChatSettingsButtons[poolIndex];

            settingButton.name = text;
            settingButton.Initialise(m_SpriteCollection.GetSprite(sprite), text, spacer, callback);
            settingButton.gameObject.SetActive(true);
        }
        else
        {
            var chatSetting = Instantiate(m_PrefabSetting, m_MenuOptionParent);

            chatSetting.name = text;
            chatSetting.Initialise(m_SpriteCollection.GetSprite(sprite), text, spacer, callback);
            chatSetting.gameObject.SetActive(true);

            m_ChatSettingsButtons.Add(chatSetting);
        }
    }

    private void CloseMenuOption()
    {
        // Clearing the flag stops LateUpdate from checking until EnableInputCheck runs again after
        // the next open.
        m_CheckForInput = false;

        m_MenuOptionGo.SetActive(false);
        m_MenuOptionBtn.interactable = true;
    }

    private async UniTask EnableInputCheck()
    {
        // Outside presses only count 100 ms after opening, so input around the opening press does
        // not close the menu at once.
        await UniTask.Delay(100);

        m_CheckForInput = true;
    }

    private void LateUpdate()
    {
        if (!m_MenuOptionGo.activeInHierarchy || !m_CheckForInput)
        {
            return;
        }

        // Scrolling closes the menu, and the press check below still runs in the same frame.
        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            CloseMenuOption();
        }

        // Only a key or button press this frame, or an active touch, is tested against the menu.
        if (!Input.anyKeyDown && Input.touchCount <= 0)
        {
            return;
        }

        // Input.mousePosition is used for the hit test in both the mouse and the touch case.
        if (!IsPositionOverUnityUIObject(Input.mousePosition))
        {
            CloseMenuOption();
        }
    }

    private bool IsPositionOverUnityUIObject(Vector2 position)
    {
        var current = EventSystem.current;

        // Created once with the EventSystem current at first use, then reset before each raycast.
        if (m_PointerEventData == null)
        {
            m_PointerEventData = new PointerEventData(current);
        }

        m_PointerEventData.Reset();
        m_PointerEventData.position = position;

        m_Results.Clear();

        current.RaycastAll(m_PointerEventData, m_Results);

        for (var i = 0; i < m_Results.Count; i++)
        {
            // IsChildOf also holds for m_MenuOptionParent itself, so a hit on the menu or any of
            // its buttons counts as inside.
            if (m_Results[i].gameObject.transform.IsChildOf(m_MenuOptionParent))
            {
                return true;
            }
        }

        return false;
    }

    public void OnBtnExitPressed()
    {
        OnExitAction.AttemptInvoke();
    }

    public void OnBtnOptionPressed()
    {
        // Acts as a toggle; the menu button is disabled while the menu is open, and
        // CloseMenuOption re-enables it.
        if (m_MenuOptionGo.gameObject.activeInHierarchy)
        {
            CloseMenuOption();
        }
        else
        {
            EnableInputCheck().Forget();

            m_MenuOptionGo.SetActive(true);
            m_MenuOptionBtn.interactable = false;
        }
    }

    public void OnBtnAddUserPressed()
    {
        OnAddUserAction.AttemptInvoke(m_BtnAddFriendsRectT);
    }

    private void OnBtnNotificationPressed(bool state)
    {
        OnNotificationAction.AttemptInvoke(state);
    }

    private void OnBtnEditGroupPressed()
    {
        // Each menu action closes the menu before raising its event.
        CloseMenuOption();
        OnEditGroupAction.AttemptInvoke();
    }

    private void OnBtnLeavePressed()
    {
        CloseMenuOption();
        OnLeaveThreadAction.AttemptInvoke();
    }

    private void OnBtnDeletePressed()
    {
        CloseMenuOption();
        OnDeleteThreadAction.AttemptInvoke();
    }
}
