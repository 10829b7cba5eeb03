/*
 * Extends the shared input field element with an optional counter of typed characters against the
 * limit, shown at the right edge of the text area, and lays the field out around its label, help
 * text and icon. Whenever the limit, the counter's visibility or the text changes, the counter
 * text is rebuilt first and the right padding afterwards, because the padding reads the counter's
 * active state and width. OnInitialize wires the text-change and end-edit listeners and fills
 * m_RTCharacterLimit through GetComponentIfNull. UpdateElement applies the full layout.
 */
using UnityEngine;

namespace Acme.UI.Elements
{
    using GARRAREX.UI.Elements;
    using Cysharp.Text;
    using GARRAREX.UI.Components;
    using Sirenix.OdinInspector;
    using TMPro;
    using GARRAREX.Utils.Extensions;

    public class MultiLineInputFieldElement : InputFieldBaseElement
    {
        /// <summary>
        /// Text showing the counter as "current/limit"; the width of its RectTransform feeds into
        /// the right padding.
        /// </summary>
        [BoxGroup("Prefab Setup", centerLabel: true)]
        [SerializeField]
        protected GARRAREXTextMeshProUGUI m_TxtCharacterLimit;
        
        /// <summary>
        /// Toggles the visibility of the character limit.
        /// </summary>
        [BoxGroup("State Defaults", center: true)]
        [SerializeField]
        protected bool m_DisplayCharacterLimit;

        #region Public functions

        public override void SetCharacterLimit(int characters)
        {
            // The base call runs first so the counter and padding are rebuilt from the limit it
            // applies.
            base.SetCharacterLimit(characters);
            RefreshCharLimitText();
            RefreshRightPadding();
        }

        public void SetDisplayCharacterLimit(bool visible)
        {
            m_DisplayCharacterLimit = visible;
            // Hiding the counter lets the right padding shrink back to the icon width, or to the
            // 38 default when there is no icon.
            RefreshCharLimitText();
            RefreshRightPadding();
        }

        #endregion

        #region Protected functions

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Removing before adding keeps a repeated initialization from registering the same
            // handler twice, which would refresh the counter twice per keystroke.
            m_InputField.onValueChanged.RemoveListener(OnInputFieldValueChanged);
            m_InputField.onValueChanged.AddListener(OnInputFieldValueChanged);
            m_InputField.onEndEdit.RemoveListener(OnInputFieldEndEdit);
            m_InputField.onEndEdit.AddListener(OnInputFieldEndEdit);
            m_RTCharacterLimit = GetComponentIfNull(ref m_RTCharacterLimit, m_TxtCharacterLimit);
        }

        public override void UpdateElement()
        {
            base.UpdateElement();

            RefreshCharLimitText();

            // The left inset is fixed at 38, while the right inset depends on the icon and the
            // counter (see RefreshRightPadding).
            m_RTInputField.SetLeft(38f);
            RefreshRightPadding();

            //Input field Anchor
            var topPadding = m_RTLabel.gameObject.activeSelf ? m_RTLabel.rect.height + 16 : 0;
            // The field area sits 16 units below a visible label and above the help text's
            // preferred height; a hidden label or hidden help text contributes 0.
            var bottomPadding = m_HelpText.gameObject.activeSelf ? m_HelpText.preferredHeight : 0;
            m_RTInputFieldParent.SetTop(topPadding);
            m_RTInputFieldParent.SetBottom(bottomPadding);

            //Icons
            m_BtnIcon.enabled = m_IsIconButton;
            m_BtnIcon.targetGraphic.enabled = m_IsIconButton;

            RefreshBorder();

            m_HelpText.UpdateElement();
        }
        
        protected override void OnRegisterChildrenComponents()
        {
            base.OnRegisterChildrenComponents();

            RegisterChildrenComponent(m_TxtCharacterLimit);
        }
        
        protected override void OnDeregisterChildrenComponents()
        {
            base.OnDeregisterChildrenComponents();
            
            DeregisterChildrenComponent(m_TxtCharacterLimit);
        }

        #endregion

        #region Private functions

        private void RefreshCharLimitText()
        {
            // The counter is hidden when display is off or the limit is 0 or negative, which TMP
            // treats as no limit.
            if (!m_DisplayCharacterLimit || m_InputField.characterLimit <= 0)
            {
                m_TxtCharacterLimit.gameObject.SetActive(false);
                return;
            }
            
            m_TxtCharacterLimit.gameObject.SetActive(true);
           
            // Example: 12 characters typed with a limit of 200 gives "12/200". The text is then
            // resized to its preferred size so RefreshRightPadding reads a current width.
            m_TxtCharacterLimit.text = ZString.Format("{0}/{1}", m_InputField.text.Length, m_InputField.characterLimit);
            m_TxtCharacterLimit.SetSizeToPreferredSize();
        }

        private void RefreshRightPadding()
        {
            var defaultPadding = 38f;

            // The wider of the visible icon button and the visible counter sets the inset, plus 32
            // spacing. If neither is visible the width is 0 and the 38 default is used. Example:
            // an icon 40 wide and a counter 70 wide give 70 + 32 = 102.
            var xPadding = Mathf.Max(m_ImgIcon.gameObject.activeSelf ? m_RTIconButton.rect.width : 0,
               m_TxtCharacterLimit.gameObject.activeSelf ? m_RTCharacterLimit.rect.width : 0);
            xPadding = xPadding > 0 ? xPadding + 32 : defaultPadding;

            m_RTInputField.SetRight(xPadding);
        }

        #endregion

        #region Events
        private void OnInputFieldValueChanged(string text)
        {
            RefreshCharLimitText();
            RefreshRightPadding();
        }

        private void OnInputFieldEndEdit(string text)
        {
            // Only the counter text is rebuilt here; the padding keeps the value set by the last
            // text change.
            RefreshCharLimitText();
        }
        #endregion

    }
}
