namespace GARRAREX.ConfigurationClasses
{
    /// <summary>The crash reporter's settings ("CrashReporterConfig" of the configuration).</summary>
    public class CrashReporterConfig
    {
        /// <summary>Seconds between the game-time samples the crash reports carry.</summary>
        public float game_time_poll_frequency;
    }
}
