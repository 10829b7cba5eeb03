/*
 * Builds the settings scroller page for the glass UI theme, with a glass-shadow toggle, one
 * checkmark row per named theme apart from the custom index, and a final "Custom" arrow row whose
 * value is the custom colour's hex. Tapping a row writes straight into EvleNo.GlassTheme, and then
 * Refresh re-syncs every checkmark and the Custom row through SetCellValue. The Custom row opens
 * ThemePicker with Refresh as its change callback, so picker edits show on the page at once. The
 * picker is closed when the page exits.
 */
using System;
using System.Collections.Generic;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Settings;
using UnityEngine;

namespace Valmetix
{
    // Settings > UI theme.
    public static class ThemePages
    {
        public static PageData Theme()
        {
            return new PageData_Scroller(State_Settings.ePage.Valmetix_Theme,
                "Valmetix_Theme", "EvleNo", true, false);
        }
    }

    public class PageState_Theme : PageState_Scroller
    {
        private const string Title = "UI theme";
        private const string GlassCell = "ValmetixTheme_Glass";
        private const string PickCell = "ValmetixTheme_Pick";
        /// <summary>
        /// Theme rows are keyed as this prefix plus the theme's index in Names, and CellCallback
        /// parses the index back out of the key.
        /// </summary>
        private const string ThemePrefix = "ValmetixTheme_";

        protected override void OnEnter()
        {
            base.OnEnter();
            Panel.SetTitle(Title, false);
        }

        protected override void OnResume()
        {
            base.OnResume();
            Panel.SetTitle(Title, false);
            // Re-syncs the rows with the current GlassTheme state each time the page resumes.
            Refresh();
        }

        protected override void OnExit()
        {
            // Closes the picker overlay, which is parented under the panel, before the page's own
            // exit runs.
            ThemePicker.Close();
            base.OnExit();
        }

        protected override void LoadCellData()
        {
            m_ScrollerCellDataList = new List<ScrollerCellData>();
            m_ScrollerCellDataList.Add(new ScrollerCellData_Toggle(GlassCell,
                "Glass shadows", EvleNo.GlassTheme.Enabled, "", false));

            var names = EvleNo.GlassTheme.Names;
            for (var i = 0; i < names.Length; ++i)
            {
                if (i == EvleNo.GlassTheme.CustomIndex)
                    continue; // the custom theme has its own picker row
                m_ScrollerCellDataList.Add(new ScrollerCellData_Checkmark(
                    ThemePrefix + i, names[i],
                    EvleNo.GlassTheme.Theme == i, "", false));
            }

            // The value shown in the row is the text from Swatch(), not a boolean.
            m_ScrollerCellDataList.Add(new ScrollerCellData_ButtonArrow(
                PickCell, "Custom", Swatch(), "", false, false));
        }

        protected override void CellCallback(string cellKey, bool value)
        {
            if (cellKey == GlassCell)
            {
                EvleNo.GlassTheme.Enabled = value;
                SetCellValue(cellKey, value);
            }
        }

        protected override void CellCallback(string cellKey)
        {
            if (cellKey == PickCell)
            {
                ThemePicker.Open(Panel, Refresh);
                return;
            }
            int index;
            // "ValmetixTheme_3" selects theme 3. The glass key also starts with the prefix, but
            // "Glass" fails TryParse, so it is ignored here, and the pick key is handled above.
            if (cellKey.StartsWith(ThemePrefix, StringComparison.Ordinal) &&
                int.TryParse(cellKey.Substring(ThemePrefix.Length), out index))
            {
                // The index comes from keys built in LoadCellData, which never include
                // CustomIndex.
                EvleNo.GlassTheme.Theme = index;
                Refresh();
            }
        }

        // Every checkmark follows the current theme, and the last row follows
        // the current colour.
        private void Refresh()
        {
            var names = EvleNo.GlassTheme.Names;
            for (var i = 0; i < names.Length; ++i)
            {
                if (i == EvleNo.GlassTheme.CustomIndex)
                    continue;
                SetCellValue(ThemePrefix + i,
                    EvleNo.GlassTheme.Theme == i);
            }
            SetCellValue(PickCell, Swatch());
        }

        // The Custom row shows the hex, marked when the custom theme is active.
        private static string Swatch()
        {
            // A custom colour of (1, 0.5, 0) gives "#FF8000". Alpha is left out.
            var hex = "#" + ColorUtility.ToHtmlStringRGB(
                EvleNo.GlassTheme.CustomColor);
            if (EvleNo.GlassTheme.Theme != EvleNo.GlassTheme.CustomIndex)
                return hex;
            return hex + "  (active)";
        }

        // Updates both the stored cell records and any cell on screen.
        private void SetCellValue(string cellKey, object value)
        {
            // Updates every stored record with a matching key, so the value survives the scroller
            // recycling its cells.
            foreach (var data in m_ScrollerCellDataList)
                if (data.CellKey == cellKey)
                    data.SetValue(value);
            UpdateScrollerCellValueOnView(cellKey, value);
        }
    }
}
