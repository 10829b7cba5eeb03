/*
 * Shows one navigation button from a NavButtonData. SetupGameObject must run first, because Page,
 * OnPressed and AnimateButton read the stored data. Buttons stack downward, each offset by its
 * index times the height. A press forwards the data through OnPressedEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using Cysharp.Text;

namespace GARRAREX.UI.Settings
{
    public class NavButtonView : MonoBehaviour
    {     
        [SerializeField] private RectTransform m_RectTransform = null;
        [SerializeField] private GameObject m_TextBackground;
        [SerializeField] private GARRAREXButton m_Button = null;
        [SerializeField] private GARRAREXImage m_Icon = null;
        [SerializeField] private GARRAREXTextMeshProUGUI m_Text = null;
        
        [SerializeField] private RectTransform m_RTIcon = null;
        
        private NavButtonData m_Data = null;
        
        public State_Settings.ePage Page => m_Data.Page;
        
        public Action<NavButtonData> OnPressedEvent;

        public Action<NavButtonView> OnViewSetupEvent;

        public float AnchoredY => m_RectTransform.anchoredPosition.y;

        public void SetupGameObject(NavButtonData data, int index, float height)
        {
            m_Data = data;
            
            gameObject.name = ZString.Format("{0}_{1}", GetType().Name,data.Id);
            // Index 2 with height 120 puts the button at y = -240, directly below index 1 at -120.
            m_RectTransform.anchoredPosition = new Vector2(0, -height * index);
            m_RectTransform.sizeDelta = new Vector2(250f, height);
            // The Selectable's own transition is off, so the selected look comes from icon swaps
            // in AnimateButton.
            m_Button.transition = Selectable.Transition.None;
            m_Icon.LoadImage(data.SpriteURL);
            m_RTIcon.sizeDelta = data.IconSize;

            // Raised last, so listeners get a button that is already named, placed, sized and
            // loading its icon.
            OnViewSetupEvent.AttemptInvoke(this);
        }

        /// <summary>
        /// Uses the same layout rule as SetupGameObject, without touching data or icon.
        /// </summary>
        public void SetupButtonHeight(float height, int index)
        {
            m_RectTransform.anchoredPosition = new Vector2(0, -height * index);
            m_RectTransform.sizeDelta = new Vector2(250f, height);
        }

        public void OnPressed()
        {
            OnPressedEvent.AttemptInvoke(m_Data);
        }

        public void AnimateButton(bool isSelected)
        { 
            // Without a selected sprite the icon is left as it is in both states.
            if (!string.IsNullOrEmpty(m_Data.SelectedSpriteURL))
                m_Icon.LoadImage(isSelected ? m_Data.SelectedSpriteURL : m_Data.SpriteURL);
        }

        public void SetText(string text)
        {
            // Null or empty text clears the label and hides its background.
            if (string.IsNullOrEmpty(text))
            {
                m_Text.text = "";
                m_TextBackground.SetActive(false);
                return;
            }
            
            m_Text.text = text;
            m_TextBackground.SetActive(true);
        }
    }
}
