namespace GARRAREX.ConfigurationClasses
{
    /// <summary>
    /// The room music service's settings: whether it runs, how often (seconds) the owner resends
    /// the play state, and whether the shuffle and repeat controls are offered.
    /// </summary>
    public class AvaBeatsService
    {
        public bool enabled;
        public float heartbeat = 30f;
        public bool IsShuffleAvailable;
        public bool IsRepeatAvailable;
    }
}
