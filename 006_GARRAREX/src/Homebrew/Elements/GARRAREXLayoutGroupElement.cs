/*
 * Chooses a layout implementation and a Unity layout component type from the "LayoutType" entry.
 * SetupElementData builds either a grid layout or a SingleLayout and records the matching
 * component type, which the ElementType override exposes in place of the GridLayoutGroup passed to
 * the base. PopulateComponent lets the chosen layout configure the component, and UpdateElement
 * repeats that on the stored component.
 */
using System;
using System.Collections.Generic;
using GARRAREX.UI.Components;
using Homebrew.Components;
using Homebrew.Core;
using Homebrew.Data;
using UnityEngine;
using UnityEngine.UI;
using Homebrew.Layouts;

namespace Homebrew.Elements
{
    public class GARRAREXLayoutGroupElement : AbstractHomebrewElement
    {
        private string _layoutType;
        private Homebrew.Layouts.LayoutGroup _layoutGroup;
        private Type _elementType;
        private object _layoutComponent;
        public override Type ElementType => _elementType; // Return the appropriate LayoutGroup type

        public GARRAREXLayoutGroupElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData)
            : base(elementID, typeof(GridLayoutGroup), parentID, panelRef, elementData)
        {
        }

        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            if (elementData.TryGetValue("LayoutType", out var layoutTypeObj))
            {
                _layoutType = layoutTypeObj.ToString();
            }

            // "LayoutType" must be present; without it _layoutType stays null and Equals throws
            // NullReferenceException.
            if (_layoutType.Equals("Grid"))
            {
                _layoutGroup = new Homebrew.Layouts.GridLayout(elementData);
            }
            else
            {
                // Every non-"Grid" value gets SingleLayout, while the component type below falls
                // back to GridLayoutGroup for unknown names. For example, "Flow" pairs a
                // SingleLayout with a GridLayoutGroup.
                _layoutGroup = new SingleLayout(elementData);
            }

            _elementType = _layoutType switch
            {
                "Grid" => typeof(GridLayoutGroup),
                "Horizontal" => typeof(HorizontalLayoutGroup),
                "Vertical" => typeof(VerticalLayoutGroup),
                _ => typeof(GridLayoutGroup)
            };
        }

        /// <summary>
        /// Returns the layout object rather than the Unity component. The component is kept in
        /// _layoutComponent so that UpdateElement can reapply the setup.
        /// </summary>
        public override object PopulateComponent(object componentObject)
        {
            _layoutComponent = componentObject;
            _layoutGroup.SetupLayoutComponent(componentObject);
            return _layoutGroup; // Return the layout group
        }

        /// <summary>
        /// Deliberately has no effect: this element does not toggle its game object.
        /// </summary>
        public override void SetActive(bool active)
        {
        }

        public override void UpdateElement(Dictionary<string, object> newData)
        {
            base.UpdateElement(newData);
            if (_layoutComponent != null)
            {
                PopulateComponent(_layoutComponent); // Update the layout component with new data
            }
        }
    }
}
