/*
 * Handles the submit step. It keeps the Submit button disabled during a countdown whose remaining
 * seconds appear on the button label, and passes Continue and Back to callbacks set by the owner.
 */
using System;
using System.Collections;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Panel_UserReporting_Submit : GARRAREX.UI.Panels.Panel
{
    public Action Action_BtnContinue = null;
    public Action Action_BtnBack = null;

    [SerializeField]
    private GARRAREXButton m_BtnSubmit = null;
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtSubmitLabel = null;
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtDescription = null;
    
    public void Initialise(int countDown)
    {
       // Zero or a negative value means no wait: the button is enabled at once with the plain
       // label.
       if (countDown > 0)
        {
            m_BtnSubmit.interactable = false;
            StartCoroutine(CountDownCoroutine(countDown));
        }
        else
        {
            m_BtnSubmit.interactable = true;
            m_TxtSubmitLabel.text = Brivator.Localisation.GetText("NF_Submit");
        }
    }

    public void SetDescriptionText(string description)
    {
        m_TxtDescription.text = description;
    }

    /// <summary>
    /// Shows the label with the remaining count, then waits one second per step. With countDown 3
    /// the label reads 3, 2 and then 1 over three seconds, after which the count is dropped from
    /// the label and the button is enabled.
    /// </summary>
    private IEnumerator CountDownCoroutine(int countDown)
    {
        while (countDown > 0)
        {
            m_TxtSubmitLabel.text = ZString.Format("{0} ({1})", Brivator.Localisation.GetText("NF_Submit"), countDown.ToString());
            countDown--;
            yield return new WaitForSeconds(1.0f);
        }
        m_BtnSubmit.interactable = true;
        m_TxtSubmitLabel.text = Brivator.Localisation.GetText("NF_Submit");
    }

    public void OnBtnContinuePressed()
    {
        Action_BtnContinue.AttemptInvoke();
    }

    public void OnBtnBackPressed()
    {
        Action_BtnBack.AttemptInvoke();
    }
}
