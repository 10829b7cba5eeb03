/*
 * Base row model for the settings scroller. Each row carries a key, a title key, an icon key and
 * display flags, and PageView_Scroller picks the prefab from the concrete subclass. ViewSize gives
 * the row height the scroller asks for. SetValue does nothing here; subclasses override it to take
 * a new value.
 */
using UnityEngine;

namespace GARRAREX.UI.Settings
{
    public abstract class ScrollerCellData
    {
        public string CellKey { get; protected set; }
        public string TitleKey { get; protected set; }
        private string m_IconKey = null;
        /// <summary>
        /// Read-only after construction; no setter exists.
        /// </summary>
        public string IconKey => m_IconKey;
        public float LineOpacity { get; set; } = 1f;
        public bool Interactable { get; protected set; } = true;
        public bool LocaliseTitle { get; protected set; } = true;
        /// <summary>
        /// The row spans the page's full width rather than its narrow column.
        /// </summary>
        public bool Wide { get; protected set; }

        /// <summary>
        /// Default row height of 127; subclasses may override it, e.g. 230 for sliders.
        /// </summary>
        public virtual float ViewSize => 127f;

        public ScrollerCellData(string cellKey, string titleKey, string iconKey, bool localiseTitle = true)
        {
            CellKey = cellKey;
            TitleKey = titleKey;
            m_IconKey = iconKey;
            LocaliseTitle = localiseTitle;
        }

        public void SetInteractability(bool val)
        {
            Interactable = val;
        }

        public virtual void SetValue(object val)
        {

        }
    }
}
