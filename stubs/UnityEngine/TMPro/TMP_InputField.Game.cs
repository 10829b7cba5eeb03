// Stand-in for TextMeshPro (TMPro), the game's fork of TMP_InputField (006): the string and selection positions, the soft
// keyboard, and the hooks the fork calls around edits (OnActivateKeyboard, PostValidate, TrimText, OnTextSet, OnInsert, OnDelete).
using System.Text;
using UnityEngine;

namespace TMPro
{
    public partial class TMP_InputField
    {
        protected int m_StringPosition;
        protected int m_StringSelectPosition;
        protected TouchScreenKeyboard m_SoftKeyboard;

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
