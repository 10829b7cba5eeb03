/*
 * Holds video recording settings: per-platform switches, advert suppression while recording,
 * Android and iOS device thresholds, filter-disable lists, an unlock level, iOS live broadcasting
 * and a minimum client version.
 */
using System.Collections.Generic;

namespace GARRAREX.ConfigurationClasses {
	public class VideoRecording {
		public class DeviceLevel {
			public int AverageLevel;
			public int TotalMemory;
			public int CpuMemory;
			public int GpuMemory;
			public bool IsUltraHigh;
		}
		
		public Dictionary<string, bool> enabledPlatforms;
        public Dictionary<string, bool> AdvertsDisabledWhenRecording;
        public DeviceLevel droidDeviceLevels;
        public DeviceLevel iOSDeviceLevels;
        public string[] androidGlobalFilterDisable;
        public string[] iosGlobalFilterDisable;
        public int LevelEnabledAt;
        public bool iOSLiveBroadcasting;
        public int minimum_client_version;
	}
}
