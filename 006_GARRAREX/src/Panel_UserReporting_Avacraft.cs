/*
 * Option-list panel that shows report choices in an enhanced scroller and leaves all behaviour to
 * its owner through public delegates. Each cell view that is a Button_AvacraftOption is handed to
 * ActionScrollHandler with its data index, and continue and back presses are forwarded. The
 * continue button starts disabled until the owner enables it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class Panel_UserReporting_Avacraft : Panel
{
    [SerializeField]
    private GARRAREXEnhancedScroller m_Scroller = null;
    [SerializeField]
    private GARRAREXButton m_BtnContinue = null;

    public Action ActionBtnContinue = null;
    public Action ActionBtnBack = null;
    public Action<Button_AvacraftOption, int> ActionScrollHandler = null;

    #region Initialise Methods

    public void Initialise()
    {
        m_Scroller.CellHandling += ScrollerCellHandler;
        SetContinueButton(false);
    }

    #endregion

    #region Set Methods

    public void SetContinueButton(bool active)
    {
        m_BtnContinue.interactable = active;
    }

    #endregion

    #region Scroller Methods

    public void ReloadScroller(List<Button_AvacraftOption.ScrollData> scrollData)
    {
        // Cell information is registered on the scroller's data before Reload, and the reload
        // count matches the list passed in.
        m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(
            scrollData.Cast<iEnhancedScrollerCellInformation>().ToList());

        m_Scroller.Reload(scrollData.Count);
    }

    private void ScrollerCellHandler(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellView, int dataIndex)
    {
        // Other cell view types are skipped.
        if (cellView is Button_AvacraftOption)
        {
            ActionScrollHandler.AttemptInvoke(
                (Button_AvacraftOption)cellView,
                dataIndex
            );
        }
    }

    #endregion

    #region Button Callbacks

    public void OnBtnContinuePressed()
    {
        ActionBtnContinue.AttemptInvoke();
    }

    public void OnBtnBackPressed()
    {
        ActionBtnBack.AttemptInvoke();
    }

    #endregion
}
