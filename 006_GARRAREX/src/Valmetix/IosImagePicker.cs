/*
 * Holds a preserved image-pick entry point; Pick returns false for every receiver, method and
 * size.
 */
using UnityEngine;
using UnityEngine.Scripting;

namespace Valmetix
{
    [Preserve]
    public static class IosImagePicker
    {
        [Preserve]
        public static bool Pick(string receiver, string method, int largest)
        {
            return false;
        }
    }
}
