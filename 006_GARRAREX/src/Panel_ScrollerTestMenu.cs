/*
 * Test menu whose public methods each open one scroller example panel by pushing it onto the UI
 * manager. Each push passes a PanelRelationships built from this panel.
 */
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Framework.Scroller;
using GARRAREX.UI.Panels;
using UnityEngine;

public class Panel_ScrollerTestMenu : Panel
{
    public void DragExample()
    {
        UIManager.Push<Panel_DraggableScroller>(new PanelRelationships(this));
    }

    public void DataRequestExample()
    {
        UIManager.Push<Panel_DataRequestExample>(new PanelRelationships(this));
    }

    public void StickyHeaderExample()
    {
        UIManager.Push<Panel_StickyHeaderExample>(new PanelRelationships(this));
    }

    public void ExpandableExample()
    {
        UIManager.Push<Panel_ExpandableScrollExample>(new PanelRelationships(this));
    }

    public void LayoutExample()
    {
        UIManager.Push<Panel_SimpleLayoutExample>(new PanelRelationships(this));
    }
}
