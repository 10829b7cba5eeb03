/*
 * Polls for a command file, runs each of its lines through Run and logs the line with its answer.
 * Run splits a command on spaces and lets the first word pick a handler. Most handlers change a
 * static setting only when the following words parse, then report the setting's current value, so
 * a bare command works as a query. Every answer is a string, failures included, so one bad line
 * never stops the rest.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace EvleNo
{
    // The developers' channel into the running extras: a command file dropped in the
    // persistent data folder is read once a second, each line is run, and the answers go
    // to the log. Run is the same channel for any other caller.
    internal sealed class DevChannel : MonoBehaviour
    {
        internal const string CommandFile = "EvleNo.command";
        private const float Interval = 1f;

        /// <summary>
        /// Unscaled time at which the next poll is due; unscaled time keeps polling while the
        /// game's time scale is zero. A poll at 10.3 s sets it to 11.3 s.
        /// </summary>
        private float next;

        private void Update()
        {
            if (Time.unscaledTime < next)
                return;
            next = Time.unscaledTime + Interval;
            string path = Path.Combine(Application.persistentDataPath, CommandFile);
            if (!File.Exists(path))
                return;
            string[] lines;
            try
            {
                lines = File.ReadAllLines(path);
                // The file is deleted after reading so its commands run once; if reading or
                // deleting throws, nothing runs, and a file left in place is tried again a second
                // later.
                File.Delete(path);
            }
            catch (Exception e)
            {
                Debug.LogWarning("EvleNo: dev channel unreadable: " + e.Message);
                return;
            }
            foreach (string line in lines)
            {
                // Blank lines are skipped; the line goes to Run untrimmed because Run trims it
                // again.
                if (line.Trim().Length > 0)
                    Debug.Log("EvleNo dev> " + line.Trim() + "\n" + Run(line));
            }
        }

        // Runs one command and returns its answer.
        internal static string Run(string command)
        {
            // Null becomes empty; only spaces split and empty entries drop out, so "scale   2"
            // gives the two words scale and 2.
            string[] words = (command ?? "").Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return "commands: " + Help;
            try
            {
                switch (words[0])
                {
                    case "glass":
                        // Invariant culture makes "0.5" parse in any locale; a missing name, or a
                        // value that fails to parse such as "0,5", falls through to Describe.
                        return words.Length >= 3 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)
                            ? GlassUI.Tune(words[1], value) : GlassUI.Describe();
                    case "shadow":
                        return EvtelixShadowDriver.Status() + ScreenParamsPass.Describe();
                    case "scale":
                        if (words.Length >= 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float scale))
                            EvtelixShadowDriver.RenderScaleOverride = scale;
                        return "render scale override " + EvtelixShadowDriver.RenderScaleOverride.ToString(CultureInfo.InvariantCulture);
                    case "shopscale":
                        // Any word other than on turns it off, so "shopscale yes" sets false.
                        if (words.Length >= 2)
                            EvtelixShadowDriver.ScaleShop = words[1] == "on";
                        return "shop scaled " + EvtelixShadowDriver.ScaleShop;
                    case "shaders":
                        return ShaderRebinder.Report();
                    case "fonts":
                        return SystemFontFilter.Report();
                    case "ultra":
                        if (words.Length >= 2)
                            UltraQuality.Enabled = words[1] == "on";
                        return "ultra enabled=" + UltraQuality.Enabled + " active=" + UltraQuality.Active;
                    case "freecam":
                        // Only the word off stops; any other form starts.
                        return words.Length >= 2 && words[1] == "off" ? FreeCam.Stop("dev") : FreeCam.Start();
                    case "firstperson":
                        return FirstPerson.Describe();
                    case "size":
                        return SizeSpeed.Describe();
                    case "window":
                        if (words.Length >= 3 && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double width)
                            && double.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double height))
                            Cocoa.SetContentSize(width, height);
                        return Cocoa.Describe();
                    default:
                        return "unknown command " + words[0] + "; commands: " + Help;
                }
            }
            catch (Exception e)
            {
                // A handler's exception becomes the answer, so the loop in Update goes on with the
                // next line.
                return words[0] + " failed: " + e.Message;
            }
        }

        private const string Help = "glass [name value], shadow, scale [x], shopscale [on|off], shaders, fonts, ultra [on|off], freecam [off], firstperson, size, window [w h]";
    }
}
