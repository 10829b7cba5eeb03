/*
 * Supplies the dark theme's styling as fixed values. The panel border, side panel border, title
 * background and button gradient switches are all off. Every value tied to those switches is null,
 * and so are the header background, the header gradient and the tooltip width. What remains are
 * flat colours for the panel, side panel, buttons and text, plus the panel corner image and the
 * button image.
 */
using UnityEngine;

namespace UI.PanelStyles
{
    public class DarkPanelStyle : PanelStyle
    {
        public string PanelBackgroundColour => "#121212";

        public string PanelRoundedCornerImage => "local://Common/roundcorner_30pt";

        public bool HasPanelBorder => false;

        public string PanelBorderGradientBottom => null;

        public string PanelBorderGradientTop => null;

        public string PanelBorderImage => null;

        public string SidePanelColour => "#252324";

        public bool HasSidePanelBorder => false;

        public string SidePanelBorderColour => null;

        public string SidePanelBorderImage => null;

        public bool HasTitleBackground => false;

        public string TitleBackgroundColour => null;

        public string TitleBackgroundImage => null;

        /// <summary>
        /// A flat primary colour is set here, whereas the blue style leaves it null and uses a
        /// gradient pair.
        /// </summary>
        public string PrimaryButtonColour => "#00FFA5";

        public bool HasButtonGradient => false;

        public string PrimaryButtonGradientBottom => null;

        public string PrimaryButtonGradientTop => null;

        public string PrimaryButtonTextColour => "#323232";

        public string SecondaryButtonColour => "#C0C8C6";

        /// <summary>
        /// Uses 12pt button corners, where the blue style uses 20pt.
        /// </summary>
        public string ButtonImage => "local://Common/roundcorner_12pt_full";

        public string HeaderTextColour => "#00FF96";

        public string HeaderBackgroundColour => null;

        public string HeaderGradientColour => null;

        public string HeaderGradientImage => null;

        public string TextColour => "#FFFFFF";

        public float? TooltipWidth => null;
    }
}
