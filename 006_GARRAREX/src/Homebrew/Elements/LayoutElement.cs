/*
 * Maps layout settings from element data onto a Unity UI LayoutElement. SetupElementData parses
 * the data keys into private fields, and PopulateComponent copies every field onto the component
 * on each call. UpdateElement repeats that copy once a component is stored. GetDefinition builds a
 * "Layout" definition dictionary from an element ID, optional data and an optional label.
 */
using System.Collections.Generic;
using Homebrew.Core;
using UnityEngine;

namespace Homebrew.Elements
{
    public class LayoutElement : AbstractHomebrewElement
    {
        [SerializeField]
        private bool _ignoreLayout;
        
        [SerializeField]
        private UnityEngine.UI.LayoutElement _layoutElement;
        
        /// <summary>
        /// The size fields default to -1, which Unity's LayoutElement treats as unset for that
        /// dimension. They are stored as doubles and cast to float in PopulateComponent.
        /// </summary>
        [SerializeField]
        private double _minWidth = -1;
        
        [SerializeField]
        private double _minHeight = -1;
        
        [SerializeField]
        private double _preferredWidth = -1;
        
        [SerializeField]
        private double _preferredHeight = -1;
        
        [SerializeField]
        private double _flexibleWidth = -1;
        
        [SerializeField]
        private double _flexibleHeight = -1;
        
        /// <summary>
        /// 1 is the same as Unity's own default layout priority.
        /// </summary>
        [SerializeField]
        private int _layoutPriority = 1;
        
				
        public LayoutElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData) : base(elementID, typeof(UnityEngine.UI.LayoutElement), parentID, panelRef, elementData)
        {
        }

        /// <summary>
        /// Unknown keys are ignored. The direct casts throw when the boxed type differs; for
        /// example, a boxed long or double for LayoutPriority, or a string for IgnoreLayout, throws
        /// InvalidCastException.
        /// </summary>
        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            foreach (KeyValuePair<string, object> data in elementData)
            {
                switch (data.Key)
                {
                    case "IgnoreLayout":
                        _ignoreLayout = (bool)data.Value;
                        break;
                    case "MinWidth":
                        _minWidth = data.Value.ParseDoubleData();
                        break;
                    case "MinHeight":
                        _minHeight = data.Value.ParseDoubleData();
                        break;
                    case "PreferredWidth":
                        _preferredWidth = data.Value.ParseDoubleData();
                        break;
                    case "PreferredHeight":
                        _preferredHeight = data.Value.ParseDoubleData();
                        break;
                    case "FlexibleWidth":
                        _flexibleWidth = data.Value.ParseDoubleData();
                        break;
                    case "FlexibleHeight":
                        _flexibleHeight = data.Value.ParseDoubleData();
                        break;
                    case "LayoutPriority":
                        _layoutPriority = (int)data.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Re-populates only once a component has been stored, so new values reach the live
        /// LayoutElement.
        /// </summary>
        public override void UpdateElement(Dictionary<string, object> newData)
        {
            base.UpdateElement(newData);

            if (_layoutElement != null)
            {
                PopulateComponent(_layoutElement);
            }
        }

        /// <summary>
        /// Dereferences the component without a check, so this call needs PopulateComponent to have
        /// run.
        /// </summary>
        public override void SetActive(bool active)
        {
            _layoutElement.gameObject.SetActive(active);
        }

        /// <summary>
        /// Every property is written on each call. A key missing from the data leaves its field's
        /// value on the component, -1 for the sizes, instead of keeping what the component had
        /// before.
        /// </summary>
        public override object PopulateComponent(object componentObject)
        {
            _layoutElement = (UnityEngine.UI.LayoutElement)componentObject;

            _layoutElement.ignoreLayout = _ignoreLayout;

            _layoutElement.minHeight = (float)_minHeight;
            _layoutElement.minWidth = (float)_minWidth;
				
            _layoutElement.preferredHeight = (float)_preferredHeight;
            _layoutElement.preferredWidth = (float)_preferredWidth;
				
            _layoutElement.flexibleWidth = (float)_flexibleWidth;
            _layoutElement.flexibleHeight = (float)_flexibleHeight;
				
            _layoutElement.layoutPriority = _layoutPriority;

            return _layoutElement;
        }
        
        /// <summary>
        /// elementData may be null. In that case only ElementType is set, and the null is still
        /// passed on to GetObjectDefinition.
        /// </summary>
        public static Dictionary<string, object> GetDefinition(string elementID, 
													       Dictionary<string, object> elementData = null,
													       string label = null)
        {

            var dict = new Dictionary<string, object>
            {
                { "ElementType", "Layout" }
            };

            // Copies LayoutType, Spacing, Alignment and Padding into the definition when present.
            if (elementData != null)
            {
                if (elementData.TryGetValue("LayoutType", out var layoutType))
                {
                    dict["LayoutType"] = layoutType;
                }
    
                if (elementData.TryGetValue("Spacing", out var spacing))
                {
                    dict["Spacing"] = spacing;
                }
    
                if (elementData.TryGetValue("Alignment", out var alignment))
                {
                    dict["Alignment"] = alignment;
                }
    
                if (elementData.TryGetValue("Padding", out var padding))
                {
                    dict["Padding"] = padding;
                }
            }

            return GetObjectDefinition(GetID(elementID, label, "layout"), elementData, dict);
        }
    }
}
