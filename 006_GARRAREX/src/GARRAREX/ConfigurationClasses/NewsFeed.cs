/*
 * News feed settings read from the NewsFeed entry, with platform and device-level checks that gate
 * the feed. GetConfig logs an error and returns null when the entry is missing, so callers must
 * check for null.
 */
using System;
using System.Collections.Generic;
using GARRAREX.WebService;
using UnityEngine;
using Type = System.Type;

namespace GARRAREX.ConfigurationClasses
{
    public class NewsFeed
    {
        public Dictionary<string, bool> enabledPlatforms;
        public Dictionary<string, bool> enabledLocales;
        public Dictionary<string, string> localeMap;
        public int minimumDeviceLevel;

        public string relative_baseURI;
        public string baseURI;
        public float postLifeTime;

        public NewsFeed.Reporting reporting;
        public NewsFeed.Commenting commenting;

        public bool IsPlatformEnabled()
        {
            // A null platform name is looked up as "Unknown", so configuration can control that
            // case under that key.
            string platformName = Brivator.Hub.GetPlatformName() ?? "Unknown";

            // A platform without an entry counts as disabled.
            return enabledPlatforms.GetValueOrDefault(platformName, false);
        }

        public bool IsMinimumDeviceLevel()
        {
            // Casts the minimum to eDeviceLevel only so the log shows a readable level name.
            LogService.Log($"News Feed Level : {DeviceIdentifier.Info.CpuMemory} Min Level : {(DeviceIdentifier.eDeviceLevel)minimumDeviceLevel}");
            // Level 0 always passes. Example: with minimumDeviceLevel 2, level 1 fails while
            // levels 0 and 3 pass.
            return ((int)DeviceIdentifier.Info.CpuMemory == 0) || ((int)DeviceIdentifier.Info.CpuMemory >= minimumDeviceLevel);
        }

        public static NewsFeed GetConfig()
        {
            if (Services.Configuration.GetValue("NewsFeed", out NewsFeed config))
            {
                return config;
            }

            LogService.LogError("Error: NewsFeed not found");
            return null;
        }

        public class Reporting
        {
            public Dictionary<string, object> posts;
            public Dictionary<string, object> comments;
        }

        public class Commenting
        {
            public Dictionary<string, object> posts;
        }
    }
}
