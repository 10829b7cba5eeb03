/*
 * Keeps a list of registered panels and works out canvas sort orders from it. Panels are inserted
 * by their OffsetIDX and removed when their destroyed event fires. HighestIndex and
 * GetFirstFullscreenPanel read the list, and PanelOrder combines them with the active effects and
 * speech panels to pick a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARRAREX.UI.Panels;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Homebrew.Panels
{
    public class Panel_GameFramework : Panel
    {
        /// <summary>
        /// The order comes from insert positions, not from sorting, and HighestIndex reads only the
        /// last entry.
        /// </summary>
        private List<Panel> m_Panels = new List<Panel>(8);
        

        public int HighestIndex
        {
            get
            {
                if (m_Panels.Count <= 0)
                {
                    return -1;
                }
                return m_Panels[m_Panels.Count - 1].OffsetIDX;
            }
        }

        public override ePanelLocation PanelLocation { get { return ePanelLocation.All; } }

        public void RegisterPanel(Panel panel)
        {
            // The position is OffsetIDX minus one, clamped into the list. In an empty list a panel
            // goes at 0; with three entries, a panel with OffsetIDX 10 goes at 3 and one with
            // OffsetIDX 0 goes at 0.
            m_Panels.Insert(Mathf.Clamp(panel.OffsetIDX-1, 0, m_Panels.Count), panel);
            panel.destroyedEvent += DeregisterPanel;
        }

        public void DeregisterPanel(Panel panel)
        {
            m_Panels.Remove(panel);
        }

        /// <summary>
        /// Returns the OffsetIDX of the first full-screen panel in list order, or -1 when there is
        /// none.
        /// </summary>
        public int GetFirstFullscreenPanel()
        {
            for (int i = 0; i < m_Panels.Count; i++)
            {
                if (m_Panels[i].IsFullScreen)
                {
                    return m_Panels[i].OffsetIDX;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Calculates the specific order within the Canvas in which the Panel should be displayed
        /// </summary>
        /// <returns>The order to be processed at in the hierarchy - higher is deeper in the layers</returns>
        public int PanelOrder<T>() where T : Panel
        {
            // The mini-game holder is fixed at 1, and effects go one above the highest index.
            // Otherwise the order of precedence is a full-screen panel's index, then a networked
            // effects panel, then a networked speech panel, then one above the highest index, and
            // finally 1 for an empty list. Example: if the last entry has OffsetIDX 4 and nothing
            // else matches, the result is 5.
            if (typeof(T) == typeof(Panel_MiniGameHolder))
            {
                return 1;
            }
            if (typeof(T) == typeof(Panel_Effects))
            {
                return HighestIndex + 1;
            }
           
            var effects = UIManager.GetActive<Panel_Effects>();
            var speech = UIManager.GetActive<Panel_Speech>();
            int fullscreenPanel = GetFirstFullscreenPanel();
            
            if (fullscreenPanel > -1)
            {
                return fullscreenPanel;
            }
            if (effects != null && effects.IsNetActor)
            {
                return effects.OffsetIDX;
            }
            if (speech != null && speech.IsNetActor)
            {
                return speech.OffsetIDX;
            }
            if (HighestIndex > -1)
            {
                return HighestIndex + 1;
            }
            return 1;
        }
    }
}
