/*
 * Wraps a Unity RectMask2D as a Homebrew element that takes no data: setup reads nothing,
 * population returns the component unchanged, and SetActive does nothing.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace Homebrew.Elements
{
    public class RectMask2DElement : AbstractHomebrewElement
    {
        public RectMask2DElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData) : base(elementID, typeof(RectMask2D), parentID, panelRef, elementData)
        {
        }

        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
        }

        public override object PopulateComponent(object componentObject)
        {
            return componentObject;
        }

        public override void SetActive(bool active)
        {
        }
    }
}
