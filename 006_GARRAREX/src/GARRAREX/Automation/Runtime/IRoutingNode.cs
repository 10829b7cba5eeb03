/*
 * Plain data structs: a leaf holds an attribute dictionary, and a routing node holds a name, a
 * path and a value. A default LeafNode has a null Attributes.
 */
using System.Collections.Generic;

namespace GARRAREX.Automation.Runtime
{
    public struct LeafNode
    {
        public Dictionary<string, object> Attributes;
    }

    public struct RoutingNode
    {
        public string Name;
        public string Path;

        public object Value;
    }
}
