/*
 * Drives the screen that shows a single shop item. It swaps between a default purchase view and an
 * external-shop view, forwards item state to whichever view is current, and toggles the item
 * controls around the preview. Every button press is relayed to a public Action that the owner
 * assigns. PurchaseView is null after Awake, so ShowDefaultPurchaseView or
 * ShowNativeEComPurchaseView must be called before any setter that forwards to it. The panel also
 * runs a loading spinner coroutine and turns horizontal swipes on the info area into left and
 * right navigation.
 */
using System;
using System.Collections;
using DG.Tweening;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ePanelLocation = GARRAREX.UI.Panels.ePanelLocation;

public class Panel_ShopItemViewer : Panel
{
    /// <summary>
    /// Sprite keys that callers can pass to SetCustomButton or SetClothesToggleIcon, which look
    /// them up in m_SpriteCollection.
    /// </summary>
    public const string SPRITE_MENU_ID = "menu";
    public const string SPRITE_CLOTHING_ON_ID = "ToggleClothes";
    public const string SPRITE_CLOTHING_OFF_ID = "ToggleClothesOff";

    /// <summary>
    /// Passed through to the purchase view, which decides how each state looks; because Disabled
    /// and ToolTip share a value, the receiver cannot tell them apart.
    /// </summary>
    public enum eButtonDisplayState
    {
        Active,
        Inactive,
        ToolTip,
        Hidden,
        /// <summary>Greyed out but pressable, so a press can say why: ToolTip by the name the viewer also uses.</summary>
        Disabled = ToolTip
    }

    #region View Elements
    
    /// <summary>
    /// The two purchase view candidates; the Show methods keep at most one of them active as
    /// PurchaseView.
    /// </summary>
    [SerializeField] private PurchaseView DefaultPurchaseView;
    [SerializeField] private PurchaseViewNativeECom NativeEComPurchaseView;
    
    public RectTransform FeedbackRect => m_FeedbackRect;
    public PurchaseView PurchaseView { get; private set; }
    
    [Header("Item Info Panel")] 
    [SerializeField] private GameObject m_Description;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtItemDescription;
    [SerializeField] private ScrollRect m_DescriptionScroller;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtItemDescriptionScroller;
    [SerializeField] private GameObject m_ObjShare;
    /// <summary>
    /// Points at whichever text object SetDescriptionText last chose (plain or scrolling), which
    /// SetDescription hides and shows around its scale tween.
    /// </summary>
    private GameObject m_CurrentDescriptionText;
    [SerializeField] private GameObject m_BtnInfo;
    [SerializeField] private GARRAREXImage m_LoadingSpinner;
    [SerializeField] private RectTransform m_FeedbackRect;

    [Header("Right Panel")] 
    [SerializeField] private RectTransform m_RtRightPanel;
    [SerializeField] private GameObject m_RightPanelGO;

    [Header("NativeECom UI")] 
    [SerializeField] private GameObject m_NativeEComRightPanelGO;
    
    [Header("Purchase")] 
    [SerializeField] private GARRAREXCurrency m_GARRAREXCurrency;

    [Header("Additional Buttons")] 
    [SerializeField] private GameObject m_BtnZoomIn;
    [SerializeField] private GameObject m_BtnZoomOut;
    [Space]
    [SerializeField] private GameObject m_BtnUnderwearHide;
    [SerializeField] private GARRAREXImage m_ImgUnderwearHide;
    [Space]
    [SerializeField] private GameObject m_BtnUnderwearShow;
    [SerializeField] private GARRAREXImage m_ImgUnderwearShow;
    [Space]
    [SerializeField] private GARRAREXButton m_BtnCustomAction;
    [SerializeField] private GARRAREXImage m_ImgCustomActionIcon;
    [Space]
    [SerializeField] private GameObject m_BtnClothesToggle;
    [SerializeField] private GARRAREXImage m_ImgClothesToggle;
    [Space]
    [SerializeField] private GameObject m_BtnMood;
    [SerializeField] private GARRAREXImage m_ImgMood;

    [Header("Miscellaneous")] 
    public ShopBottomBarController BottomBarController;
    public CloseButtonController CloseButtonController;

    [Header("Sprite Collection")]
    [SerializeField] private SpriteCollection m_SpriteCollection;
    #endregion

    #region Button Callbacks

    public Action OnClosePressed;
    public Action OnGiftPressed;
    public Action OnBuyPressed;
    /// <summary>
    /// Private and set only by ShowNativeEComPurchaseView; ShowDefaultPurchaseView clears it, so
    /// the external buy press invokes nothing in the default view.
    /// </summary>
    private Action OnBuyExternalPressed;
    public Action<bool> OnZoomToggle;
    public Action<bool> OnUnderwearToggle;
    public Action OnCustomAction;
    public Action OnClothesTogglePressed;
    public Action OnMoodActionPressed;
    public Action OnLeftPressed;
    public Action OnRightPressed;
    public Action OnInfoPressed;
    public Action OnBrandPressed;
    public Action OnBuildPressed;
    public Action OnBundlePressed;
    public Action OnBackPressed;
    public Action OnEquipPressed;
    public Action OnWishListPressed;
    public Action OnSharePressed;
    #endregion

    #region Panel
    public override bool IsUnique => false;
    public override ePanelLocation PanelLocation => ePanelLocation.All;
    public override int DelayHideTime => 0;
    #endregion

    /// <summary>
    /// Latches after one swipe triggers navigation, so a single drag moves at most one item until
    /// OnInfoEndDrag clears it.
    /// </summary>
    private bool m_InfoDragged = false;
    /// <summary>
    /// Handle to the running loading-bar coroutine, so that a restart or hide can stop it.
    /// </summary>
    private Coroutine m_UpdateLoadingBarCR = null;
    /// <summary>
    /// Fixed horizontal position that SetBundle passes to the bottom bar's browse controls for both
    /// bundle and non-bundle items.
    /// </summary>
    private readonly float m_AvakinItemPaginationLocationX = -240f;

    /// <summary>
    /// Last item given to SetPurchaseInfo, kept so that OnDestroy can call ShopRankEnd for it.
    /// </summary>
    private ShopItem _viewItem;

    public RectTransform GiftBtnRectTransform => PurchaseView.m_RTGift;

    /// <summary>
    /// The null-conditional covers the first call after Awake, when no view is current. The
    /// external buy callback is stored before switching, and the price throbber stays up until
    /// SetRealLifeItemPrice or SetRealLifeItemIsUnavailable hides it.
    /// </summary>
    public void ShowNativeEComPurchaseView(Action OnExternalShopButtonPressed)
    {
        OnBuyExternalPressed = OnExternalShopButtonPressed;
        if (PurchaseView != NativeEComPurchaseView)
        {
            PurchaseView?.gameObject.SetActive(false);
            PurchaseView = NativeEComPurchaseView;
            PurchaseView.gameObject.SetActive(true);
        }

        NativeEComPurchaseView.ShowRealLifeThrobber();
        NativeEComPurchaseView.OnSelectedRealLifeItem();
    }

    /// <summary>
    /// Clears the external buy callback even when the default view is already current.
    /// </summary>
    public void ShowDefaultPurchaseView()
    {
        OnBuyExternalPressed = null;
        if (PurchaseView != DefaultPurchaseView)
        {
            PurchaseView?.gameObject.SetActive(false);
            PurchaseView = DefaultPurchaseView;
            PurchaseView.gameObject.SetActive(true);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        
        // Stretch towards centre of screen
        if (Screen.width / (float)Screen.height < 1.4f)
        {
            m_RtRightPanel.anchoredPosition = new Vector2(-250, m_RtRightPanel.anchoredPosition.y);
            m_RtRightPanel.sizeDelta = new Vector2(400, m_RtRightPanel.sizeDelta.y);
        }

        // Forces a view switch on the first Show call, since neither serialized view matches null.
        PurchaseView = null;
        CloseButtonController.OnClosePressed = OnBtnClose;
    }
    
    /// <summary>
    /// Stopping the coroutine skips its own final step that hides the spinner, so the spinner is
    /// hidden here instead.
    /// </summary>
    protected override void OnBeforeHide()
    {
        base.OnBeforeHide();
        if (m_UpdateLoadingBarCR != null)
        {
            StopCoroutine(m_UpdateLoadingBarCR);
            m_UpdateLoadingBarCR = null;
            m_LoadingSpinner.gameObject.SetActive(false);
        }
    }
    
    public void SetItemName(string text)
    {
        PurchaseView.ItemName = text;
    }

    public void SetItemCount(string text)
    {
        BottomBarController.SetCountControlText(text);
    }

    /// <summary>
    /// Returns early when the description is already in the requested state, so repeated calls do
    /// not restart the tween. Showing keeps the text hidden while the panel scales X from 0 to 1
    /// over 0.25 s, then scrolls to the top and reveals the text. Hiding removes the text first,
    /// then scales to 0 and deactivates the panel.
    /// </summary>
    public void SetDescription(bool state)
    {
        if (m_Description.activeSelf == state) return;

        if (state)
        {
            m_CurrentDescriptionText.SetActive(false);
            m_Description.SetActive(true);
            m_Description.transform.DOScaleX(1, 0.25f).From(0).OnComplete(() =>
            {
                m_DescriptionScroller.verticalNormalizedPosition = 1f;
                m_CurrentDescriptionText.SetActive(true);
            });
        }
        else
        {
            m_CurrentDescriptionText?.SetActive(false);
            m_Description.transform.DOScaleX(0, 0.25f).From(1).OnComplete(() => m_Description.SetActive(false));
        }
    }

    /// <summary>
    /// Null or empty text returns early, keeping whatever text was shown before. Otherwise it
    /// measures the text's preferred height within the viewport size and picks the scrolling text
    /// when it is taller. For example, 420 units of text in a 300-tall viewport goes to the
    /// scroller.
    /// </summary>
    public void SetDescriptionText(string text = null)
    {
        if (string.IsNullOrEmpty(text)) return;

        
        var viewportRect = m_DescriptionScroller.viewport.rect.size;
        var textHeight = m_TxtItemDescription.GetPreferredHeight(viewportRect, text);
        if (textHeight > viewportRect.y)
        {
            m_DescriptionScroller.gameObject.SetActive(true);
            m_TxtItemDescription.gameObject.SetActive(false);
            m_CurrentDescriptionText = m_TxtItemDescriptionScroller.gameObject;
            // Resets to the top only when the text actually changes, so setting the same text
            // again keeps the reader's scroll position.
            if (m_TxtItemDescriptionScroller.text != text)
            {
                m_TxtItemDescriptionScroller.text = text;
                m_DescriptionScroller.verticalNormalizedPosition = 1f;
            }
        }
        else
        {
            m_DescriptionScroller.gameObject.SetActive(false);
            m_TxtItemDescription.gameObject.SetActive(true);
            m_CurrentDescriptionText = m_TxtItemDescription.gameObject;
            m_TxtItemDescription.text = text;
        }
    }

    /// <summary>
    /// Passing false does nothing, leaving any browse controls and callbacks from an earlier call
    /// in place.
    /// </summary>
    public void SetDirections(bool active, bool bundleToggle, float posX)
    {
        if (active)
        {
            BottomBarController.ShowBrowseControls(bundleToggle, posX);
            BottomBarController.OnBundleNextPressed = OnBtnRight;
            BottomBarController.OnBundlePreviousPressed = OnBtnLeft;
        }
    }

    public void SetInfo(bool state)
    {
        m_BtnInfo.SetActive(state);
    }

    public void SetTag(ShopItem item)
    {
        PurchaseView.SetTag(item);
    }
    
    public void SetTimeLimit(ShopItem item)
    {
        PurchaseView.SetTimeLimit(item);
    }
    
    public void SetRealLifeItemPrice(decimal price)
    {
        NativeEComPurchaseView.RealLifePrice = price;
        NativeEComPurchaseView.HideRealLifeThrobber();
    }

    public void SetRealLifeItemIsUnavailable()
    {
        NativeEComPurchaseView.HideRealLifeThrobber(false);
    }

    #region Purchase Buttons

    public void SetBuild(eButtonDisplayState state)
    {
        PurchaseView.SetButtonVisibility(state, PurchaseView.m_BtnBuild);
    }

    public void SetWishList(eButtonDisplayState state, bool favourite, bool pressed = false)
    {
        PurchaseView.SetWishList(state, favourite, pressed);
    }

    /// <summary>
    /// USE TO SET PURCHASE INFO FROM SHOPITEM
    /// </summary>
    public void SetPurchaseInfo(ShopItem item)
    {
        // Each call starts a rank for the new item, but only the last item is ended in OnDestroy.
        PurchaseView.SetPurchaseInfo(item);
        _viewItem = item;
        GARRAREX.Services.PushwooshNotificator.ShopRankStart(item);
    }

    protected override void OnDestroy()
    {
        if (_viewItem != null)
        {
            GARRAREX.Services.PushwooshNotificator.ShopRankEnd(_viewItem);
        }
    }

    public void HidePurchaseInfo() => PurchaseView.HidePurchaseInfo();

    public void SetHiddenInfo(bool state)
    {
        PurchaseView.SetHiddenInfo(state);
    }

    public void SetBalanceOverride(ShopItem item)
    {
        // Gem-priced items override currency slot 1 with the gems key; every other cost type
        // clears all overrides.
        if (item.CostType == ShopItem.Types.eCostType.Gems)
        {
            m_GARRAREXCurrency.OverrideKey(1, "gems");
            return;
        }

        m_GARRAREXCurrency.ClearOverrideAll();
    }

    public void SetEquip(eButtonDisplayState state) => PurchaseView.SetEquip(state);

    public void SetGift(eButtonDisplayState state)
    {
        PurchaseView.SetGift(state);
    }

    public void SetBuy(eButtonDisplayState state, bool owned)
    {
        PurchaseView.SetBuy(state, owned);
    }

    public void SetVIP(eButtonDisplayState state, bool owned)
    {
        PurchaseView.SetVIP(state, owned);
    }

    public void SetShare(bool state)
    {
        m_ObjShare.SetActive(state);
    }
    
    #endregion

    public void SetBrandWithBrand(bool interactive = false, BrandItem image = null)
    {
        PurchaseView.SetBrandWithBrand(interactive, image);
    }

    public void SetBrandWithItem(ShopItem item = null)
    {
        PurchaseView.SetBrandWithItem(item);
    }

    #region Buttons

    /// <summary>
    /// A failed load leaves the bundle image's previous texture in place.
    /// </summary>
    private void BundleImageLoaded(bool success, WebPImage webP)
    {
        if (success)
        {
            PurchaseView.m_ImgBundle.SetTexture(webP.Texture);
        }
    }

    public void SetCustomButton(eButtonDisplayState state, string iconId = null)
    {
        PurchaseView.SetButtonVisibility(state, m_BtnCustomAction);
        // A null icon ID clears the icon sprite instead of looking it up.
        m_ImgCustomActionIcon.SetSprite(iconId != null ? m_SpriteCollection.GetSprite(iconId) : null);
    }

    public void SetZoom(bool zoomedOut, bool zoomedIn)
    {
        // The zoom-in button appears while zoomed out, and the zoom-out button appears while
        // zoomed in.
        m_BtnZoomIn.SetActive(zoomedOut);
        m_BtnZoomOut.SetActive(zoomedIn);
    }
    public void SetUnderwear(bool hide, bool show)
    {
        m_BtnUnderwearHide.SetActive(hide);
        m_BtnUnderwearShow.SetActive(show);
    }
    public void SetUnderwearIcon(string on, string off)
    {
        m_ImgUnderwearShow.LoadImage(on);
        m_ImgUnderwearHide.LoadImage(off);
    }
    public void SetClothesToggle(bool state)
    {
        m_BtnClothesToggle.SetActive(state);
    }
    
    public void SetClothesToggleIcon(string spriteId)
    {
        m_ImgClothesToggle.SetSprite(m_SpriteCollection.GetSprite(spriteId));
    }

    public void SetMood(bool state)
    {
        m_BtnMood.SetActive(state);
    }

    public void SetMoodIcon(Brivator.eMood mood)
    {
        m_ImgMood.SetSprite(m_SpriteCollection.GetSprite(mood.ToString()));
    }

    /// <summary>
    /// Both branches place the browse controls at the same X; only bundles also wire the bundle
    /// button. The back button is always rewired to OnBtnBack.
    /// </summary>
    public void SetBundle(bool state, bool directions)
    {
        if (state == false)
        {
            SetDirections(directions, false, m_AvakinItemPaginationLocationX);
        }
        else
        {
            SetDirections(directions, true, m_AvakinItemPaginationLocationX);
            BottomBarController.OnBundlePressed = OnBtnBundle;
        }
        BottomBarController.OnBackPressed = OnBtnBack;
    }

    public void SetBundleText(string text)
    {
        BottomBarController.SetBundleButtonText(text);
    }
    
    /// <summary>
    /// Stops any running loading bar first, so at most one coroutine drives the spinner at a time.
    /// </summary>
    public void TriggerLoadingBarUpdate(Func<float> getProgress)
    {
        if (m_UpdateLoadingBarCR != null)
        {
            StopCoroutine(m_UpdateLoadingBarCR);
            m_UpdateLoadingBarCR = null;
        }
        m_UpdateLoadingBarCR = StartCoroutine(UpdateLoadingBar(getProgress));
    }

    public void SetEquipEnabled(bool state,bool isPetkin)
    {
        PurchaseView.SetEquipEnabled(state,isPetkin);
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Horizontal distance from the press point decides the direction, with an 80-pixel threshold.
    /// For example, a press at x 500 dragged to 600 gives +100 and calls OnBtnLeft, dragging to 380
    /// gives -120 and calls OnBtnRight, and dragging to 450 gives -50 and does nothing.
    /// </summary>
    public void OnInfoDrag(BaseEventData eventData)
    {
        if (m_InfoDragged || !(eventData is PointerEventData pointerEvent)) return;

        float swipeDistance = pointerEvent.position.x - pointerEvent.pressPosition.x;
        if (Mathf.Abs(swipeDistance) > 80)
        {
            if (swipeDistance > 0)
            {
                OnBtnLeft();
            }
            else
            {
                OnBtnRight();
            }

            m_InfoDragged = true;
        }
    }

    public void OnInfoEndDrag(BaseEventData eventData) => m_InfoDragged = false;

    public void OnBtnBack() => OnBackPressed.AttemptInvoke();

    public void OnBtnClose() => OnClosePressed.AttemptInvoke();

    public void OnBtnGift() => OnGiftPressed.AttemptInvoke();

    public void OnBtnBuy() => OnBuyPressed.AttemptInvoke();

    public void OnBtnExternalBuy() => OnBuyExternalPressed.AttemptInvoke();

    public void OnBtnZoom(bool zoom) => OnZoomToggle.AttemptInvoke(zoom);

    public void OnBtnUnderwear(bool toggle) => OnUnderwearToggle.AttemptInvoke(toggle);

    public void OnBtnCustomAction() => OnCustomAction.AttemptInvoke();

    public void OnBtnClothesToggle() => OnClothesTogglePressed.AttemptInvoke();

    public void OnBtnMoodAction() => OnMoodActionPressed.AttemptInvoke();

    public void OnBtnLeft() => OnLeftPressed.AttemptInvoke();

    public void OnBtnRight() => OnRightPressed.AttemptInvoke();

    public void OnBtnInfo() => OnInfoPressed.AttemptInvoke();

    public void OnBtnBrand() => OnBrandPressed.AttemptInvoke();

    public void OnBtnBuild() => OnBuildPressed.AttemptInvoke();

    public void OnBtnBundle() => OnBundlePressed.AttemptInvoke();

    public void OnBtnEquip() => OnEquipPressed.AttemptInvoke();

    public void OnBtnWishList() => OnWishListPressed.AttemptInvoke();

    public void OnButtonShare() => OnSharePressed.AttemptInvoke();

    #endregion

    #region Loading End Button

    /// <summary>
    /// Each frame, fill moves toward the current progress by the fraction deltaTime/0.1, which Lerp
    /// clamps to 1. At 60 fps that is about a sixth of the remaining gap. With progress held at 1,
    /// fill passes 0.99 after about 26 frames, and the spinner is then hidden.
    /// </summary>
    private IEnumerator UpdateLoadingBar(Func<float> getProgress)
    {
        float fill = 0;
        m_LoadingSpinner.gameObject.SetActive(true);
        do
        {
            fill = Mathf.Lerp(fill, getProgress(), Time.deltaTime / 0.1f);
            m_LoadingSpinner.fillAmount = fill;
            yield return null;
        } while (fill < 0.99f);

        m_LoadingSpinner.gameObject.SetActive(false);
    }

    #endregion
}
