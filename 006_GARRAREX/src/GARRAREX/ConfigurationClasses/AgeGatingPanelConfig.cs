namespace GARRAREX.ConfigurationClasses
{
    /// <summary>
    /// The age gate of the login start: a slider (its start, lowest and highest ages) or a date
    /// carousel, and the date of birth the gate starts on, in seconds after 1970-01-01.
    /// </summary>
    public class AgeGatingPanelConfig
    {
        public long InitialDOB;
        public bool SliderEnabled;
        public int SliderAge;
        public int SliderMinAge;
        public int SliderMaxAge;

        /// <summary>
        /// Null when the configuration has no entry, so the caller falls back to its own defaults.
        /// </summary>
        public static AgeGatingPanelConfig GetConfig()
        {
            Services.Configuration.GetValue(nameof(AgeGatingPanelConfig), out AgeGatingPanelConfig value);

            return value;
        }
    }
}
