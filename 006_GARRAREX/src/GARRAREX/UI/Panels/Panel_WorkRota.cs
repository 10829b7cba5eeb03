/*
 * Shows a rota dialog with two lists, active users and waiting users, plus a start-time countdown,
 * all fed from server variables. SetStaticData or SetupPanel stores the settings, subscribes to
 * the change events of the start-time variable and both list variables, and runs both handlers
 * once so the panel shows the current values at once. A list change parses the variables' JSON
 * into CellData lists held by two scroller data providers, resizes both list areas and reloads the
 * scrollers. A start-time change restarts a one-second countdown coroutine. The close button and
 * back press run FinishAction and unsubscribe; accept only unsubscribes, and each of the three
 * pops the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Norravik.Smartfox;
using Norravik.Utils.EnhancedScrollerExtension;
using BrunoMikoski.DebugPanel;
using Cysharp.Text;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using JsonFx.Json;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_WorkRota : DialogPanel
    {
        /// <summary>
        /// Inputs for SetupPanel. The five strings fill the header labels, and FinishAction runs
        /// when the panel is closed or backed out of. ServerTimeNow is a millisecond timestamp that
        /// OnStartTimeVariableChange subtracts from the start-time variable's long value. Any of
        /// the three server variables may be null; null ones are neither subscribed to nor read.
        /// </summary>
        public class WorkRotaPanelSettings
        {
            public string TitleText;
            public string UsernameText;
            public string RoleText;
            public string StatusText;
            public string WaitingListText;
            public Action FinishAction;

            public long ServerTimeNow = -1;
            public ServerVariable StartTimeVariable;
            public ServerVariable ActiveListVariable;
            public ServerVariable WaitingListVariable;
        }

        /// <summary>
        /// One row of either list, filled by PushServerVarToDataModel from the user_id, role_key
        /// and status_key fields of a JSON object. Rows with a blank UserID are never added.
        /// </summary>
        public struct CellData
        {
            public string UserID;
            public string RoleKey;
            public string StatusKey;
        }

        [SerializeField] private Button            m_closeButton       = null;
        /// <summary>
        /// Row height shared by both data providers and by ResizeLayoutElements, which sizes each
        /// list area as a whole number of rows.
        /// </summary>
        [SerializeField] private float             m_cellHeight        = 100f;
        
        [Header("Active Components")]
        [SerializeField] private EnhancedScroller m_ActiveUserScroller    = null;
        [SerializeField] private ScrollRect       m_ActiveUserScrollRect  = null;
        [SerializeField] private LayoutElement    m_ActiveLayoutElement   = null;
        
        [Header("Waiting Components")]
        [SerializeField] private EnhancedScroller m_WaitingUserScroller   = null;
        [SerializeField] private ScrollRect       m_WaitingUserScrollRect = null;
        [SerializeField] private LayoutElement    m_WaitingLayoutElement  = null;
        
        [Header("Basic Components")]
        [SerializeField] private GARRAREXTextMeshProUGUI m_titleText            = null;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtUsernameTitle     = null;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtRoleTitle         = null;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtStatusTitle       = null;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtWaitingTitle      = null;
        [SerializeField] private GameObject          m_EmptyState           = null;
        [SerializeField] private GARRAREXTextMeshProUGUI m_timeRemainingText     = null;
        [SerializeField] private WorkRotaCellView    m_cellPrefab           = null;
        
        // Member Data.
        private WorkRotaPanelSettings m_currentSettings;
        /// <summary>
        /// Countdown value that TimeRemainingCoroutine shows and lowers by one second per tick;
        /// OnStartTimeVariableChange resets it.
        /// </summary>
        private TimeSpan              m_timeRemaining;
        /// <summary>
        /// Handle of the running countdown, kept so that a new or missing start time can stop it;
        /// null until one is started.
        /// </summary>
        private IEnumerator           m_timeRemainingCoroutine;
        
        // Data Provider.
        private EnhancedScrollerDataProvider<CellData> m_ActiveUserListProvider;
        /// <summary>
        /// Each provider owns the CellData list its scroller displays. OnServerVariableChange
        /// refills these lists in place, so the scrollers keep the same delegates.
        /// </summary>
        private EnhancedScrollerDataProvider<CellData> m_WaitingUserListProvider;
        
        // Constants.
        private const int MAX_ACTIVE = 4;
        /// <summary>
        /// MAX_ACTIVE rows of the active list are shown before it scrolls. MAX_TOTAL caps the rows
        /// shown by both lists together, and the waiting list gets whatever the active list leaves.
        /// </summary>
        private const int MAX_TOTAL  = 6;

        // Basic info for this component.
        public override eBackgroundFaderType BackgroundFaderType
        {
            get { return eBackgroundFaderType.Black; }
        }
        public override ePanelLocation PanelLocation
        {
            get { return ePanelLocation.Game; }
        }

        protected override void Awake()
        {
            HookupButtonEvents();
            // Both lists use the same cell prefab and row height. The providers are built here so
            // that later setup and show calls find them.
            m_ActiveUserListProvider  = new EnhancedScrollerDataProvider<CellData>(m_cellPrefab, m_cellHeight);
            m_WaitingUserListProvider = new EnhancedScrollerDataProvider<CellData>(m_cellPrefab, m_cellHeight);
            m_timeRemainingCoroutine = null;

            base.Awake();
        }

        public void SetupPanel(WorkRotaPanelSettings settings)
        {
            // SetupFromSettingsData unsubscribes from any earlier settings before storing the new
            // ones. Null settings leave the panel unconfigured and no labels are touched.
            if (SetupFromSettingsData(settings) == false)
                return;

            m_titleText.text = m_currentSettings.TitleText;
            m_TxtUsernameTitle.text = m_currentSettings.UsernameText;
            m_TxtRoleTitle.text = m_currentSettings.RoleText;
            m_TxtStatusTitle.text   = m_currentSettings.StatusText;
            m_TxtWaitingTitle.text = m_currentSettings.WaitingListText;
            
            // The two list variables share one handler because OnServerVariableChange rebuilds
            // both lists together; the waiting list's height depends on the active count.
            if(m_currentSettings.StartTimeVariable != null)
                m_currentSettings.StartTimeVariable.OnChanged += OnStartTimeVariableChange;
            
            if(m_currentSettings.ActiveListVariable != null)
                m_currentSettings.ActiveListVariable.OnChanged += OnServerVariableChange;
            
            if(m_currentSettings.WaitingListVariable != null)
                m_currentSettings.WaitingListVariable.OnChanged += OnServerVariableChange;
            
            // Runs both handlers once so the countdown and lists reflect the variables' current
            // values without waiting for a change event.
            OnStartTimeVariableChange();
            OnServerVariableChange();
        } 

        /// <summary>
        /// A net actor opens the panel with a PanelWorkRotaData: finishing tells its finish ref.
        /// </summary>
        public override void SetStaticData(object data)
        {
            base.SetStaticData(data);
            // Any other data type only reaches the base class, and the panel is not set up here.
            if (data is PanelWorkRotaData rotaData)
            {
                SetupPanel(new WorkRotaPanelSettings
                {
                    TitleText = rotaData.TitleText,
                    UsernameText = rotaData.UsernameText,
                    RoleText = rotaData.RoleText,
                    StatusText = rotaData.StatusText,
                    WaitingListText = rotaData.WaitingListText,
                    FinishAction = () =>
                    {
                        // The finish notification is skipped when FinishRef is null or empty.
                        if (!string.IsNullOrEmpty(rotaData.FinishRef))
                        {
                            Services.LifeClient.NotifyRemote(rotaData.FinishRef);
                        }
                    },
                    ServerTimeNow = rotaData.ServerTimeNow,
                    StartTimeVariable = rotaData.StartTimeVariable,
                    ActiveListVariable = rotaData.ActiveListVariable,
                    WaitingListVariable = rotaData.WaitingListVariable,
                });
            }
        }

        /// <summary>
        /// Unlike the close button and back press, accepting does not invoke FinishAction; it only
        /// drops the variable subscriptions and pops the panel.
        /// </summary>
        public void OnAcceptPressed()
        {
            UnsubscribeFromSettings();
            Services.UIManager.Pop(this);
        }

        protected override void OnBeforeShow(bool showAnimation)
        {
            // Binds each scroller to its provider and reloads it, so it draws whatever list the
            // provider holds at show time.
            m_ActiveUserScroller.Delegate  = m_ActiveUserListProvider;
            m_ActiveUserScroller.ReloadData();
            
            m_WaitingUserScroller.Delegate = m_WaitingUserListProvider;
            m_WaitingUserScroller.ReloadData();
            
            base.OnBeforeShow(showAnimation);
        }

        /// <summary>
        /// Shows the remaining time, waits one second and subtracts one second, until the time
        /// reaches zero or the label is disabled. Only the minute and second parts are formatted,
        /// so 125 seconds shows as 02:05. With 3 seconds left it shows 00:03, 00:02 and 00:01, then
        /// breaks at zero, so 00:00 is never displayed.
        /// </summary>
        private IEnumerator TimeRemainingCoroutine()
        {
            var lYield = new WaitForSeconds(1);
            
            while (m_timeRemainingText.enabled)
            {
                m_timeRemainingText.text = new DateTime(m_timeRemaining.Ticks).ToString("mm:ss");
                yield return lYield;
                m_timeRemaining = m_timeRemaining.Subtract(TimeSpan.FromSeconds(1));

                if (m_timeRemaining.TotalSeconds <= 0)
                    break;
            }

            // Reached either on the break or when the label was disabled elsewhere; in both cases
            // the countdown label ends hidden.
            m_timeRemainingText.enabled = false;
        }
        
        /// <summary>
        /// Shows a countdown only when the start time lies ahead of ServerTimeNow. Otherwise it
        /// stops any running countdown and hides the label.
        /// </summary>
        private void OnStartTimeVariableChange()
        {
            if (m_currentSettings.StartTimeVariable != null && m_currentSettings.StartTimeVariable.HasValue())
            {
                // Both values are treated as milliseconds. ServerTimeNow is fixed at setup, so
                // every later change measures from that same moment. For example, a start of
                // 1,800,000 with ServerTimeNow 1,740,000 gives 60,000 ms, a 01:00 countdown.
                var lDiff = m_currentSettings.StartTimeVariable.GetLong() - m_currentSettings.ServerTimeNow;

                if (lDiff > 0)
                {
                    m_timeRemaining = TimeSpan.FromMilliseconds(lDiff);
                    m_timeRemainingText.enabled = true;
                    
                    // Only one countdown runs at a time. A later change stops any previous
                    // countdown and starts a new one from the new m_timeRemaining.
                    if (m_timeRemainingCoroutine != null)
                        StopCoroutine(m_timeRemainingCoroutine);
                    m_timeRemainingCoroutine = TimeRemainingCoroutine();
                    StartCoroutine(m_timeRemainingCoroutine);

                    return;
                }
            }

            // Reached when the variable is null, has no value, or the start time is not in the
            // future (lDiff of zero or less).
            if (m_timeRemainingCoroutine != null)
            {
                StopCoroutine(m_timeRemainingCoroutine);
                m_timeRemainingCoroutine = null;
            }

            m_timeRemainingText.enabled = false;
        }

        /// <summary>
        /// Rebuilds both lists from their variables and lays out the panel again. It runs on a
        /// change to either list variable and once at setup.
        /// </summary>
        private void OnServerVariableChange()
        {
            // Grab the JSON data and replace it locally so we can use this in the Scroller.
            PushServerVarToDataModel(m_currentSettings.ActiveListVariable,  m_ActiveUserListProvider.DataModel);
            PushServerVarToDataModel(m_currentSettings.WaitingListVariable, m_WaitingUserListProvider.DataModel);
            
            // Calculate the remaining space after setting the 'Active' List.
            var lRemainingSpace = MAX_TOTAL - (m_ActiveUserListProvider.DataModel.Count > MAX_ACTIVE ? MAX_ACTIVE : m_ActiveUserListProvider.DataModel.Count);
            
            // If PlayerCount exceeds limit then enable Scroller.
            ResizeLayoutElements(m_ActiveLayoutElement,  m_ActiveUserScrollRect,  m_ActiveUserListProvider.DataModel.Count,  MAX_ACTIVE);
            // The waiting list may show MAX_TOTAL minus the active rows shown. Two active rows
            // leave room for 4 waiting rows, while 5 active rows count as MAX_ACTIVE and leave 2.
            ResizeLayoutElements(m_WaitingLayoutElement, m_WaitingUserScrollRect, m_WaitingUserListProvider.DataModel.Count, lRemainingSpace);
            
            // Update the Scroller after resizing elements.
            Canvas.ForceUpdateCanvases();
            // The empty-state object appears only when both lists have no rows.
            m_EmptyState.SetActive(m_ActiveUserListProvider.DataModel.Count == 0 && m_WaitingUserListProvider.DataModel.Count == 0);
            
            // Reload Data to force a redraw.
            m_ActiveUserScroller.ReloadData(m_ActiveUserScroller.ScrollPosition);
            // Reloading at the current ScrollPosition keeps each list's scroll offset instead of
            // jumping back to the top.
            m_WaitingUserScroller.ReloadData(m_WaitingUserScroller.ScrollPosition);
        }

        /// <summary>
        /// Sets the list area's minimum height to lMaximum rows when the list is longer, and to one
        /// row per entry otherwise. Scrolling turns on once the count reaches lMaximum. With
        /// m_cellHeight 100 and lMaximum 4, 3 entries give 300 and no scrolling, 4 give 400 with
        /// scrolling, and 7 also give 400 with scrolling.
        /// </summary>
        private void ResizeLayoutElements(LayoutElement lElement, ScrollRect lScroller, int lCount, int lMaximum)
        {
            lElement.minHeight = lCount > lMaximum ? (m_cellHeight * lMaximum) : (m_cellHeight * lCount);
            lScroller.enabled  = lCount >= lMaximum;
        }
        
        /// <summary>
        /// Replaces lDataModel's contents with rows parsed from the variable's string, which is
        /// read as a JSON array of objects. A null variable or list returns without touching the
        /// list.
        /// </summary>
        private static void PushServerVarToDataModel(ServerVariable lServerVar, List<CellData> lDataModel)
        {
            if (lServerVar == null || lDataModel == null)
                return;

            // Clearing first means stale rows never outlive a change, even when the string is
            // empty or parsing yields nothing.
            lDataModel.Clear();

            var lData = lServerVar.GetString();
            
            if (lData.IsNullOrWhiteSpace())
                return;

            try
            {
                var lDataObject = JsonReader.Deserialize<Dictionary<string, object>[]>(lData);

                for (var i = 0; i < lDataObject.Length; ++i)
                {
                    var lDataPoint = new CellData();
                    var lInfoDict  = lDataObject[i];

                    if (lInfoDict != null)
                    {
                        lInfoDict.GetValidEntry("user_id",    out lDataPoint.UserID);
                        lInfoDict.GetValidEntry("role_key",   out lDataPoint.RoleKey);
                        lInfoDict.GetValidEntry("status_key", out lDataPoint.StatusKey);
                        
                        // Null array elements and objects without a non-blank user_id are skipped;
                        // only UserID is checked before a row is added.
                        if (!lDataPoint.UserID.IsNullOrWhiteSpace())
                            lDataModel.Add(lDataPoint);
                    }
                }
            }
            catch (Exception lException)
            {
                // A parse failure is logged rather than thrown, and rows added before the failure
                // stay in the list.
                LogService.LogError(ZString.Format("Panel_WorkRota::PushServerVarToDataModel Exception - {0}, {1}", lException.Message, lException.StackTrace));
            }
        }

        private void HookupButtonEvents()
        {
            if (m_closeButton != null)
                m_closeButton.onClick.AddListener(OnCloseButtonClicked);
        }

        protected override void OnBackPressed(bool visible)
        {
            // Backing out closes the panel like the close button does: FinishAction runs first,
            // then the subscriptions are dropped, before the base class handles the press.
            m_currentSettings?.FinishAction?.Invoke();
            UnsubscribeFromSettings();
            
            base.OnBackPressed(visible);
        }

        /// <summary>
        /// Unsubscribes from the current settings and clears them before storing the new ones, so
        /// handlers never stay attached to variables from an earlier setup. Returns false only for
        /// null settings.
        /// </summary>
        private bool SetupFromSettingsData(WorkRotaPanelSettings settings)
        {
            // Reset.
            UnsubscribeFromSettings();
            m_currentSettings = null;

            // Check the data is valid.
            if (settings == null)
                return false;

            // Setup.
            m_currentSettings = settings;

            return m_currentSettings != null;
        }

        private void OnCloseButtonClicked()
        {
            // Runs FinishAction when one is set, drops the subscriptions and pops the panel.
            m_currentSettings?.FinishAction?.Invoke();
            UnsubscribeFromSettings();
            Services.UIManager.Pop(this);
        }

        /// <summary>
        /// Removes exactly the handlers SetupPanel added, and does nothing when no settings are
        /// stored.
        /// </summary>
        private void UnsubscribeFromSettings()
        {
            if (m_currentSettings == null)
                return;

            if (m_currentSettings.StartTimeVariable != null)
                m_currentSettings.StartTimeVariable.OnChanged -= OnStartTimeVariableChange;

            if (m_currentSettings.ActiveListVariable != null)
                m_currentSettings.ActiveListVariable.OnChanged -= OnServerVariableChange;

            if (m_currentSettings.WaitingListVariable != null)
                m_currentSettings.WaitingListVariable.OnChanged -= OnServerVariableChange;
        }
    }
}
