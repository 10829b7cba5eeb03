namespace GARRAREX.ConfigurationClasses
{
	/// <summary>
	/// AudioMob's skippable audio adverts between scenes, from the configuration entry of this
	/// class's name: whether they play and how far apart.
	/// </summary>
	public class AudioMobSkippableConfig
	{
		public bool Enabled;
		public bool ShowToSubscribers;
		public int SecondsSinceLastAdShownInitial;
		public int SecondsSinceLastAdShownSubsequent;
		public int DaysSinceLastPurchase;
		public int DaysSinceAccountCreation;

		/// <summary>
		/// Null when the configuration has no such entry.
		/// </summary>
		public static AudioMobSkippableConfig GetConfig()
		{
			return Services.Configuration.GetValue(nameof(AudioMobSkippableConfig), out AudioMobSkippableConfig config) ? config : null;
		}

		/// <summary>
		/// Sets only the switch and hands back this config, for the fallback when none is given.
		/// </summary>
		public AudioMobSkippableConfig SetDefault(bool enabled)
		{
			Enabled = enabled;
			return this;
		}
	}

	/// <summary>
	/// AudioMob's rewarded audio advert that gives gems.
	/// </summary>
	public class AudioMobVacuumGemsConfig
	{
		public bool Enabled;

		public AudioMobVacuumGemsConfig SetDefault(bool enabled)
		{
			Enabled = enabled;
			return this;
		}
	}

	/// <summary>
	/// AudioMob's rewarded audio advert offered among the earn-coins offers.
	/// </summary>
	public class AudioMobEarnCoinsConfig
	{
		public bool Enabled;

		public AudioMobEarnCoinsConfig SetDefault(bool enabled)
		{
			Enabled = enabled;
			return this;
		}
	}

	/// <summary>
	/// AppLovin's interstitial adverts, from the "AppLovin_InterstitialConfig" entry: whether they
	/// show and the waits that keep them from new, paying or recently served players.
	/// </summary>
	public class AppLovinInterstitialConfig
	{
		public bool Enabled;
		public int DaysSinceAccountCreation;
		public int DaysSinceLastPurchase;
		public int SecondsSinceLastAdShown;
		public int SecondsSinceLastAudioMobAdShown;

		/// <summary>
		/// A missing entry gives a config with interstitials off.
		/// </summary>
		public static AppLovinInterstitialConfig GetConfig()
		{
			return Services.Configuration.GetValue("AppLovin_InterstitialConfig", out AppLovinInterstitialConfig config) && config != null ? config : new AppLovinInterstitialConfig();
		}
	}
}
