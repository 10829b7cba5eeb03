/*
 * Extends the Behaviour snapshot with a UI Graphic's raycast flag, color, main texture and
 * materials, all read at construction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.Testing
{
    public class GraphicComponentStatus : BehaviourComponentStatus
    {
        public readonly bool RaycastTarget;
        public readonly Color Color;
        public readonly Texture MainTexture;
        public readonly Material Material;
        public readonly Material MaterialForRendering;

        public GraphicComponentStatus(Graphic component) : base(component)
        {
            RaycastTarget = component.raycastTarget;
            Color = component.color;
            MainTexture = component.mainTexture;
            Material = component.material;
            MaterialForRendering = component.materialForRendering;
        }

        protected override void PopulateFields(IDictionary<string, object> dict, bool detailed)
        {
            base.PopulateFields(dict, detailed);
            dict["RaycastTarget"] = RaycastTarget;
            // Color is stored as its ToString text; the texture and material strings are added
            // only when detailed is true.
            dict["Color"] = Color.ToString();
            // With detailed false, the dictionary holds only the base keys plus RaycastTarget and
            // Color.
            if (detailed)
            {
                dict["MainTexture"] = MainTexture.ToString();
                dict["Material"] = Material.ToString();
                dict["MaterialForRendering"] = MaterialForRendering.ToString();
            }
        }
    }
}
