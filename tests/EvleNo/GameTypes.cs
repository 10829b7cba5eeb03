using System.Collections;
using System.Collections.Generic;

// The settings pages EvleNo reaches by name: the game's controls page, and stand-ins of the quality page types that
// UltraQuality reaches in the page's own assembly.

namespace Avakin.UI.List
{
    public sealed class SettingsListRowCellSettingPreset
    {
        public SettingsListRowCellSettingPreset(string key, string title, bool selected, string icon, bool enabled)
        {
            Key = key;
            Selected = selected;
        }

        public string Key { get; }
        public bool Selected { get; private set; }
        public void SetSelectedOn(bool on) => Selected = on;
    }
}

namespace Tests.EvleNo
{
    public static class ControlsPage
    {
        /// <summary>The game's controls page as PageDataFactory has set its rows (none here), before Attach.</summary>
        public static GARRAREX.UI.Settings.PageData_Scroller Empty()
        {
            var page = new GARRAREX.UI.Settings.PageData_Scroller(State_Settings.ePage.Tab_Controls, "SteamSettings", string.Empty, false, true);
            typeof(GARRAREX.UI.Settings.PageData_Scroller).GetField("m_ScrollerCellDataList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(page, new List<GARRAREX.UI.Settings.ScrollerCellData>());
            return page;
        }
    }

    public sealed class QualityPage
    {
        public readonly IList _rows = new List<object>();
        public int updates;

        public void UpdateList() => updates++;
    }
}
