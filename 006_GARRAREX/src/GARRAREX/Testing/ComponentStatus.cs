/*
 * Captures a component's type, name and instance ID at construction and reports them as a
 * string-keyed dictionary. ToDictionary fills a fresh dictionary through the virtual
 * PopulateFields, which subclasses extend after calling the base. The values therefore reflect the
 * component at construction time, not at call time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Testing
{
    public class ComponentStatus : IComponentStatus
    {
        public readonly Type Type;
        public readonly string Name;
        public readonly int InstanceId;

        public ComponentStatus(Component component)
        {
            Type = component.GetType();
            Name = component.name;
            InstanceId = component.GetInstanceID();
        }

        public virtual IDictionary<string, object> ToDictionary(bool detailed)
        {
            var description = new Dictionary<string, object>();
            this.PopulateFields(description, detailed);
            return description;
        }

        protected virtual void PopulateFields(IDictionary<string, object> dict, bool detailed)
        {
            // Type is stored as a Type object, not as its name.
            dict["Type"] = this.Type;
            dict["Name"] = this.Name;
            dict["InstanceId"] = this.InstanceId;
        }
    }
}
