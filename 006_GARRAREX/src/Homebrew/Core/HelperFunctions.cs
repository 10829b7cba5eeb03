/*
 * Converts loosely typed values, such as strings, boxed numbers and numeric arrays, into floats,
 * integers, vectors, colours, dictionaries, sizes and dimension settings, mostly as extension
 * methods on object. The scalar, vector, colour and dictionary parsers first ask
 * Utils.ValidDataPath whether a string counts as a data path and, if so, return a zero or default
 * result instead of parsing it. Boxed numbers are cast or converted directly, and other strings go
 * to System.Convert or float.Parse, which throw on text they cannot read. It also finds a class by
 * simple name across loaded assemblies and formats a colour as hex.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using UnityEngine;

namespace Homebrew.Core
{
    public static class HelperFunctions
    {
        /// <summary>
        /// Null and unlisted types miss every case and the final string test, so they yield 0; a
        /// numeric string such as "2.5" reaches Convert.ToSingle under the current culture, while
        /// text like "abc" throws FormatException.
        /// </summary>
        public static float ParseFloatData(this object objectData)
        {
            switch (objectData)
            {
                case string stringData when Utils.ValidDataPath(stringData): return 0;
                case double doubleData: return (float)doubleData;
                case float floatData: return floatData;
                case int intData: return intData;
                case long longData: return longData;
            }

            return objectData is string ? Convert.ToSingle(objectData) : 0;
        }
        
        /// <summary>
        /// Same order as ParseFloatData but returns double, so a boxed float widens exactly.
        /// </summary>
        public static double ParseDoubleData(this object objectData)
        {
            switch (objectData)
            {
                case string stringData when Utils.ValidDataPath(stringData): return 0;
                case double doubleData: return doubleData;
                case int intData: return intData;
                case long longData: return longData;
                case float floatData: return floatData;
            }

            return objectData is string ? Convert.ToDouble(objectData) : 0;
        }
        
        /// <summary>
        /// Non-integer values go through Convert.ToInt32, which rounds halves to even (2.5 gives 2,
        /// 3.5 gives 4) and throws OverflowException outside the int range, large longs included.
        /// </summary>
        public static int ParseIntData(this object objectData)
        {
            switch (objectData)
            {
                case string stringData when Utils.ValidDataPath(stringData): return 0;
                case long longData: return Convert.ToInt32(longData);
                case double doubleData: return Convert.ToInt32(doubleData);
                case float floatData: return Convert.ToInt32(floatData);
                case int intData: return intData;
            }

            return objectData is string ? Convert.ToInt32(objectData) : 0;
        }
        
        /// <summary>
        /// Rounds doubles and floats the same way as ParseIntData but into the long range; a string
        /// such as "12.5" goes to Convert.ToInt64 and throws instead of rounding.
        /// </summary>
        public static long ParseLongData(this object objectData)
        {
            switch (objectData)
            {
                case string stringData when Utils.ValidDataPath(stringData): return 0;
                case long longData: return longData;
                case double doubleData: return Convert.ToInt64(doubleData);
                case float floatData: return Convert.ToInt64(floatData);
                case int intData: return intData;
            }

            return objectData is string ? Convert.ToInt64(objectData) : 0;
        }
        
        /// <summary>
        /// Returns as many components as the input supplies rather than a fixed three: "1,2" gives
        /// {1, 2}, and a data-path string gives {0, 0, 0}.
        /// </summary>
        public static float[] ParseVectorData(this object objectData)
        {
            List<float> vectorFloats = new List<float>();
            switch (objectData)
            {
                case string stringData:
                {
                    if (Utils.ValidDataPath(stringData)) return new float[] { 0, 0, 0 };

                    // float.Parse tolerates spaces around each piece but throws on an empty or
                    // non-numeric piece, such as the trailing one in "1,2,".
                    string[] splitVectors = stringData.Split(',');
                    foreach (string s in splitVectors)
                        vectorFloats.Add(float.Parse(s));

                    break;
                }
                case double[] d:
                {
                    foreach (double dataDouble in d)
                        vectorFloats.Add((float)dataDouble);

                    break;
                }
                case int[] i:
                {
                    foreach (int dataInt in i)
                        vectorFloats.Add(dataInt);

                    break;
                }
                // A single boxed double or int is repeated into all three components, so 2 becomes
                // {2, 2, 2}.
                default:
                {
                    float returnObj = objectData is double ? (float)(double)objectData : (int)objectData;
                    return new float[] { returnObj, returnObj, returnObj };
                }
            }
            
            return vectorFloats.ToArray();
        }

        /// <summary>
        /// Tries, in order, the data-path check (black), Unity's HTML colour parser for forms like
        /// "#FF8800" or "red", and then a comma list of 0 to 255 channels; text without a comma
        /// ends as black.
        /// </summary>
        public static Color ParseColorData(this object colorData)
        {
            switch (colorData)
            {
                case string colorStringData:
                {
                    if (Utils.ValidDataPath(colorStringData)) return Color.black;

                    if (ColorUtility.TryParseHtmlString(colorStringData, out Color color))
                    {
                        return color;
                    }
                    
                    if (!colorStringData.Contains(','))
                    {
                        return Color.black;
                    }

                    // Parentheses are stripped, so "(255,128,0)" gives r = 1, g ≈ 0.502, b = 0 and
                    // a default alpha of 1; since a comma is present there are at least two parts,
                    // so only blue and alpha can take the default.
                    string[] splitColors = colorStringData.Replace("(", "").Replace(")", "").Split(',');
                    float r = splitColors.Length == 0 ? 1 : (Convert.ToSingle(splitColors[0])) / 255;
                    float g = splitColors.Length <= 1 ? 1 : (Convert.ToSingle(splitColors[1])) / 255;
                    float b = splitColors.Length <= 2 ? 1 : (Convert.ToSingle(splitColors[2])) / 255;
                    float a = splitColors.Length <= 3 ? 1 : (Convert.ToSingle(splitColors[3])) / 255;
                        
                    return new Color(r, g, b, a);
                }
                default:
                {
                    // Any non-string is read as an int[] of 0 to 255 channels with at least three
                    // entries; {255, 0, 0} gives opaque red, and a fourth entry sets alpha.
                    int[] rgb = (int[])colorData;
                    return new Color(rgb[0] / 255f, rgb[1] / 255f, rgb[2] / 255f, rgb.Length <= 3 ? 1 : rgb[3] / 255f);
                }
            }
        }
        
        /// <summary>
        /// A dictionary input is returned as the same instance, so changing the result changes the
        /// caller's dictionary; unlisted types give an empty dictionary.
        /// </summary>
        public static Dictionary<string, object> ParseKeyValuePair(this object paramObject)
        {
            Dictionary<string, object> parameters = new();
            
            switch (paramObject)
            {
                case Dictionary<string, object> objectDataDictionary:
                    parameters = objectDataDictionary;
                    break;
                case string stringData:
                {
                    if (Utils.ValidDataPath(stringData)) return new Dictionary<string, object>();
                    
                    // Text like "{a=1, b=2}" splits on commas, then on '=', with braces and spaces
                    // trimmed, giving {"a": "1", "b": "2"} with string values; pieces without
                    // exactly one '=' are skipped, and a repeated key makes Dictionary.Add throw
                    // ArgumentException.
                    string[] bracketRemoval = stringData.Split(',');
                    foreach (string kvp in bracketRemoval)
                    {
                        string[] keyValue = kvp.Split('=');
                        if (keyValue.Length == 2)
                        {
                            string key = keyValue[0].Trim('{').Trim(' ');
                            string value = keyValue[1].Trim('}').Trim(' ');
                            parameters.Add(key, value);
                        }
                    }
                    break;
                }
            }

            return parameters;
        }
        
        /// <summary>
        /// Returns the first concrete class, in assembly order, whose simple name matches exactly,
        /// ignoring namespace; an exception from any assembly's GetTypes is logged and ends the
        /// whole search with null, as does finding no match.
        /// </summary>
        public static Type GetTypeFromString(string typeName)
        {
            try
            {
                foreach (System.Reflection.Assembly asmb in AppDomain.CurrentDomain.GetAssemblies())
                {
                    foreach (Type type in asmb.GetTypes())
                    {
                        if (type.IsClass && !type.IsAbstract && (type.Name.Equals(typeName)))
                        {
                            return type;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogService.LogError("Error getting type from string : Error = " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Expects values read as double or double[]: float narrows a boxed double, Vector2 and
        /// Vector3 take the first two or three array entries, and an enum type is parsed
        /// case-sensitively from the value's text by name or number. Any other type gives null.
        /// </summary>
        public static object ParseAdditionalComponentParam(object paramValue, Type paramType)
        {
            object returner = null;
            if (paramType == typeof(float))
                returner =  (float)(double)paramValue;
            if (paramType == typeof(Vector2))
            {
                double[] doubleData = (double[])paramValue;
                returner = new Vector2((float)doubleData[0],(float)doubleData[1]);
            }
            if (paramType == typeof(Vector3))
            {
                double[] doubleData = (double[])paramValue;
                returner = new Vector3((float)doubleData[0],(float)doubleData[1],(float)doubleData[2]);
            }

            if(paramType.BaseType == typeof(Enum))
            {
                returner = Enum.Parse(paramType, paramValue.ToString());
            }
            return returner;
        }
        
        /// <summary>
        /// Reads the first two entries of a double[] or, for any other input, an int[]; a missing
        /// entry becomes 0. With usePixelSize false, {50, 25} gives (0.5, 0.25); with true it stays
        /// (50, 25).
        /// </summary>
        public static Vector2 ParseSizeValue(object sizeObj, bool usePixelSize)
        {
            int[] intArray = null;
            double[] doubleArray = null;
            int arrayLength;
            if (sizeObj.GetType() == typeof(double[]))
            {
                doubleArray = (double[])sizeObj;
                arrayLength = doubleArray.Length;
            }
            else
            {
                intArray = (int[])sizeObj;
                arrayLength = intArray.Length;
            }
            
            float[] floats = new float[2];
            for (int i = 0; i < floats.Length; i++)
            {
                if (arrayLength > i)
                {
                    floats[i] = (float)(doubleArray != null ? doubleArray[i] : intArray[i]);
                    // If percentage Convert to 100% Normalised value.
                    if (!usePixelSize)
                    {
                        floats[i] /= 100;
                    }
                }   
                else
                {
                    floats[i] = 0;
                }
            }

            return new Vector2(floats[0], floats[1]);
        }
        
        /// <summary>
        /// String forms are checked comma, then percent, then star: "10,20" means Grow with 100 −
        /// (10 + 20) = 70, "50%" means Percentage 50, and "2*" means Grow 2.
        /// </summary>
        public static void ParseDimensionData(object dimension, out DimensionType dimensionType, out float value)
        {
            switch (dimension)
            {
                case string dimensionString:
                {
                    if (dimensionString.Contains(","))
                    {
                        dimensionType = DimensionType.Grow;
                        
                        string[] splitPair = dimensionString.Split(',');

                        float left = Convert.ToSingle(splitPair[0]);
                        float right = Convert.ToSingle(splitPair[1]);

                        value = 100 - (left + right);

                        return;
                    }
                    
                    if (dimensionString.Contains("%"))
                    {
                        dimensionType = DimensionType.Percentage;
                        value = Convert.ToSingle(dimensionString.Replace("%", ""));
                        return;
                    }
                    
                    if (dimensionString.Contains("*"))
                    {
                        dimensionType = DimensionType.Grow;
                        value = Convert.ToSingle(dimensionString.Replace("*", ""));
                        return;
                    }

                    break;
                }
            }

            // Strings without those markers and every non-string end here as a fixed value, so
            // "120" gives 120 and a boxed 64 gives 64.
            dimensionType = DimensionType.FixedValue;
            value = Convert.ToSingle(dimension);
        }
        /// <summary>
        /// Alpha is always included, as "#RRGGBBAA": Color.red gives "#FF0000FF".
        /// </summary>
        public static string ColourToHex(Color colour)
        {
            return ZString.Concat("#", ColorUtility.ToHtmlStringRGBA(colour));
        }
    }
}
