/*
 * Waits in LateUpdate until a font switcher manager, reached by reflection through its private
 * static instance, reports loaded. It then strips each fallback entry whose Source file name
 * begins with "EvleNo.planted-" from the manager's fallback array and its in-progress list, and
 * disables itself. The static state string records the outcome of that single run. Report prefixes
 * that string to a diagnostic line, feeds the probe ids to AddFallbackFont and lists the cached
 * font option names. Filter relies on the manager being loaded, which LateUpdate checks before
 * calling it.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace EvleNo
{
    internal sealed class SystemFontFilter : MonoBehaviour
    {
        /// <summary>
        /// Flags shared by every lookup of the manager's private instance fields.
        /// </summary>
        private const BindingFlags Field = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// Resolved with throwOnError false, so a missing assembly gives null rather than an
        /// exception; LateUpdate checks this before touching the manager.
        /// </summary>
        private static readonly Type ManagerType =
            Type.GetType("Avakin.Gui.TextFontSwitcher.TextFontSwitcherManager, Avakin.Gui", false);

        private static readonly Type SettingsType =
            Type.GetType("Avakin.Gui.TextFontSwitcher.TextFontSwitcherSettings, Avakin.Gui", false);

        /// <summary>
        /// Ids passed to AddFallbackFont by Report, each with false as the second argument.
        /// </summary>
        private static readonly uint[] Probe =
        {
            6980,
            43455,
        };

        /// <summary>
        /// Static so Report can read the latest outcome; each LateUpdate run that gets past the
        /// loaded check overwrites it.
        /// </summary>
        private static string state = "filter not yet run";

        private void LateUpdate()
        {
            if (ManagerType == null)
            {
                state = "manager type not found";
                enabled = false;
                return;
            }

            object manager = Manager();
            // Returns without disabling, so the check repeats next frame until the instance exists
            // and its _isLoaded flag is true.
            if (manager == null || !(bool)ManagerType.GetField("_isLoaded", Field).GetValue(manager))
            {
                return;
            }

            try
            {
                state = Filter(manager);
            }
            catch (Exception e)
            {
                state = "filter threw: " + e.Message;
                Debug.LogException(e);
            }

            Debug.Log("EvleNo: " + state);
            // Disabling stops further LateUpdate calls, so the filter runs at most once per
            // component whether it succeeded or threw.
            enabled = false;
        }

        private static object Manager()
        {
            FieldInfo field = ManagerType?.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            return field?.GetValue(null);
        }

        private static bool PlantedOut(string fileName)
        {
            // Only the file name part is tested, case-insensitively, so "dir/evleno.planted-x.ttf"
            // matches while a null Source is kept.
            return fileName != null
                && System.IO.Path.GetFileName(fileName).StartsWith("EvleNo.planted-",
                    StringComparison.OrdinalIgnoreCase);
        }

        private static System.Collections.IList FontOptions()
        {
            PropertyInfo options = SettingsType?.GetProperty("FontOptions", BindingFlags.Public | BindingFlags.Static);
            return options?.GetValue(null) as System.Collections.IList;
        }

        private static string Filter(object manager)
        {
            FieldInfo fallbacksField = ManagerType.GetField("_fallbacks", Field);
            Array fallbacks = fallbacksField.GetValue(manager) as Array;
            if (fallbacks == null)
            {
                return "manager has no fallback list";
            }

            Type fallbackType = fallbacks.GetType().GetElementType();
            // Public instance field read from each element; its value is treated as a file path.
            FieldInfo sourceField = fallbackType.GetField("Source");

            var keep = new System.Collections.ArrayList();
            foreach (object fallback in fallbacks)
            {
                if (!PlantedOut(sourceField.GetValue(fallback) as string))
                {
                    keep.Add(fallback);
                }
            }

            // Example: 5 fallbacks with 2 planted entries give keep.Count 3 and removed 2; with
            // none planted the array is left untouched.
            int removed = fallbacks.Length - keep.Count;
            if (removed == 0)
            {
                return "no system font listed among " + fallbacks.Length + " ids";
            }

            // ToArray with the element type builds a typed array, so the assigned value matches
            // the field's array type.
            fallbacksField.SetValue(manager, keep.ToArray(fallbackType));

            System.Collections.IList inProgress =
                ManagerType.GetField("_fallbackInProgress", Field).GetValue(manager) as System.Collections.IList;
            System.Collections.IList options = FontOptions();

            int dropped = 0;
            // Walks backwards so RemoveAt does not shift indices still to be visited; a null list
            // starts at -1 and runs no iterations. Options are removed at the same index, and only
            // when that index exists in options.
            for (int i = (inProgress != null ? inProgress.Count : 0) - 1; i >= 0; i--)
            {
                if (PlantedOut(sourceField.GetValue(inProgress[i]) as string))
                {
                    inProgress.RemoveAt(i);
                    if (options != null && i < options.Count)
                    {
                        options.RemoveAt(i);
                    }
                    dropped++;
                }
            }

            // ResetFonts is invoked only when something left the in-progress list, and is skipped
            // if the container or method is missing.
            if (dropped > 0)
            {
                object container = ManagerType.GetField("_cachedFontsContainer", Field).GetValue(manager);
                container?.GetType().GetMethod("ResetFonts")?.Invoke(container, null);
            }

            return "kept " + keep.Count
                + " OS fallback ids before the atlas build" + (dropped > 0 ? "; in flight round dropped" : "");
        }

        internal static string Report()
        {
            System.Text.StringBuilder text = new System.Text.StringBuilder(state);

            object manager = Manager();
            if (manager == null)
            {
                return text.Append("; manager not reached").ToString();
            }

            // Ids are added before _fallbacks is read, so the reported length includes whatever
            // the probe added.
            MethodInfo addFallback = ManagerType.GetMethod("AddFallbackFont");
            foreach (uint id in Probe)
            {
                addFallback?.Invoke(manager, new object[] { id, false });
            }

            Array fallbacks = ManagerType.GetField("_fallbacks", Field).GetValue(manager) as Array;
            text.Append("; after probe fallbacks=").Append(fallbacks?.Length ?? 0).Append(" ids");

            System.Collections.IList options = FontOptions();
            if (options != null)
            {
                foreach (object option in options)
                {
                    UnityEngine.Object obj = option as UnityEngine.Object;
                    text.Append(" cached=").Append(obj != null ? obj.name : "<none>");
                }
            }

            return text.ToString();
        }
    }
}
