/*
 * Shows the last step of a report, with a localised description and optional block-user and
 * external-link buttons, and passes each button press to a public callback that the owner assigns.
 * Initialise sets the text and chooses which button is visible. The two buttons are never shown
 * together.
 */
using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;

public class Panel_UserReporting_Completed : GARRAREX.UI.Panels.Panel
{
    public Action Action_BtnClosed = null;
    public Action Action_BtnExternalLink = null;
    public Action Action_BtnBlocked = null;

    [UnityEngine.SerializeField] private GARRAREXTextMeshProUGUI m_Txt_Description = null;
    [UnityEngine.SerializeField] private GARRAREXButton m_BtnBlockUser = null;
    [UnityEngine.SerializeField] private GARRAREXButton m_BtnExternalLink = null;

    public void Initialise(string localisation, bool blockVisible, bool externalLink)
    {
        SetTextDescription(localisation);
        m_BtnBlockUser.gameObject.SetActive(blockVisible);
        // The link button shows only when blocking is hidden. For example, blockVisible true with
        // externalLink true shows just the block button.
        m_BtnExternalLink.gameObject.SetActive(!blockVisible && externalLink);
    }

    public void SetTextDescription(string localisation)
    {
        m_Txt_Description.SetText(Brivator.Localisation.GetText(localisation));
    }

    public void SetBlockButtonInteraction(bool interactable)
    {
        m_BtnBlockUser.interactable = interactable;
    }

    public void OnBtnClosedPressed()
    {
        Action_BtnClosed.AttemptInvoke();
    }

    public void OnBtnExternalLinkPressed()
    {
        Action_BtnExternalLink.AttemptInvoke();
    }

    public void OnBtnBlockUserPressed()
    {
        Action_BtnBlocked.AttemptInvoke();
    }
}
