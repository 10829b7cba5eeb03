/*
 * Shows two lists driven by server variables: users being served and users waiting. SetupPanel
 * stores the settings, subscribes OnServerVariableChange to each variable and runs it once. Every
 * change reparses both variables' JSON into the two scroller data models, resizes each list area
 * and reloads the scrollers at their current scroll positions. OnBeforeShow connects the scrollers
 * to their data providers. Closing by button or back runs the settings' FinishAction and raises
 * OnFinished, and a later SetupPanel unsubscribes the previous variables before subscribing the
 * new ones.
 */
using System;
using Norravik.Smartfox;
using Norravik.Utils.EnhancedScrollerExtension;
using Cysharp.Text;
using JsonFx.Json;
using GARRAREX.UI.Components;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
  public class Panel_CustomerQueue : DialogPanel
  {
    public class CustomerQueuePanelSettings
    {
      public string TitleText;
      public string UsernameText;
      public string StatusText;
      public string WaitingListText;
      public Action FinishAction;
      public ServerVariable ActiveListVariable;
      public ServerVariable WaitingListVariable;
    }
    
    /// <summary>
    /// One row: the user ID, a status key and a flag that alternates from row to row in list order.
    /// </summary>
    public struct CellData
    {
      public string UserID;
      public string StatusKey;
      public bool IsHighlightedCell;
    }
    
    [SerializeField]
    private Button m_closeButton;
    
    [SerializeField]
    private EnhancedUI.EnhancedScroller.EnhancedScroller m_ActiveUserScroller;

    [SerializeField]
    private ScrollRect m_ActiveUserScrollRect;
    
    [SerializeField]
    private LayoutElement m_ActiveLayoutElement;
    
    [SerializeField]
    private EnhancedUI.EnhancedScroller.EnhancedScroller m_WaitingUserScroller;
    
    [SerializeField]
    private ScrollRect m_WaitingUserScrollRect;

    [SerializeField]
    private LayoutElement m_WaitingLayoutElement;
    
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_titleText;
    
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtUsernameTitle;
    
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtStatusTitle;
    
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtWaitingTitle;

    [SerializeField] 
    private CustomerQueueCellView m_cellPrefab;

    /// <summary>
    /// Shared by both data providers and by the list sizing. A list area's minimum height is this
    /// value times its visible row count.
    /// </summary>
    [SerializeField]
    private float m_cellHeight = 100f;

    private CustomerQueuePanelSettings m_currentSettings;
    private EnhancedScrollerDataProvider<CellData> m_ActiveUserListProvider;
    private EnhancedScrollerDataProvider<CellData> m_WaitingUserListProvider;

    /// <summary>
    /// The active list shows at most 4 rows before it scrolls, and both lists together show at most
    /// 8 rows. The waiting list gets whatever rows the active list leaves.
    /// </summary>
    private const int MAX_ACTIVE = 4;
    private const int MAX_TOTAL = 8;

    private string m_CharacterUUID;
    private int m_ActionId;

    /// <summary>
    /// Told when the player closes the queue (close button or back), with the player's user ID.
    /// </summary>
    public Action<string> OnFinished;

    public string DialogTitle
    {
      get => m_titleText.text;
      set => m_titleText.text = value;
    }

    public string UserText
    {
      get => m_TxtUsernameTitle.text;
      set => m_TxtUsernameTitle.text = value;
    }

    public string StatusText
    {
      get => m_TxtStatusTitle.text;
      set => m_TxtStatusTitle.text = value;
    }

    public string WaitingUserListTitle
    {
      get => m_TxtWaitingTitle.text;
      set => m_TxtWaitingTitle.text = value;
    }

    #region Panel

    public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Black;
    public override ePanelLocation PanelLocation => ePanelLocation.Game;

    #endregion

    #region MonoBehaviour Messages
    protected override void Awake()
    {
      HookupButtonEvents();
      
      // Both providers use the same cell prefab and height. They are created here so that
      // OnBeforeShow can assign them as scroller delegates.
      m_ActiveUserListProvider = new EnhancedScrollerDataProvider<CellData>(m_cellPrefab, m_cellHeight);
      m_WaitingUserListProvider = new EnhancedScrollerDataProvider<CellData>(m_cellPrefab, m_cellHeight);
      
      base.Awake();
    }
    #endregion
    #region Public Functions
    public void SetupPanel(CustomerQueuePanelSettings settings)
    {
      if (SetupFromSettingsData(settings))
      {
        m_titleText.text = m_currentSettings.TitleText;
        m_TxtUsernameTitle.text = m_currentSettings.UsernameText;
        m_TxtStatusTitle.text = m_currentSettings.StatusText;
        m_TxtWaitingTitle.text = m_currentSettings.WaitingListText;

        if (m_currentSettings.ActiveListVariable != null)
        {
          m_currentSettings.ActiveListVariable.OnChanged += OnServerVariableChange;
        }

        if (m_currentSettings.WaitingListVariable != null)
        {
          m_currentSettings.WaitingListVariable.OnChanged += OnServerVariableChange;
        }

        // Runs once right away so the lists show the variables' current values instead of waiting
        // for the first change.
        OnServerVariableChange();
      }
    }

    /// <summary>The net actor whose queue this is.</summary>
    public void SetCharacterUUID(string characterUUID)
    {
      m_CharacterUUID = characterUUID;
    }

    /// <summary>The script action that opened the panel.</summary>
    public void SetActionId(int actionId)
    {
      m_ActionId = actionId;
    }

    protected override void OnBeforeShow(bool showAnimation)
    {
      m_ActiveUserScroller.Delegate = m_ActiveUserListProvider;
      m_ActiveUserScroller.ReloadData();
      
      m_WaitingUserScroller.Delegate = m_WaitingUserListProvider;
      m_WaitingUserScroller.ReloadData();
      
      base.OnBeforeShow(showAnimation);
    }
    #endregion
    
    #region Input Events
    private void OnServerVariableChange()
    {
      // Unity reports a destroyed object as equal to null, so a change that arrives after the
      // panel is gone only removes the subscriptions.
      if (this == null)
      {
        UnhookServerVariables();
        return;
      }

      PushServerVarToDataModel(m_currentSettings.ActiveListVariable, m_ActiveUserListProvider.DataModel);
      PushServerVarToDataModel(m_currentSettings.WaitingListVariable, m_WaitingUserListProvider.DataModel);

      // Example: 6 active users are capped at 4, which leaves 8 - 4 = 4 waiting rows. With 2
      // active users, 6 waiting rows are left.
      int waitingMaxEntries = MAX_TOTAL - (m_ActiveUserListProvider.DataModel.Count > MAX_ACTIVE ? MAX_ACTIVE : m_ActiveUserListProvider.DataModel.Count);
      
      ResizeLayoutElements(m_ActiveLayoutElement, m_ActiveUserScrollRect, m_ActiveUserListProvider.DataModel.Count, MAX_ACTIVE);
      ResizeLayoutElements(m_WaitingLayoutElement, m_WaitingUserScrollRect, m_WaitingUserListProvider.DataModel.Count, waitingMaxEntries);

      // Applies the new minimum heights to the layout before the scrollers reload.
      Canvas.ForceUpdateCanvases();
        
      m_ActiveUserScroller.ReloadData(m_ActiveUserScroller.ScrollPosition);
      m_WaitingUserScroller.ReloadData(m_WaitingUserScroller.ScrollPosition);
    }

    /// <summary>
    /// The height covers min(count, maximum) rows, and scrolling is on only when the count reaches
    /// the maximum. With 100-unit cells and a maximum of 4: 3 rows give 300 with no scrolling, 4
    /// rows give 400 with scrolling, and 6 rows still give 400.
    /// </summary>
    private void ResizeLayoutElements(LayoutElement lElement, ScrollRect lScroller, int lCount, int lMaximum)
    {
      lElement.minHeight = lCount > lMaximum ? m_cellHeight * lMaximum : m_cellHeight * lCount;
      lScroller.enabled = lCount >= lMaximum;
    }

    /// <summary>
    /// A null variable or null model leaves the model untouched. A blank string empties the model,
    /// because the list is cleared first. The string must be a JSON array of objects. Null entries
    /// are skipped, and entries without a usable user_id still flip the highlight before they are
    /// dropped. If parsing throws, the error is logged and any rows added before the failure stay.
    /// </summary>
    private static void PushServerVarToDataModel(ServerVariable lServerVar, System.Collections.Generic.List<CellData> lDataModel)
    {
      if (lServerVar == null || lDataModel == null)
      {
        return;
      }
      
      lDataModel.Clear();
      
      bool lHighlight = false;
      
      string strVal = lServerVar.GetString();

      if (strVal.IsNullOrWhiteSpace())
      {
        return;
      }
      
      try
      {
        var smartFoxList = JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, object>[]>(strVal);
        
        for (var i = 0; i < smartFoxList.Length; i++)
        {
          CellData cellData;
          cellData = new CellData();
          
          var cellItem = smartFoxList[i];

          if (cellItem != null)
          {
            cellItem.GetValidEntry("user_id", out cellData.UserID);
            cellItem.GetValidEntry("status_key", out cellData.StatusKey);
            cellData.IsHighlightedCell = lHighlight;

            lHighlight = !lHighlight;

            if (!cellData.UserID.IsNullOrWhiteSpace())
            {
              lDataModel.Add(cellData);
            }
          }
        }
      }
      catch (Exception ex)
      {
        LogService.LogError($"Panel_CustomerQueue::PushServerVarToDataModel Exception - {ex.Message}, {ex.StackTrace}");
      }
    }

    private void HookupButtonEvents()
    {
      if (m_closeButton != null)
      {
        m_closeButton.onClick.AddListener(OnCloseButtonClicked);
      }
    }

    /// <summary>
    /// Runs FinishAction and OnFinished just as the close button does, then leaves closing the
    /// panel to the base class.
    /// </summary>
    protected override void OnBackPressed(bool visible)
    {
      if (m_currentSettings != null && m_currentSettings.FinishAction != null)
      {
        m_currentSettings.FinishAction();
      }
      OnFinished?.Invoke(Services.User.SouqaID);

      base.OnBackPressed(visible);
    }

    /// <summary>
    /// Unsubscribes the old settings' variables before dropping them, so calling SetupPanel again
    /// does not leave the handler attached twice or attached to old variables. Returns false for
    /// null settings, which leaves the panel with no settings.
    /// </summary>
    private bool SetupFromSettingsData(CustomerQueuePanelSettings settings)
    {
      UnhookServerVariables();
      m_currentSettings = null;

      if (settings == null)
      {
        return false;
      }
      
      m_currentSettings = settings;
      
      return m_currentSettings != null;
    }
    
    private void UnhookServerVariables()
    {
      if (m_currentSettings == null)
      {
        return;
      }

      if (m_currentSettings.ActiveListVariable != null)
      {
        m_currentSettings.ActiveListVariable.OnChanged -= OnServerVariableChange;
      }

      if (m_currentSettings.WaitingListVariable != null)
      {
        m_currentSettings.WaitingListVariable.OnChanged -= OnServerVariableChange;
      }
    }

    /// <summary>
    /// Reports the finish with the current user's SouqaID, then pops this panel from the UI
    /// manager.
    /// </summary>
    private void OnCloseButtonClicked()
    {
      if (m_currentSettings != null && m_currentSettings.FinishAction != null)
      {
        m_currentSettings.FinishAction();
      }
      OnFinished?.Invoke(Services.User.SouqaID);
      
      Services.UIManager.Pop(this, true);
    }
    
    #endregion
  }
}
