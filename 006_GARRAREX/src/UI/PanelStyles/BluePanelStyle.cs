/*
 * Supplies the blue theme's panel styling as fixed values: hex colour strings and local image
 * paths for rounded corners, edges and faded gradients. It turns on the panel border, side panel
 * border and title background, and gives the primary button a two-colour gradient instead of a
 * flat colour. The title background colour carries an eight-digit value, which includes an alpha
 * pair.
 */
using UnityEngine;

namespace UI.PanelStyles
{
    public class BluePanelStyle : PanelStyle
    {
        public string PanelBackgroundColour => "#16172E";

        public string PanelRoundedCornerImage => "local://Common/roundcorner_30pt";

        public bool HasPanelBorder => true;

        public string PanelBorderGradientBottom => "#8E348E";

        public string PanelBorderGradientTop => "#284074";

        public string PanelBorderImage => "local://Common/roundcorner_30pt_edge";

        public string SidePanelColour => "#16172E";

        public bool HasSidePanelBorder => true;

        public string SidePanelBorderColour => "#284075";

        public string SidePanelBorderImage => "local://Common/roundcorner_30pt_edge";

        public bool HasTitleBackground => true;

        public string TitleBackgroundColour => "#305294CC";

        public string TitleBackgroundImage => "local://Common/FadedGradient";

        /// <summary>
        /// Left null while HasButtonGradient is true and the bottom and top gradient colours below
        /// are set.
        /// </summary>
        public string PrimaryButtonColour => null;

        public bool HasButtonGradient => true;

        public string PrimaryButtonGradientBottom => "#00FFA5";

        public string PrimaryButtonGradientTop => "#00FFFF";

        public string PrimaryButtonTextColour => "#000000";

        public string SecondaryButtonColour => "#B0B4B5";

        public string ButtonImage => "local://Common/roundcorner_20pt_full";

        public string HeaderTextColour => "#00F7FF";
            
        public string HeaderBackgroundColour => "#16172E";

        public string HeaderGradientColour => "#253669";

        public string HeaderGradientImage => "local://Common/FadedGradient";

        public string TextColour => "#FFFFFF";

        /// <summary>
        /// Nullable; this style gives tooltips a width of 400, while the dark style leaves it null.
        /// </summary>
        public float? TooltipWidth => 400f;
    }
}
