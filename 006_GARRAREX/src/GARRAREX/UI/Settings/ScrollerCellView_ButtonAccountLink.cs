/*
 * Settings row whose button reports the row key when pressed, with button colour, title colour and
 * button interactability taken from ScrollerCellData_ButtonAccountLink; data of any other type
 * leaves the row untouched.
 */
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Settings
{
    public class ScrollerCellView_ButtonAccountLink : ScrollerCellView
    {
        [SerializeField] private Image m_ImgButtonBackground;
        [SerializeField] private GARRAREXButton m_BtnButton;

        public Action<string> OnPressedEvent;

        public override void Initialize(ScrollerCellData data)
        {
            var btnArrowData = data as ScrollerCellData_ButtonAccountLink;
            if (btnArrowData != null)
            {
                m_ImgButtonBackground.color = btnArrowData.ButtonColor;
                // This title colour survives base.Initialize because the empty
                // OnInteractableChanged override below stops the base class from turning it white
                // or grey.
                m_TxtTitle.color = btnArrowData.TitleColor;
                m_BtnButton.interactable = btnArrowData.ButtonInteractable;

                base.Initialize(data);
            }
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

        protected override void OnInteractableChanged()
        {

        }
    }
}
