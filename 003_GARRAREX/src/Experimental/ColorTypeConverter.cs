/*
 * Turns a loosely typed value into a Unity Color. A string may be an HTML hex code starting with
 * '#', a comma list of 0–255 components in R,G,B,A order, or one of a fixed set of colour names.
 * Any other value is treated as a list of numbers. Every failure path returns magenta instead of
 * throwing, except a comma list whose entries do not parse as floats. Encoding to an untyped value
 * is not supported and returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Experimental
{
    public class ColorTypeConverter : DataTypeConverter<Color>
    {
        public override Color DecodeType(object lValue, object lParameter)
        {
            if (lValue is string s)
            {
                // A leading '#' sends the whole string to Unity's HTML parser; a string that
                // cannot be parsed still starts with '#', so it never reaches the other branches.
                if (s.Length > 0 && s[0] == '#')
                {
                    if (!ColorUtility.TryParseHtmlString(s, out Color decodedColor))
                    {
                        return Color.magenta;
                    }

                    return decodedColor;
                }

                // A string with no comma splits into one entry and falls through to the name
                // lookup; an empty string does the same and ends as magenta.
                string[] colors = s.Split(',');

                if (colors.Length > 1)
                {
                    // Exactly four entries are needed; with more than four, the extra entries are
                    // ignored.
                    if (colors.Length < 4)
                    {
                        GARRAREX.LogService.LogError($"Color value must have 4 entries {s}");
                        return Color.magenta;
                    }

                    // Each component is divided by 255, so "255,128,0,255" becomes roughly (1,
                    // 0.502, 0, 1). No catch covers this branch, so an entry that float.Parse
                    // cannot read throws out of DecodeType.
                    return new Color(float.Parse(colors[0]) / 255.0f, float.Parse(colors[1]) / 255.0f,
                        float.Parse(colors[2]) / 255.0f, float.Parse(colors[3]) / 255.0f);
                }
                

                // Names are matched case-sensitively. For example, "Gold" gives 217/255 ≈ 0.851,
                // 178/255 ≈ 0.698 and 51/255 = 0.2, with full alpha.
                switch (s)
                {
                    case "Red":
                        return new Color(1.0f, 0.0f, 0.0f, 1.0f);
                    case "Green":
                        return new Color(0.0f, 1.0f, 0.0f, 1.0f);
                    case "Purple":
                        return new Color(52.0f / 255.0f, 23.0f / 255.0f, 77.0f / 255.0f, 1.0f);
                    case "Black":
                        return new Color(0.0f, 0.0f, 0.0f, 1.00f);
                    case "Grey":
                        return new Color(50.0f / 255.0f, 50.0f / 255.0f, 50.0f / 255.0f, 1.0f);
                    case "SelectedGrey":
                        return new Color(200.0f / 255.0f, 200.0f / 255.0f, 200.0f / 255.0f, 1.00f);
                    case "TextGrey":
                        return new Color(177.0f / 255.0f, 177.0f / 255.0f, 177.0f / 255.0f, 1.00f);
                    case "OffWhite":
                        return new Color(240.0f / 255.0f, 240.0f / 255.0f, 245.0f / 255.0f, 1.00f);
                    case "White":
                        return new Color(1.0f, 1.0f, 1.0f, 1.00f);
                    case "Gold":
                        return new Color(217.0f / 255.0f, 178.0f / 255.0f, 51.0f / 255.0f, 1.00f);
                    case "Orange":
                        return new Color(1.0f, 150.0f / 255.0f, 0.0f, 1.00f);
                    case "LightBlue":
                        return new Color(0.0f, 100.0f / 255.0f, 1.0f, 1.00f);
                    case "DarkGrey":
                        return new Color(60.0f / 255.0f, 60.0f / 255.0f, 60.0f / 255.0f, 1.0f);
                    case "LightBlack":
                        return new Color(25.0f / 255.0f, 25.0f / 255.0f, 25.0f / 255.0f, 1.00f);
                }

                return Color.magenta;
            }
            
            // list of floats
            try
            {
                List<float> values = new List<float>();
                // A value that is not a List<object> fails this cast, a null value fails on Count,
                // and fewer than four items fail when indexed below. The catch turns every one of
                // these into a logged magenta.
                var lList = ((List<object>) lValue);
                for (int i = 0; i < lList.Count; i++)
                {
                    values.Add((float) Convert.ChangeType(lList[i], typeof(float)));
                }

                return new Color(values[0] / 255.0f, values[1] / 255.0f, values[2] / 255.0f, values[3] / 255.0f);
            }
            catch (Exception e)
            {
                GARRAREX.LogService.LogError($"Color array exception {e.Message}");
            }

            return Color.magenta;
        }

        public override object EncodeType(Color lValue)
        {
            return null;
        }
    }
}
