/*
 * Settings row with a checkmark that is visible while its boolean value is true; pressing reports
 * the row key, and UpdateValue redraws the mark for a new value.
 */
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Settings
{
    public class ScrollerCellView_Checkmark : ScrollerCellView
    {
        [SerializeField] protected GARRAREXButton m_BtnCheckmark;
        [SerializeField] protected Image m_ImgCheckmark;

        public Action<string> OnPressedEvent;
        public override void Initialize(ScrollerCellData data)
        {
            var checkmarkData = data as ScrollerCellData_Checkmark;
            if (checkmarkData != null)
            {
                AnimateCheckmark(checkmarkData.Value);

                base.Initialize(checkmarkData);
            }
        }

        /// <summary>
        /// Shows or hides the mark at once; being virtual, it can be replaced in a subclass.
        /// </summary>
        public virtual void AnimateCheckmark(bool isOn)
        {
            m_ImgCheckmark.gameObject.SetActive(isOn);
        }

        protected override void OnInteractableChanged()
        {
            base.OnInteractableChanged();
            // The mark greys along with the title and icon when the row is disabled.
            m_ImgCheckmark.color = Interactable ? Color.white : Color.gray;
        }

        // Called via GARRAREXButton in the prefab
        public void OnPressed()
        {
            OnPressedEvent.AttemptInvoke(CellKey);
        }

        public override void SetOnPressedCallback(object callback)
        {
            OnPressedEvent = callback as Action<string>;
        }

        public override void UpdateValue(object value)
        {
            // The value must box a bool; another type throws InvalidCastException, and null throws
            // NullReferenceException.
            AnimateCheckmark((bool)value);
        }
    }
}
