using System.Collections;
using System.Collections.Generic;

// Stand-ins of the game's settings page types that EvleNo reaches by name in the page's own assembly.

public sealed class generic_slider_cell
{
    public generic_slider_cell(string key, string title, List<string> labels, string icon, int value, int maximum, float width, bool locked)
    {
        this.key = key;
        this.labels = labels;
        this.value = value;
        this.maximum = maximum;
    }

    public string key { get; }
    public List<string> labels { get; }
    public int value { get; }
    public int maximum { get; }
    public bool fromServer { get; private set; } = true;
}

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
    public sealed class ControlsPage
    {
        public IList cells { get; } = new List<object>();
    }

    public sealed class QualityPage
    {
        public readonly IList _rows = new List<object>();
        public int updates;

        public void UpdateList() => updates++;
    }
}
