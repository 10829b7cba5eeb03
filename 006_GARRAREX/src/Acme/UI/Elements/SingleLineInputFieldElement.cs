/*
 * A single-line text input that adapts to a preset: email, password with a show/hide icon button,
 * or centred integer entry. InitPreset applies the preset's content type and icon wiring on
 * initialization and on each SetPreset call. UpdateElement then reapplies the password visibility
 * and positions the text area, the icon button and the trailing button. m_ShowPassword is flipped
 * by the icon click and read by both InitPreset and UpdateElement. Setting m_DisableUpdateLayout
 * turns off UpdateLayout entirely, including the base layout pass.
 */
using UnityEngine;

namespace Acme.UI.Elements
{
    using GARRAREX.UI.Elements;
    using GARRAREX.UI.Components;
    using GARRAREX.Utils.Extensions;
    using Sirenix.OdinInspector;
    using TMPro;
    using UnityEngine.Events;

    public class SingleLineInputFieldElement : InputFieldBaseElement
    {
        public enum ePreset
        {
            None,
            Email,
            Password,
            Number,
        }

        #region Consts

        private const string ShowTextButtonIcon = "local://Common/ico_visibility_on";
        private const string HideTextButtonIcon = "local://Common/ico_visibility_off";
        #endregion
        
        #region Inspector Variables

        /// <summary>
        /// Update the default TMPro inputfield options based on the selected preset.
        /// </summary>
        [BoxGroup("State Defaults", center: true)]
        [SerializeField]
        private ePreset m_Preset;

        [BoxGroup("Prefab Setup", centerLabel: true)]
        [SerializeField]
        private ContainedButtonElement m_Button;
        
        [BoxGroup("State Defaults", center: true)]
        [SerializeField]
        protected bool m_IconOnLeft;
        
        [BoxGroup("State Defaults", center: true)]
        [SerializeField]
        private bool m_DisableUpdateLayout;
        
        #endregion
        
        #region Variables

        /// <summary>
        /// Whether the password is shown as plain text. It starts false, so the password preset
        /// masks input at first.
        /// </summary>
        private bool m_ShowPassword;
        
        #endregion
        
        #region Public functions

        public void SetPreset(ePreset preset)
        {
            m_Preset = preset;
            // InitPreset runs before the element is marked dirty, so the content type and
            // listeners already match the new preset when UpdateElement runs.
            InitPreset();
            SetDirty();
        }

        #endregion

        #region Protected functions

        protected override void OnInitialize()
        {
            base.OnInitialize();
            InitPreset();
        }

        public override void UpdateElement()
        {
            base.UpdateElement();
           
            // Preset specific updates
            if (m_Preset == ePreset.Password)
            {
                // When shown, the password uses standard text and the hide icon; when hidden, it
                // uses masked text and the show icon.
                m_InputField.contentType = m_ShowPassword ? TMP_InputField.ContentType.Standard : TMP_InputField.ContentType.Password;
                m_ImgIcon.LoadImage(m_ShowPassword ? HideTextButtonIcon : ShowTextButtonIcon);
            }

            var iconWidth = m_RTIconButton.gameObject.activeSelf ? m_RTIconButton.rect.width : 0;
            var buttonWidth = m_Button.gameObject.activeSelf ? m_Button.preferredWidth : 0;

            // The left inset is at least 38 and grows to the icon width + 40 when the icon is on
            // the left. Example: a 24-wide icon on the left gives max(38, 64) = 64.
            var leftPad = Mathf.Max(38f, m_IconOnLeft && iconWidth > 0 ? iconWidth + 40f : 0);
            // The right inset is the largest of 38, the icon width + 40 for a right-side icon, and
            // the trailing button width + 32. With no button, that last term is 32, which is below
            // the 38 floor.
            var rightPad = Mathf.Max(38f, m_IconOnLeft || iconWidth <= 0 ? 0 : iconWidth + 40f, buttonWidth + 32);

            m_RTInputField.SetLeft(leftPad);
            m_RTInputField.SetRight(rightPad);
            
            var sizeDiff = m_IconOnLeft ? 1 : -1;
            
            // The icon sits 24 units from its edge, moved further in by the button width only when
            // the button is wider than the icon. sizeDiff makes the offset positive from the left
            // edge and negative from the right. Example: button 80, icon 24, right side gives -(24
            // + 80) = -104.
            var buttonXOffset = (24 + (buttonWidth > iconWidth ? buttonWidth : 0)) * sizeDiff;
            m_RTIconButton.SetAnchor(m_IconOnLeft ? AnchorPresets.MiddleLeft : AnchorPresets.MiddleRight, xOffset: buttonXOffset);

            RefreshBorder();

            // Icons
            m_BtnIcon.enabled = m_IsIconButton;
            m_BtnIcon.targetGraphic.enabled = m_IsIconButton;
            
            m_HelpText.UpdateElement();
        }

        public override void UpdateLayout()
        {
            // When disabled, neither the base layout nor the vertical offset below is applied.
            if (!m_DisableUpdateLayout)
            {
                base.UpdateLayout();
                
                var topPadding = m_RTLabel.gameObject.activeSelf ? m_RTLabel.rect.height + 16 : 0;
                // The field parent moves down by the label height plus 16 when the label is
                // visible; otherwise it stays at 0.
                m_RTInputFieldParent.SetAnchorPosY(-topPadding);
            }
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Each prefab reference is null-checked before use. The toggle handler is removed first so
        /// repeated calls do not stack it, and only the password preset adds it back.
        /// </summary>
        private void InitPreset()
        {
            // Remove old listeners to prevent stacking
            if (m_BtnIcon != null)
                m_BtnIcon.onClick.RemoveListener(OnToggleShowPassword);
            
            //Set preset icon and prefix
            switch (m_Preset)
            {
                case ePreset.Email:
                    if (m_InputField != null)
                        m_InputField.contentType = TMP_InputField.ContentType.EmailAddress;
                    break;
                case ePreset.Password:
                    // Makes the icon act as a button, so UpdateElement enables its click handling
                    // and target graphic.
                    m_IsIconButton = true;
                    
                    if (m_BtnIcon != null)
                    {
                        m_BtnIcon.gameObject.SetActive(true);
                        m_BtnIcon.onClick.AddListener(OnToggleShowPassword);
                    }
                    
                    if (m_InputField != null)
                        m_InputField.contentType = m_ShowPassword ? TMP_InputField.ContentType.Standard : TMP_InputField.ContentType.Password;
                    
                    // Set default password visibility icon & label
                    if (m_ImgIcon != null)
                    {
                        m_ImgIcon.LoadImage(m_ShowPassword ? HideTextButtonIcon : ShowTextButtonIcon);
                        m_ImgIcon.color = Color.white.SetAlpha(0.38f);
                    }

                    break;
                case ePreset.Number:
                    if (m_InputField != null)
                    {
                        m_InputField.contentType = TMP_InputField.ContentType.IntegerNumber;
                        // Integer entry also centres both the typed text and the placeholder.
                        m_TxtInput.alignment = TextAlignmentOptions.Center;
                        m_TxtPlaceholder.alignment = TextAlignmentOptions.Center;
                    }
                    break;
            }
        }
        #endregion

        #region Events

        private void OnToggleShowPassword()
        {
            // Each click flips visibility; UpdateElement then swaps the content type and the icon.
            m_ShowPassword = !m_ShowPassword;
            SetDirty();
        }

        #endregion
    }
}
