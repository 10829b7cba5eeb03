/*
 * Holds reporting switches. Each area needs both the master enabled flag and its own flag, while a
 * developer account gets every option regardless.
 */
using Brivator;

namespace GARRAREX.ConfigurationClasses {
    
    public class UserReporting {
        
        public Settings settings;
        
        
        public class Settings {
            public bool enabled;
            public bool enabled_profile;
            public bool enabled_welcome_message;
            public bool enabled_apartment;
            public bool enabled_avacraft;
            public bool enabled_groups;
        }

        
        public bool Enabled => settings?.enabled == true || Services.User.DeveloperAccount;
        
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reads as (enabled and enabled_profile) or
        /// developer. A null settings object leaves only the developer check, and the same holds
        /// for each area below.
        /// </summary>
        public bool EnabledProfile => settings?.enabled == true && settings.enabled_profile || Services.User.DeveloperAccount;

        public bool EnabledWelcomeMessage => settings?.enabled == true && settings.enabled_welcome_message || Services.User.DeveloperAccount;

        public bool EnabledApartment => settings?.enabled == true && settings.enabled_apartment || Services.User.DeveloperAccount;

        public bool EnabledAvacraft => settings?.enabled == true && settings.enabled_avacraft || Services.User.DeveloperAccount;

        public bool EnabledGroups => settings?.enabled == true && settings.enabled_groups || Services.User.DeveloperAccount;
    }
}
