/*
 * Per-platform enable flags and debug credentials for the Fyber offer wall, read from the
 * "FyberOverrides" item. The override properties pick the iOS or Android debug block by running
 * platform, and Amazon Android builds get none. HasFyberOverride needs both the app id and the
 * token for the current platform.
 */
using Brivator;
using UnityEngine;

namespace GARRAREX.ConfigurationClasses
{
    public class FyberOverrides
    {
        public class Enabled_
        {
            public bool iOS;
            public bool Android;
        }

        public class Debug_
        {
            public class Platform
            {
                public string appId;
                public string securityToken;
            }

            public Platform iOS;
            public Platform Android;
        }

        public Enabled_ Enabled;
        public Debug_ Debug;

        // returns null if current platform not supported
        public string FyberAppIdOverride 
        { 
            // The null-conditional chain makes a missing Debug or platform block yield null
            // instead of throwing.
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer: return Debug?.iOS?.appId;
                    case RuntimePlatform.Android: return Hub.AmazonBuild == false ? Debug?.Android?.appId : null;
                }

                return null;
            }
        }

        // returns null if current platform not supported
        public string FyberSecurityTokenOverride
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer: return Debug?.iOS?.securityToken;
                    // Amazon builds also run as Android but always get null here.
                    case RuntimePlatform.Android: return Hub.AmazonBuild == false ? Debug?.Android?.securityToken : null;
                }

                return null;
            }
        }

        /// <summary>
        /// Example: on iOS with appId set and securityToken empty this is false; both values must
        /// be non-empty.
        /// </summary>
        public bool HasFyberOverride => string.IsNullOrEmpty(FyberAppIdOverride) == false && string.IsNullOrEmpty(FyberSecurityTokenOverride) == false;

        /// <summary>
        /// Android needs a non-Amazon build and Enabled.Android true, with a null Enabled block
        /// counting as false; iOS needs Enabled.iOS; editors and desktop players are always
        /// enabled; every other platform is disabled.
        /// </summary>
        public bool IsEnabled 
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android: return Hub.AmazonBuild == false && Enabled?.Android == true;
                    case RuntimePlatform.IPhonePlayer: return Enabled?.iOS == true;

                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.WindowsEditor:
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.LinuxEditor: return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the configured item, or logs a warning and returns null.
        /// </summary>
        public static FyberOverrides GetRestrictEntry()
        {
            if (Services.Configuration.GetValue("FyberOverrides", out FyberOverrides config)) return config;
            LogService.LogWarning($"Error: RestrictedEntryKeys.FyberOverrides - missing restricted entry");
            return null;
        }
    }
}
