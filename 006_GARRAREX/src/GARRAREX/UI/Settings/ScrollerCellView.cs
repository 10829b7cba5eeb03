/*
 * Base view for a settings-list row with a title, an optional icon and a bottom divider line.
 * Initialize copies the row key, then applies the title, icon, interactability and line opacity
 * from ScrollerCellData, in that order. Subclasses extend Initialize and react to interactability
 * through OnInteractableChanged. SetOnPressedCallback and UpdateValue do nothing here, so each
 * subclass supplies its own callback and value handling.
 */
using EnhancedUI.EnhancedScroller;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Settings
{
    public class ScrollerCellView : EnhancedScrollerCellView
    {
        [SerializeField] protected GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TxtTitle;
        [SerializeField] protected RectTransform m_RTTitle;
        [SerializeField] protected GARRAREX.UI.Components.GARRAREXImage m_ImgIcon;
        [SerializeField] protected SpriteSwitcherNew m_SpriteSwitcher;
        [SerializeField] protected GARRAREX.UI.Components.GARRAREXImage m_BottomLine;
        public bool Interactable
        {
            get => m_Interactable;
            // Every assignment calls OnInteractableChanged, even with an unchanged value, so
            // Initialize always reapplies the enabled or greyed colours.
            private set
            {
                m_Interactable = value;
                OnInteractableChanged();
            }
        }
        private bool m_Interactable = true;

        protected string m_CellKey = string.Empty;
        public string CellKey { get => m_CellKey; }

        protected virtual void Awake()
        {
            // The switcher is taken from the icon's own object, replacing any reference set in the
            // inspector.
            m_SpriteSwitcher = m_ImgIcon.transform.GetComponent<SpriteSwitcherNew>();

        }
        /// <summary>
        /// Initializes the cell view with the given data.
        /// </summary>
        /// <param name="data">The data to assign to the cell view.</param>
        public virtual void Initialize(ScrollerCellData data)
        {
            name = data.CellKey;
            m_CellKey = data.CellKey;
            SetTitle(data.TitleKey, data.LocaliseTitle);
            SetIcon(data.IconKey);
            SetInteractability(data.Interactable);
            SetBottomLineOpacity(data.LineOpacity);
        }
        public virtual void SetTitle(string title, bool LocaliseTitle = true)
        {
            if (LocaliseTitle)
            {
                title = Brivator.Localisation.GetText(title);
            }
            m_TxtTitle.text = title;
        }

        public virtual void SetIcon(string IconKey = "")
        {
            // A blank key hides the icon; otherwise the icon shows only if the switcher reports
            // that the change succeeded.
            if (IconKey.IsNullOrWhiteSpace())
            {
                SetImageActive(false);
                return;
            }
            if (m_SpriteSwitcher.Change(IconKey, true))
            {
                SetImageActive(true);
            }
            else
            {
                SetImageActive(false);
            }
        }
        public virtual void SetBottomLineOpacity(float alpha)
        {
            // Only the alpha varies; the line is always tinted white.
            m_BottomLine.color = new Color(1, 1, 1, alpha);
        }

        /// <summary>
        /// Sets the interactability of the cell view.
        /// </summary>
        /// <param name="value">The new interactability value.</param>
        public void SetInteractability(bool value)
        {
            Interactable = value;
        }

        /// <summary>
        /// Called when the interactability of the cell view changes.
        /// </summary>
        protected virtual void OnInteractableChanged()
        {
            m_TxtTitle.color = Interactable ? Color.white : Color.gray;
            m_ImgIcon.color = Interactable ? Color.white : Color.gray;
        }

        protected void SetImageActive(bool active)
        {
            // Acting only on a real change keeps the title in step with the icon: showing the icon
            // moves the title's left edge to 120, and hiding it moves the edge back to 0.
            if (m_ImgIcon.gameObject.activeSelf != active)
            {
                m_ImgIcon.gameObject.SetActive(active);

                if (m_RTTitle != null)
                {
                    m_RTTitle.offsetMin = new Vector2(active ? 120 : 0, 0);
                }
            }
        }

        public virtual void SetOnPressedCallback(object callback) { }
        public virtual void UpdateValue(object value) { }
    }
}
