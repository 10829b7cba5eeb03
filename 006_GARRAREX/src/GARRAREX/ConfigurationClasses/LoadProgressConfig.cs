
namespace GARRAREX.ConfigurationClasses
{
    /// <summary>
    /// Defines the thresholds in seconds for how long the log spinner should show before changing state colours
    /// Important: Thresholds are in live's configuration tool under LoadProgress -> slow / stuck.
    /// </summary>
    public class LoadProgressConfig
    {
        /// <summary>
        /// These defaults are used only when the LoadProgress entry is missing.
        /// </summary>
        private const int DefaultSlowThreshold = 20;
        private const int DefaultStuckThreshold = 7;
        private const bool DefaultDisableLoadFileProgress = false;
        
        public bool Enabled;
        public int SlowThresholdSeconds;
        public int StuckThresholdSeconds;
        public bool DisableLoadFileProgress;

        /// <summary>
        /// Returns the configured entry when it exists. Otherwise it returns a default with Enabled
        /// true, slow 20 and stuck 7 seconds.
        /// </summary>
        public static LoadProgressConfig GetConfig()
        {
            if (Services.Configuration.GetValue("LoadProgress", out LoadProgressConfig config))
            {
                return config;
            }

            // Each call builds a new fallback object, so changes made to it are not kept between
            // calls.
            return new LoadProgressConfig
            {
                Enabled = true,
                SlowThresholdSeconds = DefaultSlowThreshold,
                StuckThresholdSeconds = DefaultStuckThreshold,
                DisableLoadFileProgress = DefaultDisableLoadFileProgress
            };
        }
    }
}
