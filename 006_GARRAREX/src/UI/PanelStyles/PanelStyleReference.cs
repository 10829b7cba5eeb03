/*
 * Maps each panel style enum value to one shared style instance. Default and White map to null, so
 * callers must handle a null style. Any value left out of the table makes the indexer throw
 * KeyNotFoundException.
 */
using System.Collections.Generic;

namespace UI.PanelStyles
{
    public static class PanelStyleReference
    {
        private static readonly Dictionary<EPanelStyles, PanelStyle> PanelStyles = new Dictionary<EPanelStyles, PanelStyle>
        {
            { EPanelStyles.Default, null },
            { EPanelStyles.Blue, new BluePanelStyle() },
            { EPanelStyles.White, null },
            { EPanelStyles.Dark, new DarkPanelStyle() },
        };

        public static PanelStyle GetPanelStyle(EPanelStyles ePanelStyles) => PanelStyles[ePanelStyles];
    }
}
