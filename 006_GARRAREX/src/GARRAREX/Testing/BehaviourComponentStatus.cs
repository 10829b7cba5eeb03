/*
 * Adds a Behaviour's enabled and isActiveAndEnabled flags, both read once at construction, to the
 * fields a ComponentStatus writes into its dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Testing
{
    public class BehaviourComponentStatus : ComponentStatus
    {
        public readonly bool Enabled;
        public readonly bool IsActiveAndEnabled;

        public BehaviourComponentStatus(Behaviour component) : base(component)
        {
            Enabled = component.enabled;
            IsActiveAndEnabled = component.isActiveAndEnabled;
        }

        protected override void PopulateFields(IDictionary<string, object> dict, bool detailed)
        {
            // The base keys are written first, then the two flags.
            base.PopulateFields(dict, detailed);
            dict["Enabled"] = Enabled;
            dict["IsActiveAndEnabled"] = IsActiveAndEnabled;
        }
    }
}
