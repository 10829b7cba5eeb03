/*
 * Static facade that forwards theme availability, enablement, selection and custom color settings
 * to GlassUI.
 */
using UnityEngine;

namespace EvleNo
{
    // Public API of the glass theme (GlassUI).
    public static class GlassTheme
    {
        public static bool Available => GlassUI.Supported;
        public static bool Enabled { get => GlassUI.Enabled; set => GlassUI.SetEnabled(value); }

        public static string[] Names => GlassUI.ThemeNames;
        /// <summary>
        /// CustomIndex is a fixed 6 here rather than a value read from GlassUI.
        /// </summary>
        public static int CustomIndex => 6;

        public static int Theme { get => GlassUI.Theme; set => GlassUI.SetTheme(value); }
        public static Color CustomColor => GlassUI.CustomColor;
        public static float CustomStrength => GlassUI.CustomStrength;

        /// <summary>
        /// Color and strength are always set together in one call.
        /// </summary>
        public static void SetCustom(Color color, float strength) => GlassUI.SetCustom(color, strength);
    }
}
