/*
 * Reads a rule from the remote configuration and may lower the saved quality level once. Apply is
 * a no-op off Android and swallows any exception. It hands the rule, the device's GPU name and the
 * current level to StartLevel. StartLevel returns the level to use and a done key. Matches tests
 * the GPU name against the rule's regex patterns. The done key is stored in PlayerPrefs before the
 * level is touched, so each rule version runs at most once per install.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Valmetix
{
    /// <summary>
    /// Field names match the configuration's keys. version is part of the done key, so raising it
    /// makes every device evaluate the rule again.
    /// </summary>
    public class QualityStartRule
    {
        public string[] gpus;
        public int level;
        public int version = 1;
    }

    // Applies a remote quality rule once per rule version on Android, lowering the saved
    // quality level on GPUs that match one of the rule's patterns.
    public static class QualityStart
    {
        public const string ConfigKey = "jailbroken.quality_start";
        const string DoneKey = "valmetix_quality_start_";

        public static void Apply()
        {
            if (!StreamingFiles.OnAndroid)
            {
                return;
            }

            try
            {
                var configuration = GARRAREX.Services.Configuration;
                if (configuration == null ||
                    !configuration.GetValue<QualityStartRule>(ConfigKey, out var rule))
                {
                    return;
                }

                // A null doneKey means no usable rule (no rule or no gpus list), so nothing is
                // marked done.
                string doneKey;
                int level = StartLevel(rule, SystemInfo.graphicsDeviceName,
                    LifeSettings.QualityLevel, out doneKey);
                if (doneKey == null || PlayerPrefs.HasKey(doneKey))
                {
                    return;
                }

                // The key is written even when the GPU does not match, so a non-matching device is
                // not checked again until the version changes.
                PlayerPrefs.SetInt(doneKey, 1);
                if (level != LifeSettings.QualityLevel)
                {
                    LifeSettings.QualityLevel = level;
                }

                PlayerPrefs.Save();
            }
            catch (Exception)
            {
            }
        }

        public static int StartLevel(QualityStartRule rule, string gpuName, int current,
            out string doneKey)
        {
            doneKey = null;
            if (rule == null || rule.gpus == null)
            {
                return current;
            }

            // With the default version 1 the key is "valmetix_quality_start_1".
            doneKey = DoneKey + rule.version;
            // The rule only lowers. For example, current 3, level 1 and a matching GPU give 1,
            // while current 1 or 0 stays as it is.
            if (current <= rule.level || !Matches(rule.gpus, gpuName))
            {
                return current;
            }

            // A negative level in the rule is clamped to 0.
            return Math.Max(0, rule.level);
        }

        public static bool Matches(string[] patterns, string gpuName)
        {
            if (string.IsNullOrEmpty(gpuName))
            {
                return false;
            }

            // The first matching pattern wins. Null or empty entries are passed over, and matching
            // is case-sensitive because only CultureInvariant is set.
            foreach (var pattern in patterns)
            {
                try
                {
                    if (!string.IsNullOrEmpty(pattern) &&
                        Regex.IsMatch(gpuName, pattern, RegexOptions.CultureInvariant))
                    {
                        return true;
                    }
                }
                catch (ArgumentException)
                {
                    // A bad pattern is skipped.
                }
            }

            return false;
        }
    }
}
