/*
 * Holds a set of Panel_UIScore widgets for mini games, each created from a prefab as a child of
 * this holder. Instantiate creates and registers a widget, GetScore finds one by actor name, and
 * Remove and OnDismiss destroy them. Visibility follows the live HUD's ShouldMiniGameHolderVisible
 * flag, both when the holder is shown and when a widget is created. While the holder is shown it
 * follows the HUD's centre-area offset, subscribing in OnAfterShow and unsubscribing in
 * OnAfterHide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public class Panel_MiniGameHolder : Panel
    {
        public bool IsEmpty => m_panels.Count == 0;
        public override ePanelLocation PanelLocation => ePanelLocation.Game;
        
        [SerializeField]
        private GameObject m_scorePrefab;

        private List<Panel_UIScore> m_panels = new List<Panel_UIScore>();

        /// <summary>
        /// Stripped from names in GetScore before they are compared with ActorName.
        /// </summary>
        private const string ACTOR_URI_PREFIX = "actor://";

        public Panel_UIScore GetFirstPanel()
        {
            if (m_panels != null && m_panels.Count > 0)
            {
                return m_panels[0];
            }

            return null;
        }

        protected override void OnAfterShow(bool showAnimation)
        {
            base.OnAfterShow(showAnimation);

            // This must be paired with the unsubscribe in OnAfterHide so that a hidden holder
            // stops moving. The update is requested after subscribing so that any offset it raises
            // reaches UpdateOffset.
            Services.UILiveHUD.OnCenterAreaOffsetChanged += UpdateOffset;
            Services.UILiveHUD.UpdateCentreAreaOffset();

            if (Services.Ref.UILiveHUD.Exists)
            {
                if (Services.UILiveHUD.ShouldMiniGameHolderVisible)
                    ShowAllPanels();
                else
                    HideAllPanels();
            }
        }

        protected override void OnAfterHide()
        {
            base.OnAfterHide();

            Services.UILiveHUD.OnCenterAreaOffsetChanged -= UpdateOffset;
        }

        /// <summary>
        /// Default-typed and Text widgets are moved to the first sibling position, which puts them
        /// ahead of the others in the hierarchy. The widget is registered even when it is hidden
        /// straight away because the HUD says the holder should not be visible.
        /// </summary>
        public Panel_UIScore Instantiate(Panel_UIScore.eScorePanelType type, string iconURL, int maxValue = -1, float timesecs = 0f, string name = "", Action cancelAction = null)
        {
            GameObject go = Instantiate(m_scorePrefab, transform);
            go.transform.localScale = Vector3.one;
            if (type == default(Panel_UIScore.eScorePanelType) || type == Panel_UIScore.eScorePanelType.Text)
            {
                go.transform.SetAsFirstSibling();
            }

            Panel_UIScore panel = go.GetComponent<Panel_UIScore>();

            panel.m_panelHolder = this;
            panel.InternalInstantiate(type, iconURL, maxValue, timesecs, name, cancelAction);

            m_panels.Add(panel);

            if (Services.Ref.UILiveHUD.Exists && !Services.UILiveHUD.ShouldMiniGameHolderVisible)
                panel.Hide();

            return panel;
        }

        public Panel_UIScore GetScore(string name)
        {
            if (m_panels != null && m_panels.Count > 0)
            {
                if (name.StartsWith(ACTOR_URI_PREFIX))
                {
                    name = name.Replace(ACTOR_URI_PREFIX, "");
                }

                return m_panels.Find(x => x.ActorName == name);
            }

            return null;
        }

        public void Remove(Panel_UIScore panel)
        {
            if (m_panels != null && m_panels.Count > 0)
            {
                // Only widgets that were in the list are destroyed.
                if (m_panels.Remove(panel))
                {
                    Destroy(panel.gameObject);
                }
            }
        }

        public void ShowAllPanels()
        {
            gameObject.SetActive(true);
            if (m_panels != null)
            {
                for (int i = 0; i < m_panels.Count; ++i)
                {
                    m_panels[i].Show();
                }
            }
        }

        /// <summary>
        /// Only the holder is deactivated and the widgets keep their own state. That is why
        /// ShowAllPanels calls Show on each one again.
        /// </summary>
        public void HideAllPanels()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Destroys every widget, empties the list, then pops the holder from the UI manager.
        /// </summary>
        public void OnDismiss()
        {
            if (m_panels != null && m_panels.Count > 0)
            {
                for (int i = 0; i < m_panels.Count; ++i)
                {
                    Destroy(m_panels[i].gameObject);
                }

                m_panels.Clear();
            }

            Services.UIManager.Pop(this);
        }

        protected void OnActiveChange(bool active)
        {
            if (active)
            {
                ShowAllPanels();
            }
            else
            {
                HideAllPanels();
            }
        }

        /// <summary>
        /// For example, min (100, 20) and max (-50, -10) give offsetMin (40, 20) and offsetMax
        /// (-50, -23). The left edge moves out by 60 and the top edge moves down by 13.
        /// </summary>
        private void UpdateOffset(Vector2 min, Vector2 max)
        {
            const int RIGHT_PADDING = 60;
            const int TOP_PADDING = 13;

            CachedTrans.offsetMin = min - new Vector2(RIGHT_PADDING, 0);
            CachedTrans.offsetMax = max + new Vector2(0, -TOP_PADDING);
        }
    }
}
