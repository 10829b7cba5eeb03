/*
 * Serves as the base for shop front page panels. It owns the bottom bar wiring for search and
 * back, relays those presses through its public actions, and declares empty virtual hooks for
 * creating cells, sale banners and badges. FinaliseCells computes the cell text sizes, and
 * subclasses call it first. SetSaleDiscountBanners recalculates the banner data when a refresh is
 * flagged, then calls the UpdateSaleDiscountBanner hook.
 */
using System;
using Cysharp.Threading.Tasks;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;

public class Panel_ShopFrontendBase : Panel
{
    public Action<ShopFrontendCategoryData> OnCellPressed;
    public Action<string> OnSearchPressed;
    public Action OnBackPressed;
    
    [SerializeField] private ShopBottomBarController m_BottomBarController;
    [SerializeField] protected FontSizeMatch m_fontSizeMatch;
    
    public ShopBottomBarController BottomBarController => m_BottomBarController;

    public override int DelayHideTime => 10;

    public virtual void CreateCell(ShopFrontendCategoryData data)
    {
    }

    /// <summary>
    /// Must run before search or back presses can reach OnSearchPressed or OnBackPressed, since it
    /// assigns the bottom bar's callbacks.
    /// </summary>
    public void Initialise()
    {
        m_BottomBarController.ShowDefaultWithSearch();
        m_BottomBarController.OnBackPressed = OnBackClick;
        m_BottomBarController.OnSearchPressed = OnSearchClick;
    }

    public virtual void FinaliseCells()
    {
        CalculateCellTextSizes();
    }

    private void CalculateCellTextSizes()
    {
        m_fontSizeMatch.Calculate();
    }

    private void OnSearchClick(string text)
    {
        OnSearchPressed.AttemptInvoke(text);
    }

    private void OnBackClick()
    {
        OnBackPressed.AttemptInvoke();
    }

    /// <summary>
    /// When a refresh is flagged, the hook runs only after the asynchronous recalculation
    /// continues; otherwise it runs at once with the existing data.
    /// </summary>
    public void SetSaleDiscountBanners()
    {
        if (SalesData.RefreshSaleBanners)
        {
            SalesData.CalculateDiscountBanner()
                .ContinueWith(UpdateSaleDiscountBanner);
        }
        else
        {
            UpdateSaleDiscountBanner();
        }
    }

    protected virtual void UpdateSaleDiscountBanner()
    {
    }

    public virtual void UpdateBadges(ShopFrontendCategoryData data)
    {
    }
}
