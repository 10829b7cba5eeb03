/*
 * Switches a name tag backdrop between mutually exclusive looks: a plain default image, the
 * default image with a gradient effect, or one of three subscriber tier images. The public setters
 * write colours or gradient settings first, then call SetType, which turns every option off and
 * enables only the requested one, doing nothing when the type is unchanged. Subscription tiers
 * other than Tier1 to Tier3 fall back to the default look.
 */
using System;
using GARRAREX.UI.Components;
using UnityEngine;
using Brivator;

namespace GARRAREX.UI
{
    public sealed class NameTagBackground : MonoBehaviour
    {
        /// <summary>
        /// Lists each backdrop SetType can show; exactly one is active after any SetType call.
        /// </summary>
        public enum eNameToBackgroundType
        {
            Default,
            DefaultGradient,
            SubscriberTier1,
            SubscriberTier2,
            SubscriberTier3,
        }
        
        [Header("Default")]
        [SerializeField] 
        private GARRAREXImage m_defaultBackground;
        [SerializeField]
        private LinearGradientMeshEffect m_defaultBackgroundGradient;
        
        [Header("Subscriber")]
        [SerializeField] 
        private GARRAREXImage m_tier1Background;
        [SerializeField]
        private GARRAREXImage m_tier2Background;
        [SerializeField]
        private GARRAREXImage m_tier3Background;

        /// <summary>
        /// Null until the first SetType, so the first call always applies; later calls with the
        /// same type do nothing.
        /// </summary>
        private eNameToBackgroundType? m_type;

        private void SetType(eNameToBackgroundType targetType)
        {
            if (!m_type.HasValue || (targetType != m_type.Value))
            {
                // Everything is switched off first so only the requested option ends up on.
                m_tier1Background.gameObject.SetActive(false);
                m_tier2Background.gameObject.SetActive(false);
                m_tier3Background.gameObject.SetActive(false);
                
                m_defaultBackgroundGradient.enabled = false;
                m_defaultBackground.enabled = false;

                switch (targetType)
                {
                    case eNameToBackgroundType.Default:
                        m_defaultBackground.enabled = true;
                        break;
                    // The gradient effect works on top of the default image, so both are enabled.
                    case eNameToBackgroundType.DefaultGradient:
                        m_defaultBackground.enabled = true;
                        m_defaultBackgroundGradient.enabled = true;
                        break;
                    case eNameToBackgroundType.SubscriberTier1:
                        m_tier1Background.gameObject.SetActive(true);
                        break;
                    case eNameToBackgroundType.SubscriberTier2:
                        m_tier2Background.gameObject.SetActive(true);
                        break;
                    case eNameToBackgroundType.SubscriberTier3:
                        m_tier3Background.gameObject.SetActive(true);
                        break;
                    default:
                        // Declared values never reach this; an out-of-range integer cast to the
                        // enum does.
                        throw new ArgumentOutOfRangeException(nameof(targetType), targetType, null);
                }
            }
        }
        
        public void SetBackgroundGradient(Color colour1, Color colour2, LinearGradientMeshEffect.eDirection direction = LinearGradientMeshEffect.eDirection.Up)
        {
            // Gradient settings are written before SetType, so they take effect even when the type
            // is already DefaultGradient.
            m_defaultBackgroundGradient.Direction = direction;
            m_defaultBackgroundGradient.SetColours(colour1, colour2);
            SetType(eNameToBackgroundType.DefaultGradient);
        }

        public void SetBackgroundColour(Color colour)
        {
            // Moving to Default disables the gradient effect, so a later plain colour replaces any
            // gradient.
            m_defaultBackground.color = colour;
            SetType(eNameToBackgroundType.Default);
        }

        public void SetSubscriptionBadge(eSubscriptionTier subscriptionTier)
        {
            // For example, eSubscriptionTier.None selects Default, and the default image keeps
            // whatever colour it was last given.
            switch (subscriptionTier)
            {
                case eSubscriptionTier.Tier1:
                    SetType(eNameToBackgroundType.SubscriberTier1);
                    break;
                case eSubscriptionTier.Tier2:
                    SetType(eNameToBackgroundType.SubscriberTier2);
                    break;
                case eSubscriptionTier.Tier3:
                    SetType(eNameToBackgroundType.SubscriberTier3);
                    break;
                default:
                    SetType(eNameToBackgroundType.Default);
                    break;
            }
        }
    }
}
