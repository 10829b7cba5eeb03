/*
 * Minimum allowed version strings per platform, with MiniumAllowedVersion picking the one for the
 * running platform and build flags.
 */
using System;
using UnityEngine;

namespace GARRAREX.ConfigurationClasses
{
    public class ForcedVersion
    {
        public string Web;
        public string iOS;
        public string Amazon;
        public string Android;
        public string GooglePlayGames;
        public string Steam;

        /// <summary>
        /// Android picks Amazon for Amazon builds, then GooglePlayGames for GPG builds, else
        /// Android; desktop players pick Steam or Web by the Steam flag; editors always use Steam.
        /// Any other platform throws PlatformNotSupportedException, which reaches the caller, so
        /// iOS and the listed platforms are the only ones that return a value.
        /// </summary>
        public string MiniumAllowedVersion()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return BuildData.Amazon ? Amazon : BuildData.GPG ? GooglePlayGames : Android;
                case RuntimePlatform.IPhonePlayer:
                    return iOS;
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                    return BuildData.Steam ? Steam : Web;
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.LinuxEditor:
                    return Steam;
                default:
                    throw new PlatformNotSupportedException("Unable to find MinimumAllowedVersion for platform " + Application.platform);
            }
        }
    }
}
