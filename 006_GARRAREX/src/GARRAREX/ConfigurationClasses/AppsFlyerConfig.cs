namespace GARRAREX.ConfigurationClasses
{
    /// <summary>Whether the AppsFlyer SDK is started at all ("AppsFlyerConfig" of the configuration).</summary>
    public class AppsFlyerConfig
    {
        public bool SDKEnabled;
    }
}
