namespace GARRAREX.ConfigurationClasses
{
    /// <summary>Whether the AppsFlyer SDK is started at all ("AppsFlyerConfig" of the configuration).</summary>
    public class AppsFlyerConfig
    {
        public bool SDKEnabled;
        /// <summary>Whether the game's metric events also go to AppsFlyer (with the SDK enabled).</summary>
        public bool MetricTrackingEnabled;
    }
}
