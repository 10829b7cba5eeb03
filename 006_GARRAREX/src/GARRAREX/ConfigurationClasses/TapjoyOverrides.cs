/*
 * Holds per-platform Tapjoy settings: enable flags and debug overrides for app ID and security
 * token. These are resolved against Application.platform on every property read. Android builds
 * flagged as Amazon get no overrides and are never enabled. GetRestrictEntry loads the
 * FyberOverrides configuration entry.
 */
using UnityEngine;
using Brivator;

namespace GARRAREX.ConfigurationClasses {
    public class TapjoyOverrides {
        public Enabled_ Enabled;
        public Debug_ Debug;

        /// <summary>
        /// Only iOS and non-Amazon Android return an override. A missing Debug or platform entry
        /// yields null through the null-conditional chain.
        /// </summary>
        public string TapjoyAppIdOverride {
            get {
                switch (Application.platform) {
                    case RuntimePlatform.IPhonePlayer:
                        return Debug?.iOS?.appId;
                    case RuntimePlatform.Android when !Hub.AmazonBuild:
                        return Debug?.Android?.appId;
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Uses the same platform selection as the app ID override, but returns the security token.
        /// </summary>
        public string TapjoySecurityTokenOverride {
            get {
                switch (Application.platform) {
                    case RuntimePlatform.IPhonePlayer:
                        return Debug?.iOS?.securityToken;
                    case RuntimePlatform.Android when !Hub.AmazonBuild:
                        return Debug?.Android?.securityToken;
                    default: return null;
                }
            }
        }

        /// <summary>
        /// True only when both the app ID and the security token overrides are non-empty for the
        /// current platform.
        /// </summary>
        public bool HasFyberOverride => !(string.IsNullOrEmpty(TapjoyAppIdOverride) || string.IsNullOrEmpty(TapjoySecurityTokenOverride));

        /// <summary>
        /// The Amazon Android case must come before the plain Android case, because the first
        /// matching case wins. iOS and Android read their flags and use false when they are absent.
        /// The Windows, macOS and Linux editors and the Windows and macOS players are always
        /// enabled, and every other platform is disabled.
        /// </summary>
        public bool IsEnabled {
            get {
                switch (Application.platform) {
                    case RuntimePlatform.Android when Hub.AmazonBuild: return false;
                    case RuntimePlatform.Android: return (Enabled?.Android ?? false);
                    case RuntimePlatform.IPhonePlayer: return (Enabled?.iOS ?? false);
                    case RuntimePlatform.WindowsEditor:
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.LinuxEditor:
                        return true;
                    default: return false;
                }
            }
        }

        /// <summary>
        /// Returns the FyberOverrides entry, or logs a warning and returns null when it is missing.
        /// </summary>
        public static FyberOverrides GetRestrictEntry() {
            if (Services.Configuration.GetValue<FyberOverrides>("FyberOverrides", out var config)) {
                return config;
            }
            LogService.LogWarning("Error: RestrictedEntryKeys.FyberOverrides - missing restricted entry");
            return null;
        }

        public class Enabled_ {
            public bool iOS;
            public bool Android;
        }

        public class Debug_ {
            public Platform iOS;
            public Platform Android;

            public class Platform {
                public string appId;
                public string securityToken;
            }
        }
    }
}
