/*
 * Adds an Ultra choice to a settings page. While the stored preference is on and the game's
 * quality level reads 2, it keeps LOD bias, maximum LOD level, global shader LOD, anisotropic
 * filtering and a preferences string forced to fixed values. Enforce is meant to be called
 * repeatedly: on its first active pass after the game reports ready it saves the current values,
 * and Restore puts them back when Ultra is switched off or the level changes. AttachQuality
 * inserts the row, HandleQuality reacts to taps on quality rows and QualityTextKey swaps the label
 * key. Game types are reached by reflection by name, so a missing type or member usually becomes
 * null and the step is skipped.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace EvleNo
{
    public static class UltraQuality
    {
        /// <summary>
        /// PlayerPrefs key holding 1 or 0 for the Ultra choice.
        /// </summary>
        private const string PrefKey = "valmetix_quality_ultra";
        /// <summary>
        /// Key of the added Ultra row; HighCellKey is the existing level 2 row that Ultra sits on
        /// top of.
        /// </summary>
        private const string CellKey = "QualitySettings_3";
        private const string HighCellKey = "QualitySettings_2";
        private const string TitleKey = "SettingsQualityUltra";
        /// <summary>
        /// Ultra counts as active only while the game's level equals this value.
        /// </summary>
        private const int HighLevel = 2;

        private const float LodBias = 1000f;
        private const int ShaderLod = int.MaxValue;
        private const string OthersPreset = "Avakin_High";

        /// <summary>
        /// loaded guards a one-time PlayerPrefs read; applied tells whether the saved fields hold
        /// values captured before forcing.
        /// </summary>
        private static bool loaded;
        private static bool enabled;
        private static bool applied;
        private static float savedLodBias;
        private static int savedMaxLodLevel;
        private static int savedShaderLod;
        private static AnisotropicFiltering savedAniso;
        private static string savedOthers;
        private static PropertyInfo qualityLevel;
        private static FieldInfo othersField;
        /// <summary>
        /// Cached once true, so the ready check stops calling into the game after the first
        /// success.
        /// </summary>
        private static bool gameReady;

        public static bool Enabled
        {
            get
            {
                // The first read pulls from PlayerPrefs and defaults to off when no value is
                // stored.
                if (!loaded)
                {
                    loaded = true;
                    enabled = PlayerPrefs.GetInt(PrefKey, 0) != 0;
                }
                return enabled;
            }
            set
            {
                loaded = true;
                enabled = value;
                PlayerPrefs.SetInt(PrefKey, value ? 1 : 0);
                PlayerPrefs.Save();
                // Turning off restores at once instead of waiting for the next Enforce.
                if (!value)
                {
                    Restore();
                }
            }
        }

        public static bool Active
        {
            // QualityLevel returns -1 when the property can't be reached, so Active is false then.
            get { return Enabled && QualityLevel() == HighLevel; }
        }

        public static void Enforce()
        {
            try
            {
                // Leaving Active, because the preference is off or the level is no longer 2,
                // undoes the forced values if they were applied.
                if (!Active)
                {
                    if (applied)
                    {
                        Restore();
                    }
                    return;
                }
                if (!applied)
                {
                    // The snapshot waits for the game to be ready, so the saved values are the
                    // ones the game set up.
                    if (!GameReady())
                    {
                        return;
                    }
                    savedLodBias = QualitySettings.lodBias;
                    savedMaxLodLevel = QualitySettings.maximumLODLevel;
                    savedShaderLod = Shader.globalMaximumLOD;
                    savedAniso = QualitySettings.anisotropicFiltering;
                    savedOthers = Others();
                    applied = true;
                    Debug.Log("EvleNo: Quality Ultra: lodBias=" + savedLodBias
                        + "->" + LodBias + ", globalMaximumLOD=" + savedShaderLod
                        + "->" + ShaderLod);
                }
                // Each setting is written only when it differs, so repeated calls make no writes
                // once values hold; if something else changes one, the next call forces it back.
                if (QualitySettings.lodBias != LodBias)
                {
                    QualitySettings.lodBias = LodBias;
                }
                if (QualitySettings.maximumLODLevel != 0)
                {
                    QualitySettings.maximumLODLevel = 0;
                }
                if (Shader.globalMaximumLOD != ShaderLod)
                {
                    Shader.globalMaximumLOD = ShaderLod;
                }
                if (QualitySettings.anisotropicFiltering != AnisotropicFiltering.ForceEnable)
                {
                    QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
                }
                if (Others() != OthersPreset)
                {
                    SetOthers(OthersPreset);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Restore()
        {
            if (!applied)
            {
                return;
            }
            // Cleared first so a later Enforce takes a fresh snapshot; a null or empty saved
            // string is not written back.
            applied = false;
            QualitySettings.lodBias = savedLodBias;
            QualitySettings.maximumLODLevel = savedMaxLodLevel;
            Shader.globalMaximumLOD = savedShaderLod;
            QualitySettings.anisotropicFiltering = savedAniso;
            if (!string.IsNullOrEmpty(savedOthers))
            {
                SetOthers(savedOthers);
            }
            Debug.Log("EvleNo: Quality Ultra: lodBias restored to "
                + savedLodBias + ", maxLOD, shader, aniso restored");
        }

        public static void AttachQuality(object page)
        {
            try
            {
                if (page == null)
                {
                    return;
                }
                AddTitle();
                // Field searches base classes too, so _rows may be declared on a parent type.
                IList rows = Field(page.GetType(), "_rows")?.GetValue(page) as IList;
                if (rows == null)
                {
                    return;
                }
                bool active = Active;
                foreach (object row in rows)
                {
                    // An existing Ultra row means the page was already extended, so the list is
                    // left as is.
                    if (RowKey(row) == CellKey)
                    {
                        return;
                    }
                    // While Ultra is active, a High row met before any Ultra row is deselected so
                    // it does not show as chosen.
                    if (active && RowKey(row) == HighCellKey)
                    {
                        row.GetType().GetMethod("SetSelectedOn")?.Invoke(row, new object[] { false });
                    }
                }
                Type settingType =
                    page.GetType().Assembly.GetType("Avakin.UI.List.SettingsListRowCellSettingPreset", false);
                // Constructor arguments are the key, title key, selected state, an empty string
                // and true; the row is appended at the end.
                rows.Add(Activator.CreateInstance(settingType, new object[]
                    { CellKey, TitleKey, active, "", true }));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Returns true when the tap was handled here and false to let the caller process it; an
        /// exception also gives false.
        /// </summary>
        public static bool HandleQuality(object page, string cellKey)
        {
            try
            {
                // Choosing Ultra stores the preference and switches to level 2 when needed, since
                // Active needs both.
                if (cellKey == CellKey)
                {
                    Enabled = true;
                    if (QualityLevel() != HighLevel)
                    {
                        SetLevel(HighLevel);
                    }
                    Refresh(page);
                    return true;
                }
                // Example: with Ultra on, tapping "QualitySettings_1" turns Ultra off and returns
                // false, leaving the tap to the caller. Tapping "QualitySettings_2" also turns it
                // off, but refreshes the list and returns true.
                if (Enabled && cellKey != null && cellKey.StartsWith("QualitySettings_"))
                {
                    Enabled = false;
                    if (cellKey == HighCellKey)
                    {
                        Refresh(page);
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return false;
        }

        public static string QualityTextKey(string key)
        {
            // The given key is replaced by the Ultra title key only while Ultra is active, after
            // making sure that key has a localization entry.
            if (!Active)
            {
                return key;
            }
            AddTitle();
            return TitleKey;
        }

        private static void AddTitle()
        {
            object keys = System.Type.GetType(
                "Company.Game.Heroes.LocalizationKeys, Assembly-CSharp", false)
                ?.GetProperty("Entries", BindingFlags.Public | BindingFlags.Static)
                ?.GetValue(null);
            // Adds the entry only when absent, so an existing value for the key is never
            // overwritten.
            if (keys is System.Collections.Generic.Dictionary<string, string> dict && !dict.ContainsKey(TitleKey))
            {
                dict[TitleKey] = "English";
            }
        }

        private static int QualityLevel()
        {
            if (qualityLevel == null)
            {
                qualityLevel = Type.GetType(
                    "Avakin.Config.ConfigConstants.QualitySettingsLevel, Avakin.Config", false)
                    ?.GetProperty("Level", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            }
            // The boxed value is read via as int?; a missing property or a non-int value gives -1.
            return (qualityLevel?.GetValue(null) as int?) ?? -1;
        }

        private static bool GameReady()
        {
            if (gameReady)
            {
                return true;
            }
            object app = Type.GetType(
                "Company.Game.Heroes.HeroesGameApplication, Assembly-CSharp", false)
                ?.GetProperty("Current", BindingFlags.Public | BindingFlags.Static)
                ?.GetValue(null);
            // A null app, a missing IsReady or a non-bool value all count as not ready, and the
            // check runs again on the next call.
            gameReady = (app?.GetType().GetProperty("IsReady")?.GetValue(app) as bool?) == true;
            return gameReady;
        }

        private static void SetLevel(int level)
        {
            object app = Type.GetType(
                "Company.Game.Heroes.HeroesGameApplication, Assembly-CSharp", false)
                ?.GetProperty("Current", BindingFlags.Public | BindingFlags.Static)
                ?.GetValue(null);
            // Passes the level as the only argument; does nothing if the app or the method can't
            // be found.
            app?.GetType().GetMethod("SwitchQualityLevel")?.Invoke(app, new object[] { level });
        }

        private static void Refresh(object page)
        {
            // Method looks up a parameterless UpdateList, checking base classes in turn.
            Method(page.GetType(), "UpdateList")?.Invoke(page, null);
        }

        private static FieldInfo OthersField()
        {
            if (othersField == null)
            {
                // Kept once found; a failed lookup stays null and is retried on the next call.
                othersField = Type.GetType(
                    "Company.Game.Heroes.PlayerPreferencesKeys, Assembly-CSharp", false)
                    ?.GetField("Others", BindingFlags.NonPublic | BindingFlags.Static);
            }
            return othersField;
        }

        private static string Others()
        {
            return OthersField()?.GetValue(null) as string;
        }

        private static void SetOthers(string value)
        {
            OthersField()?.SetValue(null, value);
        }

        private static string RowKey(object row)
        {
            return row?.GetType().GetProperty("Key")?.GetValue(row) as string;
        }

        private static FieldInfo Field(Type type, string name)
        {
            while (type != null)
            {
                // The nearest declaration wins; walking BaseType is needed because GetField does
                // not return private fields declared on base classes.
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return field;
                }
                type = type.BaseType;
            }
            return null;
        }

        private static MethodInfo Method(Type type, string name)
        {
            while (type != null)
            {
                // Type.EmptyTypes limits the match to overloads that take no parameters.
                MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    return method;
                }
                type = type.BaseType;
            }
            return null;
        }
    }
}
