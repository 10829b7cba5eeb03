/*
 * Holds the tutorial settings from the TutorialConfigV6 entry, with static helpers that gate the
 * news feed and daily coins on the session count.
 */
namespace GARRAREX.ConfigurationClasses {
	public class TutorialConfig {
		public class MiniumumSessionsRequired
		{
			public int NewsFeed;
			public int DailyCoin;
		}
		
		public string TutorialURL;
		public int TutorialVersion;
		public string InSceneDeeplink;
		public bool IgnoreBootDeeplink;
		public bool AllowBackButton;
		public MiniumumSessionsRequired MinSessionsRequired;

		public bool HasTutorialURL => !string.IsNullOrEmpty(TutorialURL);
		/// <summary>
		/// Hides while SessionCount is at or below the configured minimum; for example, a minimum
		/// of 2 hides sessions 0 to 2. With no config the lifted comparison against null is false.
		/// With no MinSessionsRequired the -1 default hides nothing for counts of 0 or more.
		/// HideDailyCoins works the same way.
		/// </summary>
		public static bool HideNewsFeed => Services.UserStats.SessionCount <= GetConfig()?.NewsFeedMinSession;
		private int NewsFeedMinSession => MinSessionsRequired?.NewsFeed ?? -1;
		public static bool HideDailyCoins => Services.UserStats.SessionCount <= GetConfig()?.DailyCoinMinSession;
		private int DailyCoinMinSession => MinSessionsRequired?.DailyCoin ?? -1;
		public static bool IsBootDeeplinkDisabled => GetConfig()?.IgnoreBootDeeplink ?? false;

		/// <summary>
		/// An absent config gives an empty string here, but a present config can still return a
		/// null InSceneDeeplink.
		/// </summary>
		public static string GetInSceneDeeplink() {
			var config = GetConfig();
			return config != null ? config.InSceneDeeplink : string.Empty;
		}

		public static TutorialConfig GetConfig() {
			if (Services.Configuration.GetValue<TutorialConfig>("TutorialConfigV6", out var config)) {
				return config;
			}
			
			LogService.LogError("Error: TutorialConfig not found");
			return null;
		}
	}
}
