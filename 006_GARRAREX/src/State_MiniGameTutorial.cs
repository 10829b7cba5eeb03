/*
 * Shows a paged mini-game tutorial panel as a game state, driven by a Settings object passed
 * through AttachData. AttachData copies the panel settings' original button labels and works out
 * the page count. OnEnter pushes the panel, reports setup to the owner's callback and wires the
 * buttons. Confirm advances through pages until the last one, then fires the confirm callback and
 * pops. Close, cancel and back fire the cancel callback and pop, and OnExit always invokes the
 * destroyed and pop callbacks.
 */
using Cysharp.Text;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using static GARRAREX.Services;
using Localisation = Brivator.Localisation;
using Smartfox.Networking.Components;
using System;
using UnityEngine;

public class State_MiniGameTutorial : GameState
{
    private int m_TotalPages = 0;
    /// <summary>
    /// Starts at -1 so the first ShowNextTutorial call lands on page 0.
    /// </summary>
    private int m_CurrentPageIndex = -1;

    private string m_OriginalConfirmButtonText;
    private string m_OriginalCancelButtonText;

    private Panel_MiniGameTutorial m_Panel;
    private Settings m_Data;

    #region state handling
    /// <summary>
    /// Data of any other type is ignored, leaving m_Data null, and OnEnter then does nothing.
    /// </summary>
    public override void AttachData(object data)
    {
        if (data is Settings)
        {
            Initialise(data as Settings);
        }
    }

    protected override void OnEnter()
    {
        if (m_Data != null)
        {
            m_Panel = UIManager.Push<Panel_MiniGameTutorial>();
            if (m_Panel == null)
            {
                m_OwningManager.Pop(null);
                return;
            }

            m_Data.OnStateSetupCallback.AttemptInvoke(m_Data.PanelId, new UIMiniGameProxyComponent.StateNetworkData() { StateRef = this });

            Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, HandleOnCloseButtonPressed, false);
            m_Panel.OnConfirmButtonPressedEvent += HandleOnConfirmButtonPressed;
            m_Panel.OnCancelButtonPressedEvent += HandleOnCloseButtonPressed;
            m_Panel.OnCloseButtonPressedEvent += HandleOnCloseButtonPressed;

            ShowNextTutorial();
        }
    }

    protected override void OnExit()
    {
        if (m_Panel != null)
        {
            m_Panel.OnConfirmButtonPressedEvent -= HandleOnConfirmButtonPressed;
            m_Panel.OnCancelButtonPressedEvent -= HandleOnCloseButtonPressed;
            m_Panel.OnCloseButtonPressedEvent -= HandleOnCloseButtonPressed;
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
            UIManager.Pop(m_Panel, true);
        }
        m_Panel = null;

        if (m_Data != null)
        {
            m_Data.PanelSettings.OnDestroyedCallback.AttemptInvoke();
            m_Data.OnStatePopCallback.AttemptInvoke(m_Data.PanelId, this);
        }
    }
    protected override void OnSuspend()
    {
        if (m_Panel != null)
        {
            m_Panel.Hide(false);
        }
    }
    /// <summary>
    /// Returning to this state after being suspended closes the tutorial instead of reshowing the
    /// panel.
    /// </summary>
    protected override void OnResume()
    {
        m_OwningManager.Pop(null);
    }
    #endregion

    /// <summary>
    /// Pops the state at once when the settings or their panel settings are missing.
    /// </summary>
    private void Initialise(Settings data)
    {
        m_Data = data;
        if (m_Data == null || m_Data.PanelSettings == null)
        {
            m_OwningManager.Pop(null);
            return;
        }

        m_OriginalConfirmButtonText = m_Data.PanelSettings.ConfirmButtonText;
        m_OriginalCancelButtonText = m_Data.PanelSettings.CancelButtonText;
        InitialisePages();
    }

    /// <summary>
    /// Rounds up so that a partial last page still counts: with three cards per page, seven cards
    /// give 7/3 ≈ 2.33, which becomes 3 pages. With no cards the count stays 0.
    /// </summary>
    private void InitialisePages()
    {
        m_TotalPages = 0;
        m_CurrentPageIndex = -1;

        if (m_Data != null && m_Data.PanelSettings.TutorialCardsData != null
            && m_Data.PanelSettings.TutorialCardsData.Count > 0)
        {
            float pages = (float)m_Data.PanelSettings.TutorialCardsData.Count / Panel_MiniGameTutorial.CardsPerPage;
            m_TotalPages = (int)Mathf.Ceil(pages);
        }
    }

    /// <summary>
    /// Advancing past the last page, or the very first call when there are zero pages, fires the
    /// confirm callback and pops. Page 0 fully initialises the panel, and later pages only refresh
    /// it from their start card.
    /// </summary>
    private void ShowNextTutorial()
    {
        ++m_CurrentPageIndex;
        if (m_CurrentPageIndex >= m_TotalPages)
        {
            m_Data.PanelSettings.OnConfirmButtonPressedEvent.AttemptInvoke();
            OnTutorialFinished();
            return;
        }

        bool initialisePanel = m_CurrentPageIndex == 0;
        bool isLastPage = m_CurrentPageIndex == m_TotalPages - 1;

        // Three cards per page: page 2 starts at card 6.
        int startIndex = 3 * m_CurrentPageIndex;
        if (initialisePanel)
        {
            m_Panel.Initialise(m_Data.PanelSettings, startIndex);
            OverridePanelButtonsText(isLastPage);
        }
        else
        {
            OverridePanelButtonsText(isLastPage);
            m_Panel.RefreshUI(startIndex);
        }
    }

    /// <summary>
    /// Only the last page shows the caller's original confirm and cancel labels. Earlier pages show
    /// the configured next label, or the localised "Next" when none is set.
    /// </summary>
    private void OverridePanelButtonsText(bool isLastPage)
    {
        if (isLastPage)
        {
            m_Panel.OverrideButtonsText(m_OriginalConfirmButtonText, m_OriginalCancelButtonText);
        }
        else
        {
            m_Panel.OverrideButtonsText(string.IsNullOrEmpty(m_Data.PanelSettings.NextButtonText) ? Localisation.GetText("Next") : m_Data.PanelSettings.NextButtonText);
        }
    }

    #region panel events
    private void HandleOnConfirmButtonPressed()
    {
        ShowNextTutorial();
    }

    /// <summary>
    /// Shared by the close, cancel and back actions, so each one counts as cancelling the tutorial.
    /// </summary>
    private void HandleOnCloseButtonPressed()
    {
        m_Data.PanelSettings.OnCancelButtonPressedEvent.AttemptInvoke();
        OnTutorialFinished();
    }
    #endregion

    private void OnTutorialFinished()
    {
        m_OwningManager.Pop(null);
    }

    public class Settings
    {
        public int PanelId = -1;
        public Action<int, UIMiniGameProxyComponent.StateNetworkData> OnStateSetupCallback;
        public Action<int, State> OnStatePopCallback;
        public bool BlockNux;
        public Panel_MiniGameTutorial.Settings PanelSettings;

    }
}
