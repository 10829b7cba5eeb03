namespace GARRAREX.ConfigurationClasses {
    public class SFSSetup {
        /// <summary>
        /// "true"  => WSS  (secure websockets - "port collision")
        /// "false" => WS (websockets)
        /// </summary>
        public bool use_alternative_ssl;
        
        /// <summary>
        /// Timeout used when entering a scene; it is 15 if configuration does not set it.
        /// </summary>
        public float scene_enter_timeout = 15.0f;
    }
}
