using GARRAREX.ConfigurationClasses;

namespace GARRAREX
{
	/// <summary>
	/// The settings the server hands out as restricted entries (cfg/1/restricted_entries), read from
	/// the configuration under their class names. A setting the server has not sent reads as its
	/// empty default (a feature switched off).
	/// </summary>
	public static class RestrictedEntries
	{
		public static PrivacySettings PrivacySettings => Get<PrivacySettings>(nameof(PrivacySettings));

		public static SubscriptionSettings SubscriptionSettings => Get<SubscriptionSettings>(nameof(SubscriptionSettings));

		static T Get<T>(string key) where T : class, new()
		{
			return Services.Configuration.GetValue(key, out T value) && value != null ? value : new T();
		}
	}
}
