/// <summary>
/// The device's advertising identifier (the IDFA on iOS). It is valid only when the platform gives
/// one that is not all zeros, which it does once the player allows tracking; no platform of this
/// build gives one.
/// </summary>
public static class AdvertisingIdHandler
{
	private const string k_ZeroID = "00000000-0000-0000-0000-000000000000";

	/// <summary>The identifier the platform gave; null while it gave none.</summary>
	public static string AdvertisingID { get; private set; }

	public static bool HasValidAdvertisingID => !string.IsNullOrEmpty(AdvertisingID) && AdvertisingID != k_ZeroID;
}
