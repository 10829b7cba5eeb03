/*
 * Drives a contest leaderboard screen that pages through contest groups, switches between a
 * group's bronze, silver and gold contests, and toggles between global and friend rankings.
 * SetupPanel leads to SetupGroup, which auto-selects a contest. SetupContest then starts a
 * two-step async load that ends in OnBtnLeaderboardTypePressed(true). That method picks
 * m_CurrentBoard and sizes the scroller, which calls CellHandling for each row. CellHandling and
 * OnSelectedAction share m_SelectedEntry and m_SelectedElement, and together they drive both
 * previews and the inspector button.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX.Contests;
using GARRAREX.Metrics;
using GARRAREX.UI.Components;
using GARRAREX.UI.Fashion;
using GARRAREX.Utils.Extensions;
using Brivator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
  public class Panel_FashionLeaderboards : Panel
  {
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtContestTitle;
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtListInfo;
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtName;
    [SerializeField]
    private GARRAREXEnhancedScroller m_Scroller;
    [SerializeField]
    private LeaderboardElement m_UserElement;
    [SerializeField]
    private FashionImageEntry m_PreviewMain;
    [SerializeField]
    private FashionImageEntry m_PreviewUser;
    [SerializeField]
    private GameObject m_BtnLeft;
    [SerializeField]
    private GameObject m_BtnRight;
    [SerializeField]
    private GARRAREXButton[] m_BtnTiers;
    /// <summary>
    /// Indices 0 to 2 colour the top bar for bronze, silver and gold; index 3 tints the icons of
    /// unselected tier buttons.
    /// </summary>
    [SerializeField]
    private Color[] m_TierColours;
    [SerializeField]
    private Image m_ImageTopBar;
    [SerializeField]
    private GameObject m_BtnInvite;
    [SerializeField]
    private GameObject m_BtnInspector;
    [SerializeField]
    private UIDragPressTK DragPress;
    [SerializeField]
    private Sprite[] m_SpriteCardList;
    [SerializeField]
    private Sprite[] m_SpriteCrownList;
    public Action OnBackAction;
    public Action<LeaderboardEntry> OnInspectorAction;
    private List<ContestGroup> m_GroupList;
    private int m_GroupIdx;
    private Contest m_SelectContest;
    private Leaderboard m_GlobalBoard;
    private Leaderboard m_FriendBoard;
    /// <summary>
    /// Points at either m_GlobalBoard or m_FriendBoard and is the board the scroller rows and the
    /// user row read from.
    /// </summary>
    private Leaderboard m_CurrentBoard;
    private Panel_FashionLeaderboards.eLeaderboardType m_LeaderboardType;
    private LeaderboardEntry m_SelectedEntry;
    /// <summary>
    /// The recycled cell currently highlighted; CellHandling re-points it when a reused cell shows
    /// m_SelectedEntry again.
    /// </summary>
    private LeaderboardElement m_SelectedElement;
    private bool m_Is43Device;

    public Contest SelectedContest => this.m_SelectContest;

    protected override void Awake()
    {
      base.Awake();
      this.DragPress.SwipeRecognizerReadyEventHandler += new Action(this.OnSwipeRecognizerReady);
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      // A new Action built from the same target and method compares equal to the one added in
      // Awake, so this removes that handler.
      this.DragPress.SwipeRecognizerReadyEventHandler -= new Action(this.OnSwipeRecognizerReady);
    }

    public void SetupPanel(List<ContestGroup> groupList)
    {
      this.m_GroupList = groupList;
      this.m_GroupIdx = 0;
      this.m_BtnLeft.SetActive(this.m_GroupList != null && this.m_GroupList.Count > 1);
      this.m_BtnRight.SetActive(this.m_GroupList != null && this.m_GroupList.Count > 1);
      // m_GroupIdx was reset to 0 just above, so a new group list always opens on its first group.
      this.SetupGroup();
    }

    private void SetupGroup()
    {
      this.SetListInfoText();
      if (this.m_GroupList != null && this.m_GroupList.Count > 0)
      {
        // True when width divided by height is at most 1.4. For example 1024x768 gives 1.33
        // (true), while 1920x1080 gives 1.78 (false). The flag is passed to every row element.
        this.m_Is43Device = (float) Screen.width / Screen.height <= 1.4f;
        this.m_TxtContestTitle.text = this.m_GroupList[this.m_GroupIdx].Title;
        this.m_Scroller.CellHandling = new Action<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView, int>(this.CellHandling);
        // Clears the rows before the async load, so the old contest's entries don't show while the
        // new boards arrive.
        this.m_Scroller.Reload(0, 0.0f);
        List<Contest> contestList = this.m_GroupList[this.m_GroupIdx].ContestList;
        if (contestList != null && contestList.Count > 0)
        {
          this.m_BtnTiers[0].gameObject.SetActive(contestList.Find(x => x.ContestLevel == eContestLevel.Bronze) != null);
          this.m_BtnTiers[1].interactable = contestList.Find(x => x.ContestLevel == eContestLevel.Silver) != null;
          this.m_BtnTiers[2].interactable = contestList.Find(x => x.ContestLevel == eContestLevel.Gold) != null;
        }
        // Runs only for a non-empty group list; an empty or null list just shows the generic
        // title.
        this.AutoSelectContest(this.m_GroupList[this.m_GroupIdx]);
      }
      else
        this.m_TxtContestTitle.text = Localisation.GetText("Fashion_ContestLeaderboard");
    }

    /// <summary>
    /// Picks the first contest in the current group whose level matches. If none matches, nothing
    /// changes.
    /// </summary>
    private void SetupContest(eContestLevel level)
    {
      List<Contest> contestList = this.m_GroupList[this.m_GroupIdx].ContestList;
      for (int index = 0; index < contestList.Count; ++index)
      {
        if (contestList[index].ContestLevel == level)
        {
          this.SetupContest(contestList[index]);
          break;
        }
      }
    }

    private void SetupContest(Contest contest)
    {
      // Pressing the selected tier again does nothing, which avoids a reload. Group navigation
      // nulls m_SelectContest first so that a new group always loads.
      if (this.m_SelectContest == contest || contest == null)
        return;
      this.m_SelectContest = contest;
      // The user row and inspector stay hidden until the boards for this contest arrive.
      this.m_UserElement.gameObject.SetActive(false);
      this.m_BtnInspector.SetActive(false);
      switch (this.m_SelectContest.ContestLevel)
      {
        case eContestLevel.Bronze:
          this.m_ImageTopBar.color = this.m_TierColours[0];
          break;
        case eContestLevel.Silver:
          this.m_ImageTopBar.color = this.m_TierColours[1];
          break;
        case eContestLevel.Gold:
          this.m_ImageTopBar.color = this.m_TierColours[2];
          break;
      }
      Image componentOfChild = null;
      // Only the first three tier buttons are recoloured. Indices 3 and 4 of m_BtnTiers are the
      // global and friends toggles, handled in OnBtnLeaderboardTypePressed.
      for (int index = 0; index < 3; ++index)
      {
        componentOfChild = this.m_BtnTiers[index].gameObject.GetComponentOfChild<Image>("Image");
        switch (index)
        {
          case 0:
            componentOfChild.color = this.m_SelectContest.ContestLevel == eContestLevel.Bronze ? Color.white : this.m_TierColours[3];
            continue;
          case 1:
            componentOfChild.color = this.m_SelectContest.ContestLevel == eContestLevel.Silver ? Color.white : this.m_TierColours[3];
            continue;
          case 2:
            componentOfChild.color = this.m_SelectContest.ContestLevel == eContestLevel.Gold ? Color.white : this.m_TierColours[3];
            continue;
          default:
            continue;
        }
      }
      // First async step: fetch the user's own entry for this contest, then continue in
      // LoadContestEntryCallback.
      Services.FashionManager.GetUserContestEntry(this.m_SelectContest, new Action<bool>(this.LoadContestEntryCallback));
    }

    /// <summary>
    /// Chooses the last contest that has entry data, or the last contest if none has any. For
    /// example, Bronze (no), Silver (yes), Gold (no) gives Silver. An empty list leaves the contest
    /// null, which SetupContest ignores.
    /// </summary>
    private void AutoSelectContest(ContestGroup group)
    {
      Contest contest = null;
      bool hasEntry = false;
      for (int index = 0; index < group.ContestList.Count; ++index)
      {
        if (contest == null)
        {
          contest = group.ContestList[index];
          hasEntry = contest.HasEntryData;
        }
        else if (group.ContestList[index].HasEntryData)
        {
          contest = group.ContestList[index];
          hasEntry = true;
        }
        else if (!hasEntry)
          contest = group.ContestList[index];
      }
      this.SetupContest(contest);
    }

    private void SetListInfoText()
    {
      if (this.m_GroupList != null && this.m_GroupList.Count > 0)
        this.m_TxtListInfo.text = ZString.Format<int, int, string>("{0}/{1} {2}", this.m_GroupIdx + 1, this.m_GroupList.Count, Localisation.GetText("Fashion_Results"));
      else
        this.m_TxtListInfo.text = string.Empty;
    }

    public void OnBtnLeftPressed()
    {
      // Wraps around: from 0 with three groups it goes to 2.
      --this.m_GroupIdx;
      if (this.m_GroupIdx < 0)
        this.m_GroupIdx = this.m_GroupList.Count - 1;
      Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshOut, 1f, 1f);
      // Clearing the selection makes SetupContest accept the next group's contest even if it is
      // the same object.
      this.m_SelectContest = null;
      this.SetupGroup();
    }

    public void OnBtnRightPressed()
    {
      ++this.m_GroupIdx;
      if (this.m_GroupIdx >= this.m_GroupList.Count)
        this.m_GroupIdx = 0;
      Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn, 1f, 1f);
      this.m_SelectContest = null;
      this.SetupGroup();
    }

    public void OnBtnTierPressed(int index)
    {
      switch (index)
      {
        case 0:
          this.SetupContest(eContestLevel.Bronze);
          break;
        case 1:
          this.SetupContest(eContestLevel.Silver);
          break;
        case 2:
          this.SetupContest(eContestLevel.Gold);
          break;
      }
    }

    /// <summary>
    /// Called from the load callback with true, so every fresh load lands on the global board.
    /// Pressing global while already on global re-reads m_GlobalBoard, which picks up a newly
    /// loaded board. Pressing friends while on friends changes nothing.
    /// </summary>
    public void OnBtnLeaderboardTypePressed(bool global)
    {
      this.m_SelectedEntry = null;
      this.m_SelectedElement = null;
      switch (this.m_SelectContest.ContestLevel)
      {
        case eContestLevel.Bronze:
        case eContestLevel.Silver:
        case eContestLevel.Gold:
          if (!global && this.m_LeaderboardType == Panel_FashionLeaderboards.eLeaderboardType.Global)
          {
            this.m_LeaderboardType = Panel_FashionLeaderboards.eLeaderboardType.Friend;
            this.m_CurrentBoard = this.m_FriendBoard;
          }
          else if (global && this.m_LeaderboardType == Panel_FashionLeaderboards.eLeaderboardType.Friend)
          {
            this.m_LeaderboardType = Panel_FashionLeaderboards.eLeaderboardType.Global;
            this.m_CurrentBoard = this.m_GlobalBoard;
          }
          else if (global && this.m_LeaderboardType == Panel_FashionLeaderboards.eLeaderboardType.Global)
          {
            this.m_LeaderboardType = Panel_FashionLeaderboards.eLeaderboardType.Global;
            this.m_CurrentBoard = this.m_GlobalBoard;
          }
          switch (this.m_LeaderboardType)
          {
            case Panel_FashionLeaderboards.eLeaderboardType.Global:
              this.m_TxtName.text = Localisation.GetText("Fashion_GlobalUser");
              break;
            case Panel_FashionLeaderboards.eLeaderboardType.Friend:
              this.m_TxtName.text = Localisation.GetText("Friends");
              break;
          }
          // The toggle for the active type is made non-interactable and drawn at full alpha; the
          // other one can be pressed and is drawn at half alpha.
          this.m_BtnTiers[3].interactable = this.m_LeaderboardType != Panel_FashionLeaderboards.eLeaderboardType.Global;
          this.m_BtnTiers[4].interactable = this.m_LeaderboardType == Panel_FashionLeaderboards.eLeaderboardType.Global;
          CanvasGroup globalGroup = this.m_BtnTiers[3].GetComponent<CanvasGroup>();
          if (globalGroup != null)
            globalGroup.alpha = this.m_LeaderboardType == Panel_FashionLeaderboards.eLeaderboardType.Global ? 1f : 0.5f;
          CanvasGroup friendsGroup = this.m_BtnTiers[4].GetComponent<CanvasGroup>();
          if (friendsGroup != null)
            friendsGroup.alpha = this.m_LeaderboardType == Panel_FashionLeaderboards.eLeaderboardType.Global ? 0.5f : 1f;
          // Uses the level's numeric value minus one to index the card and crown sprite arrays.
          int index = (int) (this.m_SelectContest.ContestLevel - 1);
          this.m_PreviewMain.SetCardSprite(this.m_SpriteCardList[index], this.m_SpriteCrownList[index]);
          this.m_PreviewUser.SetCardSprite(this.m_SpriteCardList[index], this.m_SpriteCrownList[index]);
          break;
      }
      if (this.m_CurrentBoard != null && this.m_CurrentBoard.ContainsUser)
      {
        this.m_PreviewUser.Initialise(this.m_CurrentBoard.UserEntry);
        this.m_UserElement.Initialise(this.m_CurrentBoard.UserEntry, new Action<LeaderboardElement, LeaderboardEntry>(this.OnSelectedAction), this.m_Is43Device);
      }
      else
      {
        this.m_PreviewUser.Reset();
        this.m_UserElement.gameObject.SetActive(false);
      }
      this.m_BtnInvite.SetActive(false);
      this.m_BtnInspector.SetActive(false);
      int rows = this.m_CurrentBoard != null ? this.m_CurrentBoard.Count : 0;
      if (this.m_LeaderboardType == Panel_FashionLeaderboards.eLeaderboardType.Friend)
      {
        // Friend lists are padded to at least 8 rows; the rows that give no entry become invite
        // cells in CellHandling. For example, 3 friends gives 8 rows with the invite button
        // hidden, while 10 friends gives 10 rows with it shown.
        int minFriendRows = 8;
        this.m_BtnInvite.SetActive(rows > minFriendRows);
        rows = rows < minFriendRows ? minFriendRows : rows;
      }
      this.m_Scroller.Reload(rows, 0.0f);
      // Only a global board can reach zero rows here; it then clears the main preview and shows
      // the invite button.
      if (rows != 0)
        return;
      this.m_PreviewMain.Reset();
      this.m_BtnInvite.SetActive(true);
    }

    public void OnBtnBackPessed()
    {
      this.OnBackAction.AttemptInvoke();
    }

    public void OnBtnInspector()
    {
      this.OnInspectorAction.AttemptInvoke<LeaderboardEntry>(this.m_SelectedEntry);
    }

    public void OnBtnInviteFriends()
    {
      // Sends the user's XP level and the selected entry's user ID, using 0 when nothing is
      // selected, then opens the friend options state.
      new FashionInviteFriends(Services.User.XPLevel, this.m_SelectedEntry?.UserID ?? 0L).Send();
      Services.GameStateManager.Push<State_FriendOptions>(null);
    }

    /// <summary>
    /// Selecting a new entry moves the highlight. If the entry is the user's own, the user preview
    /// is raised instead of the main one and the inspector is hidden. Otherwise the main preview
    /// shows the entry and the inspector appears. Re-selecting the same entry does nothing, except
    /// that null on null (an invite cell at index 0) resets both previews.
    /// </summary>
    private void OnSelectedAction(LeaderboardElement selectedElement, LeaderboardEntry selectedEntry)
    {
      if (this.m_SelectedEntry != selectedEntry)
      {
        this.m_SelectedEntry = selectedEntry;
        if (this.m_SelectedElement != null)
          this.m_SelectedElement.SetSelected(false);
        this.m_SelectedElement = selectedElement;
        if (this.m_SelectedElement != null)
        {
          this.m_SelectedElement.SetSelected(true);
          if (this.m_SelectContest.UserEntry != null && this.m_SelectContest.UserEntry.UserID == this.m_SelectedEntry.UserID)
          {
            this.m_PreviewMain.Reset();
            // SetAsLastSibling draws this preview above its siblings in the UI hierarchy.
            this.m_PreviewUser.transform.SetAsLastSibling();
            this.m_BtnInspector.SetActive(false);
            return;
          }
          this.m_PreviewMain.Initialise(this.m_SelectedEntry);
          this.m_PreviewMain.transform.SetAsLastSibling();
          this.m_BtnInspector.SetActive(true);
          return;
        }
      }
      else
      {
        if (this.m_SelectedEntry != null || selectedEntry != null)
          return;
        this.m_PreviewMain.Reset();
        this.m_PreviewUser.Reset();
        this.m_BtnInspector.SetActive(false);
      }
    }

    /// <summary>
    /// Cells are recycled, so the highlight is reset on every bind rather than kept on the cell.
    /// When nothing is selected yet, binding index 0 auto-selects the top row, which fills the
    /// previews after each reload.
    /// </summary>
    public void CellHandling(
      EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cell,
      int index)
    {
      if (!(cell is LeaderboardElement))
        return;
      // When no entry comes back for this index, the cell becomes an invite row numbered index +
      // 1.
      LeaderboardEntry entry = this.m_CurrentBoard?.GetIndex(index);
      LeaderboardElement leaderboardElement = cell as LeaderboardElement;
      if (leaderboardElement == null)
        return;
      if (entry != null)
        leaderboardElement.Initialise(entry, new Action<LeaderboardElement, LeaderboardEntry>(this.OnSelectedAction), this.m_Is43Device);
      else
        leaderboardElement.InitialiseInvite(index + 1, new Action(this.OnBtnInviteFriends), this.m_Is43Device);
      if (this.m_SelectedEntry != null)
      {
        leaderboardElement.SetSelected(this.m_SelectedEntry == entry);
        if (this.m_SelectedEntry != entry)
          return;
        this.m_SelectedElement = leaderboardElement;
      }
      else
      {
        if (index != 0)
          return;
        this.OnSelectedAction(leaderboardElement, entry);
      }
    }

    private void LoadContestEntryCallback(bool success)
    {
      // On failure the load chain stops here; the scroller stays empty from SetupGroup.
      if (!success)
        return;
      // Second async step: look up the boards for the selected contest ID.
      Services.FashionLeaderboard.LookUp(this.m_SelectContest.ContestID, new Action<Async.Future<FashionLeaderboardService.FashionLeaderboardEntry>>(this.LoadGlobalLeaderboardCallback));
    }

    private void LoadGlobalLeaderboardCallback(
      Async.Future<FashionLeaderboardService.FashionLeaderboardEntry> result)
    {
      bool loaded = true;
      if (result.IsSuccess)
      {
        FashionLeaderboardService.FashionLeaderboardEntry data = result.Get();
        if (data != null)
        {
          // Each held board is replaced only when its key gives a board.
          Leaderboard globalBoard = data.Get("global_leaderboard");
          if (globalBoard != null)
            this.m_GlobalBoard = globalBoard;
          Leaderboard friendBoard = data.Get("friend_leaderboard");
          if (friendBoard != null)
            this.m_FriendBoard = friendBoard;
          // The user's own entry is added to both boards so that the user row and the user preview
          // can find it.
          if (this.m_SelectContest.HasEntryData)
          {
            if (this.m_GlobalBoard != null)
              this.m_GlobalBoard.AddUserEntry(this.m_SelectContest.UserEntry, false);
            if (this.m_FriendBoard != null)
              this.m_FriendBoard.AddUserEntry(this.m_SelectContest.UserEntry, true);
          }
          this.OnBtnLeaderboardTypePressed(true);
        }
        else
          loaded = false;
      }
      else
        loaded = false;
      // A failed lookup or null data shows an error popup and then leaves through the back action.
      if (loaded)
        return;
      PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, string.Empty, Localisation.GetText("Fashion_Error_Leaderboard"));
      this.OnBtnBackPessed();
    }

    private void OnSwipeRecognizerReady()
    {
      // Widens swipe detection to the whole screen, set once the recognizer exists.
      this.DragPress.SwipeRecognizer.boundaryFrame = new TKRect?(new TKRect(0.0f, 0.0f, Screen.width, Screen.height));
    }

    private void DragSlidePressCallback(TKSwipeRecognizer recognizer)
    {
      // Swipes are ignored while the spinner panel is active. A left swipe moves to the next group
      // and a right swipe to the previous one, and both wrap around.
      if (Services.UIManager.IsActive<Panel_Spinner>())
        return;
      switch (recognizer.completedSwipeDirection)
      {
        case TKSwipeDirection.Left:
          this.OnBtnRightPressed();
          break;
        case TKSwipeDirection.Right:
          this.OnBtnLeftPressed();
          break;
      }
    }

    private enum eLeaderboardType
    {
      Global,
      Friend,
    }
  }
}
