/*
 * Turns a panel's JSON layout into a tree of object descriptions. HomebrewPanelData.Parse
 * deserializes the JSON, stores any keyframes in the shared KeyFrameContainer and builds one
 * HomebrewObjectData per root object. Each HomebrewObjectData constructor merges a template when
 * one is named, then ParseObjectData reads the layout keys, resolves data-bucket paths through
 * CheckDataBucketValue, recurses into "Objects" and turns "Components" into element instances via
 * ParseComponentsData. Elements are also registered with the loaded panel's references when a
 * panel reference is given. Parse errors inside an object are logged and rethrown, so one bad
 * object makes Parse return null for the whole panel.
 */
namespace Homebrew.Core
{
    using System;
    using System.Collections.Generic;
    using Data;
    using Elements;
    using Animations;
    using JsonFx.Json;
    using GARRAREX;
    using static GARRAREX.Services;
    using Templates;
    using UnityEngine;
    using Cysharp.Text;

    /// <summary>
    /// Holds the parsed layout of one object: size in fixed, percentage or grow terms, anchor,
    /// pivot, transform, padding, extra component types, child objects and the elements built from
    /// its components.
    /// </summary>
    public class HomebrewObjectData
    {
        /// <summary>
        /// Keyed by the offset's index and its dimension type name, so the second part parsed as
        /// Grow is stored under "1_Grow"; filled only from "PositionOffset".
        /// </summary>
        public readonly Dictionary<string, float> OverridePositionOffset = new Dictionary<string, float>();
        public string ID;
        public string Name;
        /// <summary>
        /// Four padding values kept as raw strings, not parsed to numbers; slots missing from the
        /// input stay "0".
        /// </summary>
        public readonly List<string> Padding = new List<string>() { "0", "0", "0", "0" };
        public AnchorPresets Anchor = AnchorPresets.MiddleCenter;
        /// <summary>
        /// Maps each resolved component type to its entire parameter dictionary, including the
        /// "Type" entry itself; a second entry naming the same type throws from Add.
        /// </summary>
        public readonly Dictionary<Type, object> AdditionalComponentParams = new Dictionary<Type, object>();
        public List<Type> AdditionalComponents { get; } = new List<Type>();
        public bool ActiveObject = true;
        public List<HomebrewObjectData> Children { get; } = new List<HomebrewObjectData>();
        public List<AbstractHomebrewElement> Elements { get; } = new List<AbstractHomebrewElement>();
        /// <summary>
        /// Width and height are each spread across three fields by dimension type; a parse sets
        /// only the one matching field and leaves the other two untouched.
        /// </summary>
        public float FixedHeight;
        public float FixedWidth;
        public float GrowHeight;
        public float GrowWidth;
        public float PercentageHeight;
        public float PercentageWidth;
        public PivotPresets Pivot;
        public Vector3 Position = Vector3.zero, Rotation = Vector3.zero, Scale = Vector3.one;
        public bool SetPivot;
        /// <summary>
        /// Set from "UseRefSize" and pushed down to every descendant through SetParentOverride.
        /// </summary>
        public bool UseReferencedFixedSize;
        public bool UseCustomAnchors;
        public bool UseCustomPivot;
        public Vector2 CustomMaxAnchor = Vector2.zero;
        public Vector2 CustomMinAnchor = Vector2.zero;
        public Vector2 CustomPivotValue = Vector2.zero;
        public string TemplateID;
        /// <summary>
        /// Bucket name derived from the panel reference; it selects the data bucket that data paths
        /// resolve against.
        /// </summary>
        private readonly string _netActorID;
        private readonly string _panelRef;
        private readonly string _panelID;
        /// <summary>
        /// Owner ID handed to elements; root objects get "Unknown", children get their parent's ID.
        /// </summary>
        private readonly string _parentID;
        public string PreSetCloneID = "";

        /// <summary>
        /// A null dictionary yields an object with a generated ID and the StretchAll anchor. The
        /// dictionary passed in, or the one returned by the template merge, is modified in place
        /// when "Anchor" is added.
        /// </summary>
        public HomebrewObjectData(Dictionary<string, object> objectData = null, string panelRef = "", string parentID = "Unknown")
        {
            if (objectData == null)
            {
                objectData = new Dictionary<string, object>();
            }

            if (objectData.ContainsKey("TemplateID"))
            {
                // When a template is found, its merged dictionary replaces the input entirely;
                // when not, the error is logged and the raw input is parsed as it is.
                Dictionary<string, object> templateData = TemplateMerger.GetTemplateData(objectData);

                if (templateData != null)
                {
                    objectData = templateData;
                }
                else
                {
                    LogService.LogError(ZString.Format("Homebrew object '{0}' cannot find template: {1}", objectData.ContainsKey("ID") ? objectData["ID"] : "", objectData["TemplateID"]));
                }
            }

            if (!objectData.ContainsKey("Anchor"))
            {
                // Guarantees an anchor key, so objects default to StretchAll; the field's
                // MiddleCenter default only survives when the value is not a defined preset name.
                objectData.Add("Anchor", "StretchAll");
            }

            _panelRef = panelRef;
            // Both IDs come from the panel reference and must be set before ParseObjectData, which
            // looks up the bucket and checks data paths with them.
            _netActorID = Utils.FetchPanelBucketName(panelRef);
            _panelID = Utils.FetchPanelID(panelRef);
            _parentID = parentID;
            ParseObjectData(objectData);
        }

        /// <summary>
        /// Recurses through every descendant, calling Reset on each child in list order.
        /// </summary>
        public void Reset()
        {
            foreach (HomebrewObjectData child in Children)
            {
                child.Reset();
            }
        }

        /// <summary>
        /// Accepts a two-part size as a string such as "(100,200)", or as an int, double or string
        /// array. For the string form the brackets are stripped and the text split on commas, so
        /// "(100,200)" gives width "100" and height "200"; any other count of parts, such as
        /// "(1,2,3)", sets nothing and logs nothing. Arrays of the wrong length are ignored
        /// silently too; only unsupported types log an error.
        /// </summary>
        private void ParseSizeData(object sizeObject)
        {
            if (sizeObject is string stringObject)
            {
                string[] values = stringObject.Replace("(", "").Replace(")", "").Split(',');
                if (values.Length == 2)
                {
                    ParseWidthData(values[0]);
                    ParseHeightData(values[1]);
                }
            }
            else if (sizeObject is int[] intObject)
            {
                if (intObject.Length == 2)
                {
                    ParseWidthData(intObject[0]);
                    ParseHeightData(intObject[1]);
                }
            }
            else if (sizeObject is double[] doubleObject)
            {
                if (doubleObject.Length == 2)
                {
                    ParseWidthData(doubleObject[0]);
                    ParseHeightData(doubleObject[1]);
                }
            }
            else if (sizeObject is string[] stringObject2)
            {
                if (stringObject2.Length == 2)
                {
                    ParseWidthData(stringObject2[0]);
                    ParseHeightData(stringObject2[1]);
                }
            }
            else
            {
                LogService.LogError("Homebrew size value was either null, unsupported type or does not have two components: " + sizeObject);
            }
        }

        /// <summary>
        /// Each slot takes the matching entry when the input is long enough, else "0"; entries past
        /// the fourth are dropped. For "5,10" the result is "5", "10", "0", "0". Values of any
        /// other type leave Padding unchanged.
        /// </summary>
        private void ParsePaddingData(object padding)
        {
            if (padding is int[] intPadding)
            {
                Padding[0] = intPadding.Length > 0 ? Convert.ToString(intPadding[0]) : "0";
                Padding[1] = intPadding.Length > 1 ? Convert.ToString(intPadding[1]) : "0";
                Padding[2] = intPadding.Length > 2 ? Convert.ToString(intPadding[2]) : "0";
                Padding[3] = intPadding.Length > 3 ? Convert.ToString(intPadding[3]) : "0";
            }
            else if (padding is string stringPadding)
            {
                // Split keeps surrounding spaces, so " 10" is stored with its leading space.
                string[] data = stringPadding.Split(',');
                Padding[0] = data.Length > 0 ? Convert.ToString(data[0]) : "0";
                Padding[1] = data.Length > 1 ? Convert.ToString(data[1]) : "0";
                Padding[2] = data.Length > 2 ? Convert.ToString(data[2]) : "0";
                Padding[3] = data.Length > 3 ? Convert.ToString(data[3]) : "0";
            }
        }

        /// <summary>
        /// ParseDimensionData classifies the value; Percentage and Grow go to their own fields, and
        /// every other dimension type falls into the default branch as a fixed width.
        /// </summary>
        private void ParseWidthData(object width)
        {
            HelperFunctions.ParseDimensionData(width, out DimensionType dimensionType, out float value);
            switch (dimensionType)
            {
                default:
                    FixedWidth = value;
                    break;
                case DimensionType.Percentage:
                    PercentageWidth = value;
                    break;
                case DimensionType.Grow:
                    GrowWidth = value;
                    break;
            }
        }

        /// <summary>
        /// Mirrors ParseWidthData for the height fields, with the same fallback to the fixed value
        /// for any type other than Percentage or Grow.
        /// </summary>
        private void ParseHeightData(object height)
        {
            HelperFunctions.ParseDimensionData(height, out DimensionType dimensionType, out float value);
            switch (dimensionType)
            {
                default:
                    FixedHeight = value;
                    break;
                case DimensionType.Percentage:
                    PercentageHeight = value;
                    break;
                case DimensionType.Grow:
                    GrowHeight = value;
                    break;
            }
        }

        /// <summary>
        /// Sets the flag here and recursively on every descendant, so a whole subtree shares one
        /// referenced-size setting.
        /// </summary>
        private void SetParentOverride(bool refOverride)
        {
            UseReferencedFixedSize = refOverride;
            foreach (HomebrewObjectData child in Children)
            {
                child.SetParentOverride(UseReferencedFixedSize);
            }
        }

        /// <summary>
        /// Reads the layout keys in a fixed order, so later keys win: "Size" is read after "Width"
        /// and "Height" and overwrites whichever dimension fields it sets. Most values pass through
        /// CheckDataBucketValue first, so a data path string may be replaced by the bucket's value.
        /// Any exception is logged with the object's ID and rethrown to the caller.
        /// </summary>
        private void ParseObjectData(IReadOnlyDictionary<string, object> objectData)
        {
            // May be null when no bucket exists for this panel; CheckDataBucketValue then logs and
            // falls back to the raw value.
            var dataBucket = UIManager.HomebrewManager.DataBucketController.GetBucket(_netActorID);
            // A missing ID is generated, and Name falls back to the ID.
            ID = objectData.ContainsKey("ID") ? objectData["ID"].ToString() : Utils.GenerateElementID();
            Name = objectData.ContainsKey("Name") ? objectData["Name"].ToString() : ID;

            // A data path used as an ID is reported, but parsing carries on with that text as the
            // ID.
            if (Utils.ValidDataPath(ID, true, true))
            {
                LogService.LogError(ZString.Format("Homebrew does not support data paths for element ID '{0}' for panel '{1}'", ID, _panelID));
            }

            try
            {
                if (objectData.ContainsKey("PreSetCloneID"))
                {
                    PreSetCloneID = CheckDataBucketValue(dataBucket, objectData, "PreSetCloneID").ToString();
                }
                if (objectData.ContainsKey("CustomPivot"))
                {
                    UseCustomPivot = true;
                    // Only the first two parsed values are used for the pivot.
                    float[] pivotData = HelperFunctions.ParseVectorData(CheckDataBucketValue(dataBucket, objectData, "CustomPivot"));
                    CustomPivotValue = new Vector2(pivotData[0], pivotData[1]);
                }
                if (objectData.ContainsKey("CustomAnchor"))
                {
                    UseCustomAnchors = true;
                    // A value that is not a dictionary still turns custom anchors on but leaves
                    // both anchors at zero.
                    Dictionary<string, object> anchorData = CheckDataBucketValue(dataBucket, objectData, "CustomAnchor") as Dictionary<string, object>;

                    if (anchorData != null)
                    {
                        foreach (KeyValuePair<string, object> values in anchorData)
                        {
                            float[] customData = HelperFunctions.ParseVectorData(values.Value);
                            var value = new Vector2(customData[0], customData[1]);

                            // Only the exact key "Min" sets the minimum; every other key, "Max" or
                            // not, sets the maximum.
                            if (values.Key.Equals("Min"))
                            {
                                CustomMinAnchor = value;
                            }
                            else
                            {
                                CustomMaxAnchor = value;
                            }
                        }
                    }
                }
                if (objectData.ContainsKey("Padding"))
                {
                    ParsePaddingData(CheckDataBucketValue(dataBucket, objectData, "Padding"));
                }
                if (objectData.ContainsKey("Width"))
                {
                    ParseWidthData(CheckDataBucketValue(dataBucket, objectData, "Width"));
                }
                if (objectData.ContainsKey("Height"))
                {
                    ParseHeightData(CheckDataBucketValue(dataBucket, objectData, "Height"));
                }
                if (objectData.ContainsKey("PositionOffset"))
                {
                    // The value is turned to text and split on commas, and each part is classified
                    // on its own; the map is cleared first so it holds only this value's parts.
                    string[] offsetData = CheckDataBucketValue(dataBucket, objectData, "PositionOffset").ToString().Split(',');
                    OverridePositionOffset.Clear();
                    for (int i = 0; i < offsetData.Length; i++)
                    {
                        HelperFunctions.ParseDimensionData(offsetData[i], out DimensionType dimensionType, out float value);
                        OverridePositionOffset.Add(i + "_" + dimensionType, value);
                    }
                }
                if (objectData.ContainsKey("Size"))
                {
                    // Read after Width and Height, so a Size value overrides the fields they set.
                    ParseSizeData(CheckDataBucketValue(dataBucket, objectData, "Size"));
                }
                if (objectData.ContainsKey("Anchor"))
                {
                    // Enum.IsDefined and Enum.Parse match names case-sensitively here; a
                    // non-string value or unknown name leaves the current anchor.
                    if (CheckDataBucketValue(dataBucket, objectData, "Anchor") is string anchorPreset && Enum.IsDefined(typeof(AnchorPresets), anchorPreset))
                    {
                        Anchor = (AnchorPresets)Enum.Parse(typeof(AnchorPresets), anchorPreset);
                    }
                }
                if (objectData.ContainsKey("Pivot"))
                {
                    if (CheckDataBucketValue(dataBucket, objectData, "Pivot") is string pivotPreset && Enum.IsDefined(typeof(PivotPresets), pivotPreset))
                    {
                        // SetPivot records that a preset was found, since Pivot alone can't tell a
                        // chosen first preset from the enum's default.
                        SetPivot = true;
                        Pivot = (PivotPresets)Enum.Parse(typeof(PivotPresets), pivotPreset);
                    }
                }
                if (objectData.ContainsKey("Position"))
                {
                    float[] posData = HelperFunctions.ParseVectorData(CheckDataBucketValue(dataBucket, objectData, "Position"));
                    // Only x and y are read; the Vector2 widens to a Vector3 with a z of 0.
                    Position = new Vector2(posData[0], posData[1]);
                }
                if (objectData.ContainsKey("Rotation"))
                {
                    float[] rotData = HelperFunctions.ParseVectorData(CheckDataBucketValue(dataBucket, objectData, "Rotation"));
                    // Needs three parsed values; a shorter array makes the indexing throw, which
                    // the catch block logs and rethrows.
                    Rotation = new Vector3(rotData[0], rotData[1], rotData[2]);
                }
                if (objectData.ContainsKey("Scale"))
                {
                    float[] scaleData = HelperFunctions.ParseVectorData(CheckDataBucketValue(dataBucket, objectData, "Scale"));
                    Scale = new Vector3(scaleData[0], scaleData[1], scaleData[2]);
                }
                if (objectData.ContainsKey("AdditionalComponents"))
                {
                    if (CheckDataBucketValue(dataBucket, objectData, "AdditionalComponents") is object[] components)
                    {
                        foreach (var component in components)
                        {
                            // Names that GetTypeFromString can't resolve to a Type are skipped
                            // without a log.
                            var typeFromString = HelperFunctions.GetTypeFromString(component.ToString());
                            if (typeFromString != null)
                            {
                                AdditionalComponents.Add(typeFromString);
                            }
                        }
                    }
                }
                if (objectData.ContainsKey("AdditionalComponentParams"))
                {
                    if (CheckDataBucketValue(dataBucket, objectData, "AdditionalComponentParams") is object[] components)
                    {
                        foreach (var component in components)
                        {
                            // Each entry is a dictionary whose "Type" value names the component;
                            // the full dictionary is stored under that type.
                            Dictionary<string, object> data = component as Dictionary<string, object>;
                            foreach (var type in data)
                            {
                                if (type.Key == "Type")
                                {
                                    Type theType = HelperFunctions.GetTypeFromString(type.Value.ToString());
                                    if (theType != null)
                                    {
                                        AdditionalComponentParams.Add(theType, data);
                                    }
                                }
                            }
                        }
                    }
                }
                if (objectData.ContainsKey("TemplateID"))
                {
                    // Only recorded here; the template merge itself happens in the constructor.
                    TemplateID = CheckDataBucketValue(dataBucket, objectData, "TemplateID").ToString();

                }

                if (objectData.ContainsKey("UseRefSize"))
                {
                    // Convert.ToBoolean accepts bools, numbers and "true" or "false" strings;
                    // other strings throw into the catch. Children is still empty at this point,
                    // so the calls after "Objects" and "Components" are what carry the flag down.
                    UseReferencedFixedSize = Convert.ToBoolean(CheckDataBucketValue(dataBucket, objectData, "UseRefSize"));

                    foreach (HomebrewObjectData child in Children)
                    {
                        child.SetParentOverride(UseReferencedFixedSize);
                    }
                }

                // Holds a resolved data path for the Active value; stays empty when "Active" is a
                // plain boolean or absent.
                string activeDataPath = "";
                if (objectData.ContainsKey("Active"))
                {
                    // A string that is a valid data path is kept as a path; anything else,
                    // including strings such as "false", is converted to a fixed boolean.
                    if (objectData["Active"] is string visiblePath && Utils.TryValidDataPath(visiblePath, _panelID, out string result, true))
                    {
                        activeDataPath = result;
                    }
                    else
                    {
                        ActiveObject = Convert.ToBoolean(objectData["Active"]);
                    }
                }

                if (objectData.ContainsKey("Objects"))
                {
                    // Each child dictionary is parsed recursively with this object's ID as its
                    // parent and the same panel reference; entries that are not dictionaries are
                    // logged and skipped.
                    if (objectData["Objects"] is IEnumerable<object> childObjects2)
                    {
                        foreach (var child in childObjects2)
                        {
                            if (child is Dictionary<string, object> childData)
                            {
                                var childObject = new HomebrewObjectData(childData, _panelRef, ID);
                                Children.Add(childObject);
                            }
                            else
                            {
                                LogService.LogError(ZString.Format("Homebrew cannot parse object {0} as child objects are not a dictionary", ID));
                            }
                        }
                    }
                }

                if (objectData.ContainsKey("UseRefSize"))
                {
                    // Reapplied once children exist, so the flag reaches every child parsed from
                    // "Objects".
                    SetParentOverride(UseReferencedFixedSize);
                }

                if (objectData.ContainsKey("Components"))
                {
                    // Objects allocated by components become extra children. The Active data path
                    // is handed to each component instead, and the early return skips the
                    // EmptyElement below, so the path is carried by the components alone.
                    IEnumerable<HomebrewObjectData> children = ParseComponentsData(objectData["Components"] as IEnumerable<object>, activeDataPath);
                    foreach (HomebrewObjectData child in children)
                    {
                        Children.Add(child);
                    }
                    if (objectData.ContainsKey("UseRefSize"))
                    {
                        // Repeated so children created by components also get the flag.
                        SetParentOverride(UseReferencedFixedSize);
                    }
                    return;
                }

                // With no components, an EmptyElement carries the Active data path instead; it is
                // registered with the panel only when a panel reference exists.
                if (activeDataPath != "")
                {
                    var emptyElement = new EmptyElement(ID, _parentID, _panelRef, new Dictionary<string, object> { { "Active", activeDataPath } });
                    Elements.Add(emptyElement);
                    if (!string.IsNullOrEmpty(_panelRef))
                    {
                        UIManager.HomebrewManager.GetLoadedPanel(_panelRef).References.AddPanelElement(emptyElement);
                    }
                }
            }
            catch (Exception error)
            {
                LogService.LogError(ZString.Format("Homebrew '{0}' failed to parse object data: {1}", ID, error.Message));
                // Rethrown so the parent constructor, and in the end HomebrewPanelData.Parse, sees
                // the failure.
                throw;
            }
        }

        /// <summary>
        /// Returns the raw attribute value unless it is a string that is a valid data path and the
        /// bucket holds a valid entry for it, in which case the bucket's value is returned. A
        /// missing bucket, an unresolved key or a local path each log an error and fall back to the
        /// raw string, so the caller then parses the path text itself. Non-string values pass
        /// through unchanged.
        /// </summary>
        private object CheckDataBucketValue(DataBucket bucket, IReadOnlyDictionary<string, object> objectData, string attribute)
        {
            object result = objectData[attribute];
            if (result is string value)
            {
                if (Utils.TryValidDataPath(value, _panelID, out string dataBucketKey, false))
                {
                    if (bucket == null)
                    {
                        LogService.LogError(ZString.Format("Homebrew panel '{0}' parse object data cannot resolve '{1}' with data path '{2}' without data bucket", _panelID, attribute, value));
                        return result;
                    }

                    if (bucket.FindValidEntry(dataBucketKey, out object bucketValue))
                    {
                        return bucketValue;
                    }
                    else
                    {
                        LogService.LogError(ZString.Format("Homebrew panel '{0}' parse object data cannot resolve '{1}' with data path '{2}' in the data bucket", _panelID, attribute, value));
                    }
                }
                else if (Utils.ValidLocalPath(value))
                {
                    LogService.LogError(ZString.Format("Homebrew panel '{0}' parse object data cannot resolve '{1}' with local data path '{2}'", _panelID, attribute, value));
                }
            }

            return result;
        }

        /// <summary>
        /// Builds at most one element per component dictionary and adds it to Elements, returning
        /// the objects those elements allocate through AllocateMacroObjects. A null list, which is
        /// what a non-array "Components" value becomes, logs and returns an empty result.
        /// </summary>
        private IEnumerable<HomebrewObjectData> ParseComponentsData(IEnumerable<object> componentObjects, string activeDataPath = "")
        {
            List<HomebrewObjectData> result = new List<HomebrewObjectData>();
            if (componentObjects == null)
            {
                LogService.LogError(ZString.Format("Homebrew parse object data '{0}' has 'Components'  that are not an array", ID));
                return result;
            }

            foreach (object data in componentObjects)
            {
                // Entries that are not dictionaries are logged and skipped without stopping the
                // loop.
                if (!(data is Dictionary<string, object> componentObject))
                {
                    LogService.LogError(ZString.Format("Homebrew parse object data '{0}' has 'Component' of unexpected type '{1}'", ID, data.GetType()));
                    continue;
                }

                if (!string.IsNullOrEmpty(activeDataPath))
                {
                    // Overwrites any Active the component had, writing into the source dictionary
                    // itself.
                    componentObject["Active"] = activeDataPath;
                }

                AbstractHomebrewElement element = null;
                // A template animation takes priority over ElementType; its element comes from the
                // template manager and then takes this component's data through SetSimpleData.
                // Dictionaries with neither key are skipped without a log.
                if (componentObject.TryGetValue("TemplateAnimationID", out object animationRef))
                {
                    string templateID = animationRef.ToString();
                    GARRAREXAnimationElement animationElement = UIManager.HomebrewManager.TemplateManager.GetAnimation(templateID, ID, _parentID, _panelRef);
                    animationElement.SetSimpleData(componentObject);
                    element = animationElement;
                }
                else if (componentObject.ContainsKey("ElementType"))
                {
                    // Copies the component, replacing each string that is a valid data path with
                    // the path TryValidDataPath resolves; other values are copied as they are.
                    var elementData = new Dictionary<string, object>();
                    foreach (KeyValuePair<string, object> entries in componentObject)
                    {
                        if (entries.Value is string stringData && Utils.TryValidDataPath(stringData, _panelID, out string availableDataPath, true))
                        {
                            elementData.Add(entries.Key, availableDataPath);
                        }
                        else
                        {
                            elementData.Add(entries.Key, entries.Value);
                        }
                    }

                    string typeData = elementData["ElementType"].ToString();

                    // Matching on the lowercased name makes ElementType case-insensitive, so
                    // "ScrollRect" and "scrollrect" both select ScrollRectElement. An unknown name
                    // logs and leaves element null, so nothing is added.
                    switch (typeData.ToLower())
                    {
                        case "aspectratiofitter":
                            element = new AspectRatioElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "rectmask2d":
                            element = new RectMask2DElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "lkwdhitarea":
                            element = new GARRAREXHitAreaElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "scrollrect":
                            element = new ScrollRectElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "canvasgroup":
                            element = new CanvasGroupElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "contentsizefitter":
                            element = new ContentSizeFitterElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "colourpicker":
                            element = new ColourPickerElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "colourwheel":
                            element = new ColourWheelElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "layoutelement":
                            element = new LayoutElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "resource":
                            element = new ResourceElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "layout":
                            // This type and the aspect ratio one below also receive this object,
                            // unlike the other element types.
                            element = new SimpleLayoutElement(ID, _parentID, _panelRef, elementData, this);
                            break;
                        case "aspectratio":
                            element = new SimpleAspectRatioElement(ID, _parentID, _panelRef, elementData, this);
                            break;
                        case "layoutgroup":
                            element = new GARRAREXLayoutGroupElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "particlesystem":
                            element = new GARRAREXParticleElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "cellcontainer":
                            element = new CellContainerElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "cellgrid":
                            element = new CellGridElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "lkwdbutton":
                            element = new GARRAREXButtonElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "cellbutton":
                            element = new CellButtonElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "advertbutton":
                            element = new AdvertButtonElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "iconbutton":
                            element = new IconButtonElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "imagebutton":
                            element = new ImageButtonElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "progressbarbutton":
                            element = new ProgressBarButtonElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "textbutton":
                            element = new TextButtonElement(ID, _parentID, _panelRef, elementData);
                            break;                        
                        case "lkwdtext":
                            element = new GARRAREXTextElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "lkwdimage":
                            element = new GARRAREXImageElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "lkwdscrollerv2":
                            element = new GARRAREXScrollListV2Element(ID, _parentID, _panelRef, elementData);
                            break;
                        case "lkwdscrollcellv2":
                            element = new GARRAREXScrollCellV2Element(ID, _parentID, _panelRef, elementData);
                            break;
                        case "lkwdinputfield":
                            element = new GARRAREXInputFieldElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "lkwdimagegradient":
                            element = new GARRAREXImageGradientElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "lkwdtextcountdown":
                            element = new GARRAREXCountdownTimerElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "lkwdanimation":
                            element = new GARRAREXAnimationElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "lkwdkeyframeanimation":
                            element = new GARRAREXKeyframeAnimationElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "lkwdscrollbar":
                            element = new ScrollBarElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "lkwduimodel":
                            element = new LKWDUIModelElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "togglegroup":
                        // Two names map to the same toggle group element.
                        case "lkwdtogglegroup":
                            element = new ToggleGroupElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "togglebutton":
                            element = new ToggleButtonElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "slider":
                            element = new SliderElement(ID, _parentID, _panelRef, elementData);
                            break;
                        case "sliderbuttons":
                            element = new SliderButtonsElement(ID, _parentID, _panelRef, elementData);
                            break;
                        default:
                            LogService.LogError(ZString.Format("Homebrew panel creation no element type found for '{0}' in element '{1}' on panel '{2}'", typeData, ID, _panelRef));
                            break;
                    }
                }

                if (element != null)
                {
                    Elements.Add(element);
                    // The result list is passed in so the element can add objects of its own,
                    // which ParseObjectData then adds as children.
                    element.AllocateMacroObjects(result);
                    if (!string.IsNullOrEmpty(_panelRef))
                    {
                        // Registration needs a loaded panel for the reference; without a reference
                        // the element is kept only in Elements.
                        UIManager.HomebrewManager.GetLoadedPanel(_panelRef).References.AddPanelElement(element);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first element of type T in insertion order, subclasses included; when none
        /// matches it logs and returns null.
        /// </summary>
        public T FindElement<T>() where T: AbstractHomebrewElement
        {
            foreach (AbstractHomebrewElement element in Elements)
            {
                if (element is T returnValue)
                {
                    return returnValue;
                }
            }

            LogService.LogError(ZString.Format("Homebrew object data '{0}' could not find element type '{1}'", Name, typeof(T)));
            
            return default;
        }
    }

    /// <summary>
    /// Result of parsing one panel file: its root objects and its optional show/hide animation
    /// settings.
    /// </summary>
    public class HomebrewPanelData
    {
        public readonly List<HomebrewObjectData> PanelObjects = new List<HomebrewObjectData>();
        public Dictionary<string, object> ShowHideAnimation;
        public Dictionary<string, object> ShowHideAnimationKeyframe;

        /// <summary>
        /// Returns null instead of throwing when anything fails, including a cast on an unexpected
        /// JSON shape or a rethrown object parse error, after logging the error with the panel
        /// reference.
        /// </summary>
        public static HomebrewPanelData Parse(string panelRef, string json)
        {
            try
            {
                var fileInfo = JsonReader.Deserialize<Dictionary<string, object>>(json);
                var panelData = new HomebrewPanelData();

                // -- Animation data at the panel level
                if (fileInfo.ContainsKey("PanelAnimation"))
                {
                    panelData.ShowHideAnimation = (Dictionary<string, object>)fileInfo["PanelAnimation"];
                }

                // -- Keyframe data for the panel level animations
                if (fileInfo.ContainsKey("Keyframes"))
                {
                    // Keyframes go into the static KeyFrameContainer, which is shared across
                    // panels; an ID already present is replaced, so the last parsed definition
                    // wins.
                    foreach (object dataObjectKey in (object[])fileInfo["Keyframes"])
                    {
                        var newKeyFrame = new KeyFrameData();
                        newKeyFrame.ParseData((Dictionary<string, object>)dataObjectKey);
                        if (!KeyFrameContainer.KeyFrames.ContainsKey(newKeyFrame.ID))
                        {
                            KeyFrameContainer.KeyFrames.Add(newKeyFrame.ID, newKeyFrame);
                        }
                        else
                        {
                            KeyFrameContainer.KeyFrames[newKeyFrame.ID] = newKeyFrame;
                        }
                    }
                }
                
                // -- Keyframe show/hide animation for the panel
                if (fileInfo.ContainsKey("KeyframeShowHide"))
                {
                    panelData.ShowHideAnimationKeyframe = (Dictionary<string, object>)fileInfo["KeyframeShowHide"];
                }
                // -- Objects on the panel to be parsed
                if (fileInfo.ContainsKey("Objects"))
                {
                    // Only an array of dictionaries is accepted; any other shape is logged, and
                    // the panel is returned with no objects.
                    if (fileInfo["Objects"] is Dictionary<string, object>[] childObjects)
                    {
                        foreach (var childObject in childObjects)
                        {
                            // Root objects get the default parent ID "Unknown".
                            var childHomebrewObject = new HomebrewObjectData(childObject, panelRef);
                            panelData.PanelObjects.Add(childHomebrewObject);
                        }
                    }
                    else
                    {
                        LogService.LogError(ZString.Format("Homebrew layout 'Objects' is not expected type for '{0}'.", panelRef));
                    }
                }

                
                return panelData;
            }
            catch (Exception error)
            {
                LogService.LogError(ZString.Format("Homebrew fatally failed to create data for panel '{0}' due to error: {1}", panelRef, error.Message));
                return null;
            }
        }
    }
}
