using System;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UICategory = ItemPickerCategory;

/// <summary>
/// Wall hanging sub-state. The wall-hanging camera frames one wall node of the room at a time
/// (previous and next go round the room's nodes); a wall hanging picked or dragged in goes on
/// that node, replacing the one there. Other categories hand back to the placing mode.
/// </summary>
public class EditApartmentSubState_WallHanging : EditApartmentSubState
{
	/// <summary>How far in front of a node the camera stands.</summary>
	private const float CAMERA_DISTANCE = 2.5f;

	protected override EditModeCommonStateProperties Properties => new EditModeCommonStateProperties
	{
		EnablePlacementCamera = false,
		EnableWallhangingCamera = true,
		ShowPlacementGrid = false,
		ShowPlacementInstruction = false,
		EnableWallHangings = true,
		ShowFillBar = true,
		PausePlacementSystem = true,
		EnableThumbsticks = false,
		EnablePaintingCollider = false,
		EnableWallhangingCollider = true,
		EnableFurnitureRenderers = true,
		ShowUserObjects = true
	};

	protected override void OnEnter()
	{
		base.OnEnter();
		m_Panel.OnNextWallNodePressedEvent = OnNextWallNode;
		// The drawer shows the wall hangings, as the placing and paint modes show their category on entry.
		var wallHangings = m_SubStateData.m_CategoryScrollerCellData.Find(x => x.m_Category.Id == WALL_HANGING_ITEMPICKER_ID);
		if (wallHangings != null)
		{
			ChangeCategoryAsync(wallHangings.m_Category, true);
		}
		FocusNode();
	}

	protected override void OnExit()
	{
		base.OnExit();
		m_Panel.OnNextWallNodePressedEvent -= OnNextWallNode;
	}

	protected override void EnterRoom(int newRoomIndex, bool fadeOut = true)
	{
		base.EnterRoom(newRoomIndex, fadeOut);
		FocusNode();
	}

	private WallNode ActiveNode
	{
		get
		{
			var nodes = m_SubStateData.m_ActiveWallNodes;
			return nodes != null && nodes.Count > 0 ? nodes[Mathf.Clamp(m_SubStateData.m_ActiveNodeIndex, 0, nodes.Count - 1)] : null;
		}
	}

	private void OnNextWallNode(bool next)
	{
		var nodes = m_SubStateData.m_ActiveWallNodes;
		if (nodes == null || nodes.Count == 0)
		{
			return;
		}
		m_SubStateData.m_ActiveNodeIndex = (m_SubStateData.m_ActiveNodeIndex + (next ? 1 : nodes.Count - 1)) % nodes.Count;
		FocusNode();
	}

	/// <summary>Frames the active node; a room without nodes goes back to placing.</summary>
	private void FocusNode()
	{
		WallNode node = ActiveNode;
		if (node == null)
		{
			m_SubStateData.m_ChangeModeEvent.AttemptInvoke(State_EditApartment.eEditMode.Placing);
			return;
		}
		m_SubStateData.m_LastWallNode = node;
		Transform cameraTransform = m_SubStateData.m_CameraWallHanging.transform;
		cameraTransform.position = node.transform.position + node.transform.forward * CAMERA_DISTANCE;
		cameraTransform.LookAt(node.transform);
		int count = m_SubStateData.m_ActiveWallNodes.Count;
		m_Panel.SetWallHangingLabel(m_SubStateData.m_ActiveWallNodes.IndexOf(node) + 1, count);
		m_Panel.SetWallHangingButtons(count > 1);
	}

	protected override void ChangeCategoryAsync(UICategory category, bool force = false, Action callback = null)
	{
		switch (category.Id)
		{
			case WALL_HANGING_ITEMPICKER_ID:
				base.ChangeCategoryAsync(category, force, callback);
				break;

			case DECORATE_WALLS_ITEMPICKER_ID:
			case DECORATE_FLOORS_ITEMPICKER_ID:
				m_SubStateData.m_StateChangingCategory = category;
				m_SubStateData.m_ChangeModeEvent.AttemptInvoke(State_EditApartment.eEditMode.Paint);
				callback.AttemptInvoke();
				break;

			default:
				m_SubStateData.m_StateChangingCategory = category;
				m_SubStateData.m_ChangeModeEvent.AttemptInvoke(State_EditApartment.eEditMode.Placing);
				callback.AttemptInvoke();
				break;
		}

		SetItemPickerCategoryButton(category);
	}

	protected override bool ShouldAllowItem(ShopItem item)
	{
		return item.Category == ShopItemIndex.WallHangingCategory.Index();
	}

	protected override void OnItemDraggedOnScene(ShopItem item, PointerEventData pointerData)
	{
		OnOwnedItemClicked(item);
	}

	protected override void OnOwnedItemClicked(ShopItem item)
	{
		WallNode node = ActiveNode;
		if (node != null && WallHangingSystem.Instance != null)
		{
			WallHangingSystem.Instance.Hang(item, node);
		}
	}
}
