/*
 * Pages a list of legal texts into a scrolling list, one cell per text. PopulateText measures each
 * text's height against the contents rect, registers the cell data with the scroller and reloads
 * it; the scroller then calls CellHandling to put the matching text into each TextCell it shows. A
 * throbber that spins without end can be shown or hidden separately.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using DG.Tweening;
using GARRAREX.Async;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Settings;
using GARRAREX.Utils;

namespace GARRAREX.UI.Panels
{
    public class PageView_LegalText : PageView
    {
        private class CellData : iSingleCellInformation
        {
            // Base Class: 
            public string CellIdentifier { get; set; }
            public float CellSize { get; set; }

            //Data information
            public string Text { get; set; }
        }

        [SerializeField] private GARRAREXEnhancedScroller  m_Scroller       = null;
        [SerializeField] private RectTransform         m_RTContents     = null;
        [SerializeField] private TextCell              m_Cell           = null;
        [SerializeField] private RectTransform         m_LoadingThrobber = null;

        private List<CellData> m_CellData;

        public void PopulateText(List<string> texts)
        {
            // The list is rebuilt on every call; CellHandling indexes it directly, so it must stay
            // in step with the count handed to Reload.
            m_CellData = new List<CellData>(texts.Count);

            Vector2 size = m_RTContents.rect.size;
            for (int i = 0; i < texts.Count; i++)
            {
                m_CellData.Add(new CellData
                {
                    CellSize = m_Cell.Text.GetPreferredHeight(size, texts[i])+5, // Small extra height to help with bottom padding
                    Text = texts[i]
                });
            }

            m_Scroller.CellHandling = CellHandling;
            m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(GARRAREXAbstractScrollData.CastToInterface(m_CellData));
            m_Scroller.Reload(m_CellData.Count, 0f);
        }

        public void ToggleThrobber(bool enabled)
        {
            if(enabled)
            {
                m_LoadingThrobber.gameObject.SetActive(true);
                // Killing existing tweens first stops repeated enables from stacking spins; the
                // tween then turns once per second, linearly, forever.
                m_LoadingThrobber.DOKill();
                m_LoadingThrobber.DORotate(new Vector3(0, 0, -360), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
            }
            else
            {
                m_LoadingThrobber.gameObject.SetActive(false);
                m_LoadingThrobber.DOKill();
            }
        }

        private void CellHandling(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellView, int index)
        {
            // Views that are not a TextCell are left untouched.
            TextCell cell = cellView as TextCell;
            if (cell != null)
            {
                cell.Text.text = m_CellData[index].Text;
            }
        }
    }
}
