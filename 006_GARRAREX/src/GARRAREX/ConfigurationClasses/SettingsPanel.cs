/*
 * Holds restricted pages and cells for the settings panel as untyped dictionaries, with
 * SettingsPanelProcessor attached through the ConfigurationItemProcessor attribute.
 */
using System.Collections.Generic;
using GARRAREX.ConfigurationClasses.Utility;

namespace GARRAREX.ConfigurationClasses {
    [ConfigurationItemProcessor(typeof(SettingsPanelProcessor))]
    public class SettingsPanel {
        public Dictionary<string, object> RestrictedPages;
        public Dictionary<string, object> RestrictedCells;
    }
}
