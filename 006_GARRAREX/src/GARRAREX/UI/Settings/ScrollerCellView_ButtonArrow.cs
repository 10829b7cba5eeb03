/*
 * Settings row with an arrow button showing a value text; pressing reports the row key through the
 * callback from SetOnPressedCallback, and UpdateValue replaces the text.
 */
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Settings
{
    public class ScrollerCellView_ButtonArrow : ScrollerCellView
    {
        [SerializeField] protected GARRAREXButton m_BtnArrow;
        [SerializeField] protected GARRAREXTextMeshProUGUI m_TxtBtnArrow;
        [SerializeField] protected Image m_ImgArrow;

        public Action<string> OnPressedEvent;

        public GARRAREXButton BtnArrow => m_BtnArrow;

        public override void Initialize(ScrollerCellData data)
        {
            var btnArrowData = data as ScrollerCellData_ButtonArrow;
            if (btnArrowData != null)
            {
                // The value goes through Localisation only when LocaliseValue is set and is shown
                // as given otherwise; base.Initialize then applies the interactability colours.
                SetArrowText(btnArrowData.LocaliseValue ? Brivator.Localisation.GetText(btnArrowData.Value) : btnArrowData.Value);

                base.Initialize(btnArrowData);
            }
        }

        public void SetArrowText(string value)
        {
            m_TxtBtnArrow.text = value;
        }

        protected override void OnInteractableChanged()
        {
            // A disabled row also disables the button, hides the arrow and greys the value text,
            // in addition to the base title and icon colours.
            base.OnInteractableChanged();
            BtnArrow.interactable = Interactable;
            m_ImgArrow.gameObject.SetActive(Interactable);
            m_TxtBtnArrow.color = Interactable ? Color.white : Color.gray;
        }

        public override void SetOnPressedCallback(object callback)
        {
            OnPressedEvent = callback as Action<string>;
        }

        // Called via GARRAREXButton in the prefab
        public void OnPressed()
        {
            OnPressedEvent.AttemptInvoke(CellKey);
        }

        public override void UpdateValue(object value)
        {
            // ToString on a null value throws NullReferenceException.
            SetArrowText(value.ToString());
        }
    }
}
