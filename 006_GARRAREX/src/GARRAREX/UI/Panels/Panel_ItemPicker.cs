/*
 * Item picker view holding a title, a next button with an optional icon, a filter button, info
 * text and an item window. It relays each button press to a public Action set by its owner.
 * Setters update the texts, the next icon and visibility. OnScreenSizeChanged, run on every
 * enable, splits the width between the adjustable side panel and the item window.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using Valmetix;

namespace GARRAREX.UI.Panels
{
    public class Panel_ItemPicker : Panel
    {
        // Text and Images
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
        
        // Button Widgets
        [SerializeField] private GameObject m_BtnFilter;
        [SerializeField] private GameObject m_BtnNext;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtNext;
        [SerializeField] private Image m_ImgNext;
        
        [SerializeField] private ItemPickerItemWindow m_ItemWindow;
        [SerializeField] private ItemPickerInfoText m_InfoText;
        
        // Panel Refs
        [SerializeField] private RectTransform m_AdjustablePanel;
        [SerializeField] private RectTransform m_ItemWindowPanel;
        
        // Variables
        [SerializeField] private List<Sprite> m_ReturnIcons;

        // Player panel
        [SerializeField] private GameObject m_PlayerCard;
        
        /// <summary>
        /// Raised by the matching OnBtn methods through AttemptInvoke.
        /// </summary>
        public Action OnBackPressed;
        public Action OnNextPressed;
        public Action OnRecentItemsPressed;
        public Action OnFilterPressed;
        public Action OnInfoPressed;

        public ItemPickerInfoText InfoText => m_InfoText;
        public ItemPickerItemWindow ItemPanel => m_ItemWindow;
        public ItemPickerAnimationWindow AnimationWindow => m_ItemWindow.AnimationWindow;

        /// <summary>
        /// Re-applies the breakpoint layout each time the panel becomes active.
        /// </summary>
        protected void OnEnable()
        {
            OnScreenSizeChanged();
        }

        public void OnBtnNext()
        {
            OnNextPressed.AttemptInvoke();
        }

        public void OnBtnBack()
        {
            OnBackPressed.AttemptInvoke();
        }
        
        public void OnBtnRecent()
        {
            OnRecentItemsPressed.AttemptInvoke();
        }
        
        public void OnBtnFilter()
        {
            OnFilterPressed.AttemptInvoke();
        }

        public void OnBtnInfo()
        {
            OnInfoPressed.AttemptInvoke();
        }

        public void SetTitle(string text)
        {
            m_TxtTitle.text = text;
        }

        public void ToggleNext(bool state)
        {
            m_BtnNext.SetActive(state);
        }

        public void UpdateNextText(string text)
        {
            m_TxtNext.text = text;
        }

        /// <summary>
        /// Pushes the icon flag, text and checkmark list to the info text component in that order.
        /// </summary>
        public void UpdateInfo(bool showIcon, string text, List<bool> checkMarks)
        {
            m_InfoText.ToggleInfoIcon(showIcon);
            m_InfoText.SetText(text);
            m_InfoText.UpdateCheckMarks(checkMarks);
        }

        public void SetNextText(string text)
        {
            m_TxtNext.text = text;
        }

        /// <summary>
        /// Looks up a sprite in m_ReturnIcons by exact name. An empty name or no match hides the
        /// icon, so the previous sprite is not left showing.
        /// </summary>
        public void SetNextIcon(string icon)
        {
            if (string.IsNullOrEmpty(icon) == false)
            {
                var iconSprite = m_ReturnIcons.Find(i => i.name == icon);
                if (iconSprite != null)
                {
                    m_ImgNext.sprite = iconSprite;
                    m_ImgNext.gameObject.SetActive(true);
                }
                else
                {
                    m_ImgNext.gameObject.SetActive(false);
                }
            }
            else
            {
                m_ImgNext.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The filter button shows only for the three title states that include Info. Every other
        /// state hides it.
        /// </summary>
        public void ChangeTitleState(State_ItemPicker.TitleState state)
        {
            switch (state)
            {
                case (State_ItemPicker.TitleState.Info):
                case (State_ItemPicker.TitleState.BackAndInfo):
                case (State_ItemPicker.TitleState.ExitAndInfo):
                    m_BtnFilter.SetActive(true);
                    break;
                
                default:
                    m_BtnFilter.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// The side panel gets the breakpoint width, and the item window gets the rest of this
        /// transform's width minus 16 units. Example: a width of 1000 with a breakpoint of 300
        /// gives an item window 684 wide. Both heights are left unchanged, and a missing panel
        /// reference is skipped.
        /// </summary>
        public void OnScreenSizeChanged()
        {
            var panelSize = ItemPickerResizeHelper.GetBreakPointSize();
            if (m_AdjustablePanel != null)
            {
                m_AdjustablePanel.sizeDelta = new Vector2(panelSize, m_AdjustablePanel.sizeDelta.y);
            }

            if (m_ItemWindowPanel != null)
            {
                m_ItemWindowPanel.sizeDelta = new Vector2(transform.Width() - panelSize - 16f, m_ItemWindowPanel.sizeDelta.y);
            }
        }

        public void SetPlayerCardVisibility(bool state)
        {
            m_PlayerCard.SetActive(state);
        }
    }
}
