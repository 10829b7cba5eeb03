using GARRAREX.ConfigurationClasses;
using GARRAREX.IAP;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// The item viewer's purchase bar: the item's name, tag and time limit, its price or why it is
/// not for sale, its brand, and the buy, gift, equip, VIP, build and wish-list buttons, each shown,
/// greyed out or hidden as the viewer asks.
/// </summary>
public class PurchaseView : MonoBehaviour
{
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtItemName;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTag;
    [SerializeField] private IAP_UITimer m_Timer;
    [SerializeField] private GameObject m_ObjPurchaseInfo;
    [SerializeField] private GARRAREXCost m_Cost;
    [SerializeField] private GameObject m_ObjHiddenInfo;

    [Header("Brand")]
    [SerializeField] private GARRAREXButton m_BtnBrand;
    [SerializeField] private GARRAREXImage m_ImgBrand;

    [Header("Buttons")]
    [SerializeField] private GARRAREXButton m_BtnBuy;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtBuy;
    [SerializeField] private GARRAREXButton m_BtnGift;
    [SerializeField] private GARRAREXButton m_BtnEquip;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtEquip;
    [SerializeField] private GARRAREXButton m_BtnVIP;
    [SerializeField] private GARRAREXButton m_BtnWishList;
    [SerializeField] private GARRAREXImage m_ImgWishList;

    public GARRAREXButton m_BtnBuild;

    /// <summary>Where tooltips about the wish list point.</summary>
    public RectTransform BtnWishListRectT => (RectTransform)m_BtnWishList.transform;
    public RectTransform m_RTGift;
    public GARRAREXImage m_ImgBundle;

    public string ItemName
    {
        get => m_TxtItemName.text;
        set => m_TxtItemName.text = value;
    }

    /// <summary>Shows the bar again after HidePurchaseView; each part is then set for the item.</summary>
    public void ShowPurchaseView()
    {
        gameObject.SetActive(true);
    }

    public void HidePurchaseView()
    {
        HidePurchaseInfo();
        SetBuy(Panel_ShopItemViewer.eButtonDisplayState.Hidden, false);
        SetGift(Panel_ShopItemViewer.eButtonDisplayState.Hidden);
        SetEquip(Panel_ShopItemViewer.eButtonDisplayState.Hidden);
        SetVIP(Panel_ShopItemViewer.eButtonDisplayState.Hidden, false);
        SetButtonVisibility(Panel_ShopItemViewer.eButtonDisplayState.Hidden, m_BtnBuild);
    }

    /// <summary>The item viewer's banner for the item (from the ShopItemCell configuration), or none.</summary>
    public void SetTag(ShopItem item)
    {
        ShopItemCellConfig.BannerEntry banner = ShopItemCellConfig.GetBannerTag(item, true);
        bool show = banner != null && banner.Enabled;
        m_TxtTag.gameObject.SetActive(show);
        if (show)
        {
            m_TxtTag.text = banner.BannerText;
            m_TxtTag.color = banner.BannerTextColor;
        }
    }

    /// <summary>The time left on the item's offer, shown only while it has one.</summary>
    public void SetTimeLimit(ShopItem item)
    {
        m_Timer.gameObject.SetActive(item != null && m_Timer.Initialise(item));
    }

    /// <summary>Shown, greyed out (still pressable for a tooltip, or not) or hidden.</summary>
    public void SetButtonVisibility(Panel_ShopItemViewer.eButtonDisplayState state, GARRAREXButton button)
    {
        if (button == null)
        {
            return;
        }

        button.gameObject.SetActive(state != Panel_ShopItemViewer.eButtonDisplayState.Hidden);
        button.interactable = state == Panel_ShopItemViewer.eButtonDisplayState.Active || state == Panel_ShopItemViewer.eButtonDisplayState.ToolTip;
    }

    public void SetWishList(Panel_ShopItemViewer.eButtonDisplayState state, bool favourite, bool pressed = false)
    {
        SetButtonVisibility(state, m_BtnWishList);
        m_ImgWishList.overrideSprite = favourite ? WishListManager.Icon : null;
        m_ImgWishList.Color = favourite ? WishListManager.IconColour : Color.white;
    }

    public void SetPurchaseInfo(ShopItem item)
    {
        m_ObjPurchaseInfo.SetActive(true);
        m_Cost.Initialise(item);
    }

    public void HidePurchaseInfo()
    {
        m_ObjPurchaseInfo.SetActive(false);
    }

    /// <summary>Says the item is not for sale, in place of its price.</summary>
    public void SetHiddenInfo(bool state)
    {
        m_ObjHiddenInfo.SetActive(state);
    }

    public void SetEquip(Panel_ShopItemViewer.eButtonDisplayState state)
    {
        SetButtonVisibility(state, m_BtnEquip);
    }

    /// <summary>The equip button's use: equip an item, or make a petkin the favourite.</summary>
    public void SetEquipEnabled(bool state, bool isPetkin)
    {
        m_BtnEquip.interactable = state;
        m_TxtEquip.text = Brivator.Localisation.GetText(isPetkin ? "Shop_FavouritePetkin" : "Shop_Equip");
    }

    public void SetGift(Panel_ShopItemViewer.eButtonDisplayState state)
    {
        SetButtonVisibility(state, m_BtnGift);
    }

    public void SetBuy(Panel_ShopItemViewer.eButtonDisplayState state, bool owned)
    {
        SetButtonVisibility(state, m_BtnBuy);
        m_TxtBuy.text = Brivator.Localisation.GetText(owned ? "Shop_Owned" : "Shop_Buy");
    }

    public void SetVIP(Panel_ShopItemViewer.eButtonDisplayState state, bool owned)
    {
        SetButtonVisibility(state, m_BtnVIP);
        if (owned)
        {
            m_BtnVIP.interactable = false;
        }
    }

    /// <summary>The brand's logo; pressable only when asked.</summary>
    public void SetBrandWithBrand(bool interactive, BrandItem brand)
    {
        m_BtnBrand.gameObject.SetActive(brand != null);
        m_BtnBrand.interactable = interactive;
        if (brand != null)
        {
            m_ImgBrand.LoadImage(brand);
        }
    }

    /// <summary>The logo of the item's brand, not pressable; none for an item without one.</summary>
    public void SetBrandWithItem(ShopItem item)
    {
        BrandItem brand = item != null && !string.IsNullOrEmpty(item.BrandID) ? GARRAREX.Services.Shop.GetBrandItem(item.BrandID) : null;
        SetBrandWithBrand(false, brand);
    }
}
