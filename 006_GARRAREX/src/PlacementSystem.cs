using System;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
using Temp;
using UnityEngine;
using Valmetix;

/// <summary>
/// Places furniture in the apartment's zones while editing: a click picks a placed object up
/// (or puts the held one down where the pointer is), a drag moves the held object over the
/// zone, a long press picks it up into delete mode, and a drag with nothing held moves the
/// camera. The edit sub-states hear of it through the m_On… callbacks.
/// </summary>
public class PlacementSystem : MonoBehaviour
{
	public enum eColliderVisibility
	{
		None,
		Interaction,
		CollidersExcludeFloor,
		All
	}

	public enum ePlacementMode
	{
		Idle,
		Placing
	}

	/// <summary>How long a press on an object lasts before it is picked up into delete mode.</summary>
	private const float HOLD_TIME = 0.6f;
	private const float RAY_LENGTH = 1000f;

	public static PlacementSystem Instance { get; private set; }

	/// <summary>Debug: overlapping furniture is shown and kept instead of blocking the save.</summary>
	public static bool ShowOverlappingFurniture;

	/// <summary>The layout changed since edit mode began; it is saved when edit mode ends.</summary>
	private static bool s_Edited;

	[SerializeField] private Camera m_Camera;
	[SerializeField] private PlacementCamera m_PlacementCamera;

	public Action<WallNode> m_OnWallNodeClickedEvent;
	public Action<bool> m_OnEnableSelectionLayout;
	public Action<bool> m_OnToggleBinEvent;
	public Action<bool> m_OnShowHoldSpinnerEvent;
	public Action m_OnPetkinAddedOrRemovedEvent;
	public Action<ApartmentZone, PlacementObject, bool> m_OnUpdateFillBarEvent;
	public Action<bool> m_ToggleCameraModeEvent;
	public Action FailedPlacement;

	private PlacementObject m_PlacementObject;
	/// <summary>Where the held object was picked up from; null for a new object.</summary>
	private ApartmentZone m_PickedUpZone;
	private Vector3 m_PickedUpPosition;
	private Quaternion m_PickedUpRotation;
	private PlacementObject m_PickedUpSurface;

	private PlacementObject m_PressedObject;
	private float m_PressTime = -1f;
	private bool m_CameraDragging;
	private bool m_Paused;
	private bool m_Editing;
	private int m_InitialRoomIndex = -1;

	public Camera Camera => m_Camera;

	public PlacementCamera PlacementCamera => m_PlacementCamera;

	public ePlacementMode PlacementMode { get; private set; } = ePlacementMode.Idle;

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public static void MarkAsEdited()
	{
		s_Edited = true;
	}

	/// <summary>Sets the colliders of the placed objects: of every room, or of the shown room only.</summary>
	public static void SetColliderVisibilityAndTriggerState(eColliderVisibility visibility, bool allRooms)
	{
		if (!Services.Ref.Apartment.Exists)
		{
			return;
		}
		foreach (PlacementObject placementObject in Services.Apartment.GetPlacedObjects())
		{
			if (allRooms || placementObject.m_PlacementZone == null || placementObject.m_PlacementZone.GetRoomIndex() == Services.Apartment.RoomIndex)
			{
				placementObject.SetColliderVisibilityAndTriggerState(visibility);
			}
		}
	}

	/// <summary>Removes each placed object that overlaps one placed before it (unless the debug switch keeps them).</summary>
	public static void RemoveOverlappingObjects()
	{
		if (ShowOverlappingFurniture || !Services.Ref.Apartment.Exists)
		{
			return;
		}
		foreach (PlacementObject placementObject in Services.Apartment.GetPlacedObjects())
		{
			placementObject.CheckColliders();
			if (placementObject.IsOverlapping)
			{
				LogService.LogWarning(ZString.Format("PlacementSystem: removing overlapping object {0}", placementObject.name));
				RemoveObject(placementObject);
			}
		}
	}

	private static void RemoveObject(PlacementObject placementObject)
	{
		GameObject gameObject = placementObject.gameObject;
		gameObject.transform.SetParent(null, true);
		gameObject.SetActive(false);
		Destroy(gameObject);
	}

	public void SetInitialRoomIndex(int roomIndex)
	{
		m_InitialRoomIndex = roomIndex;
	}

	/// <summary>Begins editing: the placed objects' colliders become solid so they can be picked.</summary>
	public void StartEditMode(bool allRooms)
	{
		m_Editing = true;
		s_Edited = false;
		PlacementMode = ePlacementMode.Idle;
		SetColliderVisibilityAndTriggerState(eColliderVisibility.All, allRooms);
		m_OnUpdateFillBarEvent?.Invoke(GetPlacementZone(), null, true);
	}

	/// <summary>
	/// Ends editing: the held object is put down, and if no object overlaps another the layout
	/// is saved (when edited) and true returned; else edit mode stays on.
	/// </summary>
	public bool AttemptFinishEditMode()
	{
		if (m_PlacementObject != null && !PlaceHeldObject())
		{
			return false;
		}
		if (!ShowOverlappingFurniture)
		{
			foreach (PlacementObject placementObject in Services.Apartment.GetPlacedObjects())
			{
				placementObject.CheckColliders();
				if (placementObject.IsOverlapping)
				{
					return false;
				}
			}
		}
		if (s_Edited)
		{
			Services.Apartment.SaveEdits();
			s_Edited = false;
		}
		m_Editing = false;
		FinishIndicator();
		SetColliderVisibilityAndTriggerState(eColliderVisibility.Interaction, true);
		return true;
	}

	/// <summary>The zone the held object is in, else the shown room's first zone, else the room edit mode began in.</summary>
	public ApartmentZone GetPlacementZone()
	{
		if (m_PlacementObject != null && m_PlacementObject.m_PlacementZone != null)
		{
			return m_PlacementObject.m_PlacementZone;
		}
		if (!Services.Ref.Apartment.Exists)
		{
			return null;
		}
		ApartmentZone zone = Services.Apartment.GetCurrentPlacementContainer();
		if (zone == null && m_InitialRoomIndex >= 0)
		{
			List<ApartmentZone> zones = Services.Apartment.GetRoomZones(m_InitialRoomIndex);
			zone = zones.Count > 0 ? zones[0] : null;
		}
		return zone;
	}

	public PlacementObject GetPlacementObject()
	{
		return m_PlacementObject;
	}

	public void Pause(bool pause)
	{
		m_Paused = pause;
		if (pause)
		{
			FinishIndicator();
		}
	}

	public void SetPlacementGridVisiblity(bool visible)
	{
		if (!Services.Ref.Apartment.Exists)
		{
			return;
		}
		foreach (ApartmentZone zone in Services.Apartment.GetRoomZones(Services.Apartment.RoomIndex))
		{
			if (zone.m_HighlightZone != null)
			{
				foreach (Renderer renderer in zone.m_HighlightZone.GetComponentsInChildren<Renderer>(true))
				{
					renderer.enabled = visible;
				}
			}
		}
	}

	/// <summary>The room changed: the held object is put back and the fill bar shows the new room.</summary>
	public void ChangeRoom()
	{
		ResetPlacement();
		m_OnUpdateFillBarEvent?.Invoke(GetPlacementZone(), null, true);
	}

	/// <summary>Stops the long-press indicator.</summary>
	public void FinishIndicator()
	{
		if (m_PressTime >= 0f)
		{
			m_OnShowHoldSpinnerEvent?.Invoke(false);
		}
		m_PressTime = -1f;
		m_PressedObject = null;
	}

	/// <summary>Deletes the held object.</summary>
	public void DestroyPlacementObject()
	{
		if (m_PlacementObject == null)
		{
			return;
		}
		ApartmentZone zone = m_PlacementObject.m_PlacementZone;
		PlacementObject removed = m_PlacementObject;
		m_PlacementObject = null;
		PlacementMode = ePlacementMode.Idle;
		RemoveObject(removed);
		MarkAsEdited();
		m_OnUpdateFillBarEvent?.Invoke(zone, null, false);
		m_OnPetkinAddedOrRemovedEvent?.Invoke();
		m_OnToggleBinEvent?.Invoke(false);
		m_OnEnableSelectionLayout?.Invoke(false);
	}

	/// <summary>Deletes the unlocked objects of the current zone.</summary>
	public void ClearPlacementZone()
	{
		ApartmentZone zone = GetPlacementZone();
		DestroyPlacementObject();
		if (zone == null)
		{
			return;
		}
		foreach (PlacementObject placementObject in Services.Apartment.GetPlacedObjects())
		{
			if (placementObject.m_PlacementZone == zone && !placementObject.IsLocked)
			{
				RemoveObject(placementObject);
			}
		}
		MarkAsEdited();
		m_OnUpdateFillBarEvent?.Invoke(zone, null, false);
		m_OnPetkinAddedOrRemovedEvent?.Invoke();
	}

	/// <summary>Deletes every unlocked placed object of the apartment.</summary>
	public void ClearScene()
	{
		DestroyPlacementObject();
		foreach (PlacementObject placementObject in Services.Apartment.GetPlacedObjects())
		{
			if (!placementObject.IsLocked)
			{
				RemoveObject(placementObject);
			}
		}
		MarkAsEdited();
		m_OnUpdateFillBarEvent?.Invoke(GetPlacementZone(), null, false);
		m_OnPetkinAddedOrRemovedEvent?.Invoke();
	}

	/// <summary>Puts the held object back where it was picked up (a new one is deleted) and leaves delete mode.</summary>
	public void ResetPlacement()
	{
		FinishIndicator();
		if (m_PlacementObject != null)
		{
			if (m_PickedUpZone == null)
			{
				DestroyPlacementObject();
				return;
			}
			Transform held = m_PlacementObject.transform;
			held.position = m_PickedUpPosition;
			held.rotation = m_PickedUpRotation;
			m_PickedUpZone.AddObject(m_PlacementObject);
			m_PlacementObject.SetSurfaceObject(m_PickedUpSurface);
			m_PlacementObject = null;
		}
		PlacementMode = ePlacementMode.Idle;
		m_OnToggleBinEvent?.Invoke(false);
		m_OnEnableSelectionLayout?.Invoke(false);
	}

	/// <summary>Loads a shop item's furniture and holds it in the current zone, ready to be placed.</summary>
	public void CreateNewFurniture(ShopItem item)
	{
		ApartmentZone zone = GetPlacementZone();
		if (item == null || zone == null || m_Paused)
		{
			return;
		}
		ResetPlacement();
		string url = Globals.DataURL(ZString.Concat(item.BundlePathAsString, item.BundleName, item.BundleExtensionAsString));
		Services.ResourceManager.Get<AssetBundle>(url, ResourceOptions.Default().SetVersion(item.FileVersion).SetAllChannelMask(),
			(Future<AssetBundle> result) => OnFurnitureLoaded(item, zone, result));
	}

	private void OnFurnitureLoaded(ShopItem item, ApartmentZone zone, Future<AssetBundle> result)
	{
		AssetBundle bundle = result.IsSuccess ? result.Get() : null;
		UnityEngine.Object mainAsset = bundle != null ? bundle.LoadAsset("mainAsset") : null;
		if (mainAsset == null)
		{
			FailedPlacement?.Invoke();
			return;
		}

		GameObject instance = Instantiate(mainAsset) as GameObject;
		instance.name = bundle.name;
		instance.SetActive(true);
		ItemInformation.AddItemInformationComponentFinalised(ItemInformation.Type.Furniture, instance);
		PlacementObject placementObject = instance.AddComponent<PlacementObject>();
		placementObject.GeneratePlacementItemFromTransform(item);
		if (!placementObject.Init(item, AnimatedItemData.GetItemAnimationData(bundle), zone, false))
		{
			RemoveObject(placementObject);
			FailedPlacement?.Invoke();
			return;
		}

		instance.transform.position = zone.m_HighlightZone != null ? zone.m_HighlightZone.transform.position : zone.transform.position;
		m_PickedUpZone = null;
		m_PickedUpSurface = null;
		Hold(placementObject);
		m_OnUpdateFillBarEvent?.Invoke(zone, placementObject, true);
	}

	private void Hold(PlacementObject placementObject)
	{
		m_PlacementObject = placementObject;
		PlacementMode = ePlacementMode.Placing;
		placementObject.SetColliderVisibilityAndTriggerState(eColliderVisibility.None);
		FurnitureAdjust.OnPickedUp(placementObject);
		m_OnEnableSelectionLayout?.Invoke(true);
	}

	private void PickUp(PlacementObject placementObject)
	{
		m_PickedUpZone = placementObject.m_PlacementZone;
		m_PickedUpPosition = placementObject.transform.position;
		m_PickedUpRotation = placementObject.transform.rotation;
		m_PickedUpSurface = placementObject.SurfaceObject;
		Hold(placementObject);
	}

	/// <summary>Puts the held object down in its zone; false when the zone is full.</summary>
	private bool PlaceHeldObject()
	{
		PlacementObject placementObject = m_PlacementObject;
		ApartmentZone zone = placementObject.m_PlacementZone;
		if (zone == null || !zone.AddObject(placementObject))
		{
			return false;
		}
		placementObject.SetColliderVisibilityAndTriggerState(eColliderVisibility.All);
		placementObject.CheckColliders();
		FurnitureAdjust.KeepLift(placementObject);
		FurnitureAdjust.OnPlaced(placementObject);
		m_PlacementObject = null;
		PlacementMode = ePlacementMode.Idle;
		MarkAsEdited();
		m_OnUpdateFillBarEvent?.Invoke(zone, null, true);
		m_OnPetkinAddedOrRemovedEvent?.Invoke();
		m_OnToggleBinEvent?.Invoke(false);
		m_OnEnableSelectionLayout?.Invoke(false);
		return true;
	}

	private bool RaycastPointer(out RaycastHit hit)
	{
		hit = default(RaycastHit);
		return m_Camera != null && Physics.Raycast(m_Camera.ScreenPointToRay(Input.mousePosition), out hit, RAY_LENGTH);
	}

	private static PlacementObject ObjectOf(RaycastHit hit)
	{
		SurfaceCollider surface = hit.collider.GetComponent<SurfaceCollider>();
		return surface != null ? surface.ContainerObject : hit.collider.GetComponentInParent<PlacementObject>();
	}

	/// <summary>A press on a placed object starts the long-press indicator; its release ends it.</summary>
	public void OnPress(bool pressed)
	{
		if (m_Paused || !m_Editing)
		{
			return;
		}
		if (!pressed)
		{
			FinishIndicator();
			if (m_CameraDragging)
			{
				m_CameraDragging = false;
				m_ToggleCameraModeEvent?.Invoke(false);
			}
			return;
		}

		RaycastHit hit;
		PlacementObject target = m_PlacementObject == null && RaycastPointer(out hit) ? ObjectOf(hit) : null;
		if (target != null && !target.IsLocked)
		{
			m_PressedObject = target;
			m_PressTime = Time.unscaledTime;
			m_OnShowHoldSpinnerEvent?.Invoke(true);
		}
	}

	/// <summary>
	/// A click puts the held object down where the pointer is, or picks up the clicked object,
	/// or reports a clicked wall node.
	/// </summary>
	public void OnClick()
	{
		if (m_Paused || !m_Editing)
		{
			return;
		}
		FinishIndicator();

		RaycastHit hit;
		bool hasHit = RaycastPointer(out hit);
		if (m_PlacementObject != null)
		{
			if (hasHit)
			{
				MoveHeldObject(hit);
			}
			PlaceHeldObject();
			return;
		}
		if (!hasHit)
		{
			return;
		}

		WallNode wallNode = hit.collider.GetComponentInParent<WallNode>();
		if (wallNode != null)
		{
			m_OnWallNodeClickedEvent?.Invoke(wallNode);
			return;
		}

		PlacementObject clicked = ObjectOf(hit);
		if (clicked != null && !clicked.IsLocked)
		{
			PickUp(clicked);
		}
	}

	/// <summary>A drag moves the held object under the pointer; with nothing held it moves the camera.</summary>
	public void OnDrag()
	{
		if (m_Paused || !m_Editing)
		{
			return;
		}
		FinishIndicator();

		RaycastHit hit;
		if (m_PlacementObject != null)
		{
			if (RaycastPointer(out hit))
			{
				MoveHeldObject(hit);
			}
		}
		else if (!m_CameraDragging)
		{
			m_CameraDragging = true;
			m_ToggleCameraModeEvent?.Invoke(true);
		}
	}

	/// <summary>Moves the held object onto the hit zone floor or onto another object's surface.</summary>
	private void MoveHeldObject(RaycastHit hit)
	{
		SurfaceCollider surface = hit.collider.GetComponent<SurfaceCollider>();
		PlacementObject surfaceObject = surface != null ? surface.ContainerObject : null;
		ApartmentZone zone = hit.collider.GetComponentInParent<ApartmentZone>();
		if (surfaceObject != null && surfaceObject != m_PlacementObject)
		{
			m_PlacementObject.SetSurfaceObject(surfaceObject);
			zone = surfaceObject.m_PlacementZone;
		}
		else
		{
			m_PlacementObject.SetSurfaceObject(null);
		}

		Vector3 delta = hit.point - m_PlacementObject.transform.position;
		m_PlacementObject.transform.position = hit.point;
		m_PlacementObject.MoveAllSurfaceObjects(delta);
		if (zone != null && zone != m_PlacementObject.m_PlacementZone)
		{
			m_OnUpdateFillBarEvent?.Invoke(zone, m_PlacementObject, true);
			m_PlacementObject.m_PlacementZone = zone;
		}
		m_PlacementObject.CheckColliders();
		MarkAsEdited();
	}

	private void Update()
	{
		// A press held long enough on an object picks it up into delete mode.
		if (m_PressTime >= 0f && m_PressedObject != null && Time.unscaledTime - m_PressTime >= HOLD_TIME)
		{
			PlacementObject pressed = m_PressedObject;
			FinishIndicator();
			PickUp(pressed);
			m_OnToggleBinEvent?.Invoke(true);
		}
	}
}
