/*
 * Adds a MaskableGraphic's maskable and isMaskingGraphic flags, read at construction, after all
 * the Graphic and Behaviour keys.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace GARRAREX.Testing
{
    public class MaskableGraphicComponentStatus : GraphicComponentStatus
    {
        public readonly bool Maskable;
        public readonly bool IsMaskingGraphic;

        public MaskableGraphicComponentStatus(MaskableGraphic component) : base(component)
        {
            Maskable = component.maskable;
            IsMaskingGraphic = component.isMaskingGraphic;
        }

        protected override void PopulateFields(IDictionary<string, object> dict, bool detailed)
        {
            // The detailed flag only affects the Graphic entries written by the base call.
            base.PopulateFields(dict, detailed);
            dict["Maskable"] = Maskable;
            dict["IsMaskingGraphic"] = IsMaskingGraphic;
        }
    }
}
