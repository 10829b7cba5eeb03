using UnityEngine;
using UnityEngine.Assertions;

namespace GARRAREX
{
    /// <summary>
    /// Both hooks are optional. By default, the JSON passes through unchanged and nothing runs
    /// after deserialization.
    /// </summary>
    public abstract class ConfigurationItemBase
    {
        /// <summary>
        /// Allows the configuration instance an opportunity to pre-process the
        /// received json before deserialization occurs.
        /// </summary>
        public virtual string BeforeDeserialize(string json) { return json; }

        /// <summary>
        /// Allows the configuration instance an opportunity to post process
        /// any member data after it is deserialized.
        /// </summary>
        public virtual void PostDeserialize(object instance) { }
    }
}
