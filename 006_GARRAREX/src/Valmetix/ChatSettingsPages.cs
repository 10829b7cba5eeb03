/*
 * Builds the two scroller page descriptors for chat settings and known languages; they share their
 * first text argument and the same two flags.
 */
namespace Valmetix
{
    using GARRAREX.UI.Settings;

    public static class ChatSettingsPages
    {
        public static PageData ChatSettings()
        {
            return new PageData_Scroller(State_Settings.ePage.Valmetix_ChatSettings, __jb_protection._d("", 45948, 172), __jb_protection._d("", 8507, 173), true, false);
        }

        public static PageData KnownLanguages()
        {
            return new PageData_Scroller(State_Settings.ePage.Valmetix_KnownLanguages, __jb_protection._d("", 45948, 172), __jb_protection._d("", 27894, 174), true, false);
        }
    }
}
