/*
 * Test panel that fills a tab scroll list with four tabs of differing label lengths on start,
 * wrapping the scroll controller in a typed data source.
 */
using GARRAREX.UI.Framework.Scroller;
using GARRAREX.UI.Panels;
using System.Collections.Generic;
using UnityEngine;

public class Panel_TabScrollTest : Panel
{
    [SerializeField]
    private GARRAREXScrollListController m_Scroller = null;

    private GARRAREXScrollData<TabScrollData> m_ScrollData = null;

    private void Start()
    {
        m_ScrollData = new GARRAREXScrollData<TabScrollData>(m_Scroller);

        List<TabScrollData> test = new List<TabScrollData>()
        {
            new TabScrollData("TAB 1"),
            new TabScrollData("TAB Super Long"),
            new TabScrollData("ST"),
            new TabScrollData("TAB Longish"),
        };
        // All four tabs are inserted at index 0 as one batch.
        m_ScrollData.InsertItems(0, test);
    }
}
