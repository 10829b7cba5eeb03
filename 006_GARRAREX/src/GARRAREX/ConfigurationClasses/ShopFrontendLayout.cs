/*
 * Holds the shop frontend layout: width bounds, categories, low-device support and image
 * pre-caching. The width getters fall back to built-in defaults on negative values. GetConfig
 * returns a disabled layout when the entry is missing, so it never returns null.
 */
namespace GARRAREX.ConfigurationClasses {
    public partial class ShopFrontendLayout {
        private const int DefaultMaxWidth = 264;
        private const int DefaultMinWidth = 204;
        
        public bool Enabled;
        public int MaxWidth;
        public int MinWidth;
        public System.Collections.Generic.Dictionary<string, object>[] Categories;
        public string[] DisabledCategories;
        public Support LowDeviceSupport;
        public bool PreCacheImages;

        /// <summary>
        /// Only a negative MaxWidth counts as unset. For example, -1 gives 264, while 0 is returned
        /// as is. GetMinWidth follows the same rule with 204.
        /// </summary>
        public int GetMaxWidth() {
            if (MaxWidth < 0) {
                return DefaultMaxWidth;
            }

            return MaxWidth;
        }

        public int GetMinWidth() {
            if (MinWidth < 0) {
                return DefaultMinWidth;
            }

            return MinWidth;
        }

        /// <summary>
        /// Reads the ShopFrontendLayout entry. On a miss it asserts and builds a layout with
        /// Enabled and both support flags false; the widths stay 0 in that case.
        /// </summary>
        public static ShopFrontendLayout GetConfig() {
            if (Services.Configuration.GetValue<ShopFrontendLayout>("ShopFrontendLayout", out var config)) {
                return config;
            }
            
            DebugAssert.Message($"ShopFrontendLayout config not found, returning default disabled config.");
            return new ShopFrontendLayout {
                Enabled = false,
                LowDeviceSupport = new Support {
                    Enabled = false,
                    Forced = false,
                }
            };
        }

        // Nested classes

        public class Support {
            public bool Enabled;
            public bool Forced;
        }
    }
}
