/*
 * Serves as the base for layout settings read from a data dictionary in the constructor. It fills
 * the layout type, padding and child alignment, which subclasses apply to a layout component.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Homebrew.Layouts
{
    public abstract class LayoutGroup
    {
        protected string LayoutType;
        protected RectOffset Padding = new RectOffset(0, 0, 0, 0);
        protected TextAnchor ChildAlignment = TextAnchor.MiddleCenter;
        protected LayoutGroup(Dictionary<string, object> layoutData) => ParseData(layoutData);

        protected virtual void ParseData(Dictionary<string, object> layoutData)
        {
            if (layoutData.ContainsKey("LayoutType")) LayoutType = layoutData["LayoutType"].ToString();
            if (layoutData.ContainsKey("Padding"))
            {
                // Padding must be an int array with at least four entries, read as left, right,
                // top and bottom; a value of any other type throws an InvalidCastException.
                var padding = (int[])layoutData["Padding"];
                Padding = new RectOffset(padding[0], padding[1], padding[2], padding[3]);
            }
            if (layoutData.ContainsKey("ChildAlignment"))
                ChildAlignment = (TextAnchor)System.Enum.Parse(typeof(TextAnchor), layoutData["ChildAlignment"].ToString());
        }
        
        public abstract object SetupLayoutComponent(object parentObject);
    }
}
