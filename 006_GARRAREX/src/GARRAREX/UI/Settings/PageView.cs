/*
 * Base for every settings page view: eType names the kinds of page, and Initialize is an empty
 * virtual hook that PageView_Credits, for one, overrides to start its work.
 */
using UnityEngine;

namespace GARRAREX.UI.Settings
{
    public abstract class PageView : MonoBehaviour
    {
        /// <summary>
        /// Type of Page this should be.
        /// </summary>
        public enum eType
        {
            NULL,
            Scroller,
            InputFieldForm,
            Credits,
            ResetFriendCode,
            LegalText,
            GDPR,
            AccountDelete,
            Controls
        }

        public virtual void Initialize() { }
    }
}
