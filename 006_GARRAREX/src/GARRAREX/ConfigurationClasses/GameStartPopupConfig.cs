/*
 * Start-of-game popup switches read from the "GameStartPopup" item through two static helpers with
 * opposite defaults.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class GameStartPopupConfig
    {
        public bool ProcessNewUserReward = true;
        public bool ShowDailyTasks = false;

        /// <summary>
        /// Opt-in: false when the item is missing, otherwise the configured flag.
        /// </summary>
        public static bool CanShowDailyTasks()
        {
            return Services.Configuration.GetValue("GameStartPopup", out GameStartPopupConfig config) && config.ShowDailyTasks;
        }

        /// <summary>
        /// Opt-out: true when the item is missing, otherwise the configured flag.
        /// </summary>
        public static bool CanProcessNewUserReward()
        {
            return !Services.Configuration.GetValue("GameStartPopup", out GameStartPopupConfig config) || config.ProcessNewUserReward;
        }
    }
}
