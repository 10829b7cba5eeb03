/*
 * Builds a settings form at run time by cloning templates under m_InputFieldsHolder: input fields,
 * a legal-text section, plain text labels and toggle switches. Each new child goes last among the
 * holder's children and is returned so the caller can keep and configure it. RemoveAllInputFields
 * clears the holder for a rebuild. The caller labels and enables the confirm button, and its press
 * is relayed to OnConfirmButtonPressedEvent.
 */
using Acme.UI.Elements;
using GARRAREX.UI.Components;
using GARRAREX.UI.Elements;
using GARRAREX.Utils.Extensions;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Settings
{
    public class PageView_InputFieldForm : PageView
    {
        [SerializeField] private RectTransform m_InputFieldsHolder;
        [SerializeField] private SingleLineInputFieldElement m_InputFieldView;
        [SerializeField] private ToggleSwitchSection m_ToggleSwitchView;
        [SerializeField] private ContainedButtonElement m_ConfirmButton;
        [SerializeField] private TermsOfServicePrivacyPolicySection m_TermsOfServicePrivacyPolicySection;
        [SerializeField] private VerticalLayoutGroup m_LayoutGroup;

        public Action OnConfirmButtonPressedEvent;

        /// <summary>
        /// By default the placeholder is empty and the field is editable.
        /// </summary>
        public SingleLineInputFieldElement GenerateInputField(string label, string placeholder = "", bool interactable = true)
        {
            SingleLineInputFieldElement newObject = Instantiate(m_InputFieldView, m_InputFieldsHolder);
            newObject.SetLabel(label);
            newObject.SetPlaceholderText(placeholder);
            newObject.Interactable = interactable;
            return newObject;
        }

        public TermsOfServicePrivacyPolicySection GenerateLegalText()
        {
            TermsOfServicePrivacyPolicySection newObject = Instantiate(m_TermsOfServicePrivacyPolicySection, m_InputFieldsHolder);
            // The fixed widths, 1300 here and 900 for toggles, apply only when the clone has a
            // LayoutElement; otherwise the template's sizing stays.
            var layoutElement = newObject.GetComponent<LayoutElement>();
            if (layoutElement != null)
            {
                layoutElement.preferredWidth = 1300;
            }
            // The text is always the localised email-registration legal text; callers cannot
            // supply their own.
            newObject.SetText(LocalisationKeys.EmailRegistrationLegalText.Localise());
            return newObject;
        }

        public GARRAREXTextMeshProUGUI GenerateTMP(string text)
        {
            // The bare GameObject gets the text component added directly, with no template
            // styling. Passing false to SetParent keeps its local position, rotation and scale
            // rather than its world ones.
            GameObject textObject = new GameObject();
            textObject.transform.SetParent(m_InputFieldsHolder, false);
            GARRAREXTextMeshProUGUI newObject = textObject.AddComponent<GARRAREXTextMeshProUGUI>();
            newObject.text = text;
            return newObject;
        }

        public ToggleSwitchSection GenerateToggleSwitch(string toggleText)
        {
            ToggleSwitchSection newObject = Instantiate(m_ToggleSwitchView, m_InputFieldsHolder);
            var layoutElement = newObject.GetComponent<LayoutElement>();
            if (layoutElement != null)
            {
                layoutElement.preferredWidth = 900;
            }
            newObject.ToggleText = toggleText;
            return newObject;
        }

        public void RemoveAllInputFields()
        {
            // Destroy takes effect at the end of the frame, so a form rebuilt in the same frame
            // sits beside the old children until then.
            foreach (Transform child in m_InputFieldsHolder)
            {
                Destroy(child.gameObject);
            }
        }

        public void InitializeButton(string buttonText)
        {
            m_ConfirmButton.SetLabel(buttonText);
        }

        public void SetConfirmButtonInteractability(bool interactable)
        {
            m_ConfirmButton.interactable = interactable;
        }

        public void UpdateErrorMessageText(string text)
        {
        }

        public void OnConfirmButtonPressed()
        {
            OnConfirmButtonPressedEvent.AttemptInvoke();
        }

        /// <summary>
        /// Turned off, the layout group no longer hands spare width to its children, so the
        /// preferred widths set above can show.
        /// </summary>
        public void DisableChildForceExpandWidth()
        {
            m_LayoutGroup.childForceExpandWidth = false;
        }
    }
}
