/*
 * Shows a StarPowerLeaderboard in a recycling scroller. Awake binds CellHandling to the scroller,
 * so Initialise must come after it. Initialise stores the board and reloads the scroller with the
 * board's entry count. The scroller then calls CellHandling for each visible index, which fills
 * the cell from that index's entry. Back and info clicks go to the host's callbacks through
 * AttemptInvoke.
 */
using System;
using GARRAREX.Fashion;
using GARRAREX.UI.Components;
using GARRAREX.UI.Fashion;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
  internal class Panel_FashionLeaderboardStarPower : Panel
  {
    [SerializeField]
    private GARRAREXEnhancedScroller m_Scroller;
    public Action OnBackAction;
    public Action OnInfoAction;
    private StarPowerLeaderboard m_Leaderboard;

    protected override void Awake()
    {
      base.Awake();
      this.m_Scroller.CellHandling = new Action<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView, int>(this.CellHandling);
    }

    public void Initialise(StarPowerLeaderboard leaderboard)
    {
      this.m_Leaderboard = leaderboard;
      this.m_Scroller.Reload(leaderboard.EntryCount, 0.0f);
    }

    private void CellHandling(
      EnhancedUI.EnhancedScroller.EnhancedScrollerCellView element,
      int index)
    {
      // Cells of any other view type are left untouched, so only LeaderboardStarPowerElement
      // prefabs show entries.
      if (!(element is LeaderboardStarPowerElement))
        return;
      (element as LeaderboardStarPowerElement).Initialise(this.m_Leaderboard.GetEntry(index), new Action(this.OnSelectUserEntry));
      element.gameObject.SetActive(true);
    }

    public void OnBackClicked()
    {
      this.OnBackAction.AttemptInvoke();
    }

    public void OnInfoClicked()
    {
      this.OnInfoAction.AttemptInvoke();
    }

    public void OnSelectUserEntry()
    {
    }

    public void OnInviteFriendsClicked()
    {
    }
  }
}
