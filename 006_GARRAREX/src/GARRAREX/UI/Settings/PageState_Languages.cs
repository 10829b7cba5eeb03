/*
 * Lists a fixed set of languages as checkmark cells and marks the one saved under the
 * SavedLanguage player pref. Tapping a different language saves it, sends a
 * SettingsLanguageChanged metric and shows a LanguageRestartMobile popup whose confirm closes the
 * page.
 */
using System.Collections.Generic;
using GARRAREX.Metrics;
using Brivator;
using UnityEngine;

namespace GARRAREX.UI.Settings
{
    public class PageState_Languages : PageState_Scroller
    {
        /// <summary>
        /// Cells appear in this order. Each entry's enum name is both the cell key suffix and the
        /// value saved to PlayerPrefs.
        /// </summary>
        private Localisation.Language[] m_Languages = new Localisation.Language[]
        {
            Localisation.Language.English,
            Localisation.Language.USEnglish,
            Localisation.Language.French,
            Localisation.Language.German,
            Localisation.Language.Italian,
            Localisation.Language.Japanese,
            Localisation.Language.Korean,
            Localisation.Language.Portuguese,
            Localisation.Language.Russian,
            Localisation.Language.Spanish,
            Localisation.Language.ChineseSimplified,
            Localisation.Language.ChineseTraditional,
            Localisation.Language.Indonesian,
            Localisation.Language.Arabic,
        };

        protected override void LoadCellData()
        {
            m_ScrollerCellDataList = new List<ScrollerCellData>();
            for(int i = 0; i < m_Languages.Length; i++)
            {
                m_ScrollerCellDataList.Add(LanguageSelectionData(m_Languages[i]));
            }
        }

        protected override void CellCallback(string cellKey)
        {
            // Cell keys are LanguageSettings_ plus the enum name, so stripping the prefix gives
            // back the value to save; for example, LanguageSettings_French becomes French.
            ChangeLanguage(cellKey.Replace("LanguageSettings_", string.Empty));
        }

        private ScrollerCellData_Checkmark LanguageSelectionData(Localisation.Language language)
        {
            var label = language.ToString();
            var name = Localisation.GetLocalisationLanguageNativeName(language);
            // The cell is checked only when the saved pref equals this language's enum name
            // exactly.
            return new ScrollerCellData_Checkmark(Cysharp.Text.ZString.Format("LanguageSettings_{0}", label), name, PlayerPrefs.GetString("SavedLanguage")
                .Equals(label));
        }

        private void ChangeLanguage(string language)
        {
            var oldLanguage = PlayerPrefs.GetString("SavedLanguage");
            // Tapping the language that is already saved does nothing, so no metric or popup is
            // produced.
            if (oldLanguage != language)
            {
                PlayerPrefs.SetString("SavedLanguage", language);
                // PlayerPrefs.Save writes the pref to storage now instead of leaving it until the
                // application quits.
                PlayerPrefs.Save();

                SettingsLanguageChanged metric = new SettingsLanguageChanged(oldLanguage, language);
                metric.Send();

                var data = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Confirm, null, Brivator.Localisation.GetText("LanguageRestartMobile"), PopCurrentState, null, true);
                data.VisualStyle = PopupData.Style.eTheme.White;
                data.TopData = null;
                data.AutoDismiss = false;
                data.SetSizeToExtraSmall();
                m_Popup = PopupController.Show(data);
            }
        }
    }
}
