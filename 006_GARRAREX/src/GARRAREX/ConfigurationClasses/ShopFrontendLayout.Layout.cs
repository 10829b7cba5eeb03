using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.ConfigurationClasses {
    /// <summary>
    /// The V2 shop front end's layout as the game holds it: the config read once the subscription
    /// settings are in, its categories by entry id, and the cell size and content height worked out
    /// from the screen. A device can be switched back to the original front end (debug menu); that
    /// choice is kept in PlayerPrefs until the local data is cleared.
    /// </summary>
    public partial class ShopFrontendLayout {
        /// <summary>
        /// The V2 front end lays its cells out in this many rows.
        /// </summary>
        public const int RowCount = 2;

        private const string DisabledPrefsKey = "ShopFrontendLayout_Disabled";
        private const float NarrowAspect = 4f / 3f;
        private const float WideAspect = 16f / 9f;

        private static ShopFrontendLayout s_Config;
        private static readonly Dictionary<string, CategoryEntry> s_Categories = new Dictionary<string, CategoryEntry>();

        /// <summary>
        /// The side of one cell: MinWidth on a 4:3 screen, MaxWidth on 16:9 or wider, in between
        /// by aspect.
        /// </summary>
        public static float CellSize { get; private set; } = DefaultMaxWidth;

        /// <summary>
        /// The height of the scrolled content: RowCount cells.
        /// </summary>
        public static float Height { get; private set; } = DefaultMaxWidth * RowCount;

        /// <summary>
        /// Reads the config and its categories (again); a category without an Id is skipped.
        /// </summary>
        public static void InitialiseConfig() {
            s_Config = GetConfig();
            s_Categories.Clear();
            if (s_Config.Categories != null) {
                foreach (Dictionary<string, object> category in s_Config.Categories) {
                    CategoryEntry entry = new CategoryEntry(category);
                    if (!string.IsNullOrEmpty(entry.Id)) {
                        s_Categories[entry.Id] = entry;
                    }
                }
            }

            CalculateDimensions();
        }

        /// <summary>
        /// True when the V2 front end is to be used: the config is in and enabled, it has
        /// categories, and this device has not been switched back to the original front end.
        /// </summary>
        public static bool LoadData() {
            if (s_Config == null) {
                InitialiseConfig();
            }

            if (PlayerPrefs.GetInt(DisabledPrefsKey, 0) == 1) {
                return false;
            }

            if (!s_Config.Enabled || s_Categories.Count == 0) {
                return false;
            }

            CalculateDimensions();
            return true;
        }

        public static CategoryEntry GetCategory(string id) {
            if (id == null) {
                return null;
            }

            return s_Categories.TryGetValue(id, out CategoryEntry entry) ? entry : null;
        }

        public static bool IsCategoryDisabled(string id) {
            ShopFrontendLayout config = s_Config ?? GetConfig();
            return config.DisabledCategories != null && System.Array.IndexOf(config.DisabledCategories, id) >= 0;
        }

        public static void CalculateDimensions() {
            ShopFrontendLayout config = s_Config ?? GetConfig();
            float aspect = Screen.height > 0 ? (float)Screen.width / Screen.height : WideAspect;
            float t = Mathf.InverseLerp(NarrowAspect, WideAspect, aspect);
            CellSize = Mathf.Lerp(config.GetMinWidth(), config.GetMaxWidth(), t);
            Height = CellSize * RowCount;
        }

        /// <summary>
        /// Debug: forgets the config read and this device's choice of front end.
        /// </summary>
        public static void ClearData() {
            PlayerPrefs.DeleteKey(DisabledPrefsKey);
            PlayerPrefs.Save();
            s_Config = null;
            s_Categories.Clear();
        }

        /// <summary>
        /// Debug: this device shows the original front end from now on.
        /// </summary>
        public static void DisableV2ShopFronted() {
            PlayerPrefs.SetInt(DisabledPrefsKey, 1);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Debug: builds the shop's front-end entries again from the current configuration.
        /// </summary>
        public static void RequestRestrictedEntry() {
            ShopUtils.ShopFrontendData = null;
            ShopUtils.ShopConfiguration(null, default);
        }

        /// <summary>
        /// One category of the layout: the front-end entry id it places, the group (column block)
        /// it goes in, and its order inside that group.
        /// </summary>
        public class CategoryEntry {
            public string Id { get; }
            public int CategoryId { get; }
            public int Order { get; }

            public CategoryEntry(Dictionary<string, object> data) {
                Id = data.TryGetValue("Id", out object id) ? id?.ToString() : null;
                CategoryId = data.TryGetValue("CategoryId", out object categoryId) ? System.Convert.ToInt32(categoryId) : 0;
                Order = data.TryGetValue("Order", out object order) ? System.Convert.ToInt32(order) : 0;
            }
        }
    }
}
