using System;
using UnityEngine;

/// <summary>
/// What this build is: its version ("major.minor.revision", the player's version without a
/// fourth part), its build number (the fourth part, "0" when there is none) and the store it was
/// made for (the AMAZON, GPG and STEAM build symbols).
/// </summary>
public static class BuildData
{
#if AMAZON
	public const bool Amazon = true;
#else
	public const bool Amazon = false;
#endif
#if GPG
	public const bool GPG = true;
#else
	public const bool GPG = false;
#endif
#if STEAM || STEAMWORKS_WIN
	public const bool Steam = true;
#else
	public const bool Steam = false;
#endif

	static string[] VersionParts => (Application.version ?? string.Empty).Split('.');

	public static string BuildVersion
	{
		get
		{
			string[] parts = VersionParts;
			return string.Join(".", parts, 0, Math.Min(parts.Length, 3));
		}
	}

	public static string BuildNumber
	{
		get
		{
			string[] parts = VersionParts;
			return parts.Length > 3 ? parts[3] : "0";
		}
	}

	public static int VersionMajor => VersionPart(0);

	public static int VersionMinor => VersionPart(1);

	static int VersionPart(int index)
	{
		string[] parts = VersionParts;
		return parts.Length > index && int.TryParse(parts[index], out int value) ? value : 0;
	}
}
