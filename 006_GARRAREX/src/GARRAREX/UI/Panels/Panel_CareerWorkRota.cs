/*
 * Shows a career rota dialog: two scrolling user lists (active and waiting), filled from JSON
 * strings held in two server variables, plus career header text, badge, border gradient and an XP
 * progress bar. SetupPanel stores the settings, fills the static text and progress, then
 * subscribes to both variables' change events and rebuilds the lists at once. OnBeforeShow
 * attaches the scroller data providers and subscribes again, because OnAfterHide unsubscribes.
 * Each change clears and reparses both lists, sizes the active list to at most four rows and gives
 * the waiting list the rest of eight, then reloads both scrollers at their current positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norravik.Smartfox;
using Norravik.Utils.EnhancedScrollerExtension;
using Cysharp.Text;
using EnhancedUI.EnhancedScroller;
using JsonFx.Json;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    /// <inheritdoc />
    public class Panel_CareerWorkRota : DialogPanel
    {
        #region Public Struct

        public struct CellData
        {
            public string UserID;
            public string StatusKey;
            /// <summary>
            /// Alternates false, true, false… over the parsed JSON entries, starting at false for
            /// each list.
            /// </summary>
            public bool IsHighlightedCell;
        }

        #endregion Public Struct

        #region Public Classes

        /// <summary>
        /// Held by reference in m_currentSettings, so the server variables in it are the ones the
        /// panel subscribes to.
        /// </summary>
        public class CareerWorkRotaPanelSettings
        {
            public string TitleText;
            public string UsernameText;
            public string StatusText;
            public string WaitingListText;

            /// <summary>
            /// Runs on the close button and on back, before the panel is popped or the base back
            /// handling runs.
            /// </summary>
            public Action FinishAction;
            /// <summary>
            /// Runs from OnAfterHide, after the change subscriptions are removed.
            /// </summary>
            public Action HideAction;
            /// <summary>Runs when the player goes from the rota to the task manager.</summary>
            public Action OpenTaskManagerAction;

            /// <summary>The time the settings were made, in Unix seconds, and the server's start time of the shift.</summary>
            public long ServerTimeNow;
            public TimeVariable StartTimeVariable;

            /// <summary>
            /// Each holds a JSON array of objects read for "user_id" and "status_key"; when null,
            /// that list's rows are left as they were.
            /// </summary>
            public ServerVariable ActiveListVariable;
            public ServerVariable WaitingListVariable;

            public string CareerHeaderText;
            public string CareerTitleText;

            public string CareerLevelText;

            /// <summary>
            /// All three are absolute XP totals, so the bar shows progress from the level's
            /// starting XP up to the next level's total.
            /// </summary>
            public float CurrentLevelStartingXP;
            public float CurrentXP;
            public float NextLevelXPRequired;

            /// <summary>
            /// When true, the text reads "Max Level" and the slider gets float.MaxValue, which
            /// Unity's Slider clamps to its maximum.
            /// </summary>
            public bool isMaxLevel;

            public Texture2D BadgeImg;
            public Texture2D RotaIcon;

            public List<Color> GradientColours;

            /// <summary>
            /// Applied on every setup, while a null GradientColours leaves the border gradient
            /// unchanged.
            /// </summary>
            public Color LevelProgressionFillColour = Color.white;
        }

        #endregion Public Classes

        #region Public Properties

        /// <inheritdoc />
        public override ePanelLocation PanelLocation => ePanelLocation.Game;

        /// <inheritdoc />
        public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Black;

        #endregion Public Properties

        #region Private Fields

        #region Private Serialized Fields

        [SerializeField]
        private Button m_closeButton;

        [SerializeField]
        private EnhancedScroller m_ActiveUserScroller;

        [SerializeField]
        private ScrollRect m_ActiveUserScrollRect;

        [SerializeField]
        private LayoutElement m_ActiveLayoutElement;

        [SerializeField]
        private EnhancedScroller m_WaitingUserScroller;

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
        private CareerWorkRotaCellView m_cellPrefab;

        /// <summary>
        /// Row height given to both providers and used to size the two list areas.
        /// </summary>
        [SerializeField]
        private float m_cellHeight = 100;

        #endregion Private Serialized Fields

        /// <summary>
        /// Null until SetupPanel gets non-null settings; show, unhook, back and close all check it
        /// before use.
        /// </summary>
        private CareerWorkRotaPanelSettings m_currentSettings;

        private EnhancedScrollerDataProvider<CellData> m_ActiveUserListProvider;
        private EnhancedScrollerDataProvider<CellData> m_WaitingUserListProvider;

        /// <summary>
        /// The active list shows up to MAX_ACTIVE rows before it scrolls, and the waiting list gets
        /// whatever is left of MAX_TOTAL.
        /// </summary>
        private const int MAX_ACTIVE = 4;
        private const int MAX_TOTAL = 8;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_careerHeaderText;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_careerTitleText;

        [SerializeField]
        private LinearGradientMeshEffect m_borderGradient;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_careerLevelProgression;

        [SerializeField]
        private Slider m_careerLevelProgressionSlider;

        [SerializeField]
        private GARRAREXImage m_careerSliderFill;

        [SerializeField]
        private GARRAREXImage m_BadgeImage;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_careerLevelText;

        [SerializeField]
        private GARRAREXImage m_RotaIcon;

        #endregion Private Fields

        #region LifeCycle Engine Events

        /// <inheritdoc />
        protected override void Awake()
        {
            HookupButtonEvents();

            // Both lists share one prefab and row height; the scrollers only get these providers
            // as delegates in OnBeforeShow.
            m_ActiveUserListProvider = new EnhancedScrollerDataProvider<CellData>(m_cellPrefab, m_cellHeight);
            m_WaitingUserListProvider = new EnhancedScrollerDataProvider<CellData>(m_cellPrefab, m_cellHeight);

            base.Awake();
        }

        #endregion LifeCycle Engine Events

        /// <summary>
        /// Setups the panel.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public void SetupPanel(CareerWorkRotaPanelSettings settings)
        {
            // Removes handlers from the previous settings' variables first. Otherwise those
            // variables would keep triggering rebuilds that read the new settings. With null
            // settings, nothing else on the panel changes.
            UnhookServerVariables();

            if (SetupFromSettingsData(settings))
            {
                m_titleText.text = m_currentSettings.TitleText;

                m_TxtUsernameTitle.text = m_currentSettings.UsernameText;
                m_TxtStatusTitle.text = m_currentSettings.StatusText;
                m_TxtWaitingTitle.text = m_currentSettings.WaitingListText;

                m_careerHeaderText.text = m_currentSettings.CareerHeaderText;
                m_careerTitleText.text = m_currentSettings.CareerTitleText;

                if (m_currentSettings.GradientColours != null)
                    m_borderGradient.SetColours(m_currentSettings.GradientColours);
                m_careerSliderFill.color = m_currentSettings.LevelProgressionFillColour;

                if (m_currentSettings.isMaxLevel)
                {
                    m_careerLevelProgression.text = "Max Level";
                }
                else
                {
                    // Shows the raw totals, for example "150/300 XP", not the XP gained within the
                    // level.
                    m_careerLevelProgression.text = m_currentSettings.CurrentXP.ToString() + "/" + m_currentSettings.NextLevelXPRequired.ToString() + " XP";
                }
               

                if (m_currentSettings.isMaxLevel)
                {
                    m_careerLevelProgressionSlider.value = float.MaxValue;
                }
                else
                {
                    m_careerLevelProgressionSlider.value = GetCareerProgressionInPercentage(m_currentSettings.CurrentXP, m_currentSettings.CurrentLevelStartingXP, m_currentSettings.NextLevelXPRequired);
                }

                m_BadgeImage.SetTexture(m_currentSettings.BadgeImg);
                m_RotaIcon.SetTexture(m_currentSettings.RotaIcon);

                m_careerLevelText.text = m_currentSettings.CareerLevelText;


                // Subscribes, then rebuilds at once so the lists match the current values without
                // waiting for a change event.
                HookServerVariables();

                OnServerVariableChange();
            }
        }

        public void OnAcceptPressed()
        {
            // Pops the panel without running FinishAction, unlike the close button.
            Services.UIManager.Pop(this);
        }



        /// <inheritdoc />
        protected override void OnBeforeShow(bool showAnimation)
        {
            m_ActiveUserScroller.Delegate = m_ActiveUserListProvider;
            // Shows whatever each data model already holds; the rebuild below refreshes the rows
            // when settings exist.
            m_ActiveUserScroller.ReloadData();

            m_WaitingUserScroller.Delegate = m_WaitingUserListProvider;
            m_WaitingUserScroller.ReloadData();

            if (m_currentSettings != null)
            {
                // HookServerVariables removes the handlers first, so calling SetupPanel and then
                // showing leaves only one handler on each variable.
                HookServerVariables();
                OnServerVariableChange();
            }

            base.OnBeforeShow(showAnimation);
        }

        #region Private Methods

        /// <summary>
        /// Expects m_currentSettings to be non-null, since it is read without a check; every caller
        /// tests it first.
        /// </summary>
        private void HookServerVariables()
        {
            UnhookServerVariables();

            if (m_currentSettings.ActiveListVariable != null)
                m_currentSettings.ActiveListVariable.OnChanged += OnServerVariableChange;

            if (m_currentSettings.WaitingListVariable != null)
                m_currentSettings.WaitingListVariable.OnChanged += OnServerVariableChange;
        }

        private void UnhookServerVariables()
        {
            if (m_currentSettings == null)
                return;

            if (m_currentSettings.ActiveListVariable != null)
                m_currentSettings.ActiveListVariable.OnChanged -= OnServerVariableChange;

            if (m_currentSettings.WaitingListVariable != null)
                m_currentSettings.WaitingListVariable.OnChanged -= OnServerVariableChange;
        }

        private void OnServerVariableChange()
        {
            // Both lists are reparsed on every change to either variable.
            PushServerVarToDataModel(m_currentSettings.ActiveListVariable, m_ActiveUserListProvider.DataModel, m_currentSettings.BadgeImg);
            PushServerVarToDataModel(m_currentSettings.WaitingListVariable, m_WaitingUserListProvider.DataModel, m_currentSettings.BadgeImg);

            // The row budget for the waiting list. For example, 2 active users give 8 − 2 = 6
            // waiting rows, and 7 active users give 8 − 4 = 4.
            var listSum = MAX_TOTAL - (m_ActiveUserListProvider.DataModel.Count > MAX_ACTIVE ? MAX_ACTIVE : m_ActiveUserListProvider.DataModel.Count);
            ResizeLayoutElements(m_ActiveLayoutElement, m_ActiveUserScrollRect, m_ActiveUserListProvider.DataModel.Count, MAX_ACTIVE);
            ResizeLayoutElements(m_WaitingLayoutElement, m_WaitingUserScrollRect, m_WaitingUserListProvider.DataModel.Count, listSum);
            // Applies the new layout heights before the scrollers reload, so they measure the
            // resized viewports.
            Canvas.ForceUpdateCanvases();

            // Reloading at the current ScrollPosition keeps each list where the user had scrolled
            // it.
            m_ActiveUserScroller.ReloadData(m_ActiveUserScroller.ScrollPosition);
            m_WaitingUserScroller.ReloadData(m_WaitingUserScroller.ScrollPosition);
        }

        private void ResizeLayoutElements(LayoutElement lElement, ScrollRect lScroller, int lCount, int lMaximum)
        {
            // Height is cellHeight × min(count, max). With a 100 height and a max of 4, 3 rows
            // give 300 and no scrolling, and 6 rows give 400 and scrolling on. Scrolling is also
            // on at exactly the maximum.
            lElement.minHeight = lCount > lMaximum ? m_cellHeight * lMaximum : m_cellHeight * lCount;
            lScroller.enabled = lCount >= lMaximum;
        }

        /// <summary>
        /// Clears the list before parsing, so an empty or whitespace string gives an empty list. A
        /// null variable or list returns before the clear and leaves the rows unchanged.
        /// </summary>
        private static void PushServerVarToDataModel(ServerVariable lServerVar, List<CellData> lDataModel, Texture2D lCareerBadge)
        {
            if (lServerVar == null || lDataModel == null)
                return;

            lDataModel.Clear();

            var lIsWhiteBackground = false;
            var lServerString = lServerVar.GetString();
            if (lServerString.IsNullOrWhiteSpace())
                return;

            try
            {
                // Expects a JSON array of objects; null array elements are skipped before they use
                // a highlight toggle.
                var lServerResult = JsonReader.Deserialize<Dictionary<string, object>[]>(lServerString);
                for (int i = 0, count = lServerResult.Length; i < count; i++)
                {
                    CellData toAdd = new CellData();
                    var lUserInfo = lServerResult[i];
                    if (lUserInfo == null)
                        continue;

                    lUserInfo.GetValidEntry("user_id", out toAdd.UserID);
                    lUserInfo.GetValidEntry("status_key", out toAdd.StatusKey);

                    toAdd.IsHighlightedCell = lIsWhiteBackground;
                    // The toggle happens before the user ID check, so a dropped entry still uses a
                    // stripe, and two rows in a row can share one.
                    lIsWhiteBackground = !lIsWhiteBackground;

                    if (!toAdd.UserID.IsNullOrWhiteSpace())
                        lDataModel.Add(toAdd);
                }

            }
            catch (Exception exc)
            {
                // The exception is logged and not rethrown. Rows added before the failure stay in
                // the list.
                LogService.LogError(ZString.Format("Panel_CareerWorkRota::PushServerVarToDataModel Exception - {0}, {1}", exc.Message, exc.StackTrace));
            }
        }

        private void HookupButtonEvents()
        {
            if (m_closeButton != null)
                m_closeButton.onClick.AddListener(OnCloseButtonClicked);

        }

        /// <summary>
        /// Same FinishAction call as the close button, followed by the base back handling instead
        /// of a direct pop.
        /// </summary>
        protected override void OnBackPressed(bool visible)
        {
            if (m_currentSettings != null && m_currentSettings.FinishAction != null)
            {
                m_currentSettings.FinishAction();
            }

            base.OnBackPressed(visible);
        }

        /// <summary>
        /// Returns false only for null settings, and in that case leaves m_currentSettings null.
        /// </summary>
        private bool SetupFromSettingsData(CareerWorkRotaPanelSettings settings)
        {
            m_currentSettings = null;

            if (settings == null)
                return false;

            m_currentSettings = settings;

            return m_currentSettings != null;
        }

        #endregion Private Methods

        #region Button Events

        private void OnCloseButtonClicked()
        {
            if (m_currentSettings != null && m_currentSettings.FinishAction != null)
            {
                m_currentSettings.FinishAction();
            }

            Services.UIManager.Pop(this);
        }

        #endregion Button Events

        #region BadgeUtils
        

        private float GetCareerProgressionInPercentage(float currentXP, float currentLevelStartingXP, float nextLevelXPRequired)
        {
            // Gives the fraction of the level already done. With a starting XP of 100, a current
            // XP of 150 and a next-level total of 300, the result is (150 − 100) / (300 − 100) =
            // 0.25.
            return (currentXP - currentLevelStartingXP) / (nextLevelXPRequired - currentLevelStartingXP);
        }



        #endregion

        #region Life Cycle Func

        protected override void OnAfterHide()
        {
            base.OnAfterHide();

            // Unsubscribing here stops a hidden panel from rebuilding its lists on server changes;
            // OnBeforeShow subscribes again.
            UnhookServerVariables();

            if (m_currentSettings != null)
                m_currentSettings.HideAction.AttemptInvoke();
        }

        #endregion



    }
}
