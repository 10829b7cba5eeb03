/*
 * Daily bonus panel variant that only appears in the game panel location.
 */
namespace GARRAREX.UI.Panels
{
    public class Panel_RewardsOverview : Panel_DailyBonus
    {
        public override ePanelLocation PanelLocation => ePanelLocation.Game;
    }
}
