/*
 * Reads an optional Path entry from element data, and when populated has the Resource component
 * load from that path. Without a Path entry m_Path stays null, and LoadFromPath is called with
 * null.
 */
using System;
using System.Collections.Generic;
using GARRAREX.UI.Components;

namespace Homebrew.Elements
{
    public class ResourceElement : AbstractHomebrewElement
    {
        private string m_Path;

        public ResourceElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData)
                : base(elementID, typeof(Resource), parentID, panelRef, elementData)
        {
        }

        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            if (elementData.ContainsKey("Path"))
            {
                // Convert.ToString accepts any value type here, so a non-string Path is turned
                // into its text form.
                m_Path = Convert.ToString(elementData["Path"]);
            }
        }

        public override object PopulateComponent(object componentObject)
        {
            Resource resource = (Resource)componentObject;
            resource.LoadFromPath(m_Path);
            return resource;
        }

        /// <summary>
        /// Does nothing, because this element keeps no reference to the component it populated.
        /// </summary>
        public override void SetActive(bool active)
        {
        }
    }
}
