/*
 * Decodes a color from a deserialized value: a "#RRGGBB" or "#RRGGBBAA" hex string, a comma list
 * of four bytes, one of a fixed set of names, or otherwise a list of numbers. Unknown names, short
 * comma lists and failed list conversions log an error and give magenta.
 */
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Tech.Utils;
using UnityEngine;

namespace Experimental
{
    public class Color32Converter : DataTypeConverter<Color32>
    {
        public override Color32 DecodeType(object lValue, object lParameter)
        {
            if (lValue is string)
            {
                string colorValue = (string) lValue;
                if (colorValue[0] == '#')
                {
                    colorValue = colorValue.Substring(1);
                    // Six hex digits get an opaque alpha appended, so "#FF8000" becomes
                    // "FF8000FF", read as 0xFF8000FF and split into r 255, g 128, b 0, a 255.
                    // Invalid hex digits make Convert.ToUInt32 throw, which this branch doesn't
                    // catch.
                    if (colorValue.Length == 6)
                    {
                        colorValue += "FF";
                    }
                    uint hexVal = System.Convert.ToUInt32(colorValue, 16);
                    
                    uint r = (hexVal & 0xFF000000) >> 24;
                    uint g = (hexVal & 0x00FF0000) >> 16;
                    uint b = (hexVal & 0x0000FF00) >> 8;
                    uint a = (hexVal & 0x000000FF);
                    
                    return new Color32( System.Convert.ToByte(r), System.Convert.ToByte(g), System.Convert.ToByte(b), System.Convert.ToByte(a));
                }
                else
                {
                    var rgbaVal = new List<byte>();
                    var rgbaValues = colorValue.Split(',');
                    // A value without commas skips this and is looked up by name. "255,0,0,255"
                    // gives opaque red; entries past the fourth are still parsed but unused, and
                    // numbers outside 0 to 255 make Convert.ToByte throw.
                    if (rgbaValues.Length > 1)
                    {
                        if (rgbaValues.Length < 4)
                        {
                            LogService.LogError("Color value must have 4 entries " + colorValue);
                            // Color.magenta converts implicitly to Color32 255, 0, 255, 255.
                            return Color.magenta;
                        }

                        for (int i = 0; i < rgbaValues.Length; i++)
                        {
                            rgbaVal.Add(System.Convert.ToByte(rgbaValues[i]));
                        }

                        return new Color32(rgbaVal[0], rgbaVal[1], rgbaVal[2], rgbaVal[3]);
                    }

                    byte A = System.Convert.ToByte(255);
                    // Names match case-sensitively; anything else logs and falls back to magenta.
                    switch (colorValue)
                    {
                        case "Red":
                            return new Color32(A, 0, 0, A);
                        case "Green":
                            return new Color32(0, A, 0, A);
                        case "Purple":
                            return new Color32(52, 23, 77, A);
                        case "Black":
                            return new Color32(0, 0, 0, A);
                        case "Grey":
                            return new Color32(50, 50, 50, A);
                        case "SelectedGrey":
                            return new Color32(200, 200, 200, A);
                        case "TextGrey":
                            return new Color32(177, 177, 177, A);
                        case "OffWhite":
                            return new Color32(240, 240, 245, A);
                        case "White":
                            return new Color32(A, A, A, A);
                        case "Gold":
                            return new Color32(217, 178, 51, A);
                        case "Orange":
                            return new Color32(255, 150, 0, A);                        
                        case "LightBlue":
                            return new Color32(0, 100, 255, A);
                        case "DarkGrey":
                            return new Color32(60, 60, 60, A);
                        case "LightBlack":
                            return new Color32(25, 25, 25, A);
                        default:
                            LogService.LogError("Color " + colorValue + " Not found, defaulting to magenta");    
                            return Color.magenta;
                    }
                }
            }
            else
            {
                try
                {
                    var rgbaVal = new List<byte>();
                    // Any failure here is caught and gives magenta: the value not being a
                    // List<object>, an element that doesn't fit in a byte, or fewer than four
                    // elements making the indexing throw; extra elements are ignored.
                    var lList = (List<object>) lValue;

                    for (int i = 0; i < lList.Count; i++)
                    {
                        rgbaVal.Add(System.Convert.ToByte(lList[i]));
                    }

                    return new Color32(rgbaVal[0], rgbaVal[1], rgbaVal[2], rgbaVal[3]);
                }
                catch (System.Exception e)
                {
                    LogService.LogError("Color array exception " + e.Message);
                    return Color.magenta;
                }
                
            }
        }

        public override object EncodeType(Color32 lValue)
        {
            throw new System.NotImplementedException();
        }
    }
}
