/*
 * Runs the paint mode of apartment editing. On entry it points the panel's colour-scroller and
 * scale-slider callbacks, and PaintSystem's UI events, at handlers here. It then starts
 * PaintSystem and pushes the live paint camera; on exit it clears most of those hooks, deselects,
 * ends painting and pops the camera. Picker and hit-area input goes to PaintSystem, which calls
 * back to refresh the colour list, the selected colour, the clear button, the layout, the category
 * and the chosen surface. m_ColourList and m_SelectedColourIdx are shared by the refresh callbacks
 * and the cell handler, and m_ClearSurfaceSelection links TriggerCategoryChange to
 * ChangeCategoryAsync.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UICategory = ItemPickerCategory;

public class EditApartmentSubState_Paint : EditApartmentSubState
{
    /// <summary>
    /// -1 means the selected colour is not in m_ColourList, so no cell is highlighted because no
    /// cell index equals -1.
    /// </summary>
    private int m_SelectedColourIdx = -1;
    private PaintableSurface m_PaintableSurface;
    /// <summary>
    /// Horizontal texture scale of the selected surface's shared material, captured when the
    /// surface changes; null while no surface is selected.
    /// </summary>
    private float? m_PaintableScale;

    private ShopItem m_CurrentItem;
    private List<Color32> m_ColourList;
    private bool m_SelectionModeEnabled;
    /// <summary>
    /// When false, the next ClearSurfaceSelection skips deselecting once and then sets it back to
    /// true, so the suppression lasts for a single category change.
    /// </summary>
    private bool m_ClearSurfaceSelection = true;

    /// <summary>
    /// A new property set is built on each access; paint mode pauses placement, enables the
    /// painting collider and hides user objects.
    /// </summary>
    protected override EditModeCommonStateProperties Properties => new EditModeCommonStateProperties
    {
        EnablePlacementCamera = true,
        EnableWallhangingCamera = false,
        ShowPlacementGrid = false,
        ShowPlacementInstruction = false,
        EnableWallHangings = false,
        ShowFillBar = false,
        PausePlacementSystem = true,
        EnableThumbsticks = true,
        EnablePaintingCollider = true,
        EnableWallhangingCollider = false,
        EnableFurnitureRenderers = true,
        ShowUserObjects = false
    };

    protected override SwagSE.eSearchType SearchType => SwagSE.eSearchType.ApartmentEditingDecoration;

    protected override void OnEnter()
    {
        base.OnEnter();

        //UI
        EnterCategory();

        m_SubStateData.m_Panel.ColourScrollerCellHandlingEvent = ColourCellHandling;
        m_SubStateData.m_Panel.PaintScaleSliderEvent = PaintScaleSliderHandling;

        //Subscribe Paintsystem Events
        PaintSystem.Instance.m_RefreshColorScrollerEvent = RefreshColourScroller;
        PaintSystem.Instance.m_RefreshSelectedColourEvent = RefreshSelectedColour;
        PaintSystem.Instance.m_DisplayClearButtonEvent = DisplayClearButton;
        PaintSystem.Instance.m_TogglePlacingModeUIEvent = EnableSelectionLayout;
        PaintSystem.Instance.m_TriggerCategoryChangeEvent = TriggerCategoryChange;
        PaintSystem.Instance.m_SelectedPaintableSurfaceEvent = SelectedPaintableSurfaceEvent;
        PaintSystem.Instance.m_FadeUIEvent = ToggleCameraMode;
        // Begin is called only after every callback is assigned, so events it raises already reach
        // this state.
        PaintSystem.Instance.Begin();

        //NUX
        Services.NUXManager.OpenNUX(NUXManager.eActiveProgression.Paint_Apartment);

        CameraManager.PushLivePaintCamera();
    }

    protected override void OnExit()
    {
        base.OnExit();

        PaintSystem.Instance.m_RefreshColorScrollerEvent = null;
        PaintSystem.Instance.m_DisplayClearButtonEvent = null;
        PaintSystem.Instance.m_TogglePlacingModeUIEvent = null;
        PaintSystem.Instance.m_TriggerCategoryChangeEvent = null;
        PaintSystem.Instance.m_SelectedPaintableSurfaceEvent = null;
        PaintSystem.Instance.m_FadeUIEvent = ToggleCameraMode;
        PaintSystem.Instance.Deselect();
        PaintSystem.Instance.End();

        CameraManager.PopLiveMode();
    }

    /// <summary>
    /// Recent purchases depend on ShouldIncludeRecentPurchases and search on SwagSE being enabled;
    /// placed items, walls and floors always show, and every other category is hidden.
    /// </summary>
    protected override bool ShouldCategoryVisible(UICategory category)
    {
        switch (category.Id)
        {
            case RECENT_PURCHASED_ITEMPICKER_ID: return ShouldIncludeRecentPurchases();
            case SEARCHED_ITEMPICKER_ID: return SwagSE.IsEnabled;
            case PLACED_ITEMS_ITEMPICKER_ID:
            case DECORATE_WALLS_ITEMPICKER_ID:
            case DECORATE_FLOORS_ITEMPICKER_ID: return true;

            default:
                return false;
        }
    }

    protected override bool ShouldAllowItem(ShopItem item)
    {
        // Only floor and wall coverings can be picked in paint mode.
        return item.Category == ShopItemIndex.FloorsCategory.Index() || item.Category == ShopItemIndex.WallsCategory.Index();
    }

    protected override bool IsSideButtonEnabled(string id)
    {
        if (id.Equals("edit"))
        {
            return true;
        }

        return base.IsSideButtonEnabled(id);
    }

    protected override void OnItemDraggedOnScene(ShopItem item, PointerEventData pointerData)
    {
        // Unlike OnOwnedItemClicked, which uses TriggerPaint's default, a drag passes false as the
        // second argument.
        PaintSystem.Instance.TriggerPaint(item, false);
    }

    protected override void OnOwnedItemClicked(ShopItem item)
    {
        PaintSystem.Instance.TriggerPaint(item);
    }

    protected override void OnHitAreaClicked(BaseEventData eventData)
    {
        PaintSystem.Instance.OnClick();
    }

    protected override void OnHitAreaDrag(BaseEventData eventData)
    {
        PaintSystem.Instance.OnDrag();
    }

    protected override void OnLocalGolemAssetsRefreshed(List<ShopItem> shopItems)
    {
    }
    
    protected override void OnLocalGolemAssetsRefreshFailed()
    {
    }

    /// <summary>
    /// True hides the side buttons, fill bar, drawer and thumbsticks. False restores the default
    /// layout, passing whether selection mode was active, then forgets the surface so the next
    /// SelectedPaintableSurfaceEvent treats any surface as new.
    /// </summary>
    protected void EnableSelectionLayout(bool state)
    {
        if (state)
        {
            m_SelectionModeEnabled = true;

            m_Panel.ShowSideButtons(false);
            m_Panel.ShowFillBar(false);
            m_Panel.ShowShopItemDrawer(false);
            m_Panel.ShowThumbsticks(false);
        }
        else
        {
            EnableDefaultLayout(m_SelectionModeEnabled);
            m_SelectionModeEnabled = false;

            m_PaintableSurface = null;
        }
    }

    //ColourScroller

    private void RefreshColourScroller(ShopItem item, Color selected)
    {
        // Compared before m_CurrentItem is overwritten: refreshing item A twice passes true on the
        // second call, so the selected cell is redrawn.
        var refreshSelectedCell = m_CurrentItem == item;
        m_CurrentItem = item;

        if (item != null)
        {
            m_ColourList = Shop.GetColourList(item.ColorParams);

            // IndexOf gives -1 when the selected colour is not among the item's colours.
            m_SelectedColourIdx = m_ColourList.IndexOf(selected);
            if (m_ColourList != null && m_ColourList.Count > 0)
            {
                // The scroller is shown only when the item has at least one colour; an empty list
                // hides it, just as a null item does.
                m_Panel.RefreshColourScroller(m_ColourList.Count, refreshSelectedCell);
                m_Panel.ShowColourScroller(true);
            }
            else
            {
                m_Panel.ShowColourScroller(false);
            }
        }
        else
        {
            m_Panel.ShowColourScroller(false);
        }
    }

    private void RefreshSelectedColour(Color color)
    {
        // Ignored until RefreshColourScroller has built a list.
        if (m_ColourList != null)
        {
            m_SelectedColourIdx = m_ColourList.IndexOf(color);
            m_Panel.RefreshColourScroller(m_ColourList.Count, true);
        }
    }

    private void ColourCellHandling(EnhancedScrollerCellView cellView, int index)
    {
        if (cellView is EditApartmentColourCell cell)
        {
            // The scroller calls this for each visible cell, with indices bounded by the count
            // passed to RefreshColourScroller.
            cell.Setup(m_ColourList[index], index == m_SelectedColourIdx, OnColourClicked);
        }
    }

    private void OnColourClicked(Color color)
    {
        PaintSystem.Instance.TriggerPaint(color);
    }

    private void DisplayClearButton(bool state)
    {
        // Assigning replaces any handler already on the left side button, so it reverts the
        // current surface.
        m_Panel.OnLeftSideButtonPressedEvent = OnClearButton;
        m_Panel.ShowClearButton(state);
    }

    private void OnClearButton()
    {
        PaintSystem.Instance.RevertCurrentSurface();
    }
    
    private void ClearSurfaceSelection(UICategory category)
    {
        // Deselects only when the category really changes and no suppression is pending; tapping
        // Walls while Walls is open keeps the surface.
        if (m_ClearSurfaceSelection && category != m_SubStateData.m_SelectedCategory)
        {
            PaintSystem.Instance.Deselect();
        }

        m_ClearSurfaceSelection = true;
    }

    private void TriggerCategoryChange(string category)
    {
        switch (category)
        {
            // PaintSystem's "Floors" and "Walls" names are mapped to picker IDs; any other string
            // is used as an ID as it is.
            case "Floors": category = DECORATE_FLOORS_ITEMPICKER_ID;
                break;
            case "Walls": category = DECORATE_WALLS_ITEMPICKER_ID;
                break;
        }

        // If the target is already open or has no scroller cell, nothing happens and
        // m_ClearSurfaceSelection stays true.
        if (m_SubStateData.m_SelectedCategory.Id != category)
        {
            var cellData = m_SubStateData.m_CategoryScrollerCellData.Find(x => x.m_Category.Id == category);
            if (cellData != null)
            {
                // Suppresses the deselect inside ChangeCategoryAsync, so a category switch that
                // PaintSystem drives keeps the current surface.
                m_ClearSurfaceSelection = false;
                ChangeCategoryAsync(cellData.m_Category);
            }
        }
    }
    
    private void SelectedPaintableSurfaceEvent(PaintableSurface obj)
    {
        // Repeats of the same surface are ignored, so the slider is not reset.
        if (m_PaintableSurface != obj)
        {
            m_PaintableSurface = obj;
            // The null-conditional makes the scale null with no surface; the slider is then hidden
            // and shown at the default of 1.
            m_PaintableScale = m_PaintableSurface?.m_SharedMaterial.mainTextureScale.x;
            m_Panel.ShowPaintScaleSlider(m_PaintableSurface != null && m_PaintableScale.HasValue, m_PaintableScale ?? 1f);
        }
    }

    private void PaintScaleSliderHandling(float value)
    {
        // The comparison uses the scale captured at selection, which this method does not update.
        if (m_PaintableSurface != null && m_PaintableScale.HasValue && m_PaintableScale.Value != value)
        {
            // Sets both axes to the slider value on the shared material, so every renderer using
            // that material changes too.
            m_PaintableSurface.m_SharedMaterial.mainTextureScale = new Vector2(value, value);
            PaintSystem.Instance.ResetSelectionTimer();
            PlacementSystem.MarkAsEdited();
        }
    }

    /// <summary>
    /// Paint categories stay in this mode and deselect first. Wall hangings switch to WallHanging
    /// mode and any other category to Placing, storing the category and invoking the callback
    /// straight away.
    /// </summary>
    protected override void ChangeCategoryAsync(UICategory category, bool force = false, Action callback = null)
    {
        switch (category.Id)
        {
            case DECORATE_WALLS_ITEMPICKER_ID:
            case DECORATE_FLOORS_ITEMPICKER_ID:
            case SEARCHED_ITEMPICKER_ID:
            case RECENT_PURCHASED_ITEMPICKER_ID:
            case PLACED_ITEMS_ITEMPICKER_ID:
                ClearSurfaceSelection(category);
                base.ChangeCategoryAsync(category, force, callback);
                break;

            case WALL_HANGING_ITEMPICKER_ID:
                m_SubStateData.m_StateChangingCategory = category;
                m_SubStateData.m_ChangeModeEvent.AttemptInvoke(State_EditApartment.eEditMode.WallHanging);
                callback.AttemptInvoke();
                break;

            default:
                m_SubStateData.m_StateChangingCategory = category;
                m_SubStateData.m_ChangeModeEvent.AttemptInvoke(State_EditApartment.eEditMode.Placing);
                callback.AttemptInvoke();
                break;
        }

        // The picker button is updated in every branch.
        SetItemPickerCategoryButton(category);
    }

    /// <summary>
    /// True enables screen camera control and fades the bottom and right anchors to 0.5 over 0.15
    /// seconds; false fades them back to 1.
    /// </summary>
    private void ToggleCameraMode(bool state)
    {
        EnableScreenCameraControl(state);
        var value = state ? 0.5f : 1f;
        var duration = 0.15f;
        m_Panel.FadeAnchorBottom(value, duration);
        m_Panel.FadeAnchorRight(value, duration);
    }
}
