/*
 * Lets the user choose which user-made items in the reported outfit the report is about.
 * GenerateScrollData loads each item listed in ReportedConfig asynchronously and then fills the
 * panel's scroller; the scroller calls ScrollerCellHandler for each cell, and presses toggle item
 * IDs in m_Selected. Continue writes the chosen IDs and a JSON of the outfit into SelectedData
 * under two keys. OnExit removes those keys, so an abandoned or repeated pass leaves no stale
 * selection behind.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Inventory;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Tech;
using GARRAREX.UI.Panels;
using GARRAREX.UserReporting;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class State_UserReportingAvacraft : GameState
{
    /// <summary>
    /// Keys in DataReport.SelectedData that are written on continue and removed on exit.
    /// </summary>
    private const string KeyUgcItems = "avacraft_items";
    private const string KeyAvakinConfig = "avakin_config";
    
    private Panel_UserReporting_Avacraft Panel { get; set; }
    private State_UserReporting.ReportStateData StateData { get; set; }
    
    /// <summary>
    /// m_ScrollData holds only items that loaded, and ScrollerCellHandler indexes it directly.
    /// m_Selected holds item IDs, each added once by the toggle.
    /// </summary>
    private List<Button_AvacraftOption.ScrollData> m_ScrollData;
    private List<string> m_Selected;
    
    public State_UserReportingAvacraft() => Id = GetType().Name;

    public override void AttachData(object obj)
    {
        if (obj is State_UserReporting.ReportStateData data)
        {
            StateData = data;
        }
    }
    
    protected override void OnEnter()
    {
        StateData.State = State_UserReporting.eState.AvacraftItems;
        Panel = UIManager.Push<Panel_UserReporting_Avacraft>(StateData.PanelRelationships);

        Panel.Initialise();
        Panel.ActionBtnContinue = OnContinueAction;
        Panel.ActionBtnBack = StateData.OnBack;
        Panel.ActionScrollHandler = ScrollerCellHandler;
        
        GenerateScrollData().Forget();
    }

    protected override void OnExit()
    {
        StateData.Data.SelectedData.Remove(KeyUgcItems);
        StateData.Data.SelectedData.Remove(KeyAvakinConfig);
        UIManager.Pop<Panel_UserReporting_Avacraft>(true);
    }

    protected override void OnResume()
    {
        StateData.State = State_UserReporting.eState.AvacraftItems;
        Panel.Show(false);
    }

    protected override void OnSuspend()
    {
        Panel.Hide(false, false);
    }

    /// <summary>
    /// Both lists are created before the first await. Items that load as null are skipped, so the
    /// scroller can show fewer entries than the outfit lists, and the panel is reloaded only after
    /// every load has finished.
    /// </summary>
    private async UniTask GenerateScrollData()
    {
        var items = StateData.Data.ReportedConfig.Json.GetUgcDetails();
        m_ScrollData = new List<Button_AvacraftOption.ScrollData>(items.Count);
        m_Selected = new List<string>(items.Count);

        foreach (var item in items)
        {
            var ugcItem = await ItemManager.GetEquipmentItem(item.ItemId);
            if (ugcItem != null)
            {
                m_ScrollData.Add(new Button_AvacraftOption.ScrollData(ugcItem));    
            }
        }
        
        Panel.ReloadScroller(m_ScrollData);
    }
    
    private void ScrollerCellHandler(Button_AvacraftOption option, int dataIndex)
    {
        option.Initialise(m_ScrollData[dataIndex].UgcItem, m_Selected.Contains(m_ScrollData[dataIndex].UgcItem.ID), OnBtnOptionPressed);
    }

    /// <summary>
    /// With nothing selected, nothing is written and the flow does not advance.
    /// </summary>
    private void OnContinueAction()
    {
        if (m_Selected.Count > 0)
        {
            StateData.Data.SelectedData[KeyUgcItems] = m_Selected.ToArray();
            StateData.Data.SelectedData[KeyAvakinConfig] = StateData.Data.ReportedConfig.CreateJsonAvakin(true, true);
            StateData.OnContinue.AttemptInvoke();
        }
        else
        {
            LogService.LogError("Error : Panel_UserReporting_Avacraft : Selection has not been made yet!");
        }
    }

    /// <summary>
    /// A second press on a selected item removes it. The continue button is enabled while at least
    /// one item is selected and disabled when the last one is removed.
    /// </summary>
    private void OnBtnOptionPressed(Button_AvacraftOption button)
    {
        if (button == null)
        {
            return;
        }
        
        if (m_Selected.Count > 0 && m_Selected.Contains(button.UgcItem.ID))
        {
            m_Selected.Remove(button.UgcItem.ID);
            button.Highlight(false);
            if (m_Selected.Count == 0)
            {
                Panel.SetContinueButton(false);    
            }
        }
        else
        {
            m_Selected.Add(button.UgcItem.ID);
            button.Highlight(true);
            Panel.SetContinueButton(true);
        }
    }
}
