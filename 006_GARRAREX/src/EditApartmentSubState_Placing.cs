/*
 * Runs furniture placement mode. On entry it hooks PlacementSystem's callbacks for wall node
 * clicks, selection layout, the delete bin, the hold spinner, petkin changes, the fill bar, camera
 * mode and failed placement. It also caches the room's petkin count, opens the category and shows
 * the furniture-adjust UI. On exit it hides that UI, finishes the indicator, destroys the held
 * object and detaches those handlers. Hit-area input and drawer drags reach PlacementSystem only
 * while no failure popup is set. m_DeleteMode swaps the side buttons for item, zone and
 * whole-scene deletion, and wall-hanging or paint categories, or a wall node click, request a mode
 * change.
 */
using System;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Metrics;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UICategory = ItemPickerCategory;

public class EditApartmentSubState_Placing : EditApartmentSubState
{
    /// <summary>
    /// Petkin spawn count of the current room, kept so the petkin category label is rebuilt only
    /// when the count changes.
    /// </summary>
    private int m_PetkinCount;
    /// <summary>
    /// True while delete mode is open; EnterDeleteMode ignores a request for the state it already
    /// has.
    /// </summary>
    private bool m_DeleteMode;
    /// <summary>
    /// Open failure popup; while set, scene input and drawer drags are ignored, and its dismiss
    /// handler clears it.
    /// </summary>
    private Panel_Popup m_FailurePopup;

    //Primary
    protected override EditModeCommonStateProperties Properties => new EditModeCommonStateProperties
    {
        EnablePlacementCamera = true,
        EnableWallhangingCamera = false,
        ShowPlacementGrid = true,
        ShowPlacementInstruction = true,
        EnableWallHangings = false,
        ShowFillBar = true,
        PausePlacementSystem = false,
        EnableThumbsticks = true,
        EnablePaintingCollider = false,
        EnableWallhangingCollider = true,
        EnableFurnitureRenderers = true,
        ShowUserObjects = true
    };

    protected override SwagSE.eSearchType SearchType => SwagSE.eSearchType.ApartmentEditingPlaceable;

    protected override void OnEnter()
    {
        base.OnEnter();

        //Placement System Calls
        PlacementSystem.Instance.m_OnWallNodeClickedEvent = OnWallNodeClicked;
        PlacementSystem.Instance.m_OnEnableSelectionLayout = EnableSelectionLayout;
        PlacementSystem.Instance.m_OnToggleBinEvent = EnterDeleteMode;
        PlacementSystem.Instance.m_OnShowHoldSpinnerEvent = m_Panel.ShowHoldSpinner;
        PlacementSystem.Instance.m_OnPetkinAddedOrRemovedEvent = RefreshPetkinCategoryLabel;
        PlacementSystem.Instance.m_OnUpdateFillBarEvent = UpdateFillBar;
        PlacementSystem.Instance.m_ToggleCameraModeEvent = ToggleCameraMode;
        PlacementSystem.Instance.FailedPlacement = FailedPlacement;

        // Captured on entry so RefreshPetkinCategoryLabel relabels only after a real change.
        m_PetkinCount = PetkinManager.GetPetkinSpawnCount(Services.Apartment.RoomIndex);

        EnterCategory();

        Valmetix.FurnitureAdjust.Show(m_Panel);
    }

    protected override void OnExit()
    {
        Valmetix.FurnitureAdjust.Hide();

        base.OnExit();

        // Finishes the indicator and destroys any held object so nothing half-placed remains after
        // leaving.
        PlacementSystem.Instance.FinishIndicator();
        PlacementSystem.Instance.DestroyPlacementObject();

        //House Keeping
        PlacementSystem.Instance.m_OnWallNodeClickedEvent -= OnWallNodeClicked;
        PlacementSystem.Instance.m_OnEnableSelectionLayout -= EnableSelectionLayout;
        PlacementSystem.Instance.m_OnToggleBinEvent -= EnterDeleteMode;
        PlacementSystem.Instance.m_OnShowHoldSpinnerEvent -= m_Panel.ShowHoldSpinner;
        PlacementSystem.Instance.m_OnPetkinAddedOrRemovedEvent -= RefreshPetkinCategoryLabel;
        PlacementSystem.Instance.m_OnUpdateFillBarEvent -= UpdateFillBar;
        PlacementSystem.Instance.m_ToggleCameraModeEvent -= ToggleCameraMode;
        PlacementSystem.Instance.FailedPlacement -= FailedPlacement;
    }

    /// <summary>
    /// Wall hangings go to WallHanging mode and walls or floors to Paint mode, each storing the
    /// category and invoking the callback at once; other categories load here through the base.
    /// </summary>
    protected override void ChangeCategoryAsync(UICategory category, bool force = false, Action callback = null)
    {
        switch (category.Id)
        {
            case WALL_HANGING_ITEMPICKER_ID:
                m_SubStateData.m_StateChangingCategory = category;
                m_SubStateData.m_ChangeModeEvent.AttemptInvoke(State_EditApartment.eEditMode.WallHanging);
                callback.AttemptInvoke();
                break;

            case DECORATE_WALLS_ITEMPICKER_ID:
            case DECORATE_FLOORS_ITEMPICKER_ID:
                m_SubStateData.m_StateChangingCategory = category;
                m_SubStateData.m_ChangeModeEvent.AttemptInvoke(State_EditApartment.eEditMode.Paint);
                callback.AttemptInvoke();
                break;

            default:
                base.ChangeCategoryAsync(category, force, callback);
                break;
        }

        SetItemPickerCategoryButton(category);
    }

    protected override void EnterRoom(int newRoomIndex, bool fadeOut = true)
    {
        // Counted before base.EnterRoom replaces the node list. From 0 nodes to 4 the list is
        // rebuilt so the wall-hanging category appears; from 4 to 6 nothing is rebuilt.
        var nodeConut = m_SubStateData.m_ActiveWallNodes != null ? m_SubStateData.m_ActiveWallNodes.Count : 0;
        base.EnterRoom(newRoomIndex, fadeOut);

        //rebuild list if the apt has/contains walls.
        if ((nodeConut == 0 && m_SubStateData.m_ActiveWallNodes.Count > 0) ||
            (nodeConut > 0 && m_SubStateData.m_ActiveWallNodes.Count == 0))
        {
            GenerateCategoryList();
            RefreshCategoryScroller(false);
        }

        // Recounted so later petkin comparisons use the new room.
        m_PetkinCount = PetkinManager.GetPetkinSpawnCount(Services.Apartment.RoomIndex);
    }

    /// <summary>
    /// True hides the side buttons, drawer and thumbsticks and tweens in the control instruction;
    /// false restores the default layout.
    /// </summary>
    protected void EnableSelectionLayout(bool state)
    {
        if (state)
        {
            m_Panel.ShowSideButtons(false);
            m_Panel.ShowShopItemDrawer(false);
            m_Panel.ShowThumbsticks(false);
            m_Panel.ShowControlInstruction(true);
            m_Panel.TweenInControlInstruction();
        }
        else
        {
            EnableDefaultLayout(true);
        }
    }


    protected void EnterDeleteMode(bool state)
    {
        // Repeating the current state returns early, so the back handler is not attached twice.
        if (m_DeleteMode == state)
        {
            return;
        }
        
        m_DeleteMode = state;

        if (state)
        {
            // While delete mode is open, back resets the placement.
            m_Panel.OnBackPressedEvent = OnDeleteModeBack;
            m_Panel.ShowControlInstruction(false);
            m_Panel.ShowColourScroller(false);
            m_Panel.ShowPaintScaleSlider(false, 1f);
            m_Panel.ShowShopItemDrawer(false);
            m_Panel.ShowThumbsticks(false);

            // The lock button shows only while an object is held, and the left side button then
            // toggles its lock.
            var placement = PlacementSystem.Instance.GetPlacementObject();
            if (placement != null)
            {
                m_Panel.OnLeftSideButtonPressedEvent = OnPlacementObjectLockPressed;
                m_Panel.ShowLockButton(true, placement.IsLocked);
            }
            else
            {
                m_Panel.ShowLockButton(false, false);
            }

            // A duration of 0 snaps the side anchors to 1 at once, undoing any earlier fade-out.
            m_Panel.FadeAnchorLeft(1f, 0f);
            m_Panel.FadeAnchorRight(1f, 0f);
            m_Panel.ShowFillBar(true);
            m_Panel.ShowBackButton(true);
            m_Panel.ShowSideButtons(true);
            m_Panel.SetSideButtonSize(true);
            // Rebuilt so the list picks up the delete buttons that IsSideButtonEnabled now allows.
            RefreshSideButtonList();
        }
        else
        {
            m_Panel.OnBackPressedEvent -= OnDeleteModeBack;

            m_Panel.FadeAnchorLeft(1f, 0f);
            m_Panel.FadeAnchorRight(1f, 0f);
            EnableDefaultLayout(true);
        }
    }

    private void OnWallNodeClicked(WallNode wallNode)
    {
        if (wallNode != null)
        {
            // The node's index is stored before the switch to WallHanging mode; it is -1 if the
            // node is not in the active list.
            m_SubStateData.m_ActiveNodeIndex = m_SubStateData.m_ActiveWallNodes.IndexOf(wallNode);
            m_SubStateData.m_ChangeModeEvent.AttemptInvoke(State_EditApartment.eEditMode.WallHanging);
        }
    }

    /// <summary>
    /// In delete mode, delete_item works only while an object is being placed, zone and all always
    /// work, and every other button is disabled.
    /// </summary>
    protected override bool IsSideButtonInteractable(string id)
    {
        if (m_DeleteMode)
        {
            switch (id)
            {
                case "delete_item":
                    return PlacementSystem.Instance.PlacementMode == PlacementSystem.ePlacementMode.Placing;
                case "delete_zone":
                case "delete_all": return true;
                default: return false;
            }
        }

        return base.IsSideButtonInteractable(id);
    }

    /// <summary>
    /// In delete mode only the three delete buttons exist; otherwise paint is always enabled on top
    /// of what the base allows.
    /// </summary>
    protected override bool IsSideButtonEnabled(string id)
    {
        if (m_DeleteMode)
        {
            switch (id)
            {
                case "delete_item":
                case "delete_zone":
                case "delete_all":
                    return true;
                default: return false;
            }
        }

        if (id.Equals("paint"))
        {
            return true;
        }

        return base.IsSideButtonEnabled(id);
    }

    protected override void OnSideButtonClicked(string id)
    {
        if (m_DeleteMode)
        {
            switch (id)
            {
                case "delete_item": OnDeleteItem(); return;
                case "delete_zone": OnDeleteZone(); return;
                case "delete_all": OnDeleteAll(); return;
            }

            // Unknown IDs in delete mode are swallowed rather than passed to the base.
            return;
        }

        base.OnSideButtonClicked(id);
    }

    private void OnPlacementObjectLockPressed()
    {
        var placement = PlacementSystem.Instance.GetPlacementObject();
        if (placement != null)
        {
            placement.ToggleLocked();
            // Changing the lock counts as an edit; the button is redrawn with the new lock state.
            PlacementSystem.MarkAsEdited();
            m_Panel.ShowLockButton(true, placement.IsLocked);
        }
    }

    private void OnDeleteItem()
    {
        // The delete metric is sent even with nothing held; the object name is added only when a
        // shop item is found.
        var delete = new SpacesDeleteFurniture(Services.Apartment.ShortName, Services.Apartment.AreaId);
        var item = PlacementSystem.Instance.GetPlacementObject()?.GetShopItem();

        if (item != null)
        {
            delete.SetObjectName(item.Name);
        }
        delete.Send();

        PlacementSystem.Instance.DestroyPlacementObject();
        FadeOutDeleteMode();
    }

    private void OnDeleteZone()
    {
        // The zone is cleared only when the user confirms with OK; Cancel leaves everything in
        // place.
        PopupController.ShowMessage(PopupDataFactory.eButtonType.CancelOK, Brivator.Localisation.GetText("Delete"), Brivator.Localisation.GetText("EditDeleteZoneConfirm"), () =>
        {
            PlacementSystem.Instance.ClearPlacementZone();
            FadeOutDeleteMode();
        });
    }

    private void OnDeleteAll()
    {
        PopupController.ShowMessage(PopupDataFactory.eButtonType.CancelOK, Brivator.Localisation.GetText("Delete"), Brivator.Localisation.GetText("EditDeleteAllConfirm"), () =>
        {
            PlacementSystem.Instance.ClearScene();
            FadeOutDeleteMode();
        });
    }

    /// <summary>
    /// Static because it only uses the PlacementSystem singleton; the same handler serves on-screen
    /// and hardware back.
    /// </summary>
    private static void OnDeleteModeBack()
    {
        PlacementSystem.Instance.ResetPlacement();
    }

    protected override void OnPhysicalBackPressed()
    {
        // Hardware back in delete mode acts like the on-screen back.
        if (m_DeleteMode)
        {
            OnDeleteModeBack();
            return;
        }

        base.OnPhysicalBackPressed();
    }

    protected override void OnItemDraggedOnScene(ShopItem item, PointerEventData pointerData)
    {
        // Drags are ignored while the failure popup is open, so no new furniture is created.
        if (!m_FailurePopup)
        {
            PlacementSystem.Instance.CreateNewFurniture(item);
        }
    }

    protected override void OnHitAreaPointerDown(BaseEventData eventData)
    {
        if (!m_FailurePopup)
        {
            PlacementSystem.Instance.OnPress(true);
        }
    }

    protected override void OnHitAreaPointerUp(BaseEventData eventData)
    {
        if (!m_FailurePopup)
        {
            PlacementSystem.Instance.OnPress(false);
        }
    }

    protected override void OnHitAreaClicked(BaseEventData eventData)
    {
        if (!m_FailurePopup)
        {
            PlacementSystem.Instance.OnClick();
        }
    }

    protected override void OnHitAreaDrag(BaseEventData eventData)
    {
        if (!m_FailurePopup)
        {
            PlacementSystem.Instance.OnDrag();
        }
    }


    protected override bool ShouldCategoryVisible(UICategory category)
    {
        switch (category.Id)
        {
            case DECORATE_WALLS_ITEMPICKER_ID:
            case DECORATE_FLOORS_ITEMPICKER_ID:
                return false;
            case WALL_HANGING_ITEMPICKER_ID:
                // Shown only when the room has wall nodes; a null list counts as none because
                // null?.Count > 0 is false.
                return m_SubStateData.m_ActiveWallNodes?.Count > 0;
            default:
                return base.ShouldCategoryVisible(category);
        }
    }

    protected override bool ShouldAllowItem(ShopItem item)
    {
        // The inverse of paint mode: floors, walls and wall hangings are excluded.
        return item.Category != ShopItemIndex.FloorsCategory.Index() 
            && item.Category != ShopItemIndex.WallsCategory.Index() 
            && item.Category != ShopItemIndex.WallHangingCategory.Index();
    }

    private void RefreshPetkinCategoryLabel()
    {
        // With 3 cached and still 3 spawned, it returns without touching the labels.
        if (m_PetkinCount == PetkinManager.GetPetkinSpawnCount(Services.Apartment.RoomIndex))
        {
            return;
        }

        m_PetkinCount = PetkinManager.GetPetkinSpawnCount(Services.Apartment.RoomIndex);
        // Only the first petkin cell is relabelled, and then the drawer's active cells are
        // redrawn.
        for (var i = 0; i < m_SubStateData.m_CategoryScrollerCellData.Count; i++)
        {
            var cellData = m_SubStateData.m_CategoryScrollerCellData[i];
            if (cellData != null && cellData.m_Category.Id == PETKIN_ITEMPICKER_ID)
            {
                cellData.m_Label = GetPetkinCategoryLabel();
                m_Panel.ShopItemDrawer.RefreshActiveCategoryCellViews();
                break;
            }
        }
    }

    private void FadeOutDeleteMode()
    {
        // Fades both side anchors to 0 over 0.25 seconds after a delete.
        m_Panel.FadeAnchorLeft(0f, 0.25f);
        m_Panel.FadeAnchorRight(0f, 0.25f);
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

    private void FailedPlacement()
    {
        // Restores the default layout before showing the popup, which has no background;
        // dismissing it clears m_FailurePopup and lets input through again.
        EnableSelectionLayout(false);
        var data = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Confirm, LocalisationKeys.Error, LocalisationKeys.EditApartmentItemLoadFail);
        data.UseBackground = false;
        data.OnDismissEvent = () => m_FailurePopup = null; 
        m_FailurePopup = PopupController.Show(data);
    }
}
