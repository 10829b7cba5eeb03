using Homebrew.Core;
using GARRAREX.UI.Experimental;
using System.Collections.Generic;
using UnityEngine;

namespace Homebrew.Components
{
    /// <summary>
    /// Handles the layout of the whole message.
    /// 
    /// Simple layout system. 
    /// 
    /// HORIZONTAL- You can set an element to use a fixed width, a percentage width and a growable value. These are prioritized in this order. 
    ///         YOU MUST SPECIFY EITHER A KNOWN WIDTH, OR A GROW VALUE, OR IT WILL NOT SHOW UP!
    /// VERTICAL- Same as horizontal but height measurements
    /// Alignment- Use 3x3 alignment system, STRETCHALL will take up the entire space
    /// </summary>
    public struct SimpleLayoutConfig
    {
        /// <summary>
        /// default(SimpleLayoutConfig) skips the constructor and leaves ChildObjectData null, which
        /// SetupHomebrewData cannot iterate.
        /// </summary>
        public readonly GARRAREXLayoutGroup.eLayoutType LayoutType;
        public readonly AnchorPresets Alignment;
        public readonly float Spacing;
        public readonly List<HomebrewObjectData> ChildObjectData;

        public SimpleLayoutConfig(GARRAREXLayoutGroup.eLayoutType layoutType = GARRAREXLayoutGroup.eLayoutType.Horizontal, AnchorPresets alignment = AnchorPresets.StretchAll, float spacing = 0.0f, List<HomebrewObjectData> childObjectData = null)
        {
            LayoutType = layoutType;
            Alignment = alignment;
            Spacing = spacing;
            // A null list becomes an empty one, so consumers can always iterate it. A list that is
            // passed in is kept by reference.
            ChildObjectData = childObjectData != null ? childObjectData : new List<HomebrewObjectData>();
        }
    }
}
