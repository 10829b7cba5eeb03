/*
 * Stores the mouse orbit sensitivity value in LifeSettings and echoes it to its cell; other
 * integer cells are ignored.
 */
namespace GARRAREX.UI.Settings
{
    public class PageState_Mouse : PageState_Scroller
    {
        protected override void CellCallback(string cellKey, int value)
        {
            if(cellKey == "Settings_OrbitSensitivity")
            {
                LifeSettings.MouseOrbitSensitivity = value;
                UpdateScrollerCellValue(cellKey, value);
            }
        }
    }
}
