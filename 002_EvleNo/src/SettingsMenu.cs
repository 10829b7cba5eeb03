/*
 * Reaches a game settings page entirely through reflection and appends slider cells for shadow and
 * physics settings, each set to the index nearest the current value. The page's cell list, the
 * slider type and the physics method are all found by name at runtime. HandleSlider receives the
 * chosen index for a cell key and maps it back through the same arrays. It then applies the value
 * to the shadow feature and saves it to PlayerPrefs, or passes all four physics values to a static
 * SetLocal method. Closest turns stored floats into slider positions, so a saved value that falls
 * between entries shows as the nearest one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using AvakinShadowFeature = EvleNo.EvtelixShadowFeature;

namespace EvleNo
{
    // Adds the shadow and physics slider cells to the game's settings page.
    public static class SettingsMenu
    {
        const string EnabledKey = "AvakinShadow_Enabled";
        const string LengthKey = "AvakinShadow_Length";
        const string DirectionKey = "AvakinShadow_Direction";
        const string SoftKey = "AvakinShadow_Softness";
        const string PictureKey = "AvakinShadow_Picture";
        const string GlassKey = "AvakinGlass_Enabled";
        const string PhysicsKey = "valmetix_physics_on";
        const string HairKey = "valmetix_physics_hair";
        const string ClothesKey = "valmetix_physics_clothes";
        const string BreezeKey = "valmetix_physics_breeze";

        /// <summary>
        /// Amounts and AmountLabels run in parallel: a physics slider at index i shows
        /// AmountLabels[i] and means Amounts[i], so index 0 is 0 and reads "Off".
        /// </summary>
        static readonly float[] Amounts = { 0f, 0.25f, 0.5f, 0.75f, 1f, 1.25f, 1.5f, 2f };
        static readonly string[] AmountLabels = { "Off", "0.25", "0.5", "0.75", "1.0", "1.25", "1.5", "2.0" };
        /// <summary>
        /// Each label array in Attach has as many entries as its value array here, because Slider
        /// takes the top index from labels.Length - 1 while HandleSlider clamps to the value
        /// array's length.
        /// </summary>
        static readonly float[] Lengths = { 0.5f, 1f, 1.8f, 2.6f, 4f };
        static readonly float[] Azimuths = { 0f, 45f, 90f, 135f, 180f, 225f, 270f, 315f };
        static readonly float[] Softness = { 1f, 3f, 8f, 16f, 28f };

        public static void Attach(object page)
        {
            try
            {
                // If the page has no ScrollerCellDataList property, or that property is not an
                // IList, the method returns and leaves the page unchanged.
                if (page == null) return;
                var cells = page.GetType().GetProperty("ScrollerCellDataList")?.GetValue(page) as IList;
                if (cells == null) return;
                // An existing shadow cell means this page was already extended, so a second call
                // adds no duplicate set.
                foreach (var c in cells)
                    if (CellKey(c) == EnabledKey) return;

                // The slider type is looked up in the page's own assembly, so nothing here
                // references it at compile time.
                var asm = page.GetType().Assembly;
                cells.Add(Slider(asm, EnabledKey, "Shadow", new[] { "Off", "On" },
                                 AvakinShadowFeature.Enabled ? 1 : 0));
                cells.Add(Slider(asm, LengthKey, "Shadow Length",
                                 new[] { "Tiny", "Short", "Medium", "Long", "Long" },
                                 Closest(Lengths, AvakinShadowFeature.Length)));
                // Mathf.Repeat wraps the angle into [0, 360): -45 becomes 315 and maps to index 7
                // ("Front"), and 370 becomes 10 and maps to index 0.
                cells.Add(Slider(asm, DirectionKey, "Shadow Direction",
                                 new[] { "Front-right", "Right", "Back-right", "Back",
                                         "Back-left", "Left", "Front-left", "Front" },
                                 Closest(Azimuths, Mathf.Repeat(AvakinShadowFeature.AzimuthDegrees, 360f))));
                cells.Add(Slider(asm, SoftKey, "Shadow Softness",
                                 new[] { "Hard", "Sharp", "Soft", "Diffuse", "Very Soft" },
                                 Closest(Softness, AvakinShadowFeature.Softness)));
                cells.Add(Slider(asm, PictureKey, "Shadow Picture",
                                 new[] { "Off", "Sharp", "Short", "Supporter" },
                                 AvakinShadowFeature.Picture));

                // With no saved prefs, physics shows On and each amount reads 1f, which Closest
                // maps to index 4, "1.0".
                cells.Add(Slider(asm, PhysicsKey, "Physics", new[] { "Off", "On" },
                                 PlayerPrefs.GetInt(PhysicsKey, 1) != 0 ? 1 : 0));
                cells.Add(Slider(asm, HairKey, "Hair & Ponytail", AmountLabels,
                                 Closest(Amounts, PlayerPrefs.GetFloat(HairKey, 1f))));
                cells.Add(Slider(asm, ClothesKey, "Clothes Flutter", AmountLabels,
                                 Closest(Amounts, PlayerPrefs.GetFloat(ClothesKey, 1f))));
                cells.Add(Slider(asm, BreezeKey, "Breeze", AmountLabels,
                                 Closest(Amounts, PlayerPrefs.GetFloat(BreezeKey, 1f))));
            }
            catch (Exception e)
            {
                // A reflection failure is logged rather than thrown, and any cells added before it
                // stay on the page.
                Debug.LogException(e);
            }
        }

        public static void HandleToggle(string cellKey, bool value) { }

        public static void HandleSlider(string cellKey, int value)
        {
            if (cellKey == EnabledKey)
            {
                // Index 1 is "On", so any positive value enables the feature.
                AvakinShadowFeature.Enabled = value > 0;
                PlayerPrefs.SetInt(EnabledKey, value > 0 ? 1 : 0);
            }
            else if (cellKey == LengthKey)
            {
                // Clamping keeps an out-of-range index from throwing, because it is used to index
                // Lengths.
                value = Mathf.Clamp(value, 0, Lengths.Length - 1);
                // SetLength takes both length and azimuth, so this branch passes the current
                // azimuth and the direction branch passes the current length. The value saved is
                // read back from the feature, so PlayerPrefs holds what the feature actually kept.
                AvakinShadowFeature.SetLength(Lengths[value], AvakinShadowFeature.AzimuthDegrees);
                PlayerPrefs.SetFloat(LengthKey, AvakinShadowFeature.Length);
            }
            else if (cellKey == DirectionKey)
            {
                value = Mathf.Clamp(value, 0, Azimuths.Length - 1);
                AvakinShadowFeature.SetLength(AvakinShadowFeature.Length, Azimuths[value]);
                PlayerPrefs.SetFloat(DirectionKey, AvakinShadowFeature.AzimuthDegrees);
            }
            else if (cellKey == SoftKey)
            {
                value = Mathf.Clamp(value, 0, Softness.Length - 1);
                AvakinShadowFeature.Softness = Softness[value];
                PlayerPrefs.SetFloat(SoftKey, AvakinShadowFeature.Softness);
            }
            else if (cellKey == PictureKey)
            {
                // The index goes to ApplyPicture unclamped, and the saved value is whatever
                // Picture holds afterwards.
                AvakinShadowFeature.ApplyPicture(value);
                PlayerPrefs.SetInt(PictureKey, AvakinShadowFeature.Picture);
            }
            else if (cellKey == "generic_avakin_glass_header")
            {
                // This key is matched as a literal, and Attach adds no cell for it. Its state is
                // left to GlassUI and is not written to PlayerPrefs here.
                GlassUI.SetEnabled(value > 0);
            }
            else if (cellKey == PhysicsKey || cellKey == HairKey || cellKey == ClothesKey || cellKey == BreezeKey)
            {
                // SetLocal takes all four values at once, so the other three come from PlayerPrefs
                // and only the moved slider's value is replaced. For example, moving Hair to index
                // 2 sends hair 0.5 with the stored on, clothes and breeze values.
                bool on = PlayerPrefs.GetInt(PhysicsKey, 1) != 0;
                float hair = PlayerPrefs.GetFloat(HairKey, 1f);
                float clothes = PlayerPrefs.GetFloat(ClothesKey, 1f);
                float breeze = PlayerPrefs.GetFloat(BreezeKey, 1f);
                float level = Amounts[Mathf.Clamp(value, 0, Amounts.Length - 1)];
                if (cellKey == PhysicsKey) on = value > 0;
                else if (cellKey == HairKey) hair = level;
                else if (cellKey == ClothesKey) clothes = level;
                else breeze = level;
                // Type.GetType returns null when that assembly is not loaded, and the
                // null-conditional chain then skips the call silently.
                var feature = Type.GetType("DorroDor.ItemPhysics, DorroDor");
                feature?.GetMethod("SetLocal", BindingFlags.Public | BindingFlags.Static)
                       ?.Invoke(null, new object[] { on, hair, clothes, breeze });
            }
        }

        static object Slider(Assembly asm, string key, string title, string[] labels, int value)
        {
            // The constructor arguments are positional, so they must match a public constructor of
            // that type or CreateInstance throws, which Attach's catch logs. The sixth argument
            // sets the maximum index from the label count.
            var cell = Activator.CreateInstance(asm.GetType("GARRAREX.UI.Settings.ScrollerCellData_Slider"),
                key, title, new List<string>(labels), "", value, labels.Length - 1, 420f, false, false);
            // GetSetMethod(true) also returns a non-public setter, so fromServer is cleared even
            // if it has no public setter. The step is skipped if the property does not exist.
            cell.GetType().GetProperty("fromServer")?.GetSetMethod(true)?.Invoke(cell, new object[] { false });
            return cell;
        }

        /// <summary>
        /// Returns null for a null cell or for a cell without a string CellKey, so the duplicate
        /// check in Attach treats such cells as non-matching.
        /// </summary>
        static string CellKey(object cell) => cell?.GetType().GetProperty("CellKey")?.GetValue(cell) as string;

        /// <summary>
        /// Linear scan for the smallest absolute difference, where the strict &lt; keeps the lower
        /// index on a tie and an empty array gives 0. For example, a length of 3.0 against Lengths
        /// gives distances 2.5, 2, 1.2, 0.4 and 1, so the result is 3.
        /// </summary>
        static int Closest(float[] values, float value)
        {
            int best = 0;
            float bestDistance = float.MaxValue;
            for (int i = 0; i < values.Length; i++)
            {
                float d = Mathf.Abs(values[i] - value);
                if (d < bestDistance) { bestDistance = d; best = i; }
            }
            return best;
        }
    }
}
