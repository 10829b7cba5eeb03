using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The room nodes of the loaded scene: found by kind, shown or hidden (seating nodes follow the
/// player's setting), switched on or off together (editing a room switches them off).
/// </summary>
public class NodeManager : MonoBehaviour
{
	private bool m_Hidden;

	/// <summary>The scene's node manager is the game's while it lives.</summary>
	private void Awake()
	{
		GARRAREX.ServiceLocator.Instance.RegisterInstance(this);
	}

	private void OnDestroy()
	{
		GARRAREX.ServiceLocator.Instance.UnregisterInstance(this);
	}

	/// <summary>The scene's active nodes of that kind.</summary>
	public List<RoomNode> GetNodes(NodeType lType)
	{
		var result = new List<RoomNode>();
		foreach (RoomNode node in FindObjectsOfType<RoomNode>())
		{
			if (node.m_Type == lType)
				result.Add(node);
		}
		return result;
	}

	/// <summary>Hides or shows the seating nodes; other nodes are never shown.</summary>
	public void HideNodes(bool lHide)
	{
		m_Hidden = lHide;
		foreach (RoomNode node in FindObjectsOfType<RoomNode>(true))
		{
			if (node.m_Type == NodeType.Seat)
				node.SetHidden(lHide);
		}
	}

	/// <summary>Switches every node of the scene on or off; nodes switched on keep the hidden state.</summary>
	public void SetAllNodesActive(bool lActive)
	{
		foreach (RoomNode node in FindObjectsOfType<RoomNode>(true))
		{
			node.gameObject.SetActive(lActive);
			if (lActive && node.m_Type == NodeType.Seat)
				node.SetHidden(m_Hidden);
		}
	}
}
