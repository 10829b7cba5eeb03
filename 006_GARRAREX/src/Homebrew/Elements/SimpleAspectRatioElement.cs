/*
 * Passes an aspect mode, an aspect ratio and padding to a SimpleAspectRatio component, which then
 * computes its layout immediately. Mode and ratio come from element data, while padding comes from
 * the object data given to the constructor.
 */
using System;
using System.Collections.Generic;
using GARRAREX.UI.Components;
using UnityEngine.UI;
using Homebrew.Core;

namespace Homebrew.Elements
{
    public class SimpleAspectRatioElement : AbstractHomebrewElement
    {
        public AspectRatioFitter.AspectMode m_AspectMode;
        public float m_AspectRatio;

        private List<string> m_Padding;

        public SimpleAspectRatioElement(string elementID, string parentID, string panelRef,
                Dictionary<string, object> elementData, HomebrewObjectData data) : base(elementID,
                typeof(global::GARRAREX.UI.Components.SimpleAspectRatio), parentID, panelRef, elementData)
        {
            // The list reference is shared with the object data, not copied, and is handed on to
            // the component as is.
            m_Padding = data.Padding;
        }

        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            foreach (var kvp in elementData)
            {
                switch (kvp.Key)
                {
                    case "AspectMode":
                        // Case-sensitive, and an unknown mode name throws. Without an entry the
                        // mode keeps its default enum value and the ratio stays 0.
                        m_AspectMode = (AspectRatioFitter.AspectMode)Enum.Parse(typeof(AspectRatioFitter.AspectMode),
                                kvp.Value.ToString());
                        break;

                    case "AspectRatio":
                        m_AspectRatio = Convert.ToSingle(kvp.Value);
                        break;
                }
            }
        }

        public override object PopulateComponent(object componentObject)
        {
            SimpleAspectRatio simpleAspectRatio = (SimpleAspectRatio)componentObject;
            simpleAspectRatio.m_AspectMode = m_AspectMode;
            simpleAspectRatio.m_AspectRatio = m_AspectRatio;
            simpleAspectRatio.m_Padding = m_Padding;
            // Layout is computed straight after all three values are assigned, so it uses them
            // together.
            simpleAspectRatio.CalculateLayout();

            return simpleAspectRatio;
        }

        public override void SetActive(bool active)
        {
        }
    }
}
