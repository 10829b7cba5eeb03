/*
 * Displays one travel requirement row in an EnhancedScroller list. Initialise fills in the text
 * and image, shows either the completed tick or the pending arrow, and stores the requirements and
 * the callback. HandleOnButtonPressed later hands those stored requirements back to that callback.
 * When colour overrides are given, they recolour the tick, its background and the arrow, and Awake
 * checks that the serialized references are assigned.
 */
using System;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Travel
{
    public class TravelRequirementCell : EnhancedScrollerCellView
    {
        [SerializeField]
        private Color m_DefaultTickBackgroundColour = Color.white;
        [SerializeField]
        private Color m_DefaultTickColour = Color.white;
        [SerializeField]
        private Color m_DefaultNotCompletedArrowColour = Color.white;
        [SerializeField]
        private GameObject m_CompletedTickRoot;
        [SerializeField]
        private GARRAREXImage m_Tick;
        [SerializeField]
        private GARRAREXImage m_TickBackgroundImage;
        [SerializeField]
        private GARRAREXImage m_NotCompletedArrowImage;
        [SerializeField]
        private GARRAREXButton m_Button;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_Text;
        [SerializeField]
        private GARRAREXImage m_Image;
        /// <summary>
        /// Kept from the last Initialise call that passed the item check, so that the button press
        /// can report which requirements this row shows.
        /// </summary>
        private TravelSceneRequirements m_requirements;
        private Action<TravelSceneRequirements> m_OnButtonPressed;

        public void Initialise(TravelSceneRequirements requirements, Action<TravelSceneRequirements> callback, TravelSceneRequirements.ColourSettings colourOverrides)
        {
            // Content is only written when there is at least one ItemPickerItem. Otherwise the
            // cell keeps whatever text, image, callback and requirements it held before.
            if (requirements != null && requirements.ItemPickerItems != null && requirements.ItemPickerItems.Count > 0)
            {
                m_Text.text = requirements.Text;
                m_Image.LoadImage(requirements.ImageUrl);
                m_OnButtonPressed = callback;
                m_requirements = requirements;
                m_Button.enabled = true;
                m_NotCompletedArrowImage.gameObject.SetActive(!requirements.Completed);
                m_CompletedTickRoot.gameObject.SetActive(requirements.Completed);
            }

            // Recolouring runs whether or not the requirements passed the check above. Each
            // override string is paired with its Inspector default.
            if (colourOverrides != null)
            {
                m_TickBackgroundImage.color = UIUtils.GetColourFromHTML(m_DefaultTickBackgroundColour, colourOverrides.TickBackgroundColour);
                m_Tick.color = UIUtils.GetColourFromHTML(m_DefaultTickColour, colourOverrides.TickColour);
                m_NotCompletedArrowImage.color = UIUtils.GetColourFromHTML(m_DefaultNotCompletedArrowColour, colourOverrides.ArrowColour);
            }
        }

        public void HandleOnButtonPressed()
        {
            // m_requirements may still be null here if Initialise never took the content branch.
            if (m_OnButtonPressed != null)
            {
                m_OnButtonPressed.AttemptInvoke(m_requirements);
            }
        }

        private void Awake()
        {
            // The three default colour fields are not part of this check, because they are values
            // rather than object references.
            Brivator.Generic.VerifyObjects($"Not all 'Objects' objects are present within {name} ({typeof(TravelRequirementCell)})!", m_Tick, m_Button, m_Text, m_Image, m_TickBackgroundImage, m_CompletedTickRoot, m_NotCompletedArrowImage);
        }
    }
}
