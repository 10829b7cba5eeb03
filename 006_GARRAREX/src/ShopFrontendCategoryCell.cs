/*
 * Front-end shop tile for one category. `Setup` binds the data and click action, loads the image
 * with a fade-in, and sets the badges. It also subscribes to expiring-offer count changes, and
 * `OnDestroy` unsubscribes. Badges are recomputed by `UpdateBadges` whenever the offer count or
 * the sale percentage changes. The sale banner shows when the stored percentage is positive, or
 * when the data's expiring-offers callback returns true.
 */
using UnityEngine;
using Cysharp.Text;
using static GARRAREX.LocalisationKeys.Shop;
using GARRAREX;
using GARRAREX.Graphics;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using static GARRAREX.Services;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopFrontendCategoryCell : MonoBehaviour
{
    #region CONSTS & STATICS
    private static readonly GARRAREX.UI.Components.GARRAREXImage.ImageSettings FadeInSettings = new GARRAREX.UI.Components.GARRAREXImage.ImageSettings
    {
        FadeIn = true
    };
    #endregion

    #region SERIALISED_MEMBERS
    [Header("UI Components")]
    [SerializeField] private RectTransform m_Rect;
    [SerializeField] private AspectRatioFitter m_CellARF;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXButton m_Button;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TxtTitle;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_ImgMain;
    [SerializeField] private AspectRatioFitter m_ImgMainARF;
    [Header("New Tag")]
    [SerializeField] private GameObject m_NewObject;
    [Header("Sale Banner")]
    [SerializeField] private GameObject m_SaleObject;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TxtSale;
    #endregion

    #region PRIVATE_MEMBERS
    private ShopFrontendCategoryData m_Data;
    /// <summary>
    /// Starts at a non-positive value, so the sale banner stays hidden until `SetSalePercent`
    /// stores a positive value.
    /// </summary>
    private int _higherSalePercent = -33;
    private System.Action<ShopFrontendCategoryData> m_ButtonAction;
    #endregion

    public GARRAREX.UI.Components.GARRAREXButton CellButton => m_Button;

    /// <summary>
    /// Returns the title text component, so the caller can work with it after setup.
    /// </summary>
    public GARRAREX.UI.Components.GARRAREXTextMeshProUGUI Setup(ShopFrontendCategoryData data, System.Action<ShopFrontendCategoryData> action)
    {
        m_Data = data;
        m_ButtonAction = action;
        m_Button.AddPersistentListener(OnBtnPressed);
        m_Button.name = ZString.Format("Btn{0}", data.ID);

        m_TxtTitle.text = data.Localisation;
        m_ImgMain.LoadImage(data.ImageURL, OnImgMainLoaded, FadeInSettings);
        UpdateBadges(data);
        // The cell keeps its aspect ratio only in the top row.
        m_CellARF.enabled = m_Data.IsTopRow;
        Services.StoreFront.IAPManager.OnExpiringOffersCountChanged += OnExpiryNotificationCountChanged;

        return m_TxtTitle;
    }

    private void OnDestroy()
    {
        Services.StoreFront.IAPManager.OnExpiringOffersCountChanged -= OnExpiryNotificationCountChanged;
    }

    private void OnImgMainLoaded(bool succeeded)
    {
        if (succeeded)
        {
            // The image's aspect ratio follows the loaded texture. A failed load leaves the
            // previous ratio in place.
            m_ImgMainARF.aspectRatio = m_ImgMain.sprite.texture.AspectRatio();
        }
    }

    private void OnExpiryNotificationCountChanged(int newCount)
    {
        // The new count is not used; the callback decides the badge state itself.
        UpdateBadges(m_Data);
    } 
    
    public void UpdateBadges(ShopFrontendCategoryData data)
    {
        m_NewObject.SetActive(data.IsNew);

        if (_higherSalePercent > 0)
        {
            m_SaleObject.SetActive(true);
            SetSaleBanner();
        }
        else
        {
            m_SaleObject.SetActive(false);
        }

        // This check runs last, so expiring offers can show the banner even when the percentage is
        // 0 or less. In that case the banner keeps whatever text was last set.
        if (m_Data.ExpiringOffersLookupCallback.Invoke())
        {
            m_SaleObject.SetActive(true);
        }
    }

    private void SetSaleBanner()
    {
        // Replaces the `<SALE>` token with the bold percentage, for example `<b>25%</b>`.
        m_TxtSale.text = Sale.SalesUpToPercentage.LocaliseWithReplacement("<SALE>", ZString.Format("<b>{0}%</b>", _higherSalePercent));
    }

    #region Buttons
    private void OnBtnPressed()
    {
        m_ButtonAction(m_Data);
    }
    #endregion

    public void SetSalePercent(int higherSalePercent)
    {
        _higherSalePercent = higherSalePercent;
        UpdateBadges(m_Data);

        if (higherSalePercent > 0)
        {
            // Only a positive percentage marks the shop state as having sales; lower values never
            // clear the flag.
            m_Data.ShopStateData.HasSales = true; 
        }
    }
}
