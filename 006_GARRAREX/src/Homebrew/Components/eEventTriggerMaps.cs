using Homebrew.Elements;
using GARRAREX.DebugUtils;
using GARRAREX.Elements;
using GARRAREX.Elements.UI;
using GARRAREX.Errors;
using UnityEngine;

namespace Homebrew.Components
{
    /// <summary>
    /// NONE is 0, so an unset field reads as NONE.
    /// </summary>
    public enum eEventTriggerMaps
    {
        NONE,
        OnHover,
        OnHoverReleased,
    }
}
