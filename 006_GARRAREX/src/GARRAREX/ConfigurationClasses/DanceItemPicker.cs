namespace GARRAREX.ConfigurationClasses
{
    /// <summary>
    /// Whether the live drawer's pose button opens the dance item picker (enabled) or the older
    /// animation page.
    /// </summary>
    public class DanceItemPicker
    {
        public bool enabled;
    }
}
