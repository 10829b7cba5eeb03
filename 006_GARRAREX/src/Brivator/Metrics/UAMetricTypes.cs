/*
 * Holds the keys of the per-user counts dictionary. Every name except None gets a default in
 * LoadMetricAmounts, and FirstAppOpenTime and LastAppOpenTime hold Unix seconds rather than
 * counts. They are static readonly fields, not const, so they cannot be used as switch case labels
 * or attribute arguments.
 */
namespace Brivator.Metrics
{
    public class UAMetricTypes
    {
        public static readonly string None = "None";
        public static readonly string Friends = "Friends";
        public static readonly string SpaceTravel = "SpaceTravel";
        public static readonly string ChatMessages = "ChatMessages";
        public static readonly string Mails = "Mails";
        public static readonly string AppOpens = "AppOpens";
        public static readonly string Levels = "Levels";
        public static readonly string Coins = "Coins";
        public static readonly string FirstAppOpenTime = "FirstAppOpenTime";
        public static readonly string LastAppOpenTime = "LastAppOpenTime";
        public static readonly string ConsecutiveDailyAppOpens = "ConsecutiveDailyAppOpens";
        public static readonly string AdsWatched = "AdsWatched";
        public static readonly string StylesSaved = "StylesSaved";
        public static readonly string EventsJoined = "EventsJoined";
        public static readonly string BuildMachinesCompleted = "BuildMachinesCompleted";
        public static readonly string DailyTaskRewardClaimed = "DailyTaskRewardClaimed";
        public static readonly string InAppPurchases = "InAppPurchases";
    }
}
