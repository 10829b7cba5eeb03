namespace GARRAREX.ConfigurationClasses {
    /// <summary>
    /// This is the key for a json file in StreamingAssets that controls which news key the app will fetch
    /// </summary>
    public class Versions {

        /// <summary>
        /// This is the current challenge key that must match the client to enable challenge logic.
        /// </summary>
        public int Challenge;

        /// <summary>
        /// This is the current news key that must match the client and webapi to be enabled 
        /// </summary>
        public int News;
        
        public int Hub;
        
        /// <summary>
        /// SchedulePush, FourteenReward and presence start as true when not configured.
        /// </summary>
        public bool SchedulePush = true;

        public bool FourteenReward = true;

        public bool presence = true;

        public bool ReportGrab;

        public bool DateTimeCheck;

        /// <summary>
        /// Nullable, so an unset value can be told apart from false.
        /// </summary>
        public bool? iap_fallback;

        public bool? AutoNewsLetter;
    }
}
