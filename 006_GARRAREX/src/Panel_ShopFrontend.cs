/*
 * Drives three shop screens: a detail billboard for one shop item, a colour-picker side bar, and
 * the front page of category tiles. Each panel holds no purchase logic. A controller pushes
 * display state in through the public setters and subscribes to the public Action fields. Button
 * handlers and scroller cell callbacks forward to those Actions through AttemptInvoke. The colour
 * bar keeps the lists it was given so later presses can be mapped back to a list and a colour
 * index. The front page keeps its category tiles in a dictionary by ID so badge and sale-banner
 * updates can find them after creation.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using DG.Tweening;
using Brivator;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Tutorial;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Views;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using static ShopUtils;

/// <summary>
/// Item detail panel: every visible element is set from outside through the setters below, and
/// every button press is only forwarded to the matching On...Event Action, so the panel works even
/// when no handler is subscribed.
/// </summary>
public class Panel_ShopBillboard : Panel
{
    /// <summary>
    /// One colour per tag kind; SetDisplayTag picks exactly one of these for the tag background.
    /// </summary>
    private static readonly Color m_ColorSale = new Color(1.0f, 0.2f, 0.2f);
    private static readonly Color m_ColorLimited = new Color(1.0f, 0.549019635f, 0.0f);
    private static readonly Color m_ColorNew = new Color(0.007843138f, 0.5294118f, 1.0f);
    private static readonly Color m_ColorClassic = new Color(0.6666667f, 0.57254905f, 0.4862745f);
    /// <summary>
    /// Layout height for a one-line title; SetTitle switches to 1.5 times this (102) when the text
    /// needs more room.
    /// </summary>
    private const float TITLE_HEIGHT = 68f;
    /// <summary>
    /// Alpha given to the gift button's canvas group when it should look disabled, both when it is
    /// not interactable and in the tooltip state.
    /// </summary>
    private const float BTN_DISABLED_ALPHA = 0.38f;

    [HeaderAttribute("Details")] [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtTitle;

    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtDescription;
    [SerializeField] private ScrollRect m_SRDescription;
    [SerializeField] private RectTransform m_RTTitle;
    [SerializeField] private LayoutElement m_LETitle;
    [SerializeField] private RectTransform m_RTDescription;

    [HeaderAttribute("Tags")] [SerializeField]
    private GARRAREXTextMeshProUGUI m_TagTxt;

    [SerializeField] private GARRAREXImage m_TagImg;

    [HeaderAttribute("Buttons")] [SerializeField]
    private GARRAREXButton m_BtnPurchase;

    [SerializeField] private GARRAREXButton m_BtnGift;
    [SerializeField] private GARRAREXButton m_BtnToggleView;
    [SerializeField] private GARRAREXImage m_ImgGridViewIcon;
    [SerializeField] private GameObject m_ImgOwnedIcon;
    [SerializeField] private GameObject m_ObjHiddenBanner;

    [SerializeField] private CanvasGroup m_CGGift;
    [SerializeField] private RectTransform m_RTGift;

    [HeaderAttribute("Button - WishList")] [SerializeField]
    private GARRAREXButton m_BtnWishlist;

    [SerializeField] private GARRAREXImage m_ImgWishList;
    [SerializeField] private ParticleSystem m_WishListParticle;

    public RectTransform BtnWishListRectT => m_BtnWishlist.GetComponent<RectTransform>();

    [HeaderAttribute("Cost")] [SerializeField]
    private GARRAREXCost m_GARRAREXCost;

    [HeaderAttribute("Main Image")] [SerializeField]
    private GARRAREXImage m_ImgMain;

    [SerializeField] private GARRAREXImage m_ImgOwned;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTimeLimit;
    [SerializeField] private GameObject[] m_Customizable;
    [SerializeField] private GameObject[] m_TimeLimit;
    [SerializeField] private GARRAREXButton m_ButtonShare;
    [SerializeField] private GameObject m_GalleryHolder;

    /// <summary>
    /// One thumbnail in the gallery strip; m_Selected is remembered separately so the selection
    /// border can be shown once loading finishes instead of over a spinner.
    /// </summary>
    [Serializable]
    private class GalleryImage
    {
        public RectTransform m_CachedRT;
        public GameObject m_Border;
        public GARRAREXImage m_Image;
        private bool m_Selected = false;

        /// <summary>
        /// The border follows the stored selection but stays hidden while the image reports it is
        /// loading, so a selected thumbnail gets its border back only when a texture arrives.
        /// </summary>
        public void SetLoadingState(bool state)
        {
            m_Image.SetLoadingState(state, true);
            m_Border.SetActive(m_Selected && !m_Image.IsLoading);
        }

        /// <summary>
        /// Wrap mode is set to Repeat and the UV rect is computed from the texture size against the
        /// thumbnail's rect size, so the image fills the slot before it is shown; the border then
        /// appears if this thumbnail was already selected.
        /// </summary>
        public void SetTexture(Texture2D tex)
        {
            tex.wrapMode = TextureWrapMode.Repeat;
            m_Image.uvRect =
                GARRAREXImage.GetEnvelopedUVRect(new Vector2(tex.width, tex.height), m_CachedRT.rect.size);
            m_Image.SetTexture(tex);
            m_Border.SetActive(m_Selected);
        }

        /// <summary>
        /// Any tween running on the thumbnail is killed first so it cannot keep changing the rect
        /// after the selection changes; a selected thumbnail is moved to the last sibling so it
        /// draws on top of its neighbours.
        /// </summary>
        public void SetSelected(bool selected)
        {
            m_Selected = selected;
            if (DOTween.IsTweening(m_CachedRT))
            {
                m_CachedRT.DOKill();
            }

            m_Border.SetActive(selected && !m_Image.IsLoading);
            if (selected)
            {
                m_CachedRT.SetAsLastSibling();
            }
        }
    }

    [SerializeField] private GalleryImage[] m_GalleryImages;

    [HeaderAttribute("Scroller")] [SerializeField]
    private GARRAREXEnhancedScroller m_HorizontalScroller;

    [SerializeField] private GARRAREXEnhancedScroller m_VerticalScroller;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtViewItems;

    [HeaderAttribute("Sprites")] [SerializeField]
    private Sprite m_SpriteGridView;

    [SerializeField] private Sprite m_SpriteGridBundle;
    [FormerlySerializedAs("m_BottomBarController")] [HeaderAttribute("Miscellaneous")] public ShopBottomBarController BottomBarController;
    [FormerlySerializedAs("m_CloseButtonController")] public CloseButtonController CloseButtonController;
    [SerializeField] private GameObject m_subscriptionFlagRoot;
    [SerializeField] private GARRAREXTextMeshProUGUI m_subscriptionLabel;
    /// <summary>
    /// Handle of the running expiry countdown; SetTimeLimit stops it before starting another, so
    /// only one coroutine writes the time-limit label at a time.
    /// </summary>
    private Coroutine m_TimeLimitCR;

    public override ePanelLocation PanelLocation => ePanelLocation.All;
    public override bool IsUnique => false;

    public RectTransform GiftBtnRectTransform => m_RTGift;

    #region Actions

    public Action OnBtnPurchaseEvent;
    public Action OnBtnGiftEvent;
    public Action OnBtnWishlistEvent;
    public Action OnBtnToggleViewEvent;
    public Action OnBtnBackEvent;
    public Action OnBtnVisitEvent;
    public Action OnBtnQuickJoinEvent;
    public Action OnBtnCloseEvent;
    public Action OnBtnBundleEvent;
    public Action<int> OnBtnGalleryEvent;
    public Action OnSharePressed;
    public Action<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView, int> OnHorizontalScrollerCellHandling;
    public Action<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView, int> OnVerticalScrollerCellHandling;

    #endregion

    /// <summary>
    /// Scroller cell callbacks are bound to private forwarders rather than straight to the public
    /// Actions, so a controller can assign or replace those Actions at any time after Awake.
    /// Right-to-left languages get the description aligned to the top right.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_HorizontalScroller.CellHandling = HandleHorizontalScrollerCellView;
        m_VerticalScroller.CellHandling = HandleVerticalScrollerCellView;

        CloseButtonController.OnClosePressed = OnBtnClose;

        if (Localisation.IsRTLLanguage)
        {
            m_TxtDescription.alignment =
                TMPro.TextAlignmentOptions.TopRight;
        }
    }

    #region Public API

    /// <summary>
    /// Measures the text at the title rect's current size. For example, a preferred height of 80
    /// exceeds 68, so the layout height becomes 102; a one-line title keeps 68. The LayoutElement
    /// is written only when the rect height differs, which avoids forcing a layout rebuild when
    /// nothing changes.
    /// </summary>
    public void SetTitle(string text)
    {
        float height = TITLE_HEIGHT;
        Rect r = m_RTTitle.rect;

        float prefHeight = m_TxtTitle.GetPreferredHeight(r.size, text);
        if (prefHeight > TITLE_HEIGHT)
        {
            height *= 1.5f;
        }

        m_TxtTitle.text = text;

        if (m_RTTitle.rect.height != height)
        {
            m_LETitle.preferredHeight = height;
        }
    }

    /// <summary>
    /// Measures the text with unlimited height at the description width, then enables vertical
    /// scrolling only when the text is taller than the viewport by more than one unit. For example,
    /// with a 200-high viewport, 200.5 stays fixed and 202 scrolls.
    /// </summary>
    public void SetDescription(string text)
    {
        m_TxtDescription.text = text;

        Vector2 size = new Vector2(m_RTDescription.rect.width, float.MaxValue);

        float prefferredHeight = m_TxtDescription.GetPreferredHeight(size, text);

        m_SRDescription.vertical = prefferredHeight > m_SRDescription.viewport.rect.height + 1.0f;
    }

    public void SetPrice(ShopItem item)
    {
        m_GARRAREXCost.gameObject.SetActive(true);
        m_GARRAREXCost.Initialise(item, true);
    }

    public void HidePrice()
    {
        m_GARRAREXCost.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// The subscription flag is optional in the prefab, so it is null-checked here and in
    /// SetDisplayTag.
    /// </summary>
    public void HideDisplayTags()
    {
        m_TagImg.gameObject.SetActive(false);
        m_TagTxt.gameObject.SetActive(false);
        
        if (m_subscriptionFlagRoot != null)
        {
            m_subscriptionFlagRoot.SetActive(false);
        }
    }

    /// <summary>
    /// Shows at most one tag, by priority. A subscription discount comes first, then a subscription
    /// item, using the early-access label when VIPEarlyAccess is set. Both of these return before
    /// the regular tags are considered. Next come sale, new, time-limited and classic, in that
    /// order. The regular path also resets the cost text to white, so SetHiddenInfo must be called
    /// after this for its grey to stay.
    /// </summary>
    public void SetDisplayTag(ShopItem shopItem)
    {
        HideDisplayTags();
        
        if (m_subscriptionFlagRoot != null)
        {
            m_subscriptionFlagRoot.SetActive(false);
            if (shopItem.HaveSubscriptionDiscount())
            {
                m_subscriptionLabel.text = Services.User.GetSubscriptionDiscountDisplay();
                m_subscriptionFlagRoot.SetActive(true);
                return;
            }
            else if (shopItem.Subscription)
            {
                m_subscriptionLabel.text = shopItem.VIPEarlyAccess ? LocalisationKeys.SubscriptionEarlyAccess.Localise() : LocalisationKeys.Subscription.Localise();
                m_subscriptionFlagRoot.SetActive(true);
                return;
            }
        }

        // Read before the checks so the sale tag can show the percentage; it is ignored for every
        // other tag.
        int discountValue = shopItem.SalePercent;
        
        bool onSale = shopItem.OnSale;
        bool isNew = shopItem.New;
        bool isTimeLimited = shopItem.IsTimeLimited();
        bool isClassic = shopItem.Classic;

        // If none of the four flags is set, the tag image and text stay hidden and their old
        // colour and text are left as they were.
        bool visibleTag = onSale || isNew || isTimeLimited || isClassic;

        m_GARRAREXCost.Text.color = Color.white;
        m_TagImg.gameObject.SetActive(visibleTag);
        m_TagTxt.gameObject.SetActive(visibleTag);

        if (onSale)
        {
            m_TagImg.color = m_ColorSale;
            // The format joins the uppercased localised sale word, a space and the percent; a
            // discount of 30 ends the label with " 30%".
            m_TagTxt.text = ZString.Format("{0} {1}%", Localisation.GetText("Sale").ToUpper(), discountValue);
        }
        else if (isNew)
        {
            m_TagImg.color = m_ColorNew;
            m_TagTxt.text = Localisation.GetText("New").ToUpper();
        }
        else if (isTimeLimited)
        {
            m_TagImg.color = m_ColorLimited;
            m_TagTxt.text = Localisation.GetText("Shop_Limited").ToUpper();
        }
        else if (isClassic)
        {
            m_TagImg.color = m_ColorClassic;
            m_TagTxt.text = Localisation.GetText("Shop_Filters_Classic").ToUpper();
        }
    }

    public void SetLevelLocked(ShopItem item)
    {
        m_GARRAREXCost.InitialiseLock(item, false);
    }

    public void SetMainImageActive(bool state)
    {
        m_ImgMain.gameObject.SetActive(state);
    }

    /// <summary>
    /// Shares m_TxtViewItems with SetHorizontalScrollerActive, so when both are called, whichever
    /// runs last decides whether that label is shown.
    /// </summary>
    public void SetGalleryImagesActive(bool state)
    {
        m_TxtViewItems.gameObject.SetActive(state);
        m_GalleryHolder.SetActive(state);
    }

    public void SetHorizontalScrollerActive(bool state)
    {
        m_TxtViewItems.gameObject.SetActive(state);
        m_HorizontalScroller.gameObject.SetActive(state);
    }

    public void SetVerticalScrollerActive(bool state)
    {
        m_VerticalScroller.gameObject.SetActive(state);
    }

    public void SetBtnPurchaseInteractable(bool interactable)
    {
        m_BtnPurchase.interactable = interactable;
    }
    
    /// <summary>
    /// Besides showing the hidden banner, this greys the price text; SetDisplayTag resets it to
    /// white, so call order matters.
    /// </summary>
    public void SetHiddenInfo(bool state)
    {
        m_ObjHiddenBanner.SetActive(state);
        m_GARRAREXCost.Text.color = state ? Color.grey : Color.white;
    }

    public void SetBtnGiftActive(bool active)
    {
        m_BtnGift.gameObject.SetActive(active);
    }

    /// <summary>
    /// Interactability and look move together here, unlike SetBtnGiftToolTip.
    /// </summary>
    public void SetBtnGiftInteractable(bool interactable)
    {
        m_BtnGift.interactable = interactable;
        m_CGGift.alpha = interactable ? 1.0f : BTN_DISABLED_ALPHA;
    }

    /// <summary>
    /// Tooltip state: the button still accepts presses, so OnBtnGift still fires, but it is drawn
    /// at the disabled alpha.
    /// </summary>
    public void SetBtnGiftToolTip()
    {
        m_BtnGift.interactable = true;
        m_CGGift.alpha = BTN_DISABLED_ALPHA;
    }

    public void SetBtnToggleViewActive(bool active)
    {
        m_BtnToggleView.gameObject.SetActive(active);
    }

    /// <summary>
    /// The bottom bar callbacks are reassigned on every call before the bar switches mode, so
    /// presses always route back through this panel's Actions.
    /// </summary>
    public void ShowEnterApartmentPreview(bool owned)
    {
        BottomBarController.OnEnterPressed = OnBtnVisit;
        BottomBarController.OnQuickJoinPressed = OnBtnQuickJoin;
        BottomBarController.OnBackPressed = OnBtnBack;
        BottomBarController.ShowEnterApartmentPreview(owned);
    }

    /// <summary>
    /// Only the back callback is set here; the enter and quick-join callbacks keep whatever
    /// ShowEnterApartmentPreview last assigned.
    /// </summary>
    public void ShowDefaultPreview()
    {
        BottomBarController.OnBackPressed = OnBtnBack;
        BottomBarController.ShowDefault();
    }
    
    public void SetMainImageLoading()
    {
        m_ImgMain.SetLoadingState(true, true);
    }

    /// <summary>
    /// Puts every thumbnail into its loading state; each one leaves it only when SetGalleryImage
    /// gives it a texture.
    /// </summary>
    public void SetGalleryImagesLoading()
    {
        for (int i = 0; i < m_GalleryImages.Length; i++)
        {
            m_GalleryImages[i].SetLoadingState(true);
        }
    }

    public void SetMainImage(Texture2D tex)
    {
        m_ImgMain.SetTexture(tex);
    }

    /// <summary>
    /// Indices at or past the array length, and null entries, are skipped silently, so a controller
    /// can pass more images than there are slots.
    /// </summary>
    public void SetGalleryImage(Texture2D tex, int idx)
    {
        if (m_GalleryImages != null && idx < m_GalleryImages.Length)
        {
            m_GalleryImages[idx]?.SetTexture(tex);
        }
    }

    /// <summary>
    /// Uses the same bounds rule as SetGalleryImage; scaleUp only selects or deselects the
    /// thumbnail, which sets its border and draw order.
    /// </summary>
    public void SetGalleryImageScale(bool scaleUp, int idx)
    {
        if (m_GalleryImages != null && idx < m_GalleryImages.Length)
        {
            m_GalleryImages[idx]?.SetSelected(scaleUp);
        }
    }

    public void SetCustomizable(bool state)
    {
        for (int i = 0; i < m_Customizable.Length; i++)
        {
            m_Customizable[i].SetActive(state);
        }
    }

    /// <summary>
    /// A null expiry hides every time-limit object. A value starts UpdateExpiryTime from ShopUtils
    /// with those objects and the label, after any earlier countdown has been stopped.
    /// </summary>
    public void SetTimeLimit(long? expiry)
    {
        if (m_TimeLimitCR != null)
        {
            StopCoroutine(m_TimeLimitCR);
            m_TimeLimitCR = null;
        }

        if (expiry.HasValue)
        {
            m_TimeLimitCR = StartCoroutine(UpdateExpiryTime(expiry.Value, m_TimeLimit, m_TxtTimeLimit));
        }
        else
        {
            SetTimeLimitActive(false);
        }
    }

    private void SetTimeLimitActive(bool enabled)
    {
        for (int i = 0; i < m_TimeLimit.Length; i++)
        {
            m_TimeLimit[i].SetActive(enabled);
        }
    }

    public void SetOwned(bool state)
    {
        m_ImgOwned.gameObject.SetActive(state);
        m_ImgOwnedIcon.SetActive(state);
    }

    public void SetGridBundleSprite(bool isBundle)
    {
        m_ImgGridViewIcon.sprite = isBundle ? m_SpriteGridBundle : m_SpriteGridView;
    }

    public void SetPreviewText(string text)
    {
        m_TxtViewItems.text = text;
    }

    public void SetShare(bool active)
    {
        m_ButtonShare.gameObject.SetActive(active);
    }

    /// <summary>
    /// A favourite overrides the sprite and tint with WishListManager's icon and colour, while a
    /// null override falls back to the image's own sprite. Particles react only when pressed is
    /// true, playing on favourite and stopping otherwise, so a plain refresh of the state does not
    /// trigger them.
    /// </summary>
    public void SetWishList(bool state, bool favourite, bool pressed = false)
    {
        m_BtnWishlist.gameObject.SetActive(state);

        m_ImgWishList.overrideSprite = favourite ? WishListManager.Icon : null;
        m_ImgWishList.Color = favourite ? WishListManager.IconColour : Color.white;
        if (pressed)
        {
            WishlistParticle(favourite);
        }
    }

    private void WishlistParticle(bool playing)
    {
        // The particle system is optional in the prefab.
        if (m_WishListParticle == null) {return;}

        if (playing)
        {
            m_WishListParticle.Play();
        }
        else
        {
            m_WishListParticle.Stop();
        }
    }

    #endregion

    #region Scroll View

    /// <summary>
    /// keepPos chooses between ReloadKeepPosition and Reload, both with the new cell count.
    /// </summary>
    public void RefreshHorizontalScroller(int count, bool keepPos)
    {
        if (keepPos)
        {
            m_HorizontalScroller.ReloadKeepPosition(count);
        }
        else
        {
            m_HorizontalScroller.Reload(count);
        }
    }

    private void HandleHorizontalScrollerCellView(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellView, int idx)
    {
        OnHorizontalScrollerCellHandling.AttemptInvoke(cellView, idx);
    }

    /// <summary>
    /// The cell information goes to the scroller's data object before the reload, so the reload
    /// count and the data it reads come from the same list.
    /// </summary>
    public void RefreshVerticalScroller(List<iEnhancedScrollerCellInformation> cellInfo, bool keepPos)
    {
        m_VerticalScroller.ScrollData<GARRAREXAbstractScrollData>().AddCellInformation(cellInfo);
        if (keepPos)
        {
            m_VerticalScroller.ReloadKeepPosition(cellInfo.Count);
        }
        else
        {
            m_VerticalScroller.Reload(cellInfo.Count);
        }
    }

    private void HandleVerticalScrollerCellView(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellView,
        int idx)
    {
        OnVerticalScrollerCellHandling.AttemptInvoke(cellView, idx);
    }

    #endregion

    #region Buttons

    /// <summary>
    /// Called with the thumbnail index; handlers receive it unchanged.
    /// </summary>
    public void OnBtnGallery(int idx)
    {
        OnBtnGalleryEvent.AttemptInvoke(idx);
    }

    public void OnBtnPurchase()
    {
        OnBtnPurchaseEvent.AttemptInvoke();
    }

    public void OnBtnGift()
    {
        OnBtnGiftEvent.AttemptInvoke();
    }

    public void OnBtnWishlist()
    {
        OnBtnWishlistEvent.AttemptInvoke();
    }

    public void OnBtnToggleView()
    {
        OnBtnToggleViewEvent.AttemptInvoke();
    }

    public void OnBtnVisit()
    {
        OnBtnVisitEvent.AttemptInvoke();
    }

    public void OnBtnQuickJoin()
    {
        OnBtnQuickJoinEvent.AttemptInvoke();
    }

    public void OnBtnBack()
    {
        OnBtnBackEvent.AttemptInvoke();
    }

    public void OnBtnClose()
    {
        OnBtnCloseEvent.AttemptInvoke();
    }

    public void OnBtnBundle()
    {
        OnBtnBundleEvent.AttemptInvoke();
    }

    public void OnBtnShare()
    {
        OnSharePressed.AttemptInvoke();
    }

    #endregion
}

/// <summary>
/// Side bar of colour swatches: one list uses a single scroller, and more than one use a
/// multi-scroller with one ShopColourList per data list.
/// </summary>
public class Panel_ShopColourBar : Panel
{
    /// <summary>
    /// Colours may be changed by Initialise, which inserts Current at the front when it is missing.
    /// Context is opaque to the panel and is only handed back to OnPressed with the chosen colour.
    /// </summary>
    public class ColourListData
    {
        public List<Color32> Colours;
        public Color32 Current;
        public object Context;
        public Action<object, Color32> OnPressed;
    }

    public override bool IsUnique => false;

    [SerializeField] private RectTransform m_PanelParent;
    [SerializeField] private RectTransform m_Panel;
    [SerializeField] private GameObject m_ObjSingleScroller;
    [SerializeField] private GameObject m_ObjMultiScroller;
    [SerializeField] private List<ShopColourList> m_ColourLists;
    [SerializeField] private ShopColourList m_ColorList;

    private List<ColourListData> m_Data;

    /// <summary>
    /// Screens narrower than 1.4:1 (for example 4:3, about 1.33) move the bar to x = -690. With
    /// several lists, m_ColourLists needs at least as many entries as there are lists. The list
    /// passed in is kept by reference in m_Data for OnColourPressed.
    /// </summary>
    public void Initialise(List<ColourListData> lists)
    {
        // Small screen adjust
        if (((float)Screen.width / Screen.height) < 1.4f)
        {
            m_PanelParent.anchoredPosition = new Vector2(-690, m_PanelParent.anchoredPosition.y);
        }


        m_Data = lists;
        if (lists.Count == 1)
        {
            m_ObjSingleScroller.SetActive(true);
            m_ObjMultiScroller.SetActive(false);
        }
        else
        {
            m_ObjMultiScroller.SetActive(true);
            m_ObjSingleScroller.SetActive(false);
        }

        for (int i = 0; i < lists.Count; i++)
        {
            int highlight = 0;
            List<TypedCellData<Color32>> cells = new List<TypedCellData<Color32>>();
            // Ensure we have the current colour in the list as some items seen at an apartment are the orginal item as worn by the NPC and not the shop item
            if (!lists[i].Colours.Contains(lists[i].Current))
            {
                lists[i].Colours.Insert(0, lists[i].Current);
            }

            for (int x = 0, count = lists[i].Colours.Count; x < count; x++)
            {
                // Each cell's ID is its index as a string, with a size of 120 and the "Blob" cell
                // type.
                TypedCellData<Color32> data = new TypedCellData<Color32>(x.ToString(), 120f, "Blob");
                data.SetData(lists[i].Colours[x]);
                // A fresh copy per iteration: the lambda would otherwise capture the shared loop
                // variable i and see lists.Count when pressed.
                int listIndex = i;

                data.OnPressed = (d) => OnColourPressed(d, listIndex);
                cells.Add(data);
                // If a colour appears twice, the loop continues past the first match, so the last
                // matching index becomes the highlight.
                if (lists[i].Colours[x].Equals(lists[i].Current))
                {
                    highlight = x;
                }
            }

            if (lists.Count == 1)
            {
                m_ColorList.Initialise(cells, highlight);
            }
            else
            {
                m_ColourLists[i].Initialise(cells, highlight);
            }
        }
    }

    /// <summary>
    /// Slides the bar from x = 120 to -120 over 0.25 seconds and reports completion through
    /// finishedCallback; OnTweenHide runs the same move in reverse with the same sound.
    /// </summary>
    protected override void OnTweenShow(Action finishedCallback)
    {
        m_Panel.anchoredPosition = new Vector2(120.0f, 0.0f);
        Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn, 1.0f, 1.0f);
        m_Panel.DOAnchorPosX(-120.0f, 0.25f).OnComplete(() => { finishedCallback(); });
    }

    protected override void OnTweenHide(Action finishedCallback)
    {
        m_Panel.anchoredPosition = new Vector2(-120.0f, 0.0f);
        Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn, 1.0f, 1.0f);
        m_Panel.DOAnchorPosX(120.0f, 0.25f).OnComplete(() => { finishedCallback(); });
    }

    /// <summary>
    /// Finds the first index of the pressed colour in the list, or 0 if it is absent. It moves the
    /// highlight in the scroller chosen by the same single-or-multi rule as Initialise, then calls
    /// the list's OnPressed with its Context.
    /// </summary>
    private void OnColourPressed(Color32 colour, int listIndex)
    {
        int current = 0;
        for (int i = 0; i < m_Data[listIndex].Colours.Count; i++)
        {
            if (m_Data[listIndex].Colours[i].Equals(colour))
            {
                current = i;
                break;
            }
        }

        if (m_Data.Count == 1)
        {
            m_ColorList.SetCurrent(current);
        }
        else
        {
            m_ColourLists[listIndex].SetCurrent(current);
        }

        m_Data[listIndex].OnPressed.AttemptInvoke(m_Data[listIndex].Context, colour);
    }
}

/// <summary>
/// Front page of the shop: builds one tile per category into a top or bottom row and keeps them by
/// category ID for later updates.
/// </summary>
public class Panel_ShopFrontend : Panel_ShopFrontendBase
{
    [SerializeField] private ShopFrontendCategoryCell m_Prefab;
    [SerializeField] private RectTransform m_TopLayoutGroup;
    [SerializeField] private RectTransform m_BottomLayoutGroup;

    /// <summary>
    /// Aspect ratio and preferred width applied to each tile, chosen by row; the defaults give 2:3
    /// tiles on top and square tiles below.
    /// </summary>
    [HeaderAttribute("Cell Layout Options")] [SerializeField]
    private float m_TopAspectRatio = 0.6666667f;

    [SerializeField] private float m_BottomAspectRatio = 1f;

    [SerializeField] private float m_TopMaxWidth = 320f;
    [SerializeField] private float m_BottomMaxWidth = 270f;




    /// <summary>
    /// Category ID to tile, filled by CreateCell and read by the badge and sale-banner updates.
    /// </summary>
    private Dictionary<string, ShopFrontendCategoryCell> CategoryIDToCell =
        new Dictionary<string, ShopFrontendCategoryCell>(10);

    public override int DelayHideTime => 10;

    /// <summary>
    /// Picks the row from IsTopRow and names the tile after its ID. Scale and local position are
    /// reset after parenting. The returned text is registered with m_fontSizeMatch so tile labels
    /// share a font size. Assigning through the indexer means a repeated ID replaces the map entry,
    /// and later updates reach only the newest tile.
    /// </summary>
    public override void CreateCell(ShopFrontendCategoryData data)
    {
        ShopFrontendCategoryCell cell;
        if (data.IsTopRow)
        {
            cell = Instantiate<ShopFrontendCategoryCell>(m_Prefab, m_TopLayoutGroup);
            cell.name = data.ID;
            cell.GetComponent<AspectRatioFitter>().aspectRatio = m_TopAspectRatio;
            cell.GetComponent<LayoutElement>().preferredWidth = m_TopMaxWidth;
        }
        else
        {
            cell = Instantiate<ShopFrontendCategoryCell>(m_Prefab, m_BottomLayoutGroup);
            cell.name = data.ID;
            cell.GetComponent<AspectRatioFitter>().aspectRatio = m_BottomAspectRatio;
            cell.GetComponent<LayoutElement>().preferredWidth = m_BottomMaxWidth;
        }

        Transform rt = cell.transform;
        rt.localScale = Vector3.one;
        rt.localPosition = Vector3.zero;
        m_fontSizeMatch.AddText(cell.Setup(data, OnCellPressed));

        AddTutorialTag(cell, data);
        CategoryIDToCell[data.ID] = cell;
    }

    /// <summary>
    /// With sale data, every tile gets the banner value for its category ID. Without it, the sales
    /// tile is destroyed and removed from the map, so later calls find nothing to remove.
    /// </summary>
    protected override void UpdateSaleDiscountBanner()
    {
        if (Brivator.SalesData.HasSaleDiscountData)
        {
            foreach (KeyValuePair<string, ShopFrontendCategoryCell> kvp in CategoryIDToCell)
            {
                kvp.Value.SetSalePercent(Brivator.SalesData.GetCategoryDiscountBannerValue(kvp.Key));
            }
        }
        else
        {
            if (CategoryIDToCell.TryGetValue(CategoryIDSales, out ShopFrontendCategoryCell cell))
            {
                Destroy(cell.gameObject);
                CategoryIDToCell.Remove(CategoryIDSales);
            }
        }
    }

    /// <summary>
    /// IDs with no tile are ignored.
    /// </summary>
    public override void UpdateBadges(ShopFrontendCategoryData data)
    {
        ShopFrontendCategoryCell cell = GetCell(data.ID);
        if (cell != null)
        {
            cell.UpdateBadges(data);
        }
    }

    private ShopFrontendCategoryCell GetCell(string id)
    {
        return CategoryIDToCell.GetValueOrDefault(id);
    }

    /// <summary>
    /// Tags only the clothing tile, and only while no NUX_InScene1 tutorial has been completed. A
    /// failure while adding the component is logged rather than thrown, so tile creation still
    /// finishes.
    /// </summary>
    private static void AddTutorialTag(ShopFrontendCategoryCell cell, ShopFrontendCategoryData data)
    {
        if (GARRAREX.Services.TutorialManager.HasAnyCompleted(GARRAREX.Tutorial.TutorialManager.TutorialNUX.NUX_InScene1) ||
            !(data.ID == CategoryIDClothing))
        {
            return;
        }

        try
        {
            cell.CellButton.gameObject.AddComponent<TutorialTag>().SetTag(data.ID);
        }
        catch (Exception exception)
        {
            LogService.LogError(
                ZString.Concat("Failed to add tutorial tag to shop frontend category cell. ", exception.Message));
        }
    }
}
