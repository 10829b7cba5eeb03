// Stand-in for TextMeshPro (TMPro), the game's fork of TMP_InputField (006): the string and selection positions, the soft
// keyboard, the unicode validation and InsertString, and the hooks the fork calls around edits (OnActivateKeyboard, PostValidate, TrimText, OnTextSet, OnInsert, OnDelete).
using System.Text;
using UnityEngine;

namespace TMPro
{
    public partial class TMP_InputField
    {
        protected int m_StringPosition;
        protected int m_StringSelectPosition;
        protected TouchScreenKeyboard m_SoftKeyboard;

        /// <summary>The fork's validation of one code point (surrogate pairs whole): returns the code point to insert, 0 to drop it.</summary>
        public delegate int OnValidateUnicodeInput(string text, int charIndex, int addedChar);

        public OnValidateUnicodeInput onValidateUnicodeInput;

        /// <summary>
        /// The fork's insert of a whole string at the caret (an emoji, for example): each code point through
        /// onValidateUnicodeInput when set, then OnInsert, PostValidate and, past the character limit, TrimText.
        /// </summary>
        public void InsertString(string input)
        {
            if (readOnly || string.IsNullOrEmpty(input)) return;
            int pos = Mathf.Clamp(caretPosition, 0, m_Text.Length);
            var insert = new StringBuilder();
            for (int i = 0; i < input.Length; i++)
            {
                int code = char.IsSurrogatePair(input, i) ? char.ConvertToUtf32(input, i) : input[i];
                if (code > char.MaxValue) i++;
                if (onValidateUnicodeInput != null) code = onValidateUnicodeInput(m_Text, pos + insert.Length, code);
                if (code > 0) insert.Append(char.ConvertFromUtf32(code));
            }
            if (insert.Length == 0) return;
            var sb = new StringBuilder(m_Text);
            sb.Insert(pos, insert.ToString());
            OnInsert(sb);
            PostValidate(sb, true);
            if (characterLimit > 0 && sb.Length > characterLimit) TrimText(sb, characterLimit);
            text = sb.ToString();
            caretPosition = Mathf.Min(pos + insert.Length, m_Text.Length);
            m_StringPosition = m_StringSelectPosition = caretPosition;
            OnTextSet();
        }

        /// <summary>The soft keyboard opens (true) or closes (false).</summary>
        protected virtual void OnActivateKeyboard(bool activate) { }

        /// <summary>After an insert (isInsert) or a whole set has been validated: a subclass may strip what it does not allow.</summary>
        protected virtual void PostValidate(StringBuilder stringBuilder, bool isInsert) { }

        /// <summary>Cuts the text to the character limit.</summary>
        protected virtual void TrimText(StringBuilder stringBuilder, int limit)
        {
            if (limit > 0 && stringBuilder.Length > limit) stringBuilder.Remove(limit, stringBuilder.Length - limit);
        }

        /// <summary>The text was set.</summary>
        protected virtual void OnTextSet() { }

        /// <summary>Characters were inserted.</summary>
        protected virtual void OnInsert(StringBuilder stringBuilder) { }

        /// <summary>Characters were deleted.</summary>
        protected virtual void OnDelete() { }
    }

    public partial class TMP_Dropdown
    {
        /// <summary>Makes the open list from the template (a subclass registers its canvas).</summary>
        protected virtual GameObject CreateDropdownList(GameObject template)
        {
            GameObject list = Instantiate(template, transform, false);
            list.name = "Dropdown List";
            list.SetActive(true);
            return list;
        }

        /// <summary>Destroys the open list.</summary>
        protected virtual void DestroyDropdownList(GameObject dropdownList) => Destroy(dropdownList);
    }
}
