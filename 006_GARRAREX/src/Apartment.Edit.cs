using System;
using System.Collections;
using System.Collections.Generic;
using Brivator.AreaSettings;
using UnityEngine.SceneManagement;
using GARRAREX;
using UnityEngine;
using eAreaAccessLevel = GARRAREX.WebService.WebServices.eAreaAccessLevel;

/// <summary>
/// The apartment's edit side: its rooms' zones and budgets, the placed objects (their renderers,
/// colliders and the editable helpers of golem objects), its paintable surfaces and wall
/// hangings, and saving the layout.
/// </summary>
public partial class Apartment
{
	/// <summary>
	/// The share of a room's capacity its placed objects take: every zone of the room adds its
	/// capacity, every placed object counts one.
	/// </summary>
	public class RoomBudget
	{
		private readonly List<ApartmentZone> m_Zones;

		public RoomBudget(List<ApartmentZone> zones)
		{
			m_Zones = zones;
		}

		private int Capacity
		{
			get
			{
				int capacity = 0;
				foreach (ApartmentZone zone in m_Zones)
				{
					capacity += zone.Capacity;
				}
				return capacity;
			}
		}

		private int Count
		{
			get
			{
				int count = 0;
				foreach (ApartmentZone zone in m_Zones)
				{
					count += zone.ObjectCount;
				}
				return count;
			}
		}

		private float Percent(int count)
		{
			int capacity = Capacity;
			return capacity <= 0 ? 1f : Mathf.Clamp01((float)count / capacity);
		}

		public float GetCurrentBudgetPercent()
		{
			return Percent(Count);
		}

		/// <summary>The share once placementObject is in the room (unchanged if it already is).</summary>
		public float GetBudgetPercentWithObject(PlacementObject placementObject)
		{
			bool inRoom = placementObject != null && m_Zones.Contains(placementObject.m_PlacementZone) && placementObject.transform.parent == placementObject.m_PlacementZone.ContainerTransform;
			return Percent(Count + (placementObject != null && !inRoom ? 1 : 0));
		}

		/// <summary>The share without placementObject (unchanged if it is not in the room).</summary>
		public float GetBudgetPercentWithoutObject(PlacementObject placementObject)
		{
			bool inRoom = placementObject != null && m_Zones.Contains(placementObject.m_PlacementZone) && placementObject.transform.parent == placementObject.m_PlacementZone.ContainerTransform;
			return Percent(Count - (inRoom ? 1 : 0));
		}
	}

	private const string EDIT_COLLIDER_NAME = "EditableGolemCollider";

	/// <summary>Raised when the apartment's scene is unloaded.</summary>
	public event Action OnSceneUnloadedEvent;

	/// <summary>Set by the travel flow: the apartment opens in edit mode once entered.</summary>
	public bool editModeOnEnter;

	private List<ShopItem> m_UnownedItems = new List<ShopItem>();

	/// <summary>Anyone may enter the apartment.</summary>
	public bool IsPublicScene => HeaderData != null && HeaderData.accessLevel == eAreaAccessLevel.Public;

	/// <summary>The apartment is an event space (its header's category).</summary>
	public bool IsEvent()
	{
		return HeaderData != null && string.Equals(HeaderData.category, "event", StringComparison.OrdinalIgnoreCase);
	}

	public bool IsRoomActive(int roomIndex)
	{
		return RoomIndex == roomIndex;
	}

	public bool HasRoomContainers()
	{
		return m_Zones.Length > 0 && !HasOnlyOneRoom();
	}

	public void SelectNextRoom()
	{
		SetRoom((RoomIndex + 1) % GetRoomCount());
	}

	public bool IsPaintableApartment()
	{
		return m_PaintableSurfaces.Count > 0;
	}

	/// <summary>The first placement zone of the shown room, or null when it has none.</summary>
	public ApartmentZone GetCurrentPlacementContainer()
	{
		foreach (ApartmentZone zone in m_Zones)
		{
			if (zone != null && zone.GetRoomIndex() == RoomIndex)
			{
				return zone;
			}
		}
		return null;
	}

	/// <summary>The zones of one room.</summary>
	public List<ApartmentZone> GetRoomZones(int roomIndex)
	{
		List<ApartmentZone> zones = new List<ApartmentZone>();
		foreach (ApartmentZone zone in m_Zones)
		{
			if (zone != null && zone.GetRoomIndex() == roomIndex)
			{
				zones.Add(zone);
			}
		}
		return zones;
	}

	/// <summary>The budget of a room; null when the room has no zones.</summary>
	public RoomBudget GetRoomBudget(int roomIndex)
	{
		List<ApartmentZone> zones = GetRoomZones(roomIndex);
		return zones.Count > 0 ? new RoomBudget(zones) : null;
	}

	/// <summary>Every object placed in the apartment's zones.</summary>
	public List<PlacementObject> GetPlacedObjects()
	{
		List<PlacementObject> objects = new List<PlacementObject>();
		foreach (ApartmentZone zone in m_Zones)
		{
			if (zone == null)
			{
				continue;
			}
			Transform container = zone.ContainerTransform;
			for (int i = 0; i < container.childCount; ++i)
			{
				PlacementObject placementObject = container.GetChild(i).GetComponent<PlacementObject>();
				if (placementObject != null)
				{
					objects.Add(placementObject);
				}
			}
		}
		return objects;
	}

	/// <summary>Fills items with the shop items placed or painted in the scene, each once.</summary>
	public void GetAllShopItemsInScene(ref List<ShopItem> items)
	{
		if (items == null)
		{
			items = new List<ShopItem>();
		}
		items.Clear();
		foreach (PlacementObject placementObject in GetPlacedObjects())
		{
			ShopItem item = placementObject.GetShopItem();
			if (item != null && !items.Contains(item))
			{
				items.Add(item);
			}
		}
		foreach (PaintableSurface surface in m_PaintableSurfaces)
		{
			if (surface.m_BrushShopItem != null && !items.Contains(surface.m_BrushShopItem))
			{
				items.Add(surface.m_BrushShopItem);
			}
		}
	}

	/// <summary>
	/// Shows or hides the placed objects' renderers: those of the shown room only, or of every
	/// room when currentRoomOnly is false.
	/// </summary>
	public void EnableFurnitureRenderers(bool enable, bool currentRoomOnly = true)
	{
		foreach (PlacementObject placementObject in GetPlacedObjects())
		{
			if (currentRoomOnly && placementObject.m_PlacementZone != null && placementObject.m_PlacementZone.GetRoomIndex() != RoomIndex)
			{
				continue;
			}
			foreach (Renderer renderer in placementObject.GetComponentsInChildren<Renderer>(true))
			{
				renderer.enabled = enable;
			}
		}
	}

	/// <summary>
	/// Golem objects are built from data and carry no collider: in edit mode each one of the shown
	/// room gets a box around its renderers so it can be picked.
	/// </summary>
	public void GenerateEditableGolemObjects()
	{
		foreach (PlacementObject placementObject in GetPlacedObjects())
		{
			if (placementObject.GolemItem == null || placementObject.transform.Find(EDIT_COLLIDER_NAME) != null
				|| (placementObject.m_PlacementZone != null && placementObject.m_PlacementZone.GetRoomIndex() != RoomIndex))
			{
				continue;
			}
			Bounds bounds = placementObject.GetWorldBounds();
			GameObject helper = new GameObject(EDIT_COLLIDER_NAME);
			helper.transform.SetParent(placementObject.transform, false);
			BoxCollider box = helper.AddComponent<BoxCollider>();
			box.center = placementObject.transform.InverseTransformPoint(bounds.center);
			box.size = bounds.size;
		}
	}

	/// <summary>Removes the editing boxes GenerateEditableGolemObjects added.</summary>
	public void DestroyEditableGolemObjects()
	{
		foreach (PlacementObject placementObject in GetPlacedObjects())
		{
			Transform helper = placementObject.transform.Find(EDIT_COLLIDER_NAME);
			if (helper != null)
			{
				Destroy(helper.gameObject);
			}
		}
	}

	/// <summary>Numbers the placed objects in scene order, the index the live session names them by.</summary>
	public void ApplyUserObjectIndexing()
	{
		List<PlacementObject> objects = GetPlacedObjects();
		for (int i = 0; i < objects.Count; ++i)
		{
			objects[i].UserObjectIndex = i;
		}
	}

	/// <summary>Shows the zones of one room (the current one when roomIndex is negative) and hides the others'.</summary>
	public void ApplySceneRoom(int roomIndex = -1)
	{
		if (roomIndex >= 0)
		{
			SetRoom(roomIndex);
		}
		foreach (ApartmentZone zone in m_Zones)
		{
			if (zone != null)
			{
				zone.ContainerTransform.gameObject.SetActive(HasOnlyOneRoom() || zone.GetRoomIndex() == RoomIndex);
			}
		}
		UpdateInteractionNodes();
	}

	/// <summary>Hides the scene's nodes that are not in the shown room.</summary>
	public void UpdateInteractionNodes()
	{
		if (sceneRoot == null)
		{
			return;
		}
		foreach (RoomNode node in sceneRoot.GetComponentsInChildren<RoomNode>(true))
		{
			node.SetHidden(!HasOnlyOneRoom() && GetRoomIndexForGameObject(node.gameObject) != RoomIndex);
		}
	}

	/// <summary>The room a scene object is in: its zone's, else the "Room_n" it sits under, else 0.</summary>
	public int GetRoomIndexForGameObject(GameObject gameObject)
	{
		ApartmentZone zone = gameObject.GetComponentInParent<ApartmentZone>();
		if (zone != null)
		{
			return zone.GetRoomIndex();
		}
		for (Transform parent = gameObject.transform; parent != null; parent = parent.parent)
		{
			int index;
			if (parent.name.StartsWith("Room_", StringComparison.Ordinal) && int.TryParse(parent.name.Substring(5), out index))
			{
				return index;
			}
		}
		return 0;
	}

	/// <summary>The entry node of the shown room, or null.</summary>
	public Transform GetCurrentEntryNode()
	{
		return FindRoomNode(NodeType.Entry, RoomIndex)?.transform;
	}

	/// <summary>The name of the transition node that leads into a room, or null.</summary>
	public string GetRoomTransitionNodeNameFromIndex(int roomIndex)
	{
		return FindRoomNode(NodeType.Transition, roomIndex)?.name;
	}

	private RoomNode FindRoomNode(NodeType type, int roomIndex)
	{
		if (sceneRoot == null)
		{
			return null;
		}
		foreach (RoomNode node in sceneRoot.GetComponentsInChildren<RoomNode>(true))
		{
			if (node.m_Type == type && GetRoomIndexForGameObject(node.gameObject) == roomIndex)
			{
				return node;
			}
		}
		return null;
	}

	public void EnableSceneMeshCollider(bool enable)
	{
		if (sceneRoot == null)
		{
			return;
		}
		foreach (MeshCollider meshCollider in sceneRoot.GetComponentsInChildren<MeshCollider>(true))
		{
			if (meshCollider.GetComponentInParent<PlacementObject>() == null && meshCollider.GetComponent<PaintableSurface>() == null)
			{
				meshCollider.enabled = enable;
			}
		}
	}

	public void EnablePaintableSurfaceCollider(bool enable)
	{
		foreach (PaintableSurface surface in m_PaintableSurfaces)
		{
			foreach (Collider surfaceCollider in surface.GetComponentsInChildren<Collider>(true))
			{
				surfaceCollider.enabled = enable;
			}
		}
	}

	public void EnableWallHangingCollider(bool enable)
	{
		foreach (PlacementObject placementObject in GetPlacedObjects())
		{
			if (placementObject.IsWallHanging())
			{
				foreach (Collider hangingCollider in placementObject.GetComponentsInChildren<Collider>(true))
				{
					hangingCollider.enabled = enable;
				}
			}
		}
	}

	/// <summary>Turns the scene's lights off and on again so they pick up a changed setting.</summary>
	public void ReloadLighting()
	{
		if (sceneRoot == null)
		{
			return;
		}
		foreach (Light sceneLight in sceneRoot.GetComponentsInChildren<Light>(true))
		{
			bool wasEnabled = sceneLight.enabled;
			sceneLight.enabled = false;
			sceneLight.enabled = wasEnabled;
		}
	}

	/// <summary>Takes the user's unowned items out of the scene; SaveEdits then saves without them.</summary>
	public void SetUnownedItems(List<ShopItem> unownedItems)
	{
		m_UnownedItems = unownedItems ?? new List<ShopItem>();
		foreach (PlacementObject placementObject in GetPlacedObjects())
		{
			if (m_UnownedItems.Contains(placementObject.GetShopItem()))
			{
				placementObject.gameObject.SetActive(false);
				Destroy(placementObject.gameObject);
			}
		}
	}

	/// <summary>Saves the layout of the zones and the paint of the surfaces.</summary>
	public void SaveEdits()
	{
		Services.ApartmentFileHandler.SaveUserObjects(m_Zones, m_PaintableSurfaces, true, m_UnownedItems);
	}

	/// <summary>
	/// Loads the area's scene beside the running ones (the one loaded before unloaded); its first root becomes sceneRoot and is
	/// handed to callback (null when the scene has no root).
	/// </summary>
	public void LoadScene(AreaAssetDef assetDef, Action<GameObject> callback)
	{
		UnloadScene();
		StartCoroutine(LoadSceneRoutine(System.IO.Path.GetFileNameWithoutExtension(assetDef.ScenePath ?? string.Empty), callback));
	}

	/// <summary>Unloads the area's scene that LoadScene loaded (leaving it); OnSceneUnloadedEvent follows. No area's scene: nothing.</summary>
	public void UnloadScene()
	{
		if (sceneRoot == null || sceneRoot.scene == gameObject.scene)
		{
			return;
		}
		SceneManager.UnloadSceneAsync(sceneRoot.scene);
		sceneRoot = null;
		OnSceneUnloadedEvent?.Invoke();
	}

	private IEnumerator LoadSceneRoutine(string sceneName, Action<GameObject> callback)
	{
		yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
		GameObject[] roots = SceneManager.GetSceneByName(sceneName).GetRootGameObjects();
		sceneRoot = roots.Length > 0 ? roots[0] : null;
		callback?.Invoke(sceneRoot);
	}
}
