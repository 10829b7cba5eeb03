/*
 * Popup timing, priority, placement rules and platform gating, read from the OnDemandPopups entry.
 * GetConfig returns null when that entry is missing.
 */
using System.Collections.Generic;
using GARRAREX.WebService;
using UnityEngine;
using GARRAREX.Utils;

namespace GARRAREX.ConfigurationClasses
{
    public class OnDemandPopups
    {
        public Dictionary<string, bool> enabledPlatforms;
        public int time_between_popups;
        public int priority_ignore_time;
        public Dictionary<string, string> placement_rules;

        public static OnDemandPopups GetConfig()
        {
            if (Services.Configuration.GetValue("OnDemandPopups", out OnDemandPopups config))
            {
                return config;
            }

            return null;
        }

        /// <summary>
        /// A null or empty map disables popups. Otherwise only the "Steam" key is consulted,
        /// whatever the running platform, and a missing key counts as false.
        /// </summary>
        public bool IsPlatformEnabled()
        {
            if (enabledPlatforms == null || enabledPlatforms.Count == 0)
            {
                return false;
            }

            return DictionaryUtils.GetValue(enabledPlatforms, "Steam", false);
        }
    }
}
