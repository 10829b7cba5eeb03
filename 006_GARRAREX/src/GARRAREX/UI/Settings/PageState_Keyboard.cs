/*
 * Stores the keyboard orbit and pan sensitivity values in LifeSettings and echoes each back to its
 * cell; other integer cells are ignored.
 */
namespace GARRAREX.UI.Settings
{
    public class PageState_Keyboard : PageState_Scroller
    {
        protected override void CellCallback(string cellKey, int value)
        {
            if(cellKey == "Settings_KeyboardRotSensitivity")
            {
                LifeSettings.KbdOrbitSensitivity = value;
                UpdateScrollerCellValue(cellKey, value);
            }
            else if(cellKey == "Settings_KeyboardPanSensitivity")
            {
                LifeSettings.KbdPanSensitivity = value;
                UpdateScrollerCellValue(cellKey, value);
            }
        }
    }
}
