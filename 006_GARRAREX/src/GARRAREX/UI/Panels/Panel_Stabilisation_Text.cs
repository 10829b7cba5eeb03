/*
 * Test panel for text rendering. Its checks confirm that the font resource from ResourceController
 * exists and holds fonts, and that the text component uses its font and accepts new text. Start
 * wires the back button and fills the emoji label.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Homebrew.Core;
using GARRAREX.UI.Components;

namespace GARRAREX.UI.Panels
{
    public class Panel_Stabilisation_Text : Panel
    {
        [SerializeField]
        GARRAREXTextMeshProUGUI m_Text;

        [SerializeField]
        GARRAREXTextMeshProUGUI m_EmojiText;

        [SerializeField]
        GARRAREXButton m_BackButton;

        /// <summary>
        /// Returns false if the font resource is missing or holds no fonts. msg is left empty in
        /// every case.
        /// </summary>
        public bool CheckFontSO(out string msg)
        {
            msg = "";

            if(ResourceController.FontSO() == null)
            {
                return false;
            }

            if(ResourceController.FontSO().m_Fonts.Count <= 0)
            {
                return false;
            }

            return true;
        }

        public bool CheckTextComponents(out string msg)
        {
            msg = string.Empty;

            if (m_Text == null)
            {
                msg = "Component not attached";
                return false;
            }

            // The component must use exactly the font returned by the resource's GetFont. A null
            // font fails before that comparison is made.
            if (m_Text.font == null || m_Text.font != ResourceController.FontSO().GetFont())
            {
                msg = "Incorrect font";
                return false;
            }

            //Set text

            string expected = "Test String";

            m_Text.text = expected;

            // Reads the text back to confirm that the assignment took effect.
            if(m_Text.text != expected)
            {
                msg = "Fails to set the text";
                return false;
            }


            return true;
        }

        void Start()
        {
            m_BackButton.AddPersistentListener(OnBack);

            m_EmojiText.text = "Emoji Test 😂👍 \n (Try to toggle AllowEmoji)";
        }

        void OnBack()
        {
            Services.UIManager.Pop(this);
            Services.UIManager.Push<Panel_Stabilisation>();
        }
    }
}
