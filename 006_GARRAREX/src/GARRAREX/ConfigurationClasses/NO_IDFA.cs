/*
 * Flags and a popup count, which starts at 3, for the NO_IDFA feature.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class NO_IDFA
    {
        public bool Enabled;
        public int PopupCount = 3;
        public bool AndroidLocationAvacoins;
    }
}
