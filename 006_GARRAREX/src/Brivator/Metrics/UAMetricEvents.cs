/*
 * Holds the milestone names, used as keys in the predicate map and in the stored map of fired
 * events, and passed to each tracker to get its own event name. The suffix gives the threshold the
 * predicate checks; for example, LevelFive compares against a Levels count of 5.
 */
namespace Brivator.Metrics
{
    public class UAMetricEvents
    {
        public const string FriendsThree = "FriendsThree";
        public const string TravelThree = "TravelThree";
        public const string ChatTen = "ChatTen";
        public const string MailThree = "MailThree";
        public const string OpenAppThree = "OpenAppThree";
        public const string LevelTwo = "LevelTwo";
        public const string LevelThree = "LevelThree";
        public const string LevelFive = "LevelFive";
        public const string LevelTen = "LevelTen";
        public const string ConsecutiveDailyAppOpensThree = "ConsecutiveDailyAppOpensThree";
        public const string StylesSavedFive = "StylesSavedFive";
        public const string EventsJoinedOne = "EventsJoinedOne";
        public const string BuildMachinesCompletedOne = "BuildMachinesCompletedOne";
        public const string DailyTaskRewardClaimedOne = "DailyTaskRewardClaimedOne";
        public const string InAppPurchasesOne = "InAppPurchasesOne";
    }
}
