using UnityEngine;

/// <summary>The kinds of node a room's scene places: where avatars enter, move between rooms, sit.</summary>
public enum NodeType
{
	Entry,
	Transition,
	Seat,
}

/// <summary>
/// A point of a room's scene that avatars use (see NodeType). Its renderers show the node in the
/// room; hiding it keeps the node working but unseen.
/// </summary>
public class RoomNode : MonoBehaviour
{
	public NodeType m_Type = NodeType.Seat;

	public bool IsHidden { get; private set; }

	public void SetHidden(bool lHidden)
	{
		IsHidden = lHidden;
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
			renderer.enabled = !lHidden;
	}
}
