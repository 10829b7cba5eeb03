/*
 * Collects the free-text detail of a report under a title with <username> replaced, and keeps
 * Continue disabled until the input has enough non-space characters. The input field's change and
 * end-edit events both recount the text and update the counter label and the button. Only end-edit
 * stores the text, and Continue forwards that stored text. Initialise must run first so the
 * required count is set.
 */
using System;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.UI.Data;
using GARRAREX.UI.Emoji;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Panel_UserReporting_Details : GARRAREX.UI.Panels.Panel
{
    public Action<string> Action_BtnContinue = null;
    public Action Action_BtnBack = null;

    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtTitle = null;
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtInputDescription = null;
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtInputCount = null;
    [SerializeField]
    private Button m_BtnContinue = null;

    private string m_Username = string.Empty;
    private string m_InputText = string.Empty;
    /// <summary>
    /// This is the minimum number of non-space characters. Zero or less means there is no minimum,
    /// and Continue starts enabled.
    /// </summary>
    private int m_RequiredCharacterCount = 0;

    public void Initialise(string localisation, int textLength, string username)
    {
        m_Username = username;
        ProcessedText title = ProcessedTextFactory.GetProcessedText(Brivator.Localisation.GetText(localisation), true, false);
        title.Text = title.Text.Replace("<username>", m_Username);
        m_TxtTitle.SetProcessedText(title);

        m_RequiredCharacterCount = textLength;
        if (m_RequiredCharacterCount > 0)
        {
            // The required count replaces <count> in the localised description.
            m_TxtInputDescription.text = LocalisationKeys.UserReportDetailsReportDescription.LocaliseWithReplacement("<count>", textLength.ToString());
            m_TxtInputDescription.gameObject.SetActive(true);
            m_BtnContinue.interactable = false;
        }
        else
        {
            m_TxtInputDescription.gameObject.SetActive(false);
            m_BtnContinue.interactable = true;
        }
    }

    public void OnInputValueChanged(string inputText)
    {
        // Recounts on every keystroke. The text is not kept here, only in OnInputEndEdit.
        int numberOfCharacters = TrimInputText(ref inputText);
        m_TxtInputCount.text = numberOfCharacters.ToString();
        m_BtnContinue.interactable = numberOfCharacters >= m_RequiredCharacterCount;
    }

    public void OnInputEndEdit(string inputText)
    {
        int numberOfCharacters = TrimInputText(ref inputText);
        m_TxtInputCount.text = numberOfCharacters.ToString();
        m_BtnContinue.interactable = numberOfCharacters >= m_RequiredCharacterCount;
        // The normalised text is what gets stored, so Continue sends it trimmed and with single
        // spaces.
        m_InputText = inputText;
    }

    /// <summary>
    /// Trims both ends and collapses runs of spaces into one, writing the result back through ref,
    /// then returns the number of characters that are not a space. For example, "  a  b c " becomes
    /// "a b c" and returns 3. Inner tabs or newlines are kept and counted.
    /// </summary>
    private int TrimInputText(ref string inputText)
    {
        inputText = inputText.Trim();
        // The loop is needed because a single Replace pass turns three spaces into two.
        while (inputText.Contains("  "))
        {
            inputText = inputText.Replace("  ", " ");
        }

        int count = 0;
        for (int i = 0; i < inputText.Length; i++)
        {
            if (inputText[i] != ' ')
            {
                count++;
            }
        }
        return count;
    }

    public void OnBtnContinuePressed()
    {
        Action_BtnContinue.AttemptInvoke(m_InputText);
    }

    public void OnBtnBackPressed()
    {
        Action_BtnBack.AttemptInvoke();
    }
}
