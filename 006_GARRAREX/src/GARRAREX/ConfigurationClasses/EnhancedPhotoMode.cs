/*
 * Photo mode feature switches, a high-resolution multiplier defaulting to 2, and per-platform
 * string lists that disable high resolution.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class EnhancedPhotoMode
    {
        public bool greenscreen_enabled;
        public bool highres_enabled;
        public float highres_mult = 2f;
        public bool highlod_enabled;
        public bool hideavakin_enabled;
        public string[] androidHighResDisable;
        public string[] iosHighResDisable;
    }
}
