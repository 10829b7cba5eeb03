using GARRAREX;
using UnityEngine;

/// <summary>
/// A placement zone of an apartment room: the furniture placed in it are the children of its
/// ContainerTransform, and the saved layout names the zone by GetName().
/// </summary>
public class ApartmentZone : MonoBehaviour
{
	[SerializeField] private int m_RoomIndex;
	[SerializeField] private Transform m_Container;
	[SerializeField] private int m_Capacity = 50;
	/// <summary>The zone's floor area, shown while placing; its collider is what objects are placed on.</summary>
	public GameObject m_HighlightZone;

	/// <summary>The parent of the objects placed in the zone.</summary>
	public Transform ContainerTransform => m_Container != null ? m_Container : transform;

	public string GetName()
	{
		return gameObject.name;
	}

	public int GetRoomIndex()
	{
		return m_RoomIndex;
	}

	/// <summary>How many objects the zone holds at most.</summary>
	public int Capacity => m_Capacity;

	/// <summary>How many objects are placed in the zone.</summary>
	public int ObjectCount
	{
		get
		{
			int count = 0;
			Transform container = ContainerTransform;
			for (int i = 0; i < container.childCount; ++i)
			{
				if (container.GetChild(i).GetComponent<PlacementObject>() != null)
				{
					++count;
				}
			}
			return count;
		}
	}

	/// <summary>The share of the room's capacity this zone's objects take.</summary>
	public float GetZoneCurrentBudgetPercent()
	{
		int capacity = 0;
		foreach (ApartmentZone zone in Services.Apartment.GetRoomZones(m_RoomIndex))
		{
			capacity += zone.Capacity;
		}
		return capacity <= 0 ? 0f : (float)ObjectCount / capacity;
	}

	/// <summary>Puts the object in the zone; false (and nothing changed) when the zone is full.</summary>
	public bool AddObject(PlacementObject placementObject)
	{
		if (placementObject.transform.parent != ContainerTransform && ObjectCount >= m_Capacity)
		{
			return false;
		}
		placementObject.transform.SetParent(ContainerTransform, true);
		placementObject.m_PlacementZone = this;
		return true;
	}
}
