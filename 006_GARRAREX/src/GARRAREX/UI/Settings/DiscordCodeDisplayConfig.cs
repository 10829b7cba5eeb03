/*
 * Carries a single enabled switch and has no behaviour of its own.
 */
namespace GARRAREX.UI.Settings {
    public class DiscordCodeDisplayConfig {
        public bool enabled;
    }
}
