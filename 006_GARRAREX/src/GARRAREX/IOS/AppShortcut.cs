/*
 * RegisterAppShortcutItems always returns false and registers none of the items.
 */
namespace GARRAREX.IOS
{
    public class AppShortcut
    {
        private const string DLL_NAME = "__Internal";

        public static bool RegisterAppShortcutItems(params AppShortcutItem[] lItemList)
        {
            return false;
        }
    }
}
