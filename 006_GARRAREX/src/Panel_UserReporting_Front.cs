/*
 * Shows the opening step of the reporting flow with a title and a description, and passes Back,
 * Report and Exit presses to callbacks set by the owner. SetupInformationButtons turns it into an
 * information-only screen where only Exit is visible.
 */
using System;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;

public class Panel_UserReporting_Front : GARRAREX.UI.Panels.Panel
{
    [Header("Text Components")]
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtTitle = null;
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtDescription = null;

    [Header("Button Components")]
    [SerializeField]
    private GameObject m_BtnBack = null;
    [SerializeField]
    private GameObject m_BtnReport = null;
    [SerializeField]
    private GameObject m_BtnExit = null;

    public Action Action_BtnBack = null;
    public Action Action_BtnContinue = null;
    public Action Action_BtnExit = null;

    public void SetText(string title, string description)
    {
        // Each argument may be a localisation key or ready text. A known key is looked up;
        // anything else is shown as given.
        m_TxtTitle.text =  Brivator.Localisation.IsKeyLocalised(title) ? Brivator.Localisation.GetText(title) : title;
        m_TxtDescription.text =  Brivator.Localisation.IsKeyLocalised(description) ? Brivator.Localisation.GetText(description) : description;
    }

    public void EnableBackButton()
    {
        // Only Back is switched on here. Report and Exit keep whatever state they already have.
        m_BtnBack.SetActive(true);
    }

    public void SetupInformationButtons()
    {
        m_BtnBack.SetActive(false);
        m_BtnExit.SetActive(true);
        m_BtnReport.SetActive(false);
    }
    
    public void OnBtnBackPressed()
    {
        Action_BtnBack.AttemptInvoke();
    }

    public void OnBtnReportUserPressed()
    {
        Action_BtnContinue.AttemptInvoke();
    }

    public void OnBtnExitPressed()
    {
        Action_BtnExit.AttemptInvoke();
    }
}
