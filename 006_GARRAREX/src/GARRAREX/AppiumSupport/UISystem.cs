/*
 * The two UI systems, NGUI and UGUI, that Appium support distinguishes.
 */
namespace GARRAREX.AppiumSupport
{
    public enum UISystem
    {
        NGUI,
        UGUI
    }
}
