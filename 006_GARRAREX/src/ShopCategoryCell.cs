/*
 * Scroller cell view for one row in the category list, covering both top-level and nested rows.
 * `Initialise` reads `ShopCategoryCellData` to set the title, the main-row background, and the
 * sale and new banners. Afterwards, `ToggleSelected` and `ToggleExpanded` restyle the row as the
 * user navigates. Pressing the row runs the data's `Execute`. `Awake` must run before
 * `ToggleSelected`, because that method uses the arrow image cached there.
 */
using UnityEngine;
using UnityEngine.UI;

using EnhancedUI.EnhancedScroller;

using Cysharp.Text;

using static GARRAREX.LocalisationKeys;
using GARRAREX.Graphics;


public class ShopCategoryCell : EnhancedScrollerCellView
{
    #region COLOURS
    // Selected states
    private static readonly Color SelectedBGColourSubCat = new Color(46f / 255f, 50f / 255f, 56f / 255f, 1f);
    private static readonly Color SelectedBGTextColour = new Color(0, 1f, 0.5882353f, 1f);

    // Unselected states
    private static readonly Color UnselectedTitleMain = new Color(199f / 255f, 203f / 255f, 209f / 255f, 1f);
    private static readonly Color UnselectedMainBG = new Color(69f / 255f, 75f / 255f, 85f / 255f, 1f);
    private static readonly Color UnselectedSubBG = new Color(34f / 255f, 38f / 255f, 42f / 255f, 1f);

    /// <summary>
    /// Width used for the sale banner in languages whose sale text is longer.
    /// </summary>
    private const float SaleBannerWidth = 200f;
    #endregion

    #region SERIALISED_MEMBERS
    [SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TxtTitle;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_ImgBg;
    [SerializeField] private RectTransform m_ArrowTrans;
    [Header("New Components")]
    [SerializeField] private GameObject m_NewBannerGo;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TxtNew;
    [Header("Sale Components")]
    [SerializeField] private GameObject m_SaleBannerGo;
    [SerializeField] private RectTransform m_SaleBannerRect;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TxtSale;
    #endregion

    #region PRIVATE_MEMBERS
    private ShopCategoryCellData m_Data;
    private GARRAREX.UI.Components.GARRAREXImage m_ArrowImg;
    /// <summary>
    /// Set once the language-based resize has been applied, so it runs at most once per cell
    /// instance, even when the cell is reused.
    /// </summary>
    private bool m_ResizeSaleBanner = false;
    #endregion

    private void OnDestroy()
    {
        Cleanup();
    }

    private void Awake()
    {
        // Cached once, because the arrow is recoloured on every selection change.
        m_ArrowImg = m_ArrowTrans.GetComponent<GARRAREX.UI.Components.GARRAREXImage>();
    }

    public virtual void Initialise(ShopCellBaseData data)
    {
        // The GameObject is renamed to the data id, so each cell in the hierarchy shows which row
        // it holds.
        name = data.Id;
        // Expects category data. Every step below reads `m_Data`.
        m_Data = data as ShopCategoryCellData;

        if (m_TxtTitle != null)
        {
            // Specific setup for big tag
            m_TxtTitle.text = (m_Data.Data.CategoryType == ItemPickerCategoryData.CategoryType.AllTag) ? ZString.Format("•    {0}    •", m_Data.Title) : m_Data.Title;
        }

        // First child is always Main
        if (m_Data.LayerIndex == 0)
        {
            // Only layer 0 gets its background here. Deeper layers get theirs from
            // `ToggleSelected`.
            m_ImgBg.color = UnselectedMainBG;
        }
        // Sale setup
        if (m_Data.HasSaleItems)
        {
            m_SaleBannerGo.SetActive(true);
            SetDiscountBanner();
        }
        else
        {
            m_SaleBannerGo.SetActive(false);
        }
        // New items setup
        if (m_Data.HasNewItems)
        {
            m_NewBannerGo.SetActive(true);
            m_TxtNew.text = Brivator.Localisation.GetText(ShopItem.LocaKeyNew).ToUpper();
        }
        else
        {
            m_NewBannerGo.SetActive(false);
        }
    }

    private void SetDiscountBanner()
    {
        // Replaces the `<SALE>` token with the bold percentage, so a discount of 30 becomes
        // `<b>30%</b>`.
        m_TxtSale.text = GARRAREX.LocalisationKeys.Shop.Sale.SalesUpToPercentage.LocaliseWithReplacement("<SALE>", ZString.Format("<b>{0}%</b>", m_Data.HigherSaleDiscount));

        if (!m_ResizeSaleBanner)
        {
            ResizeSaleBanner();
        }
    }

    private void ResizeSaleBanner()
    {
        // The flag is set before the language check, so other languages also skip this method on
        // later calls.
        m_ResizeSaleBanner = true;

        var lang = Brivator.Localisation.GetLanguage;
        if (lang == Brivator.Localisation.Language.Spanish || lang == Brivator.Localisation.Language.Portuguese)
        {
            // Widens the banner for Spanish and Portuguese while keeping its current height.
            m_SaleBannerRect.sizeDelta = new Vector2(SaleBannerWidth, m_SaleBannerRect.sizeDelta.y);
        }
    }

    public void ToggleExpandable(bool expandable = true)
    {
        m_ArrowTrans.gameObject.SetActive(expandable);
    }

    public void ToggleExpanded(bool selected)
    {
        // An x scale of -1 mirrors the arrow horizontally to show the expanded state.
        m_ArrowTrans.localScale = selected ? new Vector3(-1f, 1f, 1f) : Vector3.one;
        m_ArrowTrans.name = selected ? "expanded" : "collapsed";
    }

    public void ToggleSelected(bool selected)
    {
        // Expanded
        if (selected)
        {
            m_TxtTitle.color = SelectedBGTextColour;
            m_ArrowImg.color = SelectedBGTextColour;

            // Main rows keep their background when selected; only sub rows switch to the selected
            // background.
            if (m_Data.LayerIndex != 0)
            {
                m_ImgBg.color = SelectedBGColourSubCat;
            }
        }
        // Not selected
        else
        {
            // When deselected, the arrow always returns to white. Main rows only restore the grey
            // title and keep the background set in `Initialise`.
            m_ArrowImg.color = Color.white;
            // Main 
            if (m_Data.LayerIndex == 0)
            {
                m_TxtTitle.color = UnselectedTitleMain;
            }
            // Sub 
            else
            {
                m_TxtTitle.color = Color.white;
                m_ImgBg.color = UnselectedSubBG;
            }
        }
    }

    #region Overridable
    /// <summary>
    /// Empty hook that `OnDestroy` calls, so subclasses can release their own resources.
    /// </summary>
    protected virtual void Cleanup()
    {

    }
    #endregion

    #region BUTTONS
    public void OnBtnPressed()
    {
        // A press that arrives before `Initialise` does nothing.
        if (m_Data != null)
        {
            m_Data.Execute();
        }
    }
    #endregion // BUTTONS
}
