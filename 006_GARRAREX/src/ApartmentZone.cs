using UnityEngine;

/// <summary>
/// A placement zone of an apartment room: the furniture placed in it are the children of its
/// ContainerTransform, and the saved layout names the zone by GetName().
/// </summary>
public class ApartmentZone : MonoBehaviour
{
	[SerializeField] private int m_RoomIndex;
	[SerializeField] private Transform m_Container;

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
}
