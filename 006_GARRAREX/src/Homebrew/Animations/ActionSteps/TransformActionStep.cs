/*
 * Init caches the transform, picks the property from the first keyframe value and records that
 * property's current value as the original before calling the base Init. ParseVector, used for the
 * start and end values, fills any component a string leaves out from that original, so the
 * recording must come first. Reset and ResetOriginal write the start or original vector back
 * through SetValue.
 */
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;

namespace Homebrew.Animations.ActionSteps
{
    /// <summary>
    /// Tweens one property of a transform. Each keyframe value names the property and its vector,
    /// "Scale:1,1,1", "Position:0,20,0" or "Rotation:0,0,90" (local values; a missing z keeps the
    /// original one, and a value without a name is a scale). A "Transform" keyframe set makes one
    /// step per property it animates.
    /// </summary>
    public class TransformActionStep : AnimationAction
    {
        enum eProperty
        {
            Scale,
            Position,
            Rotation
        }

        eProperty m_Property;
        Vector3 m_StartValue;
        Vector3 m_OriginalValue;

        public override void ResetOriginal()
        {
            SetValue(m_OriginalValue);
        }

        public override void Reset()
        {
            SetValue(m_StartValue);
        }

        public override void Init(Transform component, Dictionary<string, object> targetValues, float duration)
        {
            m_CachedTransform = component;
            // Only the first value in the dictionary's enumeration order picks the property; an
            // empty dictionary leaves m_Property as it was, which is Scale on a new step.
            foreach (var value in targetValues.Values)
            {
                m_Property = ParseProperty(value);
                break;
            }

            m_OriginalValue = GetValue();
            base.Init(component, targetValues, duration);
        }

        protected override void StartEndValues(object startValue, object endValue)
        {
            m_StartValue = ParseVector(startValue);
        }

        protected override Tween GetTween(object endValue, float duration)
        {
            // The getter reads the live transform, so the tween starts from the property's current
            // value, not from m_StartValue.
            return DOTween.To(() => GetValue(), x => SetValue(x), ParseVector(endValue), duration);
        }

        Vector3 GetValue()
        {
            switch (m_Property)
            {
                case eProperty.Position:
                    return m_CachedTransform.localPosition;
                case eProperty.Rotation:
                    return m_CachedTransform.localEulerAngles;
                default:
                    return m_CachedTransform.localScale;
            }
        }

        void SetValue(Vector3 value)
        {
            switch (m_Property)
            {
                case eProperty.Position:
                    m_CachedTransform.localPosition = value;
                    break;
                case eProperty.Rotation:
                    m_CachedTransform.localEulerAngles = value;
                    break;
                default:
                    m_CachedTransform.localScale = value;
                    break;
            }
        }

        static eProperty ParseProperty(object value)
        {
            string text = value.ToString();
            int colon = text.IndexOf(':');
            // colon > 0 demands a name before the colon, and case is ignored; "1,1,1", ":1,1,1" or
            // an unknown name all fall back to Scale.
            if (colon > 0 && System.Enum.TryParse(text.Substring(0, colon).Trim(), true, out eProperty property))
            {
                return property;
            }
            return eProperty.Scale;
        }

        Vector3 ParseVector(object value)
        {
            string text = value.ToString();
            int colon = text.IndexOf(':');
            // For "Position:0,20" this yields x 0, y 20 and the original z; parts past the third
            // are ignored, and a part that is not a number makes float.Parse throw.
            string[] parts = (colon >= 0 ? text.Substring(colon + 1) : text).Split(',');
            Vector3 result = m_OriginalValue;
            for (int i = 0; i < parts.Length && i < 3; i++)
            {
                result[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
            }
            return result;
        }
    }
}
