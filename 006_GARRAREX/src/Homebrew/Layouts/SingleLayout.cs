/*
 * Applies the parsed settings to an existing Unity horizontal or vertical layout group. LayoutType
 * chooses the cast, and one shared method then writes the padding, alignment, spacing and child
 * sizing flags.
 */
using Homebrew.Core;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Homebrew.Layouts
{
    public class SingleLayout : LayoutGroup
    {
        private float _spacing;
        /// <summary>
        /// The true defaults are field initialisers, which run before the base constructor calls
        /// ParseData, so keys present in the data override them rather than being overwritten by
        /// them.
        /// </summary>
        private bool _childControlWidth = true, _childControlHeight = true, _childExpandWidth = true, _childExpandHeight = true;
        
        public SingleLayout(Dictionary<string, object> layoutData) : base(layoutData) {}

        protected override void ParseData(Dictionary<string, object> layoutData)
        {
            base.ParseData(layoutData);
            // Each flag value must be a boxed bool, since these casts throw on any other type.
            if (layoutData.ContainsKey("ChildControlsWidth")) _childControlWidth = (bool)layoutData["ChildControlsWidth"];
            if (layoutData.ContainsKey("ChildControlsHeight")) _childControlHeight = (bool)layoutData["ChildControlsHeight"];
            if (layoutData.ContainsKey("ChildExpandWidth")) _childExpandWidth = (bool)layoutData["ChildExpandWidth"];
            if (layoutData.ContainsKey("ChildExpandHeight")) _childExpandHeight = (bool)layoutData["ChildExpandHeight"];
            if (layoutData.ContainsKey("Spacing")) _spacing = HelperFunctions.ParseFloatData(layoutData["Spacing"]);
        }
        public override object SetupLayoutComponent(object parentObject)
        {
            // Only the exact string "Vertical" selects the vertical cast; any other value treats
            // the component as horizontal. The passed object must match the chosen type, or the
            // cast throws.
            return LayoutType.Equals("Vertical") ? VerticalComponent(parentObject) : HorizontalComponent(parentObject);
        }

        private object VerticalComponent(object parentObject)
        {
            var vertical = (VerticalLayoutGroup)parentObject;
            return SetupSharedComponent(vertical);
        }

        private object HorizontalComponent(object parentObject)
        {
            var horizontal = (HorizontalLayoutGroup)parentObject;
            return SetupSharedComponent(horizontal);
        }

        private object SetupSharedComponent(HorizontalOrVerticalLayoutGroup layoutGroup)
        {
            layoutGroup.padding = Padding;
            layoutGroup.childAlignment = ChildAlignment;
            layoutGroup.spacing = _spacing;
            layoutGroup.childControlWidth = _childControlWidth;
            layoutGroup.childControlHeight = _childControlHeight;
            layoutGroup.childForceExpandHeight = _childExpandHeight;
            layoutGroup.childForceExpandWidth = _childExpandWidth;
            return layoutGroup;
        }
    }
}
