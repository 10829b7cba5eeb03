using UnityEngine;

/// <summary>
/// A place on an apartment wall where a wall hanging goes: the hanging is a child of the node,
/// and the room index says which room's wall it is on.
/// </summary>
public class WallNode : MonoBehaviour
{
	[SerializeField] private int m_RoomIndex;

	public int RoomIndex => m_RoomIndex;
}
