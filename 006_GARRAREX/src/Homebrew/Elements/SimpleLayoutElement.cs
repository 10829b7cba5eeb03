/*
 * Configures a SimpleLayout from layout type, alignment and spacing, together with the child
 * object data given at construction, all passed as one SimpleLayoutConfig. It can also search
 * those children, including nested layouts, for an element by ID and type.
 */
using System;
using System.Collections.Generic;
using Homebrew.Components;
using Homebrew.Core;
using GARRAREX.UI.Experimental;
using UnityEngine;
using Utils = Homebrew.Core.Utils;

namespace Homebrew.Elements
{
    public class SimpleLayoutElement : AbstractHomebrewElement
    {
        private GARRAREXLayoutGroup.eLayoutType _layoutType;
        private float _spacing;
        private readonly List<HomebrewObjectData> _childObjectData;
        private SimpleLayout _layoutComponent;
        /// <summary>
        /// Stays stretch-all unless an Alignment entry is given.
        /// </summary>
        private AnchorPresets _alignment = AnchorPresets.StretchAll;

        public SimpleLayoutElement(string elementID, string parentID, string panelRef,
            Dictionary<string, object> elementData, HomebrewObjectData data) : base(elementID,
            typeof(Homebrew.Components.SimpleLayout), parentID, panelRef, elementData)
        {
            _childObjectData = data.Children;
        }

        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            if (elementData.TryGetValue("LayoutType", out var typeData))
            {
                // Parsing ignores case, so "vertical" works, but an unknown name throws. Alignment
                // is parsed the same way.
                _layoutType = (GARRAREXLayoutGroup.eLayoutType)Enum.Parse(typeof(GARRAREXLayoutGroup.eLayoutType),
                    typeData.ToString(), true);
            }

            if (elementData.TryGetValue("Spacing", out var spacingData))
            {
                _spacing = Convert.ToSingle(spacingData);
            }

            if (elementData.TryGetValue("Alignment", out var alignmentData))
            {
                _alignment = (AnchorPresets)Enum.Parse(typeof(AnchorPresets), alignmentData.ToString(), true);
            }
        }

        public override void ResetComponent(object componentObject)
        {
            SimpleLayout simpleLayout = (SimpleLayout)componentObject;
            // Works on the component passed in, not on _layoutComponent.
            simpleLayout.Reset();
        }

        public override object PopulateComponent(object componentObject)
        {
            _layoutComponent = (SimpleLayout)componentObject;
            var layoutConfig = new SimpleLayoutConfig(_layoutType, _alignment, _spacing, _childObjectData);
            _layoutComponent.SetupHomebrewData(layoutConfig);
            return _layoutComponent;
        }

        public override void SetActive(bool active)
        {
            // Guarded because _layoutComponent is null until PopulateComponent runs.
            if (_layoutComponent != null)
                _layoutComponent.gameObject.SetActive(active);
        }

        /// <summary>
        /// Searches depth-first: each child's elements are checked in order, and a nested layout is
        /// searched fully before the next sibling element. The first element with this ID that is
        /// also of type T wins, and an ID match of another type is passed over. Returns null when
        /// nothing matches.
        /// </summary>
        public T FindChildByElementId<T>(string elementID) where T : AbstractHomebrewElement
        {
            foreach (var data in _childObjectData)
            {
                foreach (var element in data.Elements)
                {
                    if (element.ElementID == elementID && element is T targetElement)
                        return targetElement;

                    if (element is SimpleLayoutElement layoutElement)
                    {
                        var result = layoutElement.FindChildByElementId<T>(elementID);
                        if (result != null && result.ElementID == elementID)
                            return result;
                    }
                }
            }

            return null;
        }
    }
}
