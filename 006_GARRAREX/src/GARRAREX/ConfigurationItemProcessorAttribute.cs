using System;
using UnityEngine.Assertions;

namespace GARRAREX
{
    /// <summary>
    /// Annotate a class that should be used as a configuration
    /// processor. This means that the class will be instantiated and used
    /// to pre/post process any class derived from ConfigurationItemBase.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class ConfigurationItemProcessorAttribute : Attribute
    {
        /// <summary>
        /// Stored as given; this class does not check it for null or for its base type.
        /// </summary>
        public Type Type { get; private set; } = null;
        /// <summary>
        /// AllowMultiple is false, so a class names at most one processor. Because Inherited is
        /// true, derived classes pick up a base class's processor.
        /// </summary>
        public ConfigurationItemProcessorAttribute(Type type)
        {
            Type = type;
        }
    }
}
