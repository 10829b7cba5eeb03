/*
 * Shows a filter list whose scroller rows come in four kinds, along with a header, a filter-count
 * badge and Apply, Reset and Back buttons. Initialise sends every handled row to OnCellHandled,
 * which uses the row's cellIdentifier to choose one of the four typed callbacks, and the owner
 * fills each row through that callback. SetFiltersCount and EnableResetButton set button state
 * from outside, and SetHeaderText resizes the header to fit its localised title.
 */
using System;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using UnityEngine;

public class Panel_Filters : Panel
{
    /// <summary>
    /// Sets the narrowest width the header background may have, however short the title is.
    /// </summary>
    private const float MinHeaderWidth = 448f;
    /// <summary>
    /// Sets the extra width added past the right edge of the title text when the header is sized.
    /// </summary>
    private const float HeaderWidthPadding = 64f;

    Tween m_RotateTween;
    static readonly Vector3 s_Rotation = new Vector3(0, 0, -360);

    public Action OnApplyPressed;
    public Action OnResetPressed;
    public Action OnBackPressed;
    public Action<FilterParentCell, int> OnParentCellHandling;
    public Action<FilterToggleCell, int> OnToggleCellHandling;
    public Action<FilterCell, int> OnContentCellHandling;
    public Action<ABFilterCell, int> OnABCellHandling;

    public GARRAREXEnhancedScroller FiltersScroller;

    [SerializeField] GARRAREXTextMeshProUGUI TxtHeader;
    [SerializeField] RectTransform RTTxtHeader;
    [SerializeField] RectTransform RTHeader;
    [SerializeField] GARRAREXButton m_BtnReset;
    [SerializeField] GARRAREXButton m_BtnApply;
    [SerializeField] GameObject m_ObjFiltersCount;
    [SerializeField] GARRAREXTextMeshProUGUI m_TxtFiltersCount;

    public override ePanelLocation PanelLocation => ePanelLocation.All;
    public override bool IsUnique => false;

    public void Initialise()
    {
        FiltersScroller.CellHandling = OnCellHandled;
    }

    void OnCellHandled(EnhancedScrollerCellView cell, int index)
    {
        // An identifier outside these four strings matches no case, so the row is ignored; a row
        // whose type does not fit its cast is passed on as null.
        switch (cell.cellIdentifier)
        {
            case "FilterParent":
                HandleParentCell(cell as FilterParentCell, index);
                break;
            case "Filter":
                HandleContentCell(cell as FilterCell, index);
                break;
            case "FilterToggle":
                HandleToggleCell(cell as FilterToggleCell, index);
                break;
            case "AB":
                HandleABCell(cell as ABFilterCell, index);
                break;
        }
    }

    void HandleParentCell(FilterParentCell cell, int index)
    {
        OnParentCellHandling.AttemptInvoke(cell, index);
    }

    void HandleToggleCell(FilterToggleCell cell, int index)
    {
        OnToggleCellHandling.AttemptInvoke(cell, index);
    }

    void HandleContentCell(FilterCell cell, int index)
    {
        OnContentCellHandling.AttemptInvoke(cell, index);
    }

    void HandleABCell(ABFilterCell cell, int index)
    {
        OnABCellHandling.AttemptInvoke(cell, index);
    }

    public void SetFiltersCount(int count, bool changeMade)
    {
        // At zero the badge is hidden, though its text is still set to "0".
        m_ObjFiltersCount.SetActive(count > 0);
        m_TxtFiltersCount.text = count.ToString();

        // Only allow Apply Button if a change has been made
        m_BtnApply.SetInteractable(changeMade);
    }

    public void EnableResetButton(bool active)
    {
        m_BtnReset.SetInteractable(active);
    }

    public void SetHeaderText(string text)
    {
        string title = LocalisationKeys.ShopFiltersTitle.LocaliseWithReplacement("<VALUE>", text);
        TxtHeader.text = title;
        // The text box is set to the title's preferred width plus 16, then the header to the text
        // box's right edge plus HeaderWidthPadding, with MinHeaderWidth as the floor. Example with
        // the text box at x = 40 and unstretched anchors: a preferred width of 300 gives 316, and
        // 40 + 316 + 64 = 420 is raised to 448; a preferred width of 500 gives 516 and a header of
        // 620.
        float headerPreferredWidth = TxtHeader.GetPreferredWidth(RTTxtHeader.rect.size, title);
        Vector2 offset = RTTxtHeader.sizeDelta;
        offset.x = headerPreferredWidth + 16;
        RTTxtHeader.sizeDelta = offset;

        float headerSize = Mathf.Max(RTTxtHeader.anchoredPosition.x + RTTxtHeader.rect.width + HeaderWidthPadding,
            MinHeaderWidth);

        Vector2 headerOffset = RTHeader.sizeDelta;

        // Writes the header size only when it differs from the current one.
        if (headerSize != headerOffset.x)
        {
            headerOffset.x = headerSize;
            RTHeader.sizeDelta = headerOffset;
        }
    }

    #region Unity Callbacks

    public void OnApplyClick()
    {
        OnApplyPressed.AttemptInvoke();
    }

    public void OnResetClick()
    {
        OnResetPressed.AttemptInvoke();
    }

    public void OnBackClick()
    {
        OnBackPressed.AttemptInvoke();
    }

    #endregion
}
