using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using Brivator.AreaSettings;
using UnityEngine;

/// <summary>
/// The apartment (area) the player is in: its header, its layout, which of its rooms is shown and
/// whether it is still loading. The travel flow fills it in (SetZoneData, OnFinishLoad) and listens
/// for OnFinishedLoading; other systems read AreaId, HeaderData and sceneRoot from it.
/// </summary>
public partial class Apartment : MonoBehaviour
{
	public enum eApartmentState
	{
		Idle,
		Loading,
	}

	/// <summary>Raised when a load ends (OnFinishLoad).</summary>
	public event Action OnFinishedLoading;

	/// <summary>Raised when the SmartFox room of the apartment could not be entered.</summary>
	public event Action OnSFSEntryFailure;

	/// <summary>The root object of the apartment's scene; null while no scene is loaded.</summary>
	public GameObject sceneRoot;

	private ApartmentZone[] m_Zones = new ApartmentZone[0];
	private List<PaintableSurface> m_PaintableSurfaces = new List<PaintableSurface>();

	public eApartmentState State { get; private set; } = eApartmentState.Idle;

	/// <summary>The area's id; -1 while no area is loaded.</summary>
	public int AreaId { get; set; } = -1;

	/// <summary>The SmartFox id of the apartment's owner (its header's), the zone's "o" of a scene update.</summary>
	public string SouqaId { get; set; }

	public HeaderData HeaderData { get; set; }

	/// <summary>The room of the apartment that is shown.</summary>
	public int RoomIndex { get; private set; }

	/// <summary>The name players see: the owner's name for it, else the shop item's.</summary>
	public string ApartmentName
	{
		get
		{
			if (HeaderData == null)
			{
				return string.Empty;
			}
			if (!string.IsNullOrEmpty(HeaderData.nameOverride))
			{
				return HeaderData.nameOverride;
			}
			return HeaderData.shopItem != null ? HeaderData.shopItem.Name : string.Empty;
		}
	}

	/// <summary>The name of the apartment's scene, without its folders.</summary>
	public string ShortName
	{
		get
		{
			string path = HeaderData?.scenePath;
			if (string.IsNullOrEmpty(path))
			{
				return string.Empty;
			}
			int slash = path.LastIndexOf('/');
			return slash < 0 ? path : path.Substring(slash + 1);
		}
	}

	private void Awake()
	{
		ServiceLocator.Instance.RegisterInstance(this);
	}

	private void OnDestroy()
	{
		ServiceLocator.Instance.UnregisterInstance(this);
	}

	public bool ApartmentOwnedByUser()
	{
		return HeaderData != null && Services.Ref.User.Exists && HeaderData.ownerId == Services.User.UserID.ToString();
	}

	public int GetRoomCount()
	{
		return HeaderData?.activeRooms == null ? 1 : Math.Max(1, HeaderData.activeRooms.Length);
	}

	public bool HasOnlyOneRoom()
	{
		return GetRoomCount() <= 1;
	}

	/// <summary>Shows one room of the apartment; an index out of the apartment's rooms is ignored.</summary>
	public void SetRoom(int roomIndex)
	{
		if (roomIndex < 0 || roomIndex >= GetRoomCount())
		{
			LogService.LogWarning("Apartment has no room " + roomIndex);
			return;
		}
		RoomIndex = roomIndex;
	}

	/// <summary>
	/// Hands the apartment's layout (as the area's "data" holds it) to the file handler, which
	/// places its objects and then calls the callback.
	/// </summary>
	public void SetZoneData(Dictionary<string, object> zoneData, ApartmentFileHandler.ApartmentLoadedCallback callback)
	{
		State = eApartmentState.Loading;
		if (sceneRoot != null)
		{
			m_Zones = sceneRoot.GetComponentsInChildren<ApartmentZone>(true);
			m_PaintableSurfaces = new List<PaintableSurface>(sceneRoot.GetComponentsInChildren<PaintableSurface>(true));
		}
		Services.ApartmentFileHandler.Set(m_Zones, m_PaintableSurfaces);
		Services.ApartmentFileHandler.LoadApartmentDataAsync(zoneData, callback).Forget();
	}

	/// <summary>Empties the zones before a fresh layout is placed; destroyObjects removes the placed objects.</summary>
	public void ClearZoneData(bool destroyObjects)
	{
		if (!destroyObjects)
		{
			return;
		}
		foreach (ApartmentZone zone in m_Zones)
		{
			Transform container = zone.ContainerTransform;
			for (int i = container.childCount - 1; i > -1; --i)
			{
				Destroy(container.GetChild(i).gameObject);
			}
		}
	}

	/// <summary>Takes the paint off every surface.</summary>
	public void ClearPaintableSurfaces()
	{
		foreach (PaintableSurface surface in m_PaintableSurfaces)
		{
			surface.Set(null, null, Color.white);
		}
	}

	/// <summary>
	/// The outcome of a join: an area entered is loaded (its header, what kind of place it is for
	/// the player (Main.AreaState), its scene, then its layout; OnFinishedLoading follows), a join
	/// that failed raises OnSFSEntryFailure.
	/// </summary>
	public void EnterArea(Area area, bool success)
	{
		if (!success || area == null)
		{
			OnSFSEntryFailure?.Invoke();
			return;
		}
		State = eApartmentState.Loading;
		AreaId = area.areaId;
		HeaderData = area.header;
		SouqaId = area.header?.ownerId;
		Services.Main.AreaState = ApartmentOwnedByUser() ? Main.eAreaState.Owned
			: string.IsNullOrEmpty(area.header?.ownerId) || area.header.accessLevel == GARRAREX.WebService.WebServices.eAreaAccessLevel.Public ? Main.eAreaState.Public
			: Main.eAreaState.Private;
		LoadScene(AreaAssetDef.FromScenePath(area.header?.scenePath, null), root => SetZoneData(area.layoutDict ?? new Dictionary<string, object>(), OnFinishLoad));
	}

	/// <summary>Ends a load: the apartment is idle again and OnFinishedLoading is raised.</summary>
	public void OnFinishLoad()
	{
		State = eApartmentState.Idle;
		OnFinishedLoading?.Invoke();
	}

	/// <summary>Scans the walkable graph of the scene again (after objects moved).</summary>
	public void RunPathFindingScan()
	{
		if (AstarPath.active != null)
		{
			AstarPath.active.Scan();
		}
	}
}
