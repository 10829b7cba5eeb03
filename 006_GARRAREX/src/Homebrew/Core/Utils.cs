/*
 * Helpers for the Homebrew data layer. They build and parse panel references ("bucket#panel"),
 * split argument lists out of bracketed call strings, and validate, resolve and compose data
 * paths. Data paths start with "@bucket/", "@panel/" or "@local/". Panel paths are rewritten under
 * "@bucket/<panelID>/", and the placeholders $element, $_element, $panel and $index are replaced
 * once element, panel and index are known. Array entries live at root/<index>/key, with the count
 * at root/#. Bucket creation and template lookup go through UIManager.HomebrewManager, and element
 * IDs come from one static counter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cysharp.Text;
using UnityEngine;
using GARRAREX;
using Homebrew.Data;
using static GARRAREX.Services;
// ReSharper disable CheckNamespace
namespace Homebrew.Core
{
    public static class Utils
    {
        /// <summary>
        /// Picks the bracket pair for SplitArgs. The OrNone variants let a string with neither an
        /// opening nor a closing bracket return an empty array without logging.
        /// </summary>
        public enum Brackets
        {
            Parenthesis,
            Square,
            ParenthesisOrNone,
            SquareOrNone
        }

        /// <summary>
        /// Scroller cell IDs look like "ScrollerCell_&lt;id&gt;_..."; GetScrollerCellPrefix cuts at
        /// the first suffix after this prefix.
        /// </summary>
        public const string ScrollerCellLabelPrefix = "ScrollerCell_";
        private const char ScrollerCellLabelSuffix = '_';
        public const string DataBucketPrefix = "@bucket/"; // dataBucket
        public const string PanelPrefix = "@panel/"; // panel
        private const string LocalPrefix = "@local/"; // local
        /// <summary>
        /// $_element takes only the text after the last '_' of the element ID, while $element takes
        /// the whole ID; for "ScrollerCell_list_5" they give "5" and the full ID.
        /// </summary>
        private const string ElementVarSplitTrail = "$_element";
        private const string ElementVar = "$element";
        private const string PanelVar = "$panel";
        private const string IndexVar = "$index";
        /// <summary>
        /// Marks "no array index"; only indexes above it replace $index.
        /// </summary>
        public const int DataPathIndexDefault = -1;
        public const string DEFAULT_ELEMENT_PREFIX = "Element";
        /// <summary>
        /// Counter behind GenerateElementID; nothing in this class resets it.
        /// </summary>
        private static int _elementCount = 0;

        public const string DataPathSep = "/"; 
        private const char DataPathSepChar = '/'; 
        public const string DataPathWildcard = "*"; 
        /// <summary>
        /// Last segment naming an array's element count, as in root/#.
        /// </summary>
        public const string DataPathArrayCount = "#";

        /// <summary>
        /// Joins with '#': ("ui", "shop") gives "ui#shop"; FetchPanelID and FetchPanelBucketName
        /// split it back.
        /// </summary>
        public static string CreatePanelRef(string bucketName, string panelID)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(bucketName);
            sb.Append("#");
            sb.Append(panelID);
            return sb.ToString();
        }

        public static string FetchPanelID(this string panelRef)
        {
            // Takes the last '#' segment, so a ref without '#' comes back whole.
            string[] parts = panelRef.Split('#');
            if (parts.Length > 0)
            {
                return parts[parts.Length - 1];
            }
            return "";
        }

        public static string FetchPanelBucketName(this string panelRef)
        {
            // Takes the first '#' segment, so a ref without '#' comes back whole.
            string[] parts = panelRef.Split('#');
            if (parts.Length == 0)
            {
                return "";
            }
            return parts[0];
        }

        public static string FetchPanelDataPath(string panelRef)
        {
            return PreparePanelDataPath(FetchPanelID(panelRef));
        }

        /// <summary>
        /// Writes the three keys into the given dictionary, overwriting earlier values, and returns
        /// that same instance; a new one is made only when none is passed.
        /// </summary>
        public static Dictionary<string, object> CreateNotifyServerPayload(string elementID, string panelRef, string error = null, Dictionary<string, object> payload = null)
        {
            payload ??= new Dictionary<string, object>();
            payload["panel_id"] = FetchPanelID(panelRef);
            payload["element_id"] = elementID;
            payload["error"] = error;
            return payload;
        }

        public static DataBucket PrepareDataBucket(string dataBucketName, string panelID = null, string defaultActionRef = null)
        {
            // Registers the bucket on first use and reads it back, so callers share one bucket per
            // name.
            DataBucket dataBucket = UIManager.HomebrewManager.DataBucketController.GetBucket(dataBucketName);
            if (dataBucket == null)
            {
                UIManager.HomebrewManager.DataBucketController.RegisterBucket(dataBucketName);
                dataBucket = UIManager.HomebrewManager.DataBucketController.GetBucket(dataBucketName);
            }

            if (defaultActionRef != null)
            {
                if (panelID != null)
                {
                    // Stores the default action ref under "<panelID>/default_action"; without a
                    // panel ID this is only logged and nothing is stored.
                    string dataPath = ZString.Concat(panelID, "/default_action");
                    dataBucket.AddOrReplace(dataPath, defaultActionRef);
                }
                else
                {
                    LogService.LogError($"Homebrew prepare data bucket '{dataBucketName}' requires panel ID when default action ref is set.");
                }
            }
            return dataBucket;
        }
        
        /// <summary>
        /// Returns the comma-separated args between the first opening bracket and a closing bracket
        /// that must be the last character, with all spaces removed. Commas inside inner brackets
        /// don't split: "f(a, g(b,c), d)" → "a,g(b,c),d" → ["a", "g(b,c)", "d"].
        /// </summary>
        public static string[] SplitArgs(this string str, Brackets brackets = Brackets.Parenthesis, bool argsRequired = true)
        {
            char start, end;
            if (brackets == Brackets.Square || brackets == Brackets.SquareOrNone)
            {
                start = '[';
                end = ']';
            }
            else
            {
                start = '(';
                end = ')';
            }
            int parenStart = str.IndexOf(start);
            if (parenStart == -1)
            {
                // In an OrNone mode, a string with no opening bracket that doesn't end with the
                // closing one returns no args silently. If it does end with the closing bracket,
                // it falls to the malformed check below.
                if (brackets == Brackets.ParenthesisOrNone || brackets == Brackets.SquareOrNone)
                {
                    if (str[str.Length - 1] != end)
                    {
                        return new string[0];
                    }
                }
            }

            // argsRequired only controls logging; malformed input yields an empty array either
            // way.
            if (parenStart == -1 || str.Length < 2 || str[str.Length - 1] != end)
            {
                if (argsRequired)
                {
                    LogService.LogError($"Homebrew split args are malformed: '{str}'");
                }
                return new string[0];
            }
            // Skips the opening bracket. argsLen stops before the final closing bracket, so "f(x)"
            // yields "x".
            parenStart++;
            int argsLen = str.Length - 1 - parenStart;
            string subStr = str.Substring(parenStart, argsLen).Replace(" ", "");
            List<string> args = new List<string>();
            bool isParenthesized = false;
            int lastIndex = 0;
            for (int i = 0; i < subStr.Length; i++)
            {
                char currentChar = subStr[i];
                switch (currentChar)
                {
                    case '*':
                        // Nothing to do
                        break;
                    case '+':
                        // Nothing to do
                        break;
                    case '(':
                    case '[':
                        // While inside a bracket, commas belong to the nested expression and are
                        // not split on.
                        isParenthesized = true;
                        break;
                    case ')':
                    case ']':
                        isParenthesized = false;
                        break;
                    case ',':
                        if (!isParenthesized)
                        {
                            string arg = subStr.Substring(lastIndex, i - lastIndex);
                            args.Add(arg);
                            lastIndex = i + 1;
                        }
                        break;
                }
            }

            // Text after the last top-level comma is always added, so "f()" gives one empty
            // argument.
            string lastArg = subStr.Substring(lastIndex, subStr.Length - lastIndex);
            args.Add(lastArg);
            if (args.Count == 0)
            {
                LogService.LogError($"Homebrew split args did not produce any results: '{str}'");
            }
            return args.ToArray();
        }

        public static string[] SplitArgs(this string str, bool argsRequired)
        {
            return SplitArgs(str, Brackets.Parenthesis, argsRequired);
        }

        /// <summary>
        /// True when the path ends with "*", naming several entries.
        /// </summary>
        public static bool ValidWildcardPath(this string dataPath)
        {
            return dataPath.EndsWith(DataPathWildcard);
        }

        public static bool ValidLocalPath(this string dataPath)
        {
            return dataPath.StartsWith(LocalPrefix);
        }

        public static bool ValidPanelPath(string dataPath)
        {
            return dataPath.StartsWith(PanelPrefix);
        }

        public static bool ValidDataPath(this string dataPath, bool allowLocal = false, bool allowPanel = true)
        {
            if (dataPath.StartsWith(DataBucketPrefix))
            {
                return true;
            }

            if (allowPanel && dataPath.StartsWith(PanelPrefix))
            {
                return true;
            }

            return allowLocal && dataPath.StartsWith(LocalPrefix);
        }

        /// <summary>
        /// ValidDataPath with two more checks: unless multiple, a wildcard path (one naming several
        /// entries) is refused; with arrayOnly the path must name an array itself, so one ending in
        /// a separator, a wildcard or the array count is refused.
        /// </summary>
        public static bool ValidDataPath(this string dataPath, bool multiple, bool arrayOnly, bool allowLocal = false, bool allowPanel = true)
        {
            if (!ValidDataPath(dataPath, allowLocal, allowPanel))
            {
                return false;
            }

            if (!multiple && dataPath.ValidWildcardPath())
            {
                return false;
            }

            return !arrayOnly || !(dataPath.EndsWith(DataPathSep) || dataPath.EndsWith(DataPathWildcard) || dataPath.EndsWith(DataPathArrayCount));
        }

        /// <summary>
        /// Values that aren't strings, including null, are not valid paths.
        /// </summary>
        public static bool ValidDataPath(this object dataPathObj, bool allowLocal = false, bool allowPanel = true)
        {
            if (dataPathObj is string dataPath)
            {
                return ValidDataPath(dataPath, allowLocal, allowPanel);
            }

            return false;
            
        }

        private static string BuildPanelDataPath(string dataPath, string panelID)
        {
            return ZString.Concat(DataBucketPrefix, panelID, DataPathSep, dataPath.Substring(PanelPrefix.Length));
        }

        /// <summary>
        /// Like ValidDataPath, but also outputs the usable path. Bucket paths are kept as given,
        /// panel paths are rewritten via BuildPanelDataPath, and local paths are accepted only with
        /// allowLocal. On false the output is null.
        /// </summary>
        public static bool TryValidDataPath(string dataPath, string panelID, out string validDataPath, bool allowLocal = false)
        {
            if (dataPath.StartsWith(DataBucketPrefix))
            {
                validDataPath = dataPath;
                return true;
            }

            if (dataPath.StartsWith(PanelPrefix))
            {
                validDataPath = BuildPanelDataPath(dataPath, panelID);
                return true;
            }

            bool isLocal = allowLocal && dataPath.StartsWith(LocalPrefix);
            validDataPath = isLocal ? dataPath : null;
            return isLocal;
        }

        public static string CleanDataPath(this string dataPath, string elementID = null, string panelID = null,
            int dataPathIndex = -1)
        {
            string cleanDataPath = dataPath.StartsWith(DataBucketPrefix)
                ? dataPath.Substring(DataBucketPrefix.Length)
                : dataPath;
            if (cleanDataPath.StartsWith(PanelPrefix))
            {
                if (panelID != null)
                {
                    cleanDataPath = ZString.Concat(panelID, DataPathSep,
                        dataPath.Substring(PanelPrefix.Length));
                }
                else
                {
                    LogService.LogError(
                        $"Homebrew clean data path on '@panel/' requires 'panelID' for data path '{dataPath}'");
                }
            }

            if (elementID != null)
            {
                // Here $_element and $element are exclusive: when $_element is present, any
                // $element is left as is.
                if (cleanDataPath.Contains(ElementVarSplitTrail))
                {
                    // Without a '_' in the element ID, the $_element placeholder stays in the
                    // path.
                    int spacePos = elementID.LastIndexOf('_');
                    if (spacePos > -1)
                    {
                        string elementSymEnd = elementID.Substring(spacePos + 1);
                        cleanDataPath = cleanDataPath.Replace(ElementVarSplitTrail, elementSymEnd);
                    }
                }
                else
                {
                    cleanDataPath = cleanDataPath.Replace(ElementVar, elementID);    
                }
            }

            if (panelID != null)
            {
                cleanDataPath = cleanDataPath.Replace(PanelVar, panelID);
            }

            // $index is replaced only for an index of 0 or more.
            if (dataPathIndex > DataPathIndexDefault)
            {
                cleanDataPath = cleanDataPath.Replace(IndexVar, Convert.ToString(dataPathIndex));
            }

            return cleanDataPath;
        }

        public static string ReplacePanelDataPath(string dataPath, string panelID, string source)
        {
            // Just in case still using the old 'panel' syntax for dataPath
            if (dataPath.StartsWith("panel/"))
            {
                dataPath = "@" + dataPath;
            }
            
            if (dataPath.StartsWith(PanelPrefix))
            {
                if (panelID != null)
                {
                    return BuildPanelDataPath(dataPath, panelID);
                }
                else
                {
                    LogService.LogError(
                        $"Homebrew requires dictionary of 'panel_id' for '{source}' in data path '{dataPath}'.");
                }
            }

            return dataPath;
        }

        public static string PreparePanelDataPath(string panelID)
        {
            if (panelID.StartsWith(DataBucketPrefix))
            {
                LogService.LogError($"Homebrew preparing panel data path started with '@bucket/': {panelID}");
                return panelID.EndsWith(DataPathSep) ? panelID : ZString.Concat(panelID, DataPathSep);
            }

            if (panelID.StartsWith(PanelPrefix))
            {
                LogService.LogError($"Homebrew preparing panel data path started with '@panel/': {panelID}");
                panelID = panelID.Substring(PanelPrefix.Length);               
                panelID = panelID.EndsWith(DataPathSep) ? panelID.Substring(0, panelID.Length - 1) : panelID;
            }
            return ZString.Concat(DataBucketPrefix, panelID, DataPathSep);
        }

        public static string PrepareArrayCountDataPath(string arrayDataPathRoot)
        {
            return ZString.Concat(arrayDataPathRoot, DataPathSep, DataPathArrayCount);
        }

        /// <summary>
        /// ("root", 2) → "root/2", or "root/2/" with endSeparator.
        /// </summary>
        public static string PrepareArrayDataPath(string arrayDataPathRoot, int index, bool endSeparator = false)
        {
            if (endSeparator)
            {
                return ZString.Concat(arrayDataPathRoot, DataPathSep, index, DataPathSep);
            }
            return ZString.Concat(arrayDataPathRoot, DataPathSep, index);
        }

        public static string ExtractArrayKey(string arrayDataPath)
        {
            arrayDataPath = arrayDataPath.TrimEnd(DataPathSepChar);
            int arrayIndexEnd = arrayDataPath.LastIndexOf(DataPathSepChar) + 1;
            return arrayDataPath.Substring(arrayIndexEnd);
        }

        public static int ExtractArrayIndex(string arrayDataPath, string arrayDataPathRoot)
        {
            int arrayIndex = DataPathIndexDefault;
            if (arrayDataPath.StartsWith(arrayDataPathRoot))
            {
                // The root may end with '/' or not; either way this points at the first character
                // of the index.
                int arrayKeyIndex = arrayDataPathRoot.EndsWith(DataPathSep) ? arrayDataPathRoot.Length : arrayDataPathRoot.Length + 1;
                string indexStr = arrayDataPath.Substring(arrayKeyIndex);
                int indexEnd = indexStr.IndexOf(DataPathSep);
                arrayIndex = Convert.ToInt32(indexEnd > -1 ? indexStr.Substring(0, indexEnd) : indexStr);
            }
            else
            {
                LogService.LogError(
                    $"Homebrew extract array index requires array data path '{arrayDataPath}' to begin with array data path root '{arrayDataPathRoot}'");
            }

            return arrayIndex;
        }
        
        public static string CreateRootDataPath(string dataPath)
        {
            return dataPath.EndsWith(DataPathSep) ? dataPath : dataPath + DataPathSep;
        }

        public static string CreateDataPath(string dataPath, string key)
        {
            return dataPath.EndsWith(DataPathSep) ? dataPath + key : ZString.Concat(dataPath, DataPathSep, key);
        }

        /// <summary>
        /// ("root", 2, "name") → "root/2/name".
        /// </summary>
        public static string CreateArrayDataPath(string dataPath, int index, string key)
        {
            return CreateDataPath(dataPath, Convert.ToString(index)) + DataPathSep + key;
        }

        public static string PrepareDataPath(this string dataPath, Dictionary<string, object> payload)
        {
            int startIndex = 0;
            int substituteStart;
            do
            {
                substituteStart = dataPath.IndexOf('{', startIndex);
                if (substituteStart > - 1)
                {
                    startIndex = dataPath.IndexOf('}', substituteStart);
                    if (startIndex > -1)
                    {
                        int start = substituteStart + 1;
                        string substitutionKey = dataPath.Substring(start, startIndex - start);
                        if (payload.ContainsKey(substitutionKey) &&
                            (payload[substitutionKey] is string || 
                             payload[substitutionKey] is float ||
                             payload[substitutionKey] is int))
                        {
                            string newDataPath = Convert.ToString(payload[substitutionKey]);
                            dataPath = dataPath.Replace(ZString.Concat('{', substitutionKey, '}'), newDataPath);
                            // The scan resumes just past the inserted value, so braces inside that
                            // value are not treated as new keys.
                            startIndex = substituteStart + newDataPath.Length;
                            // When the inserted value reaches the end of the path, nothing is left
                            // to scan and the loop stops.
                            if (startIndex < dataPath.Length - 1)
                            {
                                continue;
                            }
                            else
                            {
                                substituteStart = -1;
                                continue;
                            }
                        }
                        else
                        {
                            LogService.LogError(
                                $"Homebrew data path substitution key {substitutionKey} cannot be found in payload for '{dataPath}'");
                        }
                    }
                    else
                    {
                        substituteStart = -1;
                    }
                }    

            } while (substituteStart != -1);

            return dataPath;
        }

        public static string PrepareWildCardDataPath(string dataPath)
        {
            if (dataPath.EndsWith(DataPathWildcard))
            {
                return dataPath;
            }

            return dataPath.EndsWith(DataPathSep) ? (dataPath + DataPathWildcard) : ZString.Concat(dataPath, DataPathSep, DataPathWildcard);
        }

        /// <summary>
        /// Turns an argument token into a value. "nil" → null and "true"/"false" → bool;
        /// placeholders stay strings for later substitution; quoted text loses its quotes ("'hi'" →
        /// "hi"); anything else is parsed as a float, and a format failure is logged and gives
        /// null.
        /// </summary>
        public static object ConvertStringValue(this string strValue)
        {
            switch (strValue)
            {
                case "nil":
                    return null;
                case "true":
                    return true;
                case "false":
                    return false;
                // Note: user variables not substituted until preparing the sequence
                case ElementVarSplitTrail:
                case ElementVar:
                case PanelVar:
                case IndexVar:
                    return strValue;
            }
            if ((strValue[0] == '\"' && strValue[strValue.Length - 1] == '\"') ||
                (strValue[0] == '\'' && strValue[strValue.Length - 1] == '\''))
            {
                return strValue.Substring(1, strValue.Length - 2);
            } 

            try
            {
                return float.Parse(strValue);
            }
            catch (FormatException exception)
            {
                LogService.LogError($"Homebrew parse string value failed on '{strValue}' with exception '{exception.Message}");
            }

            return null;
        }

        /// <summary>
        /// Fills $_element, $index, $element and $panel in string values; other values come back
        /// unchanged. Unlike CleanDataPath, $element is still replaced after $_element.
        /// </summary>
        public static object ApplySubstitutes(this object value, string elementID, string panelID, int dataPathIndex)
        {
            if (value is string strValue)
            {
                if (strValue.Contains(ElementVarSplitTrail))
                {
                    int spacePos = elementID.LastIndexOf('_');
                    if (spacePos > -1)
                    {
                        string elementSymEnd = elementID.Substring(spacePos + 1);
                        strValue = strValue.Replace(ElementVarSplitTrail, elementSymEnd);
                    }
                }

                if (dataPathIndex > -1)
                {
                    strValue = strValue.Replace(IndexVar, Convert.ToString(dataPathIndex));
                }

                return strValue.Replace(ElementVar, elementID)
                    .Replace(PanelVar, panelID);
            }

            return value;
        }

        /// <summary>
        /// The first call gives "Element1", then "Element2", and so on.
        /// </summary>
        public static string GenerateElementID()
        {
            _elementCount++;
            return ZString.Concat(DEFAULT_ELEMENT_PREFIX, _elementCount);
        }

        /// <summary>
        /// Reads Height and Width from the template's data, using only fixed values. A missing
        /// template, a missing key, or a non-fixed dimension leaves that axis at 0. Every case
        /// except a missing key logs an error.
        /// </summary>
        public static Vector2 CellSizeFromTemplateID(string templateID)
        {
            Vector2 templateSize = new Vector2();
            IReadOnlyDictionary<string, object> templateData =
                UIManager.HomebrewManager.TemplateManager.GetTemplateData(templateID);
            if (templateData == null)
            {
                LogService.LogError(ZString.Concat("Homebrew can only set size from template as template ID not found: ", templateID));
                return templateSize;
            }

            if (templateData.ContainsKey("Height"))
            {
                HelperFunctions.ParseDimensionData(templateData["Height"], out DimensionType heightType, out float height);
                if (heightType == DimensionType.FixedValue)
                {
                    templateSize.y = height;
                }
                else
                {
                    LogService.LogError(ZString.Concat("Homebrew can only set size from template using fixed value, found: ", heightType));
                }
            }
            
            if (templateData.ContainsKey("Width"))
            {
                HelperFunctions.ParseDimensionData(templateData["Width"], out DimensionType widthType, out float width);
                if (widthType == DimensionType.FixedValue)
                {
                    templateSize.x = width;
                }
                else
                {
                    LogService.LogError(ZString.Concat("Homebrew can only set size from template using fixed value, found: ", widthType));
                }
            }

            return templateSize;
        }

        /// <summary>
        /// ("list") → "ScrollerCell_list_"; GetScrollerCellPrefix recovers this from a full cell
        /// ID.
        /// </summary>
        public static string CreateScrollerCellPrefix(string id)
        {
            return ZString.Concat(ScrollerCellLabelPrefix, id, ScrollerCellLabelSuffix);
        }

        /// <summary>
        /// "ScrollerCell_list_5" → "ScrollerCell_list_". IDs without the prefix, or with no '_'
        /// after it, give "".
        /// </summary>
        public static string GetScrollerCellPrefix(string elementID)
        {
            if (elementID.StartsWith(ScrollerCellLabelPrefix))
            {
                int end = elementID.IndexOf(ScrollerCellLabelSuffix, ScrollerCellLabelPrefix.Length);
                return elementID.Substring(0, end + 1);
            }

            return "";
        }
        
    }
}
