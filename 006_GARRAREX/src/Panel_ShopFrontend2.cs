/*
 * Builds the shop front page as horizontally scrolling groups of cells, one group per category ID.
 * Callers feed each category through CreateCell and then call FinaliseCells once; that sorts
 * groups and cells, measures whether the content needs horizontal scrolling, and fades the panel
 * in once every group reports ready. CategoryGroup is the shared state that CreateCell fills and
 * that the sale banner update, badge updates and screen size changes walk. A screen size change
 * while the panel is inactive sets a flag, and the fit is re-measured on the next OnEnable.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using Brivator;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Framework.Scroller;

public class Panel_ShopFrontend2 : Panel_ShopFrontendBase
{
    /// <summary>
    /// Written to the scrollbar after the layout is measured, following the reset to 0, so the
    /// value changes between the two writes instead of staying at 0.
    /// </summary>
    private const float ScrollJig = 0.0001f;
    /// <summary>
    /// IsReadyToShow checks readiness while its counter is at or below this, so it makes at most 51
    /// checks (one per frame) before fading in anyway.
    /// </summary>
    private const int ReadyMaxWaitFrames = 50;
    
    /// <summary>
    /// Keyed by category ID, holding one group per category; FinaliseCells also uses the key as the
    /// group's sibling index.
    /// </summary>
    private Dictionary<int, ShopFrontendGroup> CategoryGroup { get; } = new();

    [Header("Group Prefab")] 
    [SerializeField] private ShopFrontendGroup EntryPrefab;
    
    [Header("Scroller Elements")] 
    [SerializeField] private CanvasGroup CanvasGroup;
    [SerializeField] private GARRAREXScrollRect ScrollRect;
    [SerializeField] private RectTransform ContentGroup;

    private bool RefreshOnEnable { get; set; } = false;

    protected override void Awake()
    {
        base.Awake();
        // Hidden until IsReadyToShow fades the canvas group to 1.
        CanvasGroup.alpha = 0;
        ContentGroup.sizeDelta = new Vector2(ContentGroup.sizeDelta.x, ShopFrontendLayout.Height);
        UIManager.OnScreenSizeChanged += OnScreenSizeChanged;
    }
    
    /// <summary>
    /// Runs a fit that OnScreenSizeChanged deferred while the panel was inactive; the flag is
    /// cleared first so each deferral produces a single re-measure.
    /// </summary>
    private void OnEnable()
    {
        if (RefreshOnEnable)
        {
            RefreshOnEnable = false;
            SetScrollElementsFit().Forget();
        }
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Stops a fade still running from IsReadyToShow before the object goes away.
        CanvasGroup.DOKill();
        if (Ref.UIManager.Exists)
        {
            UIManager.OnScreenSizeChanged -= OnScreenSizeChanged;
        }
    }
    
    /// <summary>
    /// Looks up the layout entry for the data's ID; an unknown ID is reported and skipped.
    /// Otherwise it gets or creates the group for the entry's category and hands it the data with
    /// OnCellPressed as the press callback. For example, category 12 gets a group named
    /// ShopGroup_12.
    /// </summary>
    public override void CreateCell(ShopFrontendCategoryData data)
    {
        var entryData = ShopFrontendLayout.GetCategory(data.ID);
        if (entryData == null)
        {
            DebugAssert.Message($"Shop Frontend Entry with ID '{data.ID}' not found.");
            return;
        }
        
        data.SetEntryData(entryData);

        if (!CategoryGroup.TryGetValue(entryData.CategoryId, out var group))
        {
            group = Instantiate(EntryPrefab, ContentGroup);
            group.name = ZString.Format("ShopGroup_{0}", entryData.CategoryId.ToString("N0"));
            group.UpdateContentWidth();
            CategoryGroup[entryData.CategoryId] = group;
        }
        group.Initialise(data, OnCellPressed);
    }
    
    public override void FinaliseCells()
    {
        base.FinaliseCells();
        
        // Sorting the groups using Siblings
        foreach (var entry in new SortedDictionary<int, ShopFrontendGroup>(CategoryGroup))
        {
            entry.Value.transform.SetSiblingIndex(entry.Key);
            entry.Value.SortCells();
        }
        // Both tasks run without being awaited: the fit waits two frames and the readiness poll
        // waits frame by frame, so they proceed side by side.
        SetScrollElementsFit().Forget();
        IsReadyToShow().Forget();
    }

    /// <summary>
    /// Resets the scrollbar, then waits two frames so the layout can settle before it reads widths.
    /// For example, a 1920-wide panel with 1500 of content fits and horizontal scrolling is turned
    /// off, while 2400 of content leaves it on.
    /// </summary>
    private async UniTaskVoid SetScrollElementsFit()
    {
        ScrollRect.horizontalScrollbar.value = 0;
        await UniTask.DelayFrame(2);

        var contentWidth = ContentGroup.rect.width;
        var scrollWidth = GetComponent<RectTransform>().rect.width;
        
        bool scrollFits = scrollWidth >= contentWidth;
        ScrollRect.horizontalScrollbar.value = ScrollJig;
        ScrollRect.horizontal = !scrollFits;
    }
    
    /// <summary>
    /// Does nothing while sale discount data exists. Otherwise it deletes the sales cell from every
    /// group and destroys any group that the deletion leaves empty.
    /// </summary>
    protected override void UpdateSaleDiscountBanner()
    {
        if (SalesData.HasSaleDiscountData)
        {
            return;
        }
        
        // Iterates over a copy so that removing a group from CategoryGroup inside the loop does
        // not break the enumeration.
        foreach (var entry in CategoryGroup.ToList())
        {
            if (entry.Value.DeleteCell(ShopUtils.CategoryIDSales) && entry.Value.CellCount == 0)
            {
                Destroy(entry.Value.gameObject);
                CategoryGroup.Remove(entry.Key);
            }
        }
    }

    /// <summary>
    /// An ID with no cell in any group is silently ignored.
    /// </summary>
    public override void UpdateBadges(ShopFrontendCategoryData data)
    {
        var cell = GetCell(data.ID);
        if (cell == null) return;
        cell.UpdateBadges(data);
    }

    private async UniTask IsReadyToShow()
    {
        var waitFrames = 0;
        bool isReady;
        do
        {
            isReady = CategoryGroup.All(entry => entry.Value.IsReady);
            waitFrames++;
            // The frame delay also runs after the check that finds everything ready, so the fade
            // starts at least one frame later.
            await UniTask.DelayFrame(1);
        }
        while (!isReady && waitFrames <= ReadyMaxWaitFrames);
        
        if (!isReady)
        {
            DebugAssert.Message("Shop Frontend: Waited max frames for cells to be ready, but some cells are still not ready. Showing panel anyway.");
        }
        
        CanvasGroup.DOFade(1, 0.25f);
    }

    /// <summary>
    /// Linear search across groups that returns the first match in dictionary order, or null when
    /// no group has the ID.
    /// </summary>
    private ShopFrontendCell GetCell(string id)
    {
        foreach (var category in CategoryGroup)
        {
            var cell = category.Value.GetCell(id);
            if (cell != null) return cell;
        }
        return null;
    }
    
    /// <summary>
    /// Recomputes the layout, then reapplies the content height and each group's width and cell
    /// size before re-measuring the fit. The fit runs immediately only when the panel is active in
    /// the hierarchy; otherwise OnEnable picks it up.
    /// </summary>
    private void OnScreenSizeChanged()
    {
        ShopFrontendLayout.CalculateDimensions();
        ContentGroup.sizeDelta = new Vector2(ContentGroup.sizeDelta.x, ShopFrontendLayout.Height);

        foreach (var category in CategoryGroup)
        {
            category.Value.UpdateContentWidth();
            category.Value.UpdateCellSize();
        }

        if (gameObject.activeInHierarchy)
        {
            SetScrollElementsFit().Forget();
        }
        else
        {
            RefreshOnEnable = true;
        }
    }
}
