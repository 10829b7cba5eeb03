using DG.Tweening;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Homebrew.Animations
{
    /// <summary>
    /// Base for one animated property. Keyframes are keyed "from", "to" or a fraction of the
    /// duration, and play as a sequence of one tween per gap between keyframes.
    /// </summary>
    public abstract class AnimationAction : IKeyframeAction
    {
        #region Fields (3) 

        protected Dictionary<string, object> values = new Dictionary<string, object>();
        protected Transform m_CachedTransform;
        private Dictionary<float, object> m_DurationValues = new Dictionary<float, object>();

        protected float m_Duration;

        #endregion Fields 


        #region Methods (5) 

        // Public Methods (4) 

        /// <summary>
        /// Perform the animation
        /// </summary>
        public virtual Tween Play()
        {
            var animTween = DOTween.Sequence();
            // Perform an animation which will continue through the specified times
            var durationKeys = m_DurationValues.Keys.ToList();
            // Needs at least two keyframes. Keys are used in the order they were inserted, so
            // targetValues must list them in ascending time.
            animTween.Append(GetTween(m_DurationValues[durationKeys[1]], durationKeys[1]));

            // Each later tween lasts the gap to its keyframe. Example: duration 2 with from, "0.5"
            // and to gives two tweens of 1 second each.
            float lastTime = durationKeys[1] - durationKeys[0];
            int counter = 0;
            for (int i = 1; i < durationKeys.Count - 1; i++)
            {
                animTween.Append(GetTween(m_DurationValues[durationKeys[i + 1]], (durationKeys[i + 1] - lastTime)));
                lastTime += durationKeys[i + 1] - lastTime;
                counter++;
            }
            return animTween;
        }

        /// <summary>
        /// Reset this object back to its original specs
        /// </summary>
        public abstract void ResetOriginal();

        /// <summary>
        /// Reset aspects
        /// </summary>
        public abstract void Reset();

        /// <summary>
        /// Setup the component with key animating information
        /// </summary>
        public virtual void Init(Transform animationTrans, Dictionary<string, object> targetValues, float duration)
        {
            m_CachedTransform = animationTrans;
            values = targetValues;
            m_Duration = duration;

            // We need to reconstruct these so that they go through the correct duration times
            foreach (var tValue in targetValues)
            {
                float time = 0.0f;
                switch (tValue.Key)
                {
                    case "from":
                        time = 0.0f;
                        break;
                    case "to":
                        time = duration;
                        break;
                    default:
                        // Convert the time from a percentage to an actual value
                        float timePercent = float.Parse(tValue.Key);
                        if (!float.IsNaN(timePercent))
                        {
                            time = (duration * timePercent);
                        }
                        break;
                }
                // Add throws on duplicate times, for example "from" together with "0".
                m_DurationValues.Add(time, tValue.Value);
            }

            // We will have a minimum of 2 values in here
            var durationKeys = m_DurationValues.Keys.ToList();
            // The start and end values come from the first and last inserted keyframes.
            StartEndValues(m_DurationValues[durationKeys[0]], m_DurationValues[durationKeys[durationKeys.Count - 1]]);
        }

        // Protected Methods (1) 

        protected abstract Tween GetTween(object endValue, float duration);

        protected abstract void StartEndValues(object startValue, object endValue);

        // A boxed number or a text, read in the invariant culture.
        protected static float Parse(object value)
        {
            return float.Parse(System.Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        #endregion Methods 
    }
}
