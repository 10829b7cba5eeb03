/*
 * Two settings pages over ChatTranslation: a chat page with an auto-translate toggle and an arrow
 * cell that opens a known-languages page, which shows one checkmark row per language. Both pages
 * build m_ScrollerCellDataList in LoadCellData and react to presses in CellCallback. Each press
 * writes the new value to ChatTranslation first, then updates the stored cell data and the view.
 * The chat page takes a settings signature when it is entered and compares it when it is exited,
 * so edits made on the languages page in between are covered by that one check.
 */
using System.Collections.Generic;
using GARRAREX.UI.Settings;

namespace Valmetix
{
    // Settings > Chat. The auto-translate flag and the known languages are sent only when
    // something actually changed while the page was open.
    public class PageState_ChatSettings : GARRAREX.UI.Settings.PageState_Scroller
    {
        /// <summary>
        /// These keys tie each cell built in LoadCellData to its branch in CellCallback and to
        /// UpdateCell, so a key changed in one place must be changed in all of them.
        /// </summary>
        private const string AutoTranslateCell = "ValmetixChat_AutoTranslate";
        private const string KnownLanguagesCell = "ValmetixChat_KnownLanguages";

        /// <summary>
        /// Kept from OnEnter to OnExit and not retaken in OnResume, so a visit to the languages
        /// page and back still compares against the state first seen on entry.
        /// </summary>
        private string m_StartSignature;

        protected override void OnEnter()
        {
            m_StartSignature = ChatTranslation.SettingsSignature();
            base.OnEnter();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Coming back from the languages sub-page - refresh the picker's caption.
            UpdateCell(KnownLanguagesCell, ChatTranslation.KnownLanguagesText());
        }

        protected override void OnExit()
        {
            base.OnExit();

            // Plain string comparison, so an edit that is undone before leaving, such as a toggle
            // turned on and then off, gives an equal signature and nothing is sent.
            if (m_StartSignature != ChatTranslation.SettingsSignature())
                ChatTranslation.SendSettings();
        }

        protected override void LoadCellData()
        {
            m_ScrollerCellDataList = new List<ScrollerCellData>
            {
                new ScrollerCellData_Toggle(AutoTranslateCell, "Valmetix_ChatAutoTranslate",
                    ChatTranslation.AutoTranslate, "Valmetix_ChatAutoTranslate_Placeholder",
                    isWhite: true),
                new ScrollerCellData_ButtonArrow(KnownLanguagesCell, "Valmetix_ChatKnownLanguages",
                    ChatTranslation.KnownLanguagesText(), "Valmetix_ChatAutoTranslate_Placeholder",
                    isWhite: true, forceRefreshOnPress: false)
            };
        }

        /// <summary>
        /// Bool overload, used by the toggle; a bool from any other key is ignored.
        /// </summary>
        protected override void CellCallback(string cellKey, bool value)
        {
            if (cellKey == AutoTranslateCell)
            {
                ChatTranslation.AutoTranslate = value;
                UpdateCell(cellKey, value);
            }
        }

        /// <summary>
        /// Press overload with no value; only the arrow cell reacts, by opening the languages page.
        /// </summary>
        protected override void CellCallback(string cellKey)
        {
            if (cellKey == KnownLanguagesCell)
                ChangePageState(State_Settings.ePage.Valmetix_KnownLanguages);
        }

        /// <summary>
        /// Writes the value into every stored cell with that key, then into the visible cell, so
        /// the list and the view hold the same value.
        /// </summary>
        private void UpdateCell(string cellKey, object value)
        {
            foreach (ScrollerCellData data in m_ScrollerCellDataList)
            {
                if (data.CellKey == cellKey)
                    data.SetValue(value);
            }

            UpdateScrollerCellValueOnView(cellKey, value);
        }
    }

    // The picker's page - one checkmark row per language.
    public class PageState_KnownLanguages : GARRAREX.UI.Settings.PageState_Scroller
    {
        private const string CellPrefix = "ValmetixKnown_";

        protected override void LoadCellData()
        {
            m_ScrollerCellDataList = new List<ScrollerCellData>();
            foreach (KeyValuePair<string, string> language in ChatTranslation.Languages())
            {
                m_ScrollerCellDataList.Add(new ScrollerCellData_Checkmark(
                    CellPrefix + language.Key, language.Value,
                    ChatTranslation.KnownLanguages.Contains(language.Key), "", false));
            }
        }

        protected override void CellCallback(string cellKey)
        {
            // Keys without the prefix are ignored, so Substring below always has a full prefix to
            // strip.
            if (!cellKey.StartsWith(CellPrefix))
                return;

            string code = cellKey.Substring(CellPrefix.Length);
            // The new state is the inverse of the current membership: if "es" is known, known
            // becomes false and SetKnown drops it.
            bool known = !ChatTranslation.KnownLanguages.Contains(code);
            ChatTranslation.SetKnown(code, known);

            // The same list-then-view update as UpdateCell on the chat page.
            foreach (ScrollerCellData data in m_ScrollerCellDataList)
            {
                if (data.CellKey == cellKey)
                    data.SetValue(known);
            }

            UpdateScrollerCellValueOnView(cellKey, known);
        }
    }
}
