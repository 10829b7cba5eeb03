/*
 * Holds the step type enumeration, the dictionary key names that TutorialStep reads from step
 * configuration, and the timing constant used by its polling waits.
 */
namespace GARRAREX.Tutorial
{
    public partial class TutorialStep
    {
        /// <summary>
        /// None also marks steps that are disabled or whose type didn't parse, and IsValid returns
        /// false for it.
        /// </summary>
        public enum TutorialType
        {
            None,
            Button,
            Image,
            Info,
            HitArea,
            Reward,
        }

        public const string EnabledKey            = "Enabled";
        public const string ActionKey             = "Action";
        public const string TypeKey               = "Type";
        public const string LocalisationKey       = "Localisation";
        public const string MetricKey             = "Metric";
        public const string SettingsKey           = "Settings";
        public const string OutlineShowKey        = "OutlineShow";
        public const string OutlineAnimateKey     = "OutlineAnimate";
        public const string FullScreenKey         = "FullScreen";
        public const string TooltipKey            = "Tooltip";
        public const string DeeplinkKey           = "Deeplink";
        public const string RewardKey             = "Reward";
        public const string PanelKey              = "Panel";
        public const string ComponentKey          = "Component";
        public const string TagKey                = "Tag";

        private const string TutorialSpinner = "TutorialSpinner";
        /// <summary>
        /// Pause in milliseconds between lookups in the panel and component wait loops.
        /// </summary>
        private const int DELAY_TIME = 100;
    }
}
