using FSG.iOSKeychain;
using GARRAREX;

/// <summary>
/// The game's hold on the iOS keychain, where the login token is backed up outside the app so a
/// reinstall can log back in. Initialise checks once at boot whether the keychain can be used.
/// </summary>
public static class KeychainHandler
{
	/// <summary>Whether the keychain could be used when Initialise ran.</summary>
	public static bool IsAvailable { get; private set; }

	public static void Initialise()
	{
		IsAvailable = Keychain.IsExternalStorageAvailable();
		LogService.Log(IsAvailable ? "KeychainHandler: keychain available" : "KeychainHandler: no keychain on this platform");
	}
}
