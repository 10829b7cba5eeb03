/*
 * Controls which widgets of the shop's bottom bar are visible, and turns its button presses into
 * events. Every `Show...` preset first calls `Reset`, which hides anything not flagged, and then
 * adjusts a few widgets. Sort, filters and ownership visibility also depend on flags stored by
 * `ShowSort`, `ShowFilters` and `ShowOwnership`. Those flags only take effect at the next `Reset`
 * called with `control` set to true. The search bar's events are bridged in `Awake`, and the
 * gender toggle keeps the current gender in `m_Gender`.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using static GARRAREX.LocalisationKeys;

using GARRAREX.Utils.Extensions;
using GARRAREX;
using GARRAREX.UI;

public class ShopBottomBarController : MonoBehaviour
{
    #region PUBLIC_MEMBERS
    public System.Action OnBackPressed;
    public System.Action OnEnterPressed;
    public System.Action OnQuickJoinPressed;
    public System.Action OnGenderPressed;
    public System.Action OnBundlePressed;
    public System.Action OnBundleNextPressed;
    public System.Action OnBundlePreviousPressed;
    public System.Action<string> OnSearchPressed;
    public System.Action OnSortPressed;
    public System.Action OnFilterPressed;
    public System.Action OnOwnershipPressed;
    public System.Action OnSearchAreaExpanded;
    #endregion

    #region SERIALISED_REFERENCES
    [Header("Misc")]
    [SerializeField] private SearchController m_SearchController;
    [SerializeField] private GameObject m_ControlParent;
    [Header("Filter")]
    [SerializeField] private GameObject m_FiltersObject;
    [SerializeField] private GameObject m_ObjFiltersCount;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TxtFiltersCount;
    [Header("Sort")]
    [SerializeField] private GameObject m_SortObject;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_SortIcon;
    [SerializeField] private CanvasGroup m_CGSort;
    [Header("Gender")]
    [SerializeField] private GameObject m_GenderToggle;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_GenderText;
    [SerializeField] private Transform m_GenderArrows;
    [Header("Apartment")]
    [SerializeField] private GameObject m_EnterApartment;
    [SerializeField] private GameObject m_QuickJoin;
    [Header("Bundle")]
    [SerializeField] private GameObject m_BundleControls;
    [SerializeField] private RectTransform m_RTBundelControls;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_BundleControlsText;
    [SerializeField] private GameObject m_BundleToggle;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_BundleButtonText;
    [Header("Ownership")]
    [SerializeField] private GameObject m_OwnershipObject;
    [SerializeField] private CanvasGroup m_CGOwnership;
    public GARRAREX.UI.Components.GARRAREXButton BtnBack;
    #endregion

    #region PRIVATE_MEMBERS
    /// <summary>
    /// Starts true, so the ownership button can appear until `ShowOwnership(false)` is called; sort
    /// and filters start hidden.
    /// </summary>
    private bool m_ShowOwnership = true;
    /// <summary>
    /// Last gender shown on the toggle. `ShowGeneralSearch` reuses it, and `OnGenderClick` flips
    /// it.
    /// </summary>
    private ShopItem.eGender m_Gender;
    private bool m_ShowSort;
    private bool m_ShowFilters;
    #endregion

    //---------------------------------------------------------------------------//

    private void Awake()
    {
        // Starts with only the control parent visible, which means sort, filters and ownership
        // follow their stored flags.
        Reset(true);
        m_SearchController.OnSearchPressed += OnSearchClick;
        // Plain assignment, so this replaces any handler already set on the search controller.
        m_SearchController.OnSearchAreaExpanded = () => OnSearchAreaExpanded.AttemptInvoke();
    }

    private void OnDestroy()
    {
        // Only the `+=` subscription needs removing. The expanded-area callback was assigned and
        // belongs to the search controller.
        m_SearchController.OnSearchPressed -= OnSearchClick;
    }

    //---------------------------------------------------------------------------//

    public void Reset(bool control = false, bool search = false, bool bundleToggle = false, bool bundleControls = false, bool apartment = false, bool quickjoin = false)
    {
        // Every parameter defaults to false, so `Reset()` with no arguments hides every group.
        m_ControlParent.SetActive(control);
        // Search also requires `SwagSE.IsEnabled`, so passing true for `search` is not enough on
        // its own.
        m_SearchController.gameObject.SetActive(search && SwagSE.IsEnabled);
        m_BundleToggle.SetActive(bundleToggle);
        m_BundleControls.SetActive(bundleControls);
        m_EnterApartment.SetActive(apartment);
        m_QuickJoin.SetActive(quickjoin);
        // These three need both the stored flag and `control`. Hiding the control parent therefore
        // hides them regardless of their flags.
        m_SortObject.SetActive(m_ShowSort && control);
        m_FiltersObject.SetActive(m_ShowFilters && control);
        m_OwnershipObject.SetActive(m_ShowOwnership && control);
        // Each reset puts the search controller back in its off state.
        m_SearchController.SetState(false);
    }

    public void ShowDefault()
    {
        Reset();
    }

    public void ShowDefaultWithSearch()
    {
        Reset(false, true);
    }

    public void ShowGeneralSearch()
    {
        // These flag changes persist, so later `Reset(true)` calls keep filters shown and sort
        // hidden.
        m_ShowFilters = true;
        m_ShowSort = false;

        Reset(true);
        // Refreshes the gender label from the stored gender without spinning the arrows.
        SetGender(m_Gender, false);
        m_GenderToggle.SetActive(true);
        // Overrides the ownership state that `Reset(true)` applied just before.
        m_OwnershipObject.SetActive(false);
    }

    public void HideSearchBar()
    {
        m_SearchController.gameObject.SetActive(false);
    }

    public void ShowBrowse(ShopItem.eGender gender = ShopItem.eGender.NONE, bool showSearch = true, bool showOwnership = true)
    {
        Reset(true, showSearch);
        // Ownership appears only if it is globally allowed and this call also asks for it.
        m_OwnershipObject.SetActive(m_ShowOwnership && showOwnership);

        // `NONE` means the page has no gender split, so the toggle is hidden and `m_Gender` is
        // left unchanged.
        if (gender != ShopItem.eGender.NONE)
        {
            m_GenderToggle.SetActive(true);
            SetGender(gender, false);
        }
        else
        {
            m_GenderToggle.SetActive(false);
        }
    }

    public void ShowEnterApartmentPreview(bool owned)
    {
        // The enter button appears only when the apartment is owned; quick join is always shown
        // here.
        Reset(false, false, false, false, owned, true);
    }

    public void ShowBrowseControls(bool bundleToggle = false, float xPosition = 0f)
    {
        Reset(false, false, bundleToggle, true);
        // Moves the bundle controls horizontally to the caller's x position and pins y to 0.
        m_RTBundelControls.anchoredPosition = new Vector2(xPosition, 0f);
    }

    public void ShowSort(bool active)
    {
        m_ShowSort = active;
    }

    public void ShowFilters(bool active)
    {
        m_ShowFilters = active;
    }

    public void ShowOwnership(bool active)
    {
        m_ShowOwnership = active;
    }

    /// <summary>
    /// Dims sort and ownership to 60% opacity while search is active; it does not disable them.
    /// </summary>
    public void SetSearchActive(bool active)
    {
        m_CGSort.alpha = active ? 0.6f : 1f;
        m_CGOwnership.alpha = active ? 0.6f : 1f;
    }

    public void SetFiltersCount(int count)
    {
        // Zero or a negative count hides the badge, although the text is still updated.
        m_ObjFiltersCount.SetActive(count > 0);
        m_TxtFiltersCount.text = count.ToString();
    }

    public void SetSortIcon(Sprite path)
    {
        m_SortIcon.SetSprite(path);
    }

    private void SetGender(ShopItem.eGender gender, bool animate)
    {
        m_Gender = gender;
        // Any gender other than `FEMALE`, including `NONE`, shows the male label.
        m_GenderText.text = Brivator.Localisation.GetText(((m_Gender == ShopItem.eGender.FEMALE) ? "GenderFemale" : "GenderMale"));
        // Rotate arrows
        if (animate)
        {
            // Spins the arrows to 360 degrees over 0.5 seconds at constant speed; `FastBeyond360`
            // allows a full turn instead of taking the shortest path.
            m_GenderArrows.DOLocalRotate(new Vector3(0f, 0f, 360f), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear);
        }
    }

    public void SetBundleButtonText(string text)
    {
        m_BundleButtonText.text = text;
    }

    public void SetCountControlText(string text)
    {
        m_BundleControlsText.text = text;
    }

    #region BUTTONS
    public void OnBackClick()
    {
        OnBackPressed.AttemptInvoke();
    }

    public void OnEnterClick()
    {
        OnEnterPressed.AttemptInvoke();
    }

    public void OnQuickJoinClick()
    {
        OnQuickJoinPressed.AttemptInvoke();
    }

    public void OnGenderClick()
    {
        // `MALE` becomes `FEMALE`, and anything else, including `NONE`, becomes `MALE`.
        ShopItem.eGender newGender = (m_Gender == ShopItem.eGender.MALE) ? ShopItem.eGender.FEMALE : ShopItem.eGender.MALE;
        SetGender(newGender, true);
        // Listeners are notified after the label and `m_Gender` have already changed, so they can
        // read the new state.
        OnGenderPressed.AttemptInvoke();
    }

    public void OnBundleClick()
    {
        OnBundlePressed.AttemptInvoke();
    }

    public void OnBundleNextClick()
    {
        OnBundleNextPressed.AttemptInvoke();
    }

    public void OnBundlePreviousClick()
    {
        OnBundlePreviousPressed.AttemptInvoke();
    }

    public void OnSearchClick(string text)
    {
        OnSearchPressed.AttemptInvoke(text);
    }

    public void OnSortClick()
    {
        OnSortPressed.AttemptInvoke();
    }

    public void OnFilterClick()
    {
        OnFilterPressed.AttemptInvoke();
    }

    public void OnOwnershipClick()
    {
        OnOwnershipPressed.AttemptInvoke();
    }
    #endregion
}
