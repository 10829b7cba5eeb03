using System.Collections.Generic;
using Brivator;

namespace GARRAREX.ConfigurationClasses {
    /// <summary>
    /// This configuration file restricts what shop item filters/tags are available in
    /// the swag shop. Any filters/tags without a restricted entry will not show.
    /// </summary>
    public class ShopFilters {
        /// <summary>
        /// This entry has two purposes:
        /// 1) It controls what tags are visible in the filter bar
        /// 2) It provides a set of white-listed name-space/key_name values to allow the client to handle old tags
        /// </summary>
        public Dictionary<string, object>[] Filters;
        
        /// <summary>
        /// This entry allows for all name-space/key_name values that aren't controlled by the regular Filters 
        /// restriction. E.g. Category, sub-Category, Themes can all show up here
        /// </summary>
        public Dictionary<string, object>[] DynamicFilters;
        
        /// <summary>
        /// False for both a null and an empty Filters array, so one check covers a missing list and
        /// an empty one.
        /// </summary>
        public bool HasValidFilters => Filters != null && Filters.Length > 0;

        /// <summary>
        /// Logs an error and returns null when the ShopFilters entry is missing; callers must
        /// handle null.
        /// </summary>
        public static ShopFilters GetRestrictedEntry() {
            if (Services.Configuration.GetValue<ShopFilters>("ShopFilters", out var config)) {
                return config;
            }
            
            LogService.LogError("Error: ShopFilters - missing filters restricted entry");
            return null;
        }
    }
}
