/*
 * An abstract on/off switch that holds its state in m_Value and reports it through the OnValueSet
 * tracker. A click plays the settings button sound and flips the value when
 * m_ToggleValueOnButtonClicked is set. It then raises OnValueSet with the resulting value in
 * either case, so a switch that does not toggle still reports each press. SetValue changes the
 * state from code and raises the event only when invokeCallback is true.
 */
using UnityEngine;
using UnityEngine.Events;
using GARRAREX;

namespace Acme.UI.Elements
{
    using GARRAREX.UI.Elements;
    using Sirenix.OdinInspector;


    public abstract class SwitchBaseElement : BaseElement
    {

        #region Custom Classes

        [System.Serializable]
        public class OnValueSetEvent : UnityEvent<bool>
        {
            
        }

        #endregion


        #region Inspector variables

        /// <summary>
        /// If true, the value of this switch will be toggled whenever pressed.
        /// </summary>
        [BoxGroup("State Defaults", center: true)]
        [SerializeField]
        protected bool m_ToggleValueOnButtonClicked = true;

        [BoxGroup("State Defaults", center: true)]
        [SerializeField]
        protected bool m_Value;
        
        [BoxGroup("Styles", centerLabel: true)]
        [SerializeField]
        private OnValueSetEvent m_OnValueSet = new();

        #endregion
        
        private UnityEventTracker<OnValueSetEvent, bool> m_OnValueSetTracker;
        
        #region Getters

        public bool Value => m_Value;

        public UnityEventTracker<OnValueSetEvent, bool> OnValueSet
        {
            get
            {
                // The tracker is created on first use and recreated when the serialized event no
                // longer equals the one it wraps.
                if (m_OnValueSetTracker == null || !m_OnValueSetTracker.Event.Equals(m_OnValueSet))
                    m_OnValueSetTracker = new UnityEventTracker<OnValueSetEvent, bool>(m_OnValueSet);
                return m_OnValueSetTracker;
            }
        }
        #endregion
        

        #region Public functions

        /// <summary>
        /// Sets the value of this switch.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="invokeCallback"></param>
        public void SetValue(bool value, bool invokeCallback = false)
        {
            m_Value = value;
            SetDirty();

            if (invokeCallback)
                OnValueSet.Invoke(value);
        }

        #endregion

        #region Events

        /// <summary>
        /// Declared in the btnSwitch OnValueChanged()
        /// </summary>
        public void OnButtonClicked()
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.Settings, 1f, 1f);
            
            // SetValue is called without its callback, so the event below fires once per click
            // rather than twice.
            if (m_ToggleValueOnButtonClicked)
                SetValue(!Value, false);

            OnValueSet.Invoke(Value);
        }

        #endregion
    }
}
