using Brivator;
using UnityEngine;

/// <summary>
/// Which avakin quality setting (a name from Avakin.AvakinSettings) each use of an avatar gets:
/// the front end's previews, the player's own avatar in a room, and everyone else's.
/// Initialise picks them for the device: with little memory every avatar uses the default
/// setting, and others in a room never get more than that.
/// </summary>
public static class QualityOptions
{
	/// <summary>Devices with less memory than this (MB) keep every avatar at the default setting.</summary>
	private const int k_LowMemoryMB = 3072;

	public static string FrontEndAvakinSettings { get; private set; } = "FrontEnd";
	public static string LiveAvakinSelf { get; private set; } = "LiveSelf";
	public static string LiveAvakinOthers { get; private set; } = "LiveOthers";

	public static void Initialise()
	{
		bool lowMemory = SystemInfo.systemMemorySize > 0 && SystemInfo.systemMemorySize < k_LowMemoryMB;
		FrontEndAvakinSettings = lowMemory ? Avakin.DEFAULT_SETTINGS : "FrontEnd";
		LiveAvakinSelf = lowMemory ? Avakin.DEFAULT_SETTINGS : "LiveSelf";
		LiveAvakinOthers = "LiveOthers";
	}
}
