/*
 * Event trigger kinds: none, hover, and hover released.
 */
using Homebrew.Elements;
using UnityEngine;

namespace Homebrew.Components
{
    public enum eEventTriggerMaps
    {
        NONE,
        OnHover,
        OnHoverReleased,
    }
}
