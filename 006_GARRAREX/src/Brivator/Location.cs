using System;
using System.Globalization;
using Cysharp.Threading.Tasks;
using GARRAREX;

namespace Brivator
{
	/// <summary>
	/// Where the player is, as far as the game needs it: his country (two letters), and latitude
	/// and longitude when known. LocateUser takes the country of the device's region settings and
	/// raises UserLocatedEventHandler, or UserLocationFailedEventHandler when the device names no
	/// region, at the next frame (as a lookup answers later), so a caller may listen after asking.
	/// </summary>
	public static class Location
	{
		public class LocationEventAgs : EventArgs
		{
			public string CountryCode { get; }

			public LocationEventAgs(string countryCode)
			{
				CountryCode = countryCode;
			}
		}

		/// <summary>The invariant culture's region: the device names none.</summary>
		const string NoRegion = "IV";

		static bool s_Located;

		public static event EventHandler<LocationEventAgs> UserLocatedEventHandler;
		public static event EventHandler UserLocationFailedEventHandler;

		public static string CountryCode { get; private set; } = string.Empty;
		/// <summary>Degrees; 0 while unknown (the device's position is not read).</summary>
		public static float Latitude { get; private set; }
		public static float Longitude { get; private set; }

		public static bool UserLocated() => s_Located;

		public static void LocateUser()
		{
			if (!s_Located)
			{
				string region = null;
				try
				{
					region = RegionInfo.CurrentRegion.TwoLetterISORegionName;
				}
				catch (ArgumentException e)
				{
					LogService.LogError($"Location: {e.Message}");
				}
				if (string.IsNullOrEmpty(region) || region == NoRegion)
				{
					PlayerLoopHelper.Post(PlayerLoopTiming.Update, () => UserLocationFailedEventHandler?.Invoke(null, EventArgs.Empty));
					return;
				}
				CountryCode = region;
				s_Located = true;
			}
			PlayerLoopHelper.Post(PlayerLoopTiming.Update, () => UserLocatedEventHandler?.Invoke(null, new LocationEventAgs(CountryCode)));
		}
	}
}
