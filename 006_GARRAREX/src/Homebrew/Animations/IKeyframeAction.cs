using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Homebrew.Animations
{
    /// <summary>
    /// Play returns a DOTween Tween, so callers can attach callbacks to it or kill it.
    /// </summary>
    public interface IKeyframeAction
    {
        /// <summary>
        /// Resets the initial values captured.
        /// </summary>
        void Reset();

        /// <summary>
        /// Resets to the original element values.
        /// </summary>
        void ResetOriginal();

        /// <summary>
        /// Play, returns xTween for pplougers of observation
        /// </summary>
        /// <returns> xTween </returns>
        Tween Play();

        /// <summary>
        /// Init takes the transform to animate, named target values keyed by string, and a
        /// duration.
        /// </summary>
        void Init(Transform component, Dictionary<string, object> targetValues, float duration);
    }

    /// <summary>
    /// The four screen edges take values 0 to 3, and Origin is 4.
    /// </summary>
    public enum MovementPosition
    {
        ScreenLeft,
        ScreenRight,
        ScreenTop,
        ScreenBottom,
        Origin
    }
}
