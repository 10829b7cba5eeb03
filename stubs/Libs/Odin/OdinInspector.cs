// Stand-in for Sirenix Odin Inspector (Sirenix.OdinInspector, Sirenix.Serialization): editor-only inspector attributes; they do nothing at run time.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class BoxGroupAttribute : Attribute
    {
        public string GroupID { get; }
        public bool ShowLabel { get; }
        public bool CenterLabel { get; }
        public float Order { get; }

        /// <summary>The game's files write the centring flag both as centerLabel and as center.</summary>
        public BoxGroupAttribute(string group, bool showLabel = true, bool centerLabel = false, float order = 0, bool center = false)
        {
            GroupID = group;
            ShowLabel = showLabel;
            CenterLabel = centerLabel || center;
            Order = order;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class HideIfAttribute : Attribute
    {
        public string Condition { get; }
        public object Value { get; }
        public bool Animate { get; }

        public HideIfAttribute(string condition, bool animate = true)
        {
            Condition = condition;
            Animate = animate;
        }

        public HideIfAttribute(string condition, object optionalValue, bool animate = true) : this(condition, animate)
        {
            Value = optionalValue;
        }
    }
}

namespace Sirenix.Serialization
{
    /// <summary>Odin's mark for a member its serializer keeps (nothing at run time here; the page-dots element imports the namespace only).</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class OdinSerializeAttribute : Attribute
    {
    }
}
