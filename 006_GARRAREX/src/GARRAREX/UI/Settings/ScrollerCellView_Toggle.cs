/*
 * Settings row with an on/off widget. Initialize routes the widget's presses to OnPressed and sets
 * its state; OnPressed plays the settings sound and reports the row key and new state through the
 * callback from SetOnPressedCallback.
 */
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;

namespace GARRAREX.UI.Settings
{
    public class ScrollerCellView_Toggle : ScrollerCellView
    {
        [SerializeField]
        private GARRAREXToggleWidget m_ToggleWidget;

        public Action<string, bool> OnPressedEvent;

        public override void Initialize(ScrollerCellData data)
        {
            var toggleData = data as ScrollerCellData_Toggle;
            if (toggleData != null)
            {
                m_ToggleWidget.OnPressedEvent = OnPressed;
                SetToggleValue(toggleData.Value);

                base.Initialize(toggleData);
            }
        }

        public void SetToggleValue(bool value)
        {
            m_ToggleWidget.Init(value);
        }

        public void OnPressed(bool val)
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.Settings);
            OnPressedEvent.AttemptInvoke(CellKey, val);
        }

        public override void SetOnPressedCallback(object callback)
        {
            OnPressedEvent = callback as Action<string, bool>;
        }

        protected override void OnInteractableChanged()
        {
            base.OnInteractableChanged();
            // A disabled row also blocks the widget, in addition to the base colour change.
            m_ToggleWidget.interactable = Interactable;
        }

        public override void UpdateValue(object value)
        {
            // The value must box a bool; another type throws InvalidCastException.
            SetToggleValue((bool)value);
        }
    }
}
