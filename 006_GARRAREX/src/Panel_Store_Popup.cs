/*
 * Presents one IAP offer as a popup. Initialise binds the offer to the title banner, an optional
 * remote image, the currency list with an optional crown bonus button, and the price, timer and
 * banner widgets. When the panel animates in, the fade's completion resolves the offer's item IDs
 * through the shop service and feeds them to a horizontal scroller. Long presses on the scroller's
 * cells drive one shared highlight view. Every later step reads the offer held in m_Data, so
 * Initialise must run before the show animation finishes, and purchase, view-items and close
 * presses are passed out through events and delegates.
 */
using DG.Tweening;
using GARRAREX;
using GARRAREX.Data.Resources;
using GARRAREX.IAP;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Store_Popup : Panel
{
    private const float PANEL_ANIMATE_IN = 0.25f;
    private const float PANEL_ANIMATE_OUT = 0.25f;
    /// <summary>
    /// Width in UI units of one item cell; StartGeneratingShopItems uses it with a 5-unit gap to
    /// size the scroll area.
    /// </summary>
    private const int CELL_SIZE = 220;

    public event Action<IAPOffer> OnPurchaseSelected;
    public event Action<IAPOffer> OnViewItemsSelected;
    /// <summary>
    /// Public delegate field, invoked when the close controller reports a press.
    /// </summary>
    public Action OnClosePressHandler = null;

    [Header("Scroll Content")]
    [SerializeField]
    private Transform m_AnimateTran = null;
    [SerializeField]
    private CanvasGroup m_AnimateGroup = null;

    [Header("Prefabs")]
    [SerializeField]
    private GARRAREXButton m_CrownBonusPrefab = null;

    [Header("UI Elements")]
    [SerializeField]
    private IAP_UICurrencyList m_CurrencyList = null;
    [SerializeField]
    private IAP_UIPrice m_Price = null;
    [SerializeField]
    private IAP_UIBanner m_UIBanner = null;
    [SerializeField]
    private IAP_UITimer m_Timer = null;
    [SerializeField]
    private GARRAREXButton m_BtnViewItems = null;
    [SerializeField]
    private GameObject m_AgeVerificationInfo = null;
    [SerializeField]
    private GameObject CurrenciesHolder = null;

    [Space]
    [SerializeField]
    private RectTransform m_ItemScrollRectTransform = null;
    [SerializeField]
    private ScrollRect m_ItemScrollRect = null;

    [Space]
    [SerializeField]
    private GameObject m_TitleBanner = null;
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtTitle = null;

    [Space]
    [SerializeField]
    private GARRAREXImage mainImage = null;
    [SerializeField]
    private GameObject loadingGo = null;

    [Header("Scroller")]
    [SerializeField]
    private GARRAREXEnhancedScroller m_HorizontalScroller = null;

    [Header("UI Item Hightlight")]
    [SerializeField]
    private GARRAREXShopItem m_StandardHighlight = null;

    [Header("Button Options")]
    [SerializeField]
    private CloseButtonController m_CloseController = null;

    /// <summary>
    /// Current offer, set by Initialise. It is also subscribed to for OnRefreshUI while it has time
    /// left, so it is unhooked both on reinitialise and on destroy.
    /// </summary>
    private IAPOffer m_Data = null;
    private Tweener m_LoadingTween;
    private Sequence m_GenerateSequence = null;
    private List<ShopItem> m_ItemList = null;

    /// <summary>
    /// Item under the current long press, used to ignore repeated begin reports for the same item.
    /// </summary>
    private ShopItem m_HeldItem;
    /// <summary>
    /// Crown bonus button created by SetupFallbackUI, kept so a later Initialise can destroy it
    /// before possibly creating a new one.
    /// </summary>
    private GARRAREXButton m_CrownBonus = null;

    public override GARRAREX.UI.Panels.eBackgroundFaderType BackgroundFaderType => GARRAREX.UI.Panels.eBackgroundFaderType.Black;

    public override ePanelLocation PanelLocation => ePanelLocation.All;

    public override bool IsUnique => false;

    #region Panel Animation

    private void Start()
    {
        m_CloseController.OnClosePressed = OnClosePressed;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Kills tweens targeting this panel, the animated transform and the canvas group, plus the
        // two stored tweens, so none keep running against destroyed objects.
        DOTween.Kill(this);
        m_LoadingTween?.Kill();
        m_GenerateSequence?.Kill();

        DOTween.Kill(m_AnimateTran);
        DOTween.Kill(m_AnimateGroup);

        if (m_Data != null)
        {
            m_Data.OnRefreshUI -= OnRefreshUI;
        }
    }

    protected override void OnBeforeShow(bool showAnimation)
    {
        if(showAnimation)
        {
            // Scale pops from zero to full with an overshoot ease while alpha fades in over the
            // same 0.25 seconds; item generation is chained to the fade's completion.
            m_AnimateTran.localScale = Vector3.zero;
            m_AnimateTran.DOScale(Vector3.one, PANEL_ANIMATE_IN)
                .SetEase(Ease.OutBack);

            m_AnimateGroup.alpha = 0.0f;
            m_AnimateGroup.DOFade(1.0f, PANEL_ANIMATE_IN)
                .OnComplete(StartGeneratingShopItems);
        }
    }

    #endregion

    #region Initialisation Methods

    public void Initialise(IAPOffer data, bool showViewItems)
    {
        if(data == null)
        {
            // A null offer removes this popup type from the UI stack instead of showing an empty
            // panel.
            UIManager.Pop<Panel_Store_Popup>(true);
            return;
        }

        // Any earlier offer is unhooked first, so initialising again never subscribes twice.
        if (m_Data != null)
        {
            m_Data.OnRefreshUI -= OnRefreshUI;
        }

        m_Data = data;

        // Hidden here, then set again by OnRefreshUI from the offer's age verification value.
        m_AgeVerificationInfo.SetActive(false);


        if(!string.IsNullOrEmpty(m_Data.Name))
        {
            m_TitleBanner.SetActive(true);
            m_TxtTitle.text = m_Data.Name;
        }
        else
        {
            m_TitleBanner.SetActive(false);
        }

        if(mainImage && !String.IsNullOrEmpty(m_Data.PopupImageURL))
        {
            // The spinner rotates until OnMainImageLoaded kills the tween and hides it, and the
            // image stays disabled until then.
            m_LoadingTween = loadingGo.transform.DOSpin(0.5f);
            loadingGo.SetActive(true);

            bool reduce;
            // Picks the download scale from a config flag and the device tier. With the flag on,
            // High-or-better devices get half size and others quarter; with it off, High-or-better
            // get full size and others half. If the config value can't be read, the flag counts as
            // off.
            ImageOptions.Scale resize = Services.Configuration.GetValue("iap_reduce_image", out reduce) && reduce
                ? (DeviceIdentifier.Info.AverageLevel >= DeviceIdentifier.DeviceGeneralInfo.DevicePerformance.High ? ImageOptions.Scale.HALF_SIZE : ImageOptions.Scale.QUARTER_SIZE)
                : (DeviceIdentifier.Info.AverageLevel >= DeviceIdentifier.DeviceGeneralInfo.DevicePerformance.High ? ImageOptions.Scale.FULL_SIZE : ImageOptions.Scale.HALF_SIZE);

            mainImage.enabled = false;
            mainImage.LoadImage(m_Data.PopupImageURL, OnMainImageLoaded, new GARRAREXImage.ImageSettings(resize)
            {
                FadeIn = true
            });
        }

        if(m_CurrencyList)
        {
            m_CurrencyList.Setup(m_Data);
            m_CurrencyList.SetupNoAdvert();

            // Destroys any bonus button left from an earlier Initialise so repeated calls don't
            // stack buttons.
            if (m_CrownBonus != null)
            {
                Destroy(m_CrownBonus.gameObject);
                m_CrownBonus = null;
            }

            if (m_Data.Goody.FallbackCurrencyData.Crowns > 0)
            {
                SetupFallbackUI();
            }
        }

        // Runs once now; later runs come from the offer's OnRefreshUI event, which is subscribed
        // only while the offer has time left.
        OnRefreshUI();

        if(m_Data.HasTimeLeft)
        {
            m_Data.OnRefreshUI += OnRefreshUI;
        }

        // View-items shows only when the caller asks for it and the offer actually contains items.
        m_BtnViewItems.gameObject.SetActive(showViewItems && m_Data.Goody.HasItems);
    }

    /// <summary>
    /// Adds a crown bonus button at the end of the currency holder. Pressing it opens a breakdown
    /// of pack, bonus and total crowns; for example, 100 pack crowns plus 20 bonus give a total of
    /// 120.
    /// </summary>
    private void SetupFallbackUI()
    {
        var crown = Instantiate(m_CrownBonusPrefab, CurrenciesHolder.transform);
        m_CrownBonus = crown;
        crown.transform.SetAsLastSibling();
        crown.onClick.AddListener(() =>
        {
            var panel = UIManager.Push<Panel_FallbackCurrencyBreakdown>();

            int initialAmount = m_Data.PackAmount.Crowns;
            int bonusAmount = m_Data.Goody.FallbackCurrencyData.Crowns;
            int totalAmount = initialAmount + bonusAmount;

            panel.InitialAmount = initialAmount;
            panel.BonusAmount = bonusAmount;
            panel.TotalAmount = totalAmount;
            panel.Offer = m_Data;

            // Adds the handlers subscribed to this popup's purchase event at click time, so a
            // purchase made from the breakdown reaches the same listeners.
            panel.OnPurchaseSelected += OnPurchaseSelected;
        });
    }

    /// <summary>
    /// Re-runs the widgets against the same offer so price, timer and banner follow its refresh
    /// events; any missing optional widget is skipped.
    /// </summary>
    private void OnRefreshUI()
    {
        if(m_Price)
        {
            m_Price.Setup(m_Data);
        }

        if(m_Timer)
        {
            m_Timer.Initialise(m_Data);
        }

        if(m_UIBanner)
        {
            m_UIBanner.Initialise(m_Data);
        }

        m_AgeVerificationInfo.SetActive(m_Data.Goody.AgeVerification > 0);
    }

    /// <summary>
    /// The success flag is ignored, so a failed load also stops the spinner and re-enables the
    /// image.
    /// </summary>
    private void OnMainImageLoaded(bool success)
    {
        if(m_LoadingTween != null)
        {
            m_LoadingTween.Kill();
        }

        mainImage.enabled = true;
        loadingGo.SetActive(false);
    }

    #endregion

    #region Scroller Methods

    private void StartGeneratingShopItems()
    {
        // Item IDs the shop cannot resolve are dropped, so the scroller count can be lower than
        // the offer's item count.
        var items = m_Data.Goody.Items.Count;
        var shop = Services.Shop;

        m_ItemList = new List<ShopItem>(items);
        for(var i = 0; i < items; i++)
        {
            var item = shop.GetItemSync(m_Data.Goody.Items[i]);
            if (item != null)
            {
                m_ItemList.Add(item);
            }
        }

        var count = m_ItemList.Count;
        // Total content width; for example, 3 items give 3*220 + 2*5 = 670, and with no items the
        // -5 result is clamped to 0.
        var scrollSize = Mathf.Max(0, count * CELL_SIZE + (count - 1) * 5);
        // Shrinks the viewport only when the content is narrower, and then clamps scrolling so the
        // short row can't be dragged past its ends. Wider content keeps the existing width and
        // movement type.
        if (m_ItemScrollRectTransform.sizeDelta.x > scrollSize)
        {
            var newScroll = m_ItemScrollRectTransform.sizeDelta;
            newScroll.x = scrollSize;
            m_ItemScrollRectTransform.sizeDelta = newScroll;

            m_ItemScrollRect.movementType = ScrollRect.MovementType.Clamped;
        }

        // The handler is assigned before Reload, which requests cell views by index into
        // m_ItemList.
        m_HorizontalScroller.CellHandling = HandleHorizontalScrollerCellView;
        m_HorizontalScroller.Reload(m_ItemList.Count);
    }

    private void HandleHorizontalScrollerCellView(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellView, int idx)
    {
        var cellShopItem = cellView as GARRAREXShopItem;

        // Cells that are not GARRAREXShopItem are left untouched.
        if (cellShopItem == null)
            return;

        cellShopItem.Initialise(m_ItemList[idx]);
        // Only the begin and end long-press handlers are registered; the middle slot is passed as
        // null.
        cellShopItem.SetLongPress(OnItemHeldBegin, null, OnItemHeldEnd);
    }

    #endregion

    #region Item Held Methods

    private void OnItemHeldBegin(ShopItem item)
    {
        // Repeated begin reports for the held item are ignored, so the select sound plays once per
        // hold.
        if ((m_HeldItem != null && m_HeldItem.Equals(item)))
            return;

        if (item == null)
            return;

        m_HeldItem = item;

        Services.SFXManager.PlaySound(SFXManager.eButtonType.Select);

        m_StandardHighlight.Initialise(item);
        m_StandardHighlight.gameObject.SetActive(true);
    }

    private void OnItemHeldEnd(ShopItem item)
    {
        // Clears the hold whatever item is passed, and frees the highlight thumbnail before hiding
        // it.
        m_HeldItem = null;

        m_StandardHighlight.UnloadThumbnail();
        m_StandardHighlight.gameObject.SetActive(false);
    }

    #endregion

    #region Button Callbacks

    private void OnClosePressed()
    {
        OnClosePressHandler.AttemptInvoke();
    }

    /// <summary>
    /// Purchase and view-items both hand the current offer to their subscribers.
    /// </summary>
    public void OnPurchasePressed()
    {
        OnPurchaseSelected.AttemptInvoke(m_Data);
    }

    public void OnViewItemsPressed()
    {
        OnViewItemsSelected.AttemptInvoke(m_Data);
    } 

    #endregion
}
