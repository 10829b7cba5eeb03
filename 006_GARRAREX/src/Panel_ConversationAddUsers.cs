/*
 * Drives a popup list for choosing users to add to a conversation. Initialise sets the texts for
 * the chosen selection type and wires the scroller's cell callback. Reload pushes cell data into
 * the scroller and rebuilds it, and the owning state reacts through the public Action fields. Each
 * cell the scroller hands back is passed to OnCellCreated and remembered in m_Cells, so
 * GetActiveCell can later find a visible cell by its GameObject name. Counts, the search box and
 * the add button are set from outside through the small setter methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Brivator;
using GARRAREX.LibChat;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using Cysharp.Text;

public class Panel_ConversationAddUsers : Panel
{
    [Header("Title")]
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtTitle;

    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtDescription;

    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtUserCount;

    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtSelectionCount;

    [Header("Buttons")]
    [SerializeField]
    private GARRAREXButton m_BtnAdd;

    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtBtnAdd;

    [SerializeField]
    private GARRAREXButton m_BtnInfo;

    [Header("Scroller")]
    [SerializeField]
    private GameObject m_SearchBox;

    [SerializeField]
    private GARRAREXEnhancedScroller m_Scroller;

    [SerializeField]
    private EmptyScrollerState m_EmptyState;

    [Header("Info")]
    [SerializeField]
    private GameObject m_InfoPanel;

    public Action<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView, int> OnCellCreated;
    public Action OnAddAction;
    public Action OnCancelAction;
    public Action<string> OnFilterInputEnded;

    /// <summary>
    /// Up to this many rows count as fitting without a scroll bar; see HandleScrollBar.
    /// </summary>
    private const int ScrollBarVisibleCount = 5;

    private const int ScrollBarOffsetWith = 40;

    private const int ScrollBarOffsetWithout = 10;

    /// <summary>
    /// The search box shows only when there are more users than this.
    /// </summary>
    private const int SearchBarCount = 20;

    /// <summary>
    /// Cells are added once each and never removed here, so the list keeps every cell the scroller
    /// has handed over.
    /// </summary>
    private readonly List<SelectablePersonCell> m_Cells = new(8);
    private int m_UserCount;

    public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Black;

    /// <summary>
    /// Only the Friend case sets the empty-state text; Admin and Owner leave it as it was. The info
    /// button is hidden and the add button starts disabled until the caller enables it.
    /// </summary>
    public void Initialise(State_ConversationAddUsers.eSelectionType selectionType)
    {
        switch (selectionType)
        {
            case State_ConversationAddUsers.eSelectionType.Admin:
                m_TxtTitle.text = Localisation.GetText("Chat_AddAdmin_Title");
                m_TxtDescription.text = Localisation.GetText("Chat_AddAdmin_Description");
                m_TxtBtnAdd.text = Localisation.GetText("Chat_AddAdmin_Button");
                break;
            case State_ConversationAddUsers.eSelectionType.Friend:
                m_TxtTitle.text = Localisation.GetText("Chat_AddFriends_Title");
                m_TxtDescription.text = Localisation.GetText("Chat_AddFriends_Description");
                m_TxtBtnAdd.text = Localisation.GetText("Chat_AddMembers");
                m_EmptyState.SetText(Localisation.GetText("Chat_EmptyAddFriends_Title"), Localisation.GetText("Chat_EmptyAddFriends_Subtitle"));
                break;
            case State_ConversationAddUsers.eSelectionType.Owner:
                m_TxtTitle.text = Localisation.GetText("Chat_AddNewOwner_Title");
                m_TxtDescription.text = Localisation.GetText("Chat_AddNewOwner_Description");
                m_TxtBtnAdd.text = Localisation.GetText("Chat_AddNewOwner_Button");
                break;
        }

        m_Scroller.CellHandling = CellHandling;
        m_BtnInfo.gameObject.SetActive(false);
        SetAddButtonInteractive(false);
    }

    public void SetAddButtonInteractive(bool interactive)
    {
        m_BtnAdd.interactable = interactive;
    }

    public void SetUserCount(int userCount, bool friends)
    {
        m_TxtUserCount.text = Localisation.GetTextWithReplacements(friends ? "Chat_FriendsCount" : "Chat_MemberCount", new KeyValuePair<string, string>("<COUNT>", userCount.ToString()));
    }

    public void SetSelectedCount(int selectionCount, int maxCount)
    {
        // For example, 3 selected out of a maximum of 10 shows "3/10".
        m_TxtSelectionCount.text = ZString.Format("{0}/{1}", selectionCount, maxCount);
    }

    public void ShowSearchBar(int userCount)
    {
        // With 20 users the box is hidden; with 21 it is shown.
        m_SearchBox.SetActive(userCount > SearchBarCount);
    }

    public void Reload(List<iEnhancedScrollerCellInformation> data, bool instant)
    {
        // The scroller's data is set before any reload, and m_UserCount must be updated before
        // HandleScrollBar reads it.
        m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
        m_UserCount = data.Count;
        HandleScrollBar();

        // An empty list rebuilds at once; otherwise a non-instant reload waits two frames in
        // ReloadDelay.
        if (instant || m_UserCount == 0)
        {
            m_Scroller.Reload(m_UserCount, 0);
        }
        else
        {
            StartCoroutine(ReloadDelay(m_UserCount));
        }
    }

    private IEnumerator ReloadDelay(int count)
    {
        yield return null;
        yield return null;
        m_Scroller.Reload(count, 0);
    }

    private void HandleScrollBar()
    {
        // With 5 users the right padding is 10, with 6 it is 40, leaving room for the scroll bar.
        m_Scroller.EnhancedScrollerComponent.padding.right = m_UserCount <= ScrollBarVisibleCount ? ScrollBarOffsetWithout : ScrollBarOffsetWith;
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

    public T GetActiveCell<T>(string id)
        where T : SelectablePersonCell
    {
        // Matches on the GameObject name and skips cells not active in the hierarchy; returns null
        // when none match or the match is not a T.
        var cell = m_Cells.Find(c => c.name == id && c.gameObject.activeInHierarchy);

        if (cell != null)
        {
            return cell as T;
        }

        return default;
    }

    public void OnCancelPressed()
    {
        OnCancelAction.AttemptInvoke();
    }

    public void OnAddPressed()
    {
        OnAddAction.AttemptInvoke();
    }

    public void OnInfoPressed(bool open)
    {
        m_InfoPanel.SetActive(open);
    }

    public void OnInputSearchEndEdit(string searchName)
    {
        OnFilterInputEnded.AttemptInvoke(searchName);
    }
}
