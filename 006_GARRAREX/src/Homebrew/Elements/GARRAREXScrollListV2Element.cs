/*
 * Turns a scroll-list definition dictionary into settings for a HomebrewScroller and keeps the
 * scroller's cell count in step with bound data. ParseElementData first binds every string value
 * that is a valid data path, then SetupElementData copies the recognised keys into fields, parsing
 * the text forms of cell mappings, page indicators and extra bindings. PopulateComponent stores
 * the scroller and hands it this element with the cell mapping. SetComponentsFromIDs relies on
 * that stored scroller: it resolves the scrollbar, snap buttons, extra bindings and page indicator
 * objects on the loaded panel and passes them on. Data events under the count attribute become
 * SetCellData calls, and all other events go to the base element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Homebrew.Data;
using Homebrew.Components;
using Homebrew.Core;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Framework.Scroller;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Homebrew.Elements
{
    public class GARRAREXScrollListV2Element : AbstractHomebrewElement
    {
        /// <summary>
        /// Set by PopulateComponent; SetActive, SetComponentsFromIDs and count data events
        /// dereference it, so they need population to have happened first.
        /// </summary>
        private HomebrewScroller m_ScrollComponent;
        /// <summary>
        /// Used both as a key in the element data and as the attribute name given to count
        /// bindings, which OnDataEvent matches on.
        /// </summary>
        private const string RootDataPath = "RootDataPath";

        public GARRAREXScrollListController.ScrollOrientation m_ScrollDirection;
        public Scrollbar ScrollBar;
        public float Spacing;
        public ScrollAnimation ScrollAnim;
        public bool Snapping;
        public float OverrideCellWidth;
        public float OverrideCellHeight;
        public bool AllowMixedHandlerPrefabs;
        public int CellLimit;
        public float MinSpacing;
        public float MaxSpacing;

        /// <summary>
        /// Second key whose path is bound as an array count under the RootDataPath attribute, in
        /// the same way as RootDataPath itself.
        /// </summary>
        private const string DataListAttribute = "BindingDataList";

        private string m_ScrollbarID = "";

        public float IOSScrollSensitivity = 5;
        public float NormalScrollSensitivity = 25;
        public bool DragEnabled = true;
        /// <summary>
        /// Defaults that stay in place unless DisableContentFits, SnapThreshold or SnapTweenTime
        /// appear in the element data.
        /// </summary>
        private bool m_DisableWhenFit = true;
        private float m_SnapThreshold = 35;
        private float m_SnapTweenTime = 0.1f;
        public bool UsePrefabSize = true;
        public GARRAREXScrollListController.HandlerAnchor HandlerAnchor = GARRAREXScrollListController.HandlerAnchor.SpaceEvenly;
        public bool AnimateCells = true;
        public RectOffset ContentPadding = new RectOffset();

        /// <summary>
        /// Filled from CellMapping and cleared before each parse, so a new mapping replaces the old
        /// one instead of merging with it; PopulateComponent passes it to the scroller.
        /// </summary>
        private readonly Dictionary<string, string> _templateMapping = new Dictionary<string, string>();
        /// <summary>
        /// Keyed by CellIdentifier; the first TemplateID seen for an identifier is kept, and the
        /// dictionary is not cleared between setups, so entries persist.
        /// </summary>
        private Dictionary<string, string> m_templateObjectID = new Dictionary<string, string>();
        /// <summary>
        /// Each CellPrefabPath entry is appended without clearing, so repeated setups add to the
        /// list.
        /// </summary>
        private List<string> m_TemplatePrefabPath = new List<string>();

        private string m_SnapLeftButtonID = "";
        private string m_SnapRightButtonID = "";

        public List<string> ExtraBindings = new List<string>();

        /// <summary>
        /// Filled from PageIndicator; SetComponentsFromIDs reads its SelectionRoot,
        /// TemplateSelection, Selected and Default keys.
        /// </summary>
        private Dictionary<string, string> m_PageIndicatorInfo = new Dictionary<string, string>();
        public string ContentPivot = "";

        /// <summary>
        /// Registers HomebrewScroller as the component type this element populates.
        /// </summary>
        public GARRAREXScrollListV2Element(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData) : base(elementID, typeof(HomebrewScroller), parentID, panelRef, elementData) { }

        protected override void ParseElementData(Dictionary<string, object> elementData)
        {
            // Check for a root data path or list path. Then attach an attribute binding.
            foreach (KeyValuePair<string, object> kvp in elementData)
            {
                // Values that are not strings, such as arrays or nested dictionaries, give null
                // here and are skipped, so only path strings can become bindings.
                string path = kvp.Value as string;
                if (path != null && Homebrew.Core.Utils.ValidDataPath(path, true, true))
                {
                    // The root and list keys bind to the array's count rather than the array
                    // itself. Only those pass RootDataPath as their second argument; other keys
                    // pass their own key.
                    bool isCountKey = kvp.Key == RootDataPath || kvp.Key == DataListAttribute;
                    AttributeBinding binding = new AttributeBinding(isCountKey ? Utils.PrepareArrayCountDataPath(path) : path,
                        isCountKey ? RootDataPath : kvp.Key, OnDataEvent, ContextID);
                    AttributeBindings.Add(binding);
                }
            }

            // Bindings are added before the plain settings are read; SetupElementData still sees
            // every key, including the ones just bound, but acts only on the keys it names.
            SetupElementData(elementData);
        }

        /// <summary>
        /// Each recognised key overwrites its field and unknown keys are ignored; values are read
        /// back through elementData[key], which is the same object as kvp.Value.
        /// </summary>
        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            foreach (KeyValuePair<string, object> kvp in elementData)
            {
                switch (kvp.Key)
                {
                    case "Spacing":
                        Spacing = HelperFunctions.ParseFloatData(elementData["Spacing"]);
                        break;                
                    case "Padding":
                        // Padding must be an int[] with at least four entries, read as left,
                        // right, top, bottom in the order of Unity's RectOffset constructor; any
                        // other type throws InvalidCastException.
                        int[] padding = (int[]) elementData["Padding"];
                        ContentPadding = new RectOffset(padding[0], padding[1], padding[2], padding[3]);
                        break;
                    case "DragEnabled":
                        // bool.Parse accepts True or False in any letter case from the value's
                        // text; any other text throws FormatException.
                        DragEnabled = bool.Parse(elementData["DragEnabled"].ToString());
                        break;
                    case "Snapping":
                        Snapping = bool.Parse(elementData["Snapping"].ToString());
                        break;
                    case "SnapThreshold":
                        m_SnapThreshold = HelperFunctions.ParseFloatData(elementData["SnapThreshold"]);
                        break;
                    case "SnapTweenTime":
                        m_SnapTweenTime = HelperFunctions.ParseFloatData(elementData["SnapTweenTime"]);
                        break;
                    case "UsePrefabSize":
                        UsePrefabSize = bool.Parse(elementData["UsePrefabSize"].ToString());
                        break;
                    case "DisableContentFits":
                        m_DisableWhenFit = bool.Parse(elementData["DisableContentFits"].ToString());
                        break;
                    case "MaxHandlerSpacing":
                        MaxSpacing = HelperFunctions.ParseFloatData(elementData["MaxHandlerSpacing"]);
                        break;
                    case "MinHandlerSpacing":
                        MinSpacing = HelperFunctions.ParseFloatData(elementData["MinHandlerSpacing"]);
                        break;
                    case "ScrollDirection":
                        // Enum.Parse is case-sensitive in this form and throws on a name the enum
                        // does not define.
                        m_ScrollDirection = (GARRAREXScrollListController.ScrollOrientation) Enum.Parse(
                            typeof(GARRAREXScrollListController.ScrollOrientation), elementData["ScrollDirection"].ToString());
                        break;
                    case "SnapRightButton":
                        m_SnapRightButtonID = elementData["SnapRightButton"].ToString();
                        break;
                    case "SnapLeftButton":
                        m_SnapLeftButtonID = elementData["SnapLeftButton"].ToString();
                        break;
                    case "OverrideCellWidth":
                        OverrideCellWidth = HelperFunctions.ParseFloatData(elementData["OverrideCellWidth"]);
                        break;
                    case "OverrideCellHeight":
                        OverrideCellHeight = HelperFunctions.ParseFloatData(elementData["OverrideCellHeight"]);
                        break;
                    case "HandlerAnchor":
                        HandlerAnchor = (GARRAREXScrollListController.HandlerAnchor)Enum.Parse(typeof(GARRAREXScrollListController.HandlerAnchor),
                                elementData["HandlerAnchor"].ToString());
                        break;
                    case "AllowMixedHandlerPrefabs":
                        AllowMixedHandlerPrefabs = bool.Parse(elementData["AllowMixedHandlerPrefabs"].ToString());
                        break;
                    case "HandlerCellLimit":
                        // int.Parse on the value's text; non-numeric text throws FormatException.
                        CellLimit = int.Parse(elementData["HandlerCellLimit"].ToString());
                        break;
                    case "AnimateHandlers":
                        AnimateCells = bool.Parse(elementData["AnimateHandlers"].ToString());
                        break;
                    case "ScrollBarID":
                        m_ScrollbarID = elementData["ScrollBarID"].ToString();
                        break;
                    case "CellMapping":
                        // A nested dictionary is copied entry by entry with its values turned into
                        // strings; any other value is parsed as text below.
                        if (elementData["CellMapping"].GetType() == typeof(Dictionary<string, object>))
                        {
                            _templateMapping.Clear();
                            foreach (KeyValuePair<string, object> item in elementData["CellMapping"] as Dictionary<string, object>)
                            {
                                _templateMapping.Add(item.Key, item.Value.ToString());
                            }
                        }
                        else
                        {
                            string CellMapping = elementData["CellMapping"].ToString();

                            _templateMapping.Clear();

                            // "{ A = B, C = D }" splits into "{ A = B" and " C = D }", and
                            // stripping "{ ", " }" and spaces gives A→B and C→D. Pieces without
                            // exactly one '=' are dropped, and a brace written without an
                            // adjoining space stays in the key or value.
                            string[] Mappings = CellMapping.Split(',');
                            for (int i = 0; i < Mappings.Length; i++)
                            {
                                string[] currMappingKV = Mappings[i].Split('=');
                                if (currMappingKV.Length == 2)
                                {
                                    currMappingKV[0] = currMappingKV[0].Replace("{ ", "").Replace(" ", "");
                                    currMappingKV[1] = currMappingKV[1].Replace(" }", "").Replace(" ", "");

                                    LogService.Log("Adding Cell mapping " + currMappingKV[0] + " - " + currMappingKV[1]);
                                    // Dictionary.Add throws ArgumentException if the same key
                                    // appears twice in the string.
                                    _templateMapping.Add(currMappingKV[0], currMappingKV[1]);
                                }
                            }
                        }

                        break;
                    case "PageIndicator":
                        // "{Selected=on, Default=off}" becomes Selected→on and Default→off after
                        // trimming. A piece without '=' makes keyValuePair[1] throw
                        // IndexOutOfRangeException, and a repeated key makes Add throw.
                        string allKeys = elementData["PageIndicator"].ToString().Replace("{", "").Replace("}", "");
                        m_PageIndicatorInfo = new Dictionary<string, string>();
                        foreach (string[] keyValuePair in allKeys.Split(',').Select(s => s.Split('=')))
                        {
                            m_PageIndicatorInfo.Add(keyValuePair[0].Trim(), keyValuePair[1].Trim());
                        }

                        break;
                    case "ExtraCellBindings":
                        string ExtraBindingString = elementData["ExtraCellBindings"].ToString();
                        // Braces and all spaces are removed before splitting, so "{ Foo, Bar }"
                        // gives [Foo, Bar], and an empty string gives a list with one empty entry.
                        ExtraBindings = ExtraBindingString.Replace("{", "").Replace("}", "").Replace(" ", "").Split(',').ToList();
                        break;
                    case "CellTemplateID":
                        // Each array entry must be a dictionary; a missing CellIdentifier or
                        // TemplateID falls back to an empty string, and a later duplicate
                        // identifier is ignored.
                        object[] TemplateIds = (object[]) elementData["CellTemplateID"];
                        for (int i = 0; i < TemplateIds.Length; i++)
                        {
                            Dictionary<string, object> currIDData = (Dictionary<string, object>)TemplateIds[i];

                            string CellIdentifier = "";
                            string TemplateId = "";
                            if (currIDData.ContainsKey("CellIdentifier"))
                            {
                                CellIdentifier = currIDData["CellIdentifier"].ToString();
                                LogService.Log("Cell ID " + CellIdentifier);
                            }
                            if (currIDData.ContainsKey("TemplateID"))
                            {
                                TemplateId = currIDData["TemplateID"].ToString();
                            }
                            if (!m_templateObjectID.ContainsKey(CellIdentifier))
                            {
                                m_templateObjectID.Add(CellIdentifier, TemplateId);
                            }
                        }

                        break;
                    case "CellPrefabPath":
                        object[] TemplatePrefabPath = (object[]) elementData["CellPrefabPath"];
                        for (int i = 0; i < TemplatePrefabPath.Length; i++)
                        {
                            m_TemplatePrefabPath.Add(TemplatePrefabPath[i].ToString());
                        }

                        break;
                    case "ContentPivot":
                        ContentPivot = elementData["ContentPivot"].ToString();
                        break;
                }
            }
        }

        public override object PopulateComponent(object componentObject)
        {
            LogService.Log("Populate scroller component!");

            // The cast throws InvalidCastException if the component is not a HomebrewScroller.
            m_ScrollComponent = (HomebrewScroller) componentObject;
            m_ScrollComponent.panelRef = PanelRef;
            
            LogService.Log("Template mapping count " + _templateMapping.Count);
            // Passes this element, whose public fields hold the parsed settings, together with the
            // current mapping.
            m_ScrollComponent.SetupHomebrewValues(this, _templateMapping);

            return m_ScrollComponent;
        }

        public override void SetActive(bool active)
        {
            // Requires PopulateComponent to have stored the scroller first.
            m_ScrollComponent.gameObject.SetActive(active);
        }

        /// <summary>
        /// cloneID is prefixed to every stored ID before lookup, so a clone's references are looked
        /// up under IDs that carry its prefix.
        /// </summary>
        public override void SetComponentsFromIDs(string cloneID = "")
        {
            if (!String.IsNullOrEmpty(m_ScrollbarID))
            {
                // The scrollbar lookup result goes straight to SetupScrollBar, while the snap
                // buttons below are passed only when the lookup returns non-null.
                Scrollbar referencedBar = UIManager.HomebrewManager.GetLoadedPanel(PanelRef).References.GetElementOfType<Scrollbar>(cloneID + m_ScrollbarID);
                m_ScrollComponent.SetupScrollBar(referencedBar);
            }

            if (!String.IsNullOrEmpty(m_SnapLeftButtonID))
            {

                GARRAREXButton referencedButton = UIManager.HomebrewManager.GetLoadedPanel(PanelRef).References.GetElementOfType<GARRAREXButton>(cloneID + m_SnapLeftButtonID);
                if (referencedButton != null)
                {
                    // true marks the left snap button; the right one below passes false.
                    m_ScrollComponent.SetSnapButton(referencedButton, true);
                }
            }

            if (!String.IsNullOrEmpty(m_SnapRightButtonID))
            {
                GARRAREXButton referencedButton = UIManager.HomebrewManager.GetLoadedPanel(PanelRef).References.GetElementOfType<GARRAREXButton>(cloneID + m_SnapRightButtonID);
                if (referencedButton != null)
                {
                    m_ScrollComponent.SetSnapButton(referencedButton, false);
                }
            }

            List<Transform> ExtraBindingTransforms = new List<Transform>();
            for (int i = 0; i < ExtraBindings.Count; i++)
            {
                // Each extra binding ID is trimmed and must resolve to a GameObject, because
                // .transform is read on the result without a null check.
                GameObject referencedObject = UIManager.HomebrewManager.GetLoadedPanel(PanelRef).References.GetElementOfType<GameObject>(cloneID + ExtraBindings[i].Trim());
                ExtraBindingTransforms.Add(referencedObject.transform);
            }

            // Paging is set up only when PageIndicator supplied at least one pair; fields for keys
            // that are absent keep PagingData's defaults.
            if (m_PageIndicatorInfo != null && m_PageIndicatorInfo.Count > 0)
            {
                PagingData pageInfo = new PagingData();
                if (m_PageIndicatorInfo.ContainsKey("SelectionRoot"))
                {
                    GameObject referencedObject = UIManager.HomebrewManager.GetLoadedPanel(PanelRef).References.GetElementOfType<GameObject>(cloneID + m_PageIndicatorInfo["SelectionRoot"]);
                    pageInfo.RootTransform = referencedObject.transform;
                }

                if (m_PageIndicatorInfo.ContainsKey("TemplateSelection"))
                {
                    GARRAREXImage referencedObject = UIManager.HomebrewManager.GetLoadedPanel(PanelRef).References.GetElementOfType<GARRAREXImage>(cloneID + m_PageIndicatorInfo["TemplateSelection"]);
                    pageInfo.TemplateIndicator = referencedObject;
                }

                if (m_PageIndicatorInfo.ContainsKey("Selected"))
                {
                    // Selected and Default are stored as the raw strings from the definition and
                    // are not resolved as panel references.
                    pageInfo.SelectedImage = m_PageIndicatorInfo["Selected"];
                }

                if (m_PageIndicatorInfo.ContainsKey("Default"))
                {
                    pageInfo.DefaultImage = m_PageIndicatorInfo["Default"];
                }
                m_ScrollComponent.SetupPagingIndicator(pageInfo);
            }
        }

        public override void UpdateElement(Dictionary<string, object> newData)
        {
            base.UpdateElement(newData);

            if (m_ScrollComponent != null)
            {
                // Re-running PopulateComponent hands this element and the mapping to the existing
                // scroller again; before the first population there is no scroller to update.
                PopulateComponent(m_ScrollComponent);
            }
        }

        public override void ResetComponent(object componentObject)
        {
        }

        protected override void OnDataEvent(DataEvent dataEvent, string panelID, string bucketName, string attribute, string dataPath, string contextId, object value)
        {
            bool passDataToRuntime = false;
            // Bindings from both RootDataPath and BindingDataList arrive under this attribute.
            if (attribute == RootDataPath)
            {
                // Only a boxed int is used as the count; null or any other type, such as a boxed
                // long of 5, gives a count of 0.
                int Count = (value as Nullable<int>) ?? 0;
                m_ScrollComponent.SetCellData(panelID, bucketName, dataPath, Count);
            }
            else
            {
                passDataToRuntime = true;
            }

            if(passDataToRuntime)
            {
                base.OnDataEvent(dataEvent, panelID, bucketName, attribute, dataPath, contextId, value);
            }
        }
    }
}
