using UnityEngine;
#if UNITY_STANDALONE
#endif

namespace FxProNS
{
    public enum EffectsQuality
    {
        High,
        Normal,
        Fast,
        Fastest
    };
}
