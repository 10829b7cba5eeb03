/*
 * Defines the shared base for Homebrew UI elements. The constructor derives the context and
 * response IDs, then parses the element's data dictionary. Every string value that passes the
 * data-path check becomes an attribute binding, and the whole dictionary is then handed to the
 * subclass's SetupElementData. Bindings call back into OnDataEvent, where the base handles only
 * the Active attribute. Subclasses supply the component type, population and activation,
 * AddComponent attaches that component to a GameObject, and the static helpers build ID strings
 * and object definition dictionaries for child objects.
 */
using System;
using System.Collections.Generic;
using Homebrew.Core;
using Homebrew.Data;
using UnityEngine;
using Homebrew.Responses;
using Cysharp.Text;
using GARRAREX;

namespace Homebrew.Elements
{
    public abstract class AbstractHomebrewElement
    {
        public readonly string ElementID;
        protected readonly string ContextID;
        public readonly string ResponseID;
        protected readonly string PanelRef;

        /// <summary>
        /// Child object data built by subclasses; nothing in the base assigns it, and while it is
        /// null AllocateMacroObjects adds nothing.
        /// </summary>
        protected List<HomebrewObjectData> MacroObjects;
        
        public virtual Type ElementType { get; }
        
        /// <summary>
        /// Initialised inline because field initialisers run before the constructor body, so the
        /// list already exists when ParseElementData adds bindings from inside the constructor.
        /// </summary>
        protected readonly List<AttributeBinding> AttributeBindings = new List<AttributeBinding>();

        protected AbstractHomebrewElement(string elementID, Type elementType, string parentID, string panelRef, Dictionary<string, object> elementData = null)
        {
            ElementType = elementType;
            ElementID = elementID;
            // A parent ID starting with "Element" means this element is nested in another element,
            // and is then its own context. An element with a generated "Element" ID sends responses
            // under its parent's ID.
            ContextID = parentID.StartsWith("Element") ? elementID : parentID;
            // For example, parentID "Panel_Shop" with elementID "Element7" gives ContextID
            // "Panel_Shop" and ResponseID "Panel_Shop", while parentID "Element2" with elementID
            // "Title" gives ContextID "Title" and ResponseID "Title".
            ResponseID = elementID.StartsWith("Element") ? parentID : elementID;
            PanelRef = panelRef;
            // A null dictionary becomes an empty one, so overrides can read and add keys without
            // null checks. ParseElementData is virtual and called from here, so a subclass
            // override runs before that subclass's own constructor body.
            ParseElementData(elementData ?? new Dictionary<string, object>());
        }

        protected virtual void ParseElementData(Dictionary<string, object> elementData)
        {
            foreach (var dataKeyValuePair in elementData)
            {
                // Only string values that Utils.ValidDataPath accepts become bindings, and the key
                // names the bound attribute. Bound keys stay in the dictionary, so
                // SetupElementData still sees them.
                if (dataKeyValuePair.Value is string stringValue && Homebrew.Core.Utils.ValidDataPath(stringValue, true))
                    CreateAttributeBinding(dataKeyValuePair.Key, stringValue);
            }
            SetupElementData(elementData);
        }

        protected abstract void SetupElementData(Dictionary<string, object> elementData);
        
        private AttributeBinding CreateAttributeBinding(string attribute, string dataPath)
        {
            var binding = new AttributeBinding(dataPath, attribute, OnDataEvent, ContextID);
            AttributeBindings.Add(binding);
            return binding;
        }

        /// <summary>
        /// Removes the first binding whose attribute matches, if there is one, then creates a new
        /// binding, so the replacement lands at the end of AttributeBindings rather than in the old
        /// slot.
        /// </summary>
        public virtual AttributeBinding ReplaceAttributeBinding(string attribute, string dataPath)
        {
            int existingBinding = -1;
            for (int i = 0; i < AttributeBindings.Count; i++)
            {
                if (AttributeBindings[i].Attribute != attribute) continue;
                existingBinding = i;
                break;
            }

            if (existingBinding > -1)
            {
                AttributeBindings.RemoveAt(existingBinding);
            }
            return CreateAttributeBinding(attribute, dataPath);
        }
        
        public abstract object PopulateComponent(object componentObject);

        /// <summary>
        /// Reuses a component of ElementType already on the GameObject and adds one only when none
        /// exists, so calling this twice does not stack components.
        /// </summary>
        public object AddComponent(GameObject parentObject)
        {
            var component = parentObject.GetComponent(ElementType);
            if (component == null) component = parentObject.AddComponent(ElementType);
            return component;
        }
       
        public abstract void SetActive(bool active);

        public virtual void SetComponentsFromIDs(string cloneID="") { }

        /// <summary>
        /// Calls SetupElementData directly and skips ParseElementData, so data paths in newData do
        /// not create new bindings.
        /// </summary>
        public virtual void UpdateElement(Dictionary<string, object> newData) => SetupElementData(newData);

        public virtual void ResetComponent(object componentObject) { }
        
        /// <summary>
        /// Returns the live list rather than a copy, so changes made by callers affect this
        /// element's bindings.
        /// </summary>
        public List<AttributeBinding> GetAttributeBindings() => AttributeBindings;
        
        /// <summary>
        /// Handles only the Active attribute and logs any other attribute as an error. validData is
        /// 1 only when value is a bool and that bool is true, so true activates the element, while
        /// false, null or a non-bool such as the string "true" deactivates it.
        /// </summary>
        protected virtual void OnDataEvent(DataEvent dataEvent, string panelID, string bucketName, string attribute, string dataPath, string contextId, object value)
        {
            if (attribute == "Active")
            {
                var active = false;
                bool castBool = false;
                if (value is bool boolean)
                {
                    active = boolean;
                    castBool = true;
                }
                var validData = Convert.ToInt32(castBool) & Convert.ToInt32(active);
                SetActive(Convert.ToBoolean(validData));
            }
            else LogService.LogError(ZString.Format("Homebrew button element attribute '{0}' not recognised for element '{1}'", attribute, ElementID));
        }

        /// <summary>
        /// Appends this element's macro objects to the caller's list; when MacroObjects is null the
        /// list is left unchanged.
        /// </summary>
        public void AllocateMacroObjects(List<HomebrewObjectData> macroObjects)
        {
            if (MacroObjects != null)
            {
                macroObjects.AddRange(MacroObjects);
            }
        }

        /// <summary>
        /// Joins the parts with underscores and drops the label part when label is null. For
        /// example, elementID "Element3", label "Icon" and suffix "Image" give
        /// "Element3_Icon_Image", and a null label gives "Element3_Image".
        /// </summary>
        protected static string GetID(string elementID, string label, string suffix)
        {
            return label != null ? ZString.Concat(elementID, "_", label, "_", suffix) : ZString.Concat(elementID, "_", suffix);
        }
        
        /// <summary>
        /// Starts from defaults (no reference size, StretchAll anchor, the single given component)
        /// and copies each listed key found in elementData over them, so a supplied Anchor or
        /// UseRefSize replaces the default. Children is stored under Objects. With null elementData
        /// only the defaults are returned.
        /// </summary>
        protected static Dictionary<string, object>  GetObjectDefinition(string objectId, Dictionary<string, object> elementData, Dictionary<string, object> componentDefinition)
        {
            var objectDefinition = new Dictionary<string, object>
            {
                ["ID"] = objectId,
                ["UseRefSize"] = false,
                ["Anchor"] = "StretchAll",
                ["Components"] = new List<Dictionary<string, object>> { componentDefinition }
            };

            if (elementData != null)
            {
                if (elementData.TryGetValue("CustomPivot", out object element)) objectDefinition["CustomPivot"] = element;
                if (elementData.TryGetValue("CustomAnchor", out element)) objectDefinition["CustomAnchor"] = element;
                if (elementData.TryGetValue("Padding", out element)) objectDefinition["Padding"] = element;
                if (elementData.TryGetValue("Width", out element)) objectDefinition["Width"] = element;
                if (elementData.TryGetValue("Height", out element)) objectDefinition["Height"] = element;
                if (elementData.TryGetValue("PositionOffset", out element)) objectDefinition["PositionOffset"] = element;
                if (elementData.TryGetValue("Anchor", out element)) objectDefinition["Anchor"] = element;
                if (elementData.TryGetValue("Pivot", out element)) objectDefinition["Pivot"] = element;
                if (elementData.TryGetValue("Position", out element)) objectDefinition["Position"] = element;
                if (elementData.TryGetValue("Rotation", out element)) objectDefinition["Rotation"] = element;
                if (elementData.TryGetValue("Scale", out element)) objectDefinition["Scale"] = element;
                if (elementData.TryGetValue("AdditionalComponents", out element)) objectDefinition["AdditionalComponents"] = element;
                if (elementData.TryGetValue("AdditionalComponentParams", out element)) objectDefinition["AdditionalComponentParams"] = element;
                if (elementData.TryGetValue("PreSetCloneID", out element)) objectDefinition["PreSetCloneID"] = element;
                if (elementData.TryGetValue("TemplateID", out element)) objectDefinition["TemplateID"] = element;
                if (elementData.TryGetValue("UseRefSize", out element)) objectDefinition["UseRefSize"] = element;
                if (elementData.TryGetValue("Active", out element)) objectDefinition["Active"] = element;
                if (elementData.TryGetValue("Children", out element)) objectDefinition["Objects"] = element;
            }
            return objectDefinition;
        }
    }
}
