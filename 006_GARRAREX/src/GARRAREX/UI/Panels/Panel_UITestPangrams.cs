/*
 * Provides a test screen for previewing sample text in a TextMeshPro label. Dropdowns pick the
 * language, text number, alignment and font style, and an input field plus step and long-press
 * buttons set the font size. Awake fills the alignment and font-style dropdowns from the
 * TextMeshPro enums and selects the label's current settings. Language and text choices are not
 * applied here: they are raised as events, while SetText, SetLanguageIndex and SetTextIndex let
 * the caller update the display. Alignment, style and size changes go straight onto the label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GARRAREX.UI.Components;
using TMPro;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public class Panel_UITestPangrams : Panel
    {
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_Text;

        [SerializeField]
        private LKWDTMPDropdown m_LanguageDropdown;

        [SerializeField]
        private LKWDTMPDropdown m_TextDropdown;

        [SerializeField]
        private GARRAREXButton m_BtnTextPrev;

        [SerializeField]
        private GARRAREXButton m_BtnTextNext;

        [SerializeField]
        private LKWDTMPDropdown m_AlignmentDropdown;

        [SerializeField]
        private LKWDTMPDropdown m_FontStyleDropdown;

        [SerializeField]
        private TMP_InputField m_FontSizeInputField;
        
        public Action<int> OnLanguageIndexChangedEvent;
        public Action<int> OnTextIndexChangedEvent;
        public Action      OnExitEvent;

        // Properties

        public override ePanelLocation PanelLocation => ePanelLocation.All;

        // Private fields
        private int[] m_AlignmentValues;
        /// <summary>
        /// Enum values in dropdown order, so a dropdown index maps straight to a value;
        /// Enum.GetNames and Enum.GetValues both list members sorted by value, which keeps labels
        /// and values aligned.
        /// </summary>
        private int[] m_FontStyleValues;

        // Coroutine handles
        private Coroutine m_FontSizeLongPressCR = null;

        protected override void Awake()
        {
            base.Awake();

            // Setup alignment dropdown
            m_AlignmentValues = (int[]) Enum.GetValues(typeof(TextAlignmentOptions));
            string[] alignmentDropdownValues = Enum.GetNames(typeof(TextAlignmentOptions));
            var alignmentOptions = new List<TMP_Dropdown.OptionData>(alignmentDropdownValues.Length);
            for (int i = 0; i < alignmentDropdownValues.Length; i++)
            {
                alignmentOptions.Add(new TMP_Dropdown.OptionData(alignmentDropdownValues[i]));
            }
            m_AlignmentDropdown.options = alignmentOptions;
            // IndexOf gives -1 when the label's current alignment matches no member.
            m_AlignmentDropdown.value = IndexOf(m_AlignmentValues, (int)m_Text.alignment);

            // Setup font style dropdown
            m_FontStyleValues = (int[]) Enum.GetValues(typeof(FontStyles));
            var fontStyleDropdownValues = Enum.GetNames(typeof(FontStyles));
            var fontStyleOptions = new List<TMP_Dropdown.OptionData>(fontStyleDropdownValues.Length);
            for (int i = 0; i < fontStyleDropdownValues.Length; i++)
            {
                fontStyleOptions.Add(new TMP_Dropdown.OptionData(fontStyleDropdownValues[i]));
            }
            m_FontStyleDropdown.options = fontStyleOptions;
            // A combined style, such as bold plus italic, matches no single member, so IndexOf
            // gives -1 for it.
            m_FontStyleDropdown.value = IndexOf(m_FontStyleValues, (int)m_Text.fontStyle);

            // Setup font size input field
            m_FontSizeInputField.text = m_Text.fontSize.ToString();
        }

        // Public methods

        public void InitLanguages(List<TMP_Dropdown.OptionData> languageLabels)
        {
            m_LanguageDropdown.options = languageLabels;
            m_LanguageDropdown.value = 0;
        }

        public void SetText(string text)
        {
            m_Text.text = text;
        }

        public void SetLanguageIndex(int index)
        {
            m_LanguageDropdown.value = index;
        }

        /// <summary>
        /// Rebuilds the text dropdown only when the count changes, labelling entries from 1:
        /// maxIndex 4 gives labels 1 to 5 for indices 0 to 4. The step buttons turn off at either
        /// end, so index 0 disables the previous button; these button states are the only bounds on
        /// IncrementTextIndex.
        /// </summary>
        public void SetTextIndex(int index, int maxIndex)
        {
            if (maxIndex != m_TextDropdown.options.Count-1)
            {
                var values = new List<TMP_Dropdown.OptionData>(maxIndex + 1);
                for (int i = 1, count = maxIndex + 1 + 1; i < count; i++)
                {
                    values.Add(new TMP_Dropdown.OptionData(i.ToString()));
                }

                m_TextDropdown.options = values;
            }
            m_TextDropdown.value = index;
            m_BtnTextPrev.interactable = (index > 0);
            m_BtnTextNext.interactable = (index < maxIndex);
        }

        // Callbacks

        public void OnLanguageChanged(int value)
        {
            OnLanguageIndexChangedEvent?.Invoke(value);
        }

        public void OnTextIndexChanged(int value)
        {
            OnTextIndexChangedEvent?.Invoke(value);
        }

        /// <summary>
        /// Raises the event with the neighbouring index but leaves the dropdown unchanged; the
        /// dropdown moves only when SetTextIndex is called.
        /// </summary>
        public void IncrementTextIndex(bool increment)
        {
            int offset = m_TextDropdown.value + (increment ? 1 : -1);
            OnTextIndexChangedEvent?.Invoke(offset);
        }

        /// <summary>
        /// The index comes from the dropdown, whose entries match m_AlignmentValues one to one.
        /// </summary>
        public void OnAlignmentChanged(int index)
        {
            m_Text.alignment = (TextAlignmentOptions)m_AlignmentValues[index];
        }

        public void OnFontStyleChanged(int index)
        {
            m_Text.fontStyle = (FontStyles)m_FontStyleValues[index];
        }

        /// <summary>
        /// Text that does not parse keeps the old size, and sizes below 1 become 1. The field is
        /// always rewritten with the size in effect, so entering 0 shows 1 and entering letters
        /// reverts to the old size.
        /// </summary>
        public void OnFontSizeChanged(string value)
        {
            var success = int.TryParse(value, out var result);
            if (success)
            {
                m_Text.fontSize = Mathf.Max(result, 1);
            }

            m_FontSizeInputField.text = m_Text.fontSize.ToString();
        }

        public void IncrementFontSize(bool increment)
        {
            m_Text.fontSize = Mathf.Max(m_Text.fontSize + (increment ? 1 : -1), 1);
            m_FontSizeInputField.text = m_Text.fontSize.ToString();
        }

        /// <summary>
        /// Only one repeat coroutine runs at a time; a second begin while one is running is
        /// ignored.
        /// </summary>
        public void IncrementFontSizeLongPressBegin(bool increment)
        {
            if (m_FontSizeLongPressCR == null)
            {
                m_FontSizeLongPressCR = StartCoroutine(IncrementFontSizeLongPress(increment));
            }
        }

        public void IncrementFontSizeLongPressEnd()
        {
            if (m_FontSizeLongPressCR != null)
            {
                StopCoroutine(m_FontSizeLongPressCR);
                m_FontSizeLongPressCR = null;
            }
        }

        public void Exit()
        {
            OnExitEvent?.Invoke();
        }

        // Coroutines

        IEnumerator IncrementFontSizeLongPress(bool increment)
        {
            // The first step happens at once, then one every 0.1 seconds, about ten a second,
            // until IncrementFontSizeLongPressEnd stops it.
            var wait = new WaitForSeconds(0.1f);
            while (true)
            {
                IncrementFontSize(increment);
                yield return wait;
            }
        }

        // Helper methods

        private int IndexOf(int[] arr, int value)
        {
            // Linear search that returns the first matching index, or -1 when there is none.
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] == value)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
