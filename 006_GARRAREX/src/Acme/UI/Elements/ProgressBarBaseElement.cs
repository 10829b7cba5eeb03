/*
 * Abstract base for progress bars that holds the fraction they display in m_Value, kept within
 * 0..1 by the inspector range and by SetValue.
 */
using UnityEngine;

namespace Acme.UI.Elements
{
    using GARRAREX.UI.Elements;
    using System;
    using Sirenix.OdinInspector;

    public abstract class ProgressBarBaseElement : BaseElement
    {
        #region Attributes

        /// <summary>
        /// This value will only be used to represent a % display value.
        /// </summary>
        [BoxGroup("State Defaults", center: true)]
        [SerializeField]
        [Range(0, 1)]
        protected float m_Value = 1;
        #endregion

        #region Public functions

        public virtual void SetValue(float value, bool animate, Action onAnimationFinished = null)
        {
            // Clamp01 maps out-of-range input to the nearer end: 1.3 becomes 1 and -0.2 becomes 0.
            m_Value = Mathf.Clamp01(value);
        }

        #endregion
    }
}
