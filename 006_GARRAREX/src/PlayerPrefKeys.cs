/// <summary>
/// The names the game keeps its device settings under in PlayerPrefs (through PlayerPrefManager).
/// Each key is its own name.
/// </summary>
public static class PlayerPrefKeys
{
	/// <summary>
	/// The constants are in ordinal order, capitals before lower case (DBVersion before
	/// DailyTasksLocalNotificationIDs). PlayerPrefs keys are plain strings, so renaming a constant
	/// is harmless, but changing its value leaves whatever is saved under the old text unread.
	/// </summary>
	public const string AcceptedConsents = "AcceptedConsents";
	public const string AgeVerificationCheckTime = "AgeVerificationCheckTime";
	public const string ApartmentRating = "ApartmentRating";
	public const string ApartmentSorting = "ApartmentSorting";
	/// <summary>
	/// Suffixes such as Key in ConsentLogoutKey are part of the stored name, so the value must keep
	/// them to reach data already saved.
	/// </summary>
	public const string ConsentLogoutKey = "ConsentLogoutKey";
	public const string DBVersion = "DBVersion";
	public const string DailyTasksLocalNotificationIDs = "DailyTasksLocalNotificationIDs";
	public const string HasAskedPreGatingQuestion = "HasAskedPreGatingQuestion";
	public const string HasRequestedNotificationPermissions = "HasRequestedNotificationPermissions";
	public const string LegacyCameraEnabled = "LegacyCameraEnabled";
	public const string LoadProgressAbandoned = "LoadProgressAbandoned";
	public const string Login = "Login";
	public const string LoginMusic = "LoginMusic";
	public const string MaintenanceRegistration = "MaintenanceRegistration";
	public const string MarketFeedLastSeen = "MarketFeedLastSeen";
	public const string MarketFeedRequestCount = "MarketFeedRequestCount";
	public const string MouseOrbitSensitivity = "MouseOrbitSensitivity";
	public const string NativeEComAttemptedPurchaseItemIdKey = "NativeEComAttemptedPurchaseItemIdKey";
	public const string NativeEComAttemptedPurchaseMetricsKey = "NativeEComAttemptedPurchaseMetricsKey";
	public const string OnDemandLifeTimeData = "OnDemandLifeTimeData";
	public const string PetkinInfo = "PetkinInfo";
	public const string PlayersDOB = "PlayersDOB";
	public const string PreregisterKey = "PreregisterKey";
	public const string ProfileNickname = "ProfileNickname";
	public const string QualityLevel = "QualityLevel";
	/// <summary>
	/// PlayerPrefs has no nesting, so QualityLevel and QualityLevelModifiedByUser are independent
	/// entries: deleting one leaves the other in place.
	/// </summary>
	public const string QualityLevelModifiedByUser = "QualityLevelModifiedByUser";
	/// <summary>
	/// Stored under exactly this spelling; any other spelling names a different key, whose reads
	/// return the default.
	/// </summary>
	public const string QualityLevenHintShown = "QualityLevenHintShown";
	public const string SavedLanguage = "SavedLanguage";
	public const string Sound = "Sound";
	public const string SpinnerNotificationId = "SpinnerNotificationId";
	public const string SubscriptionDowngradeKey = "SubscriptionDowngradeKey";
	public const string SubscriptionSteamKey = "SubscriptionSteamKey";
	public const string UpdateAvailable = "UpdateAvailable";
	public const string WSDeviceID = "WSDeviceID";
	/// <summary>
	/// AppRateAnswered is kept in PostLevelUpPanelController rather than here, so a new constant
	/// must not take that value or it would share that entry.
	/// </summary>
	public const string WritePermission = "WritePermission";
}
