/*
 * Test state that loads pangrams per language from a JSON resource and shows them on a panel with
 * a language dropdown and a text-index slider. Init fills m_Pangrams, pushes the panel, lists each
 * language as name (code) and draws the first text; panel events then change the two indices and
 * redraw through UpdateState. An exception in Init is logged and pops this state, Quit pops it
 * too, and OnExit pops the panel.
 */
using GARRAREX;
using GARRAREX.UI.Panels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class State_UITestPangrams : State
{
    public struct Pangram
    {
        public string name;
        public string code;
        public string[] text;
    }
    private List<Pangram> m_Pangrams = new List<Pangram>();

    private GARRAREX.UI.Panels.Panel_UITestPangrams m_Panel = null;
	private int m_LanguageIdx = 0;
    private int m_TextIdx = 0;

    protected override void OnEnter()
    {
        try
        {
            Init();
        }
        catch (Exception ex)
        {
            LogService.LogError(ex);
            // This also covers an empty pangram list, since UpdateState indexes the first entry
            // and throws.
            m_OwningManager.Pop(null, true);
        }
    }
    protected override void OnExit()
    {
        if (m_Panel != null)
        {
            Services.UIManager.Pop(m_Panel, true);
        }
    }

    private void Quit()
    {
        m_OwningManager.Pop(null, true);
    }

    private void Init()
    {
        string jsonText = Resources.Load<TextAsset>("UI/Overhaul/Testing/pangrams").text;
        Dictionary<string, object> json = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonText)
            ?? throw new Exception("Failed to load pangrams json");

        JArray pangrams = json["pangrams"] as JArray
            ?? throw new Exception("Failed to parse pangrams");

        // Load pagrams
        for (int i = 0; i < pangrams.Count; i++)
        {
            Pangram pangram = pangrams[i].ToObject<Pangram>();

            // Languages without texts are skipped, so each kept entry has at least one text to
            // show.
            if (pangram.text == null || pangram.text.Length == 0)
            {
                continue;
            }

            m_Pangrams.Add(pangram);
        }

        // Create panel
        m_Panel = Services.UIManager.Push<Panel_UITestPangrams>();

        var options = new List<TMP_Dropdown.OptionData>();
        for (int i = 0; i < m_Pangrams.Count; i++)
        {
            options.Add(new TMP_Dropdown.OptionData($"{m_Pangrams[i].name} ({m_Pangrams[i].code})"));
        }
        m_Panel.InitLanguages(options);

        UpdateState();

        m_Panel.OnLanguageIndexChangedEvent = OnLanguageIndexChanged;
        m_Panel.OnTextIndexChangedEvent = OnTextIndexChanged;
        m_Panel.OnExitEvent = Quit;
        // The back handler calls the same Quit as the panel's exit event.
        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, Quit, true);
    }

    /// <summary>
    /// The slider maximum passed below is the last text index, for example 4 for five texts.
    /// </summary>
    private void UpdateState()
    {
        // Update dropdown
        m_Panel.SetLanguageIndex(m_LanguageIdx);

        // Update slider
        m_Panel.SetTextIndex(m_TextIdx, m_Pangrams[m_LanguageIdx].text.Length - 1);

        // Update text
        m_Panel.SetText(m_Pangrams[m_LanguageIdx].text[m_TextIdx]);
    }

    private void OnLanguageIndexChanged(int value)
    {

        m_LanguageIdx = Mathf.Clamp(value, 0, m_Pangrams.Count - 1);
        // The text index restarts at 0 because the new language may have fewer texts; a dropdown
        // value of 7 with three languages clamps to 2.
        m_TextIdx = 0;

        UpdateState();
    }

    private void OnTextIndexChanged(int value)
    {
        m_TextIdx = Mathf.Clamp(value, 0, m_Pangrams[m_LanguageIdx].text.Length - 1);

        UpdateState();
    }
}
