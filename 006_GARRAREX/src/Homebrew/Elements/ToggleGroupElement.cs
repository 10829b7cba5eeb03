/*
 * Wraps a Unity ToggleGroup whose only setting is AllowSwitchOff, read from template data and
 * applied in PopulateComponent. Toggle buttons find this group by its GameObject name or as their
 * nearest parent group.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Homebrew.Elements
{
    public class ToggleGroupElement : AbstractHomebrewElement
    {
        private ToggleGroup _toggleGroupComponent;
        private bool _allowSwitchOff;
        
        public ToggleGroupElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData)
                : base(elementID, typeof(ToggleGroup), parentID, panelRef, elementData)
        {
            
        }

        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            foreach (var (key, data) in elementData)
            {
                switch (key)
                {
                    case "AllowSwitchOff":
                    {
                        // When the key is absent, the default false stays, so at least one toggle
                        // in the group must remain on.
                        _allowSwitchOff = Convert.ToBoolean(data);
                        break;
                    }
                }
            }
        }

        public override object PopulateComponent(object componentObject)
        {
            _toggleGroupComponent = (ToggleGroup) componentObject;
            _toggleGroupComponent.allowSwitchOff = _allowSwitchOff;
            return _toggleGroupComponent;
        }

        public override void SetActive(bool active)
        {
            _toggleGroupComponent.gameObject.SetActive(active);
        }
		
        public override void UpdateElement(Dictionary<string, object> newData)
        {
            base.UpdateElement(newData);
            if (_toggleGroupComponent != null)
            {
                // Reapplies the stored flag to the existing component; this is skipped when no
                // component has been populated yet.
                PopulateComponent(_toggleGroupComponent);
            }
        }
    }
}
