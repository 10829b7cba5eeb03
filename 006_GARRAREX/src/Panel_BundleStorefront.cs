/*
 * Lists bundles in a scroller. Setup shows either the empty message or a header with the bundle
 * count. PopulateScroller hands cell data and a per-cell callback to the scroller and reloads it,
 * narrowing the area when there is a single item. Left and right navigation nudge the scroll
 * velocity, and close and back presses go to public Actions.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using Cysharp.Text;

using GARRAREX.UI.Panels;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using GARRAREX.UI;

using System;
using System.Collections.Generic;
using UINavigationAction = GARRAREX.UINavigationAction;

public class Panel_BundleStorefront : Panel
{
    /// <summary>
    /// The width the scroller rect is narrowed to when it holds a single cell.
    /// </summary>
    private const float SingleWidth = 1310;

    [SerializeField] private CloseButtonController m_CloseButtonController;
    [SerializeField] private GARRAREXTextMeshProUGUI TxtBundleCount;
    [SerializeField] private GARRAREXTextMeshProUGUI TxtEmpty;
    [SerializeField] private ScreenHeaderSizeAdjuster HeaderSizeAdjuster;
    [SerializeField] private GARRAREXEnhancedScroller m_Scroller;
    [SerializeField] private RectTransform m_ScrollerRect;

    public Action OnClosePressed;
    public Action OnBackPressed;

    private List<ShopItem> m_Bundles;

    //Time to deactivate after a hide, there's a little fade before each panel
    //so wait until that's done.
    public override int DelayHideTime => 220;
    public CloseButtonController CloseButtonController => m_CloseButtonController;

    protected override void Awake()
    {
        base.Awake();

        // Both texts start hidden, and Setup turns on exactly one of them.
        TxtBundleCount.gameObject.SetActive(false);
        TxtEmpty.gameObject.SetActive(false);
    }

    public void Setup(List<ShopItem> bundles)
    {
        m_CloseButtonController.OnClosePressed = OnCloseClick;

        // Null or empty input shows only the empty message and leaves m_Bundles unchanged.
        // Otherwise the header shows the count and the localised word; for example, 3 bundles give
        // "3 " followed by the text for Bundles, and the header is then resized.
        if (bundles == null || bundles.Count == 0)
        {
            TxtEmpty.gameObject.SetActive(true);
        }
        else
        {
            m_Bundles = bundles;
            TxtBundleCount.gameObject.SetActive(true);
            TxtBundleCount.text = ZString.Format("{0} {1}", m_Bundles.Count, Brivator.Localisation.GetText("Bundles"));

            HeaderSizeAdjuster.UpdateSize();
        }
    }

    public void PopulateScroller(List<iEnhancedScrollerCellInformation> data, Action<EnhancedScrollerCellView, int> cellHandling)
    {
        // With exactly one cell, ResizeArea centres and narrows the rect; more cells keep the
        // layout as set.
        if (data.Count == 1)
        {
            ResizeArea();
        }

        m_Scroller.CellHandling = cellHandling;
        m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
        m_Scroller.Reload(data.Count);
	}

    private void ResizeArea()
    {
        // This only ever shrinks: a rect 1310 wide or less is left alone. Padding is cleared and
        // the anchors are collapsed to the centre, so SetWidth yields a centred box 1310 wide.
        if(m_ScrollerRect.rect.width > SingleWidth)
        {
            m_Scroller.EnhancedScrollerComponent.padding.left = 0;
            m_Scroller.EnhancedScrollerComponent.padding.right = 0;
            m_ScrollerRect.anchorMin = new Vector2(0.5f, 0.5f);
            m_ScrollerRect.anchorMax = new Vector2(0.5f, 0.5f); 
            m_ScrollerRect.SetWidth(SingleWidth);
        }
    }

    public void HandleUINavigation(UINavigationAction action)
    {
        // Left and right set opposite horizontal velocities of 1000; any other action does
        // nothing.
        if(action == UINavigationAction.Left)
        {
            m_Scroller.EnhancedScrollerComponent.Velocity = new Vector2(1000, 0);
        }

        if(action == UINavigationAction.Right)
        {
            m_Scroller.EnhancedScrollerComponent.Velocity = new Vector2(-1000, 0);
        }
    }

    private void OnCloseClick()
    {
        OnClosePressed.AttemptInvoke();
    }
    public void OnBackClick()
    {
        OnBackPressed.AttemptInvoke();
    }
}
