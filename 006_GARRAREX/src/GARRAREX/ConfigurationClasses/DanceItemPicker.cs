using System.Collections.Generic;

namespace GARRAREX.ConfigurationClasses
{
    /// <summary>
    /// The dance item picker's settings: whether the live drawer's pose button opens it (enabled)
    /// or the older animation page, the tags its items must carry, its folders, its suggestion
    /// and tag-filter rules, and its localisation keys by id.
    /// </summary>
    public class DanceItemPicker
    {
        public bool enabled;
        public string[] item_picker_required_tags;
        public object[] item_folders;
        public Dictionary<string, object> suggestion;
        public Dictionary<string, object> tag_filters;
        public Dictionary<string, object> loca;
    }
}
