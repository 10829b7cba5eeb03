/*
 * A serializable pair of platform name and enabled flag. Unity fills the private fields, and
 * read-only properties expose them, so callers cannot change them.
 */
using System;

namespace GARRAREX.ConfigurationClasses
{
    [Serializable]
    public class PlatformAccess
    {
        [UnityEngine.SerializeField] private string platform;
        [UnityEngine.SerializeField] private bool enabled;

        public string Platform
        {
            get
            {
                return platform;
            }
        }
        public bool Enabled
        {
            get
            {
                return enabled;
            }
        }
    }
}
