using System.Collections.Generic;
using GARRAREX;
using static GARRAREX.GolemService;
using Temp;
using UnityEngine;

/// <summary>
/// A furniture item placed (or being placed) in an apartment zone: its shop item, its golem data
/// when it is built from the database, its lock, the surfaces other objects can stand on ("Surface"
/// colliders) and the objects standing on it.
/// </summary>
public class PlacementObject : MonoBehaviour
{
	private const string SURFACE_PREFIX = "Surface";
	private const string LOD_NAME = "LOD";

	/// <summary>The zone the object belongs to.</summary>
	public ApartmentZone m_PlacementZone;

	private ShopItem m_ShopItem;
	private AnimatedItemData m_AnimationData;
	private Bounds m_LocalBounds;
	private readonly List<SurfaceCollider> m_SurfaceColliders = new List<SurfaceCollider>();
	private readonly List<PlacementObject> m_SurfaceObjects = new List<PlacementObject>();

	/// <summary>The key of the object in the saved layout; empty until first saved.</summary>
	public string UID { get; set; }

	public bool IsLocked { get; private set; }

	/// <summary>The object's place among the apartment's placed objects (Apartment.ApplyUserObjectIndexing).</summary>
	public int UserObjectIndex { get; set; } = -1;

	/// <summary>The database item the object is built from; null for classic (bundle) furniture.</summary>
	public GolemItem GolemItem { get; private set; }

	/// <summary>The object this one stands on, or null when it stands on its zone.</summary>
	public PlacementObject SurfaceObject { get; private set; }

	public bool IsOnTop => SurfaceObject != null;

	/// <summary>Whether it overlaps another object of its zone (CheckColliders).</summary>
	public bool IsOverlapping { get; private set; }

	public IEnumerable<SurfaceCollider> SurfaceColliders => m_SurfaceColliders;

	/// <summary>The objects standing on this one.</summary>
	public IEnumerable<PlacementObject> ValmetixSurfaceObjects => m_SurfaceObjects;

	/// <summary>A new object for a database (golem) item, built under a fresh game object.</summary>
	public static PlacementObject CreateFromDatabaseItem(ShopItem shopItem, GolemItem golemItem)
	{
		GameObject gameObject = new GameObject(shopItem.ID);
		PlacementObject placementObject = gameObject.AddComponent<PlacementObject>();
		placementObject.GolemItem = golemItem;
		ItemInformation.AddItemInformationComponent(ItemInformation.Type.Golem, gameObject);
		placementObject.GeneratePlacementItemFromTransform(shopItem);
		return placementObject;
	}

	/// <summary>Finds an item's "LOD" child and the LodItem that switches its renderers.</summary>
	public static void RegisterLods(Transform root, out Transform trnsLOD, out LodItem lodItem)
	{
		trnsLOD = root.Find(LOD_NAME);
		lodItem = trnsLOD != null ? trnsLOD.GetComponent<LodItem>() : null;
	}

	/// <summary>Takes the shop item and measures the object from its renderers.</summary>
	public void GeneratePlacementItemFromTransform(ShopItem shopItem)
	{
		m_ShopItem = shopItem;
		Bounds world = GetWorldBounds();
		m_LocalBounds = new Bounds(transform.InverseTransformPoint(world.center), world.size);
	}

	/// <summary>
	/// Readies the object for zone: its item, animation data and lock, and its surface colliders.
	/// False when there is no item or no zone to place it in.
	/// </summary>
	public bool Init(ShopItem shopItem, AnimatedItemData animationData, ApartmentZone zone, bool isLocked)
	{
		if (shopItem == null || zone == null)
		{
			return false;
		}
		m_ShopItem = shopItem;
		m_AnimationData = animationData;
		m_PlacementZone = zone;
		IsLocked = isLocked;

		m_SurfaceColliders.Clear();
		foreach (Collider child in GetComponentsInChildren<Collider>(true))
		{
			if (child.name.StartsWith(SURFACE_PREFIX, System.StringComparison.Ordinal))
			{
				m_SurfaceColliders.Add(SurfaceCollider.Create(this, child.gameObject, child.gameObject.layer));
			}
		}
		return true;
	}

	public bool HasPlacementItem()
	{
		return m_ShopItem != null;
	}

	public ShopItem GetShopItem()
	{
		return m_ShopItem;
	}

	public string GetItemName()
	{
		return m_ShopItem?.Name;
	}

	public void ToggleLocked()
	{
		IsLocked = !IsLocked;
	}

	public bool IsWallHanging()
	{
		return m_ShopItem != null && m_ShopItem.Category == ShopItemIndex.WallHangingCategory.Index();
	}

	/// <summary>Everything but wall hangings stands on a floor.</summary>
	public bool IsPlaceableOnFloor()
	{
		return m_ShopItem != null && !IsWallHanging();
	}

	/// <summary>Puts the object on another's surface (null: back on its zone).</summary>
	public void SetSurfaceObject(PlacementObject surfaceObject)
	{
		if (SurfaceObject != null)
		{
			SurfaceObject.m_SurfaceObjects.Remove(this);
		}
		SurfaceObject = surfaceObject;
		if (surfaceObject != null && !surfaceObject.m_SurfaceObjects.Contains(this))
		{
			surfaceObject.m_SurfaceObjects.Add(this);
		}
	}

	public void MoveAllSurfaceObjects(Vector3 delta)
	{
		foreach (PlacementObject surfaceObject in m_SurfaceObjects)
		{
			if (surfaceObject != null)
			{
				surfaceObject.transform.position += delta;
				surfaceObject.MoveAllSurfaceObjects(delta);
			}
		}
	}

	/// <summary>Turns the objects standing on this one about its pivot by eulerDelta.</summary>
	public void RotateAllSurfaceObjects(Vector3 eulerDelta)
	{
		Quaternion rotation = Quaternion.Euler(eulerDelta);
		Vector3 pivot = transform.position;
		foreach (PlacementObject surfaceObject in m_SurfaceObjects)
		{
			if (surfaceObject != null)
			{
				surfaceObject.transform.position = pivot + rotation * (surfaceObject.transform.position - pivot);
				surfaceObject.transform.rotation = rotation * surfaceObject.transform.rotation;
			}
		}
	}

	/// <summary>
	/// The world box around the object's renderers; with none (a placeholder piece), around its colliders
	/// (its position alone when it has neither).
	/// </summary>
	public Bounds GetWorldBounds()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		Bounds[] boxes = renderers.Length > 0
			? System.Array.ConvertAll(renderers, renderer => renderer.bounds)
			: System.Array.ConvertAll(GetComponentsInChildren<Collider>(true), collider => collider.bounds);
		if (boxes.Length == 0)
		{
			return new Bounds(transform.position, Vector3.zero);
		}
		Bounds bounds = boxes[0];
		for (int i = 1; i < boxes.Length; ++i)
		{
			bounds.Encapsulate(boxes[i]);
		}
		return bounds;
	}

	/// <summary>
	/// Re-measures the object and marks whether it overlaps another object of its zone that is
	/// neither under nor on it.
	/// </summary>
	public void CheckColliders()
	{
		Bounds bounds = GetWorldBounds();
		IsOverlapping = false;
		if (m_PlacementZone == null)
		{
			return;
		}
		Transform container = m_PlacementZone.ContainerTransform;
		for (int i = 0; i < container.childCount && !IsOverlapping; ++i)
		{
			PlacementObject other = container.GetChild(i).GetComponent<PlacementObject>();
			if (other == null || other == this || other == SurfaceObject || other.SurfaceObject == this)
			{
				continue;
			}
			IsOverlapping = bounds.Intersects(other.GetWorldBounds());
		}
	}

	/// <summary>
	/// Which of the object's colliders are on and whether they are triggers: None turns them off,
	/// Interaction leaves them on as triggers (they are clicked, not walked against), the others
	/// make them solid (CollidersExcludeFloor leaves floor-level "Floor" colliders off).
	/// </summary>
	public void SetColliderVisibilityAndTriggerState(PlacementSystem.eColliderVisibility visibility)
	{
		foreach (Collider child in GetComponentsInChildren<Collider>(true))
		{
			bool isFloor = child.name.StartsWith("Floor", System.StringComparison.Ordinal);
			switch (visibility)
			{
				case PlacementSystem.eColliderVisibility.None:
					child.enabled = false;
					break;
				case PlacementSystem.eColliderVisibility.Interaction:
					child.enabled = true;
					child.isTrigger = true;
					break;
				case PlacementSystem.eColliderVisibility.CollidersExcludeFloor:
					child.enabled = !isFloor;
					child.isTrigger = false;
					break;
				default:
					child.enabled = true;
					child.isTrigger = false;
					break;
			}
		}
	}

	private void OnDestroy()
	{
		SetSurfaceObject(null);
		foreach (PlacementObject surfaceObject in m_SurfaceObjects.ToArray())
		{
			if (surfaceObject != null)
			{
				surfaceObject.SurfaceObject = null;
			}
		}
	}
}
