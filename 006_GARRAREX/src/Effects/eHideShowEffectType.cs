/*
 * How something is shown or hidden: instantly or by scaling.
 */
using UnityEngine;

namespace Effects
{
    public enum eHideShowEffectType
    {
        Instant,
        Scale
    }
}
