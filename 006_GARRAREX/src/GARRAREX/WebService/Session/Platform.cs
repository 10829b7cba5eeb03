using UnityEngine;

namespace GARRAREX.WebService.Session
{
	/// <summary>
	/// What the session code runs in: the engine (with its player prefs to keep a device id in) or
	/// a plain .NET host sharing the code.
	/// </summary>
	public static class Platform
	{
		public static bool IsUnity3D => Application.isPlaying;
	}
}
