/*
 * Sign-up step that wraps a UsernameComponent: Initialise configures it and hooks its callbacks,
 * its state changes gate the back and continue buttons, and username changes as well as next and
 * back presses are forwarded to the public actions.
 */
using System;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using static GARRAREX.WebService.WebServices;
using TMPro;
using UnityEngine;

public class Panel_NewUserUsername : Panel
{
    [SerializeField] private UsernameComponent m_Username;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtPanelOrder = null;
    [SerializeField] private GARRAREXButton m_BtnBack = null;
    [SerializeField] private GARRAREXButton m_BtnContinue = null;

    public Action OnNextAction;
    public Action OnBackAction;
    public Action OnUsernameAction;

    public UsernameComponent UsernameComponent => m_Username;
    public UsernameData LastProcessedUsernameData => m_Username.LastProcessedUsernameData;
        
    public UsernameComponent.DisplayType DisplayNameType => m_Username.DisplayNameType;

    public void Initialise(UsernameData usernameData, UsernameComponent.DisplayType displayNameType = UsernameComponent.DisplayType.Default, bool showRandomiseButton = true, bool prepopulateUsername = true)
    {
        // The handlers are assigned only after the component's own Initialise has run.
        m_Username.Initialise(usernameData, displayNameType, showRandomiseButton, prepopulateUsername);
        m_Username.OnStateChanged = OnUsernameStateChange;
        m_Username.OnUsernameChanged = OnUsernameSet;

        // Without a prepopulated name, continue starts disabled; only a later state change can
        // enable it again.
        if (prepopulateUsername == false)
        {
            m_BtnContinue.interactable = false;
        }
    }

    public void SetPanelOrder(string panelOrder)
    {
        m_TxtPanelOrder.text = panelOrder;
    }

    /// <summary>
    /// disableNext forces continue off; otherwise continue is enabled only when processed username
    /// data exists and passes Validate. Back visibility follows enable.
    /// </summary>
    private void OnUsernameStateChange(bool enable, bool disableNext)
    {
        m_BtnBack.gameObject.SetActive(enable);

        if (disableNext == true)
        {
            m_BtnContinue.interactable = false;
        }
        else
        {
            m_BtnContinue.interactable = LastProcessedUsernameData != null && LastProcessedUsernameData.Validate() == true;
        }
    }

    private void OnUsernameSet()
    {
        OnUsernameAction.AttemptInvoke();
    }

    public void OnNextPressed()
    {
        OnNextAction.AttemptInvoke();
    }

    public void OnBackPressed()
    {
        OnBackAction.AttemptInvoke();
    }
}
