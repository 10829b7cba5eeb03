/*
 * Adds a Selectable's interactable flag and its target graphic, both read at construction, to the
 * Behaviour snapshot.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace GARRAREX.Testing
{
    public class SelectableComponentStatus : BehaviourComponentStatus
    {
        public readonly bool Interactable;
        public readonly Graphic TargetGraphic;

        public SelectableComponentStatus(Selectable component) : base(component)
        {
            Interactable = component.interactable;
            TargetGraphic = component.targetGraphic;
        }

        protected override void PopulateFields(IDictionary<string, object> dict, bool detailed)
        {
            base.PopulateFields(dict, detailed);
            dict["Interactable"] = Interactable;
            // A missing target graphic is stored as a null entry; otherwise the entry is the
            // graphic's ToString text.
            dict["TargetGraphic"] = TargetGraphic != null ? TargetGraphic.ToString() : null;
        }
    }
}
