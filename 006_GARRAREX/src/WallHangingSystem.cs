using System.Collections.Generic;
using GARRAREX;
using UnityEngine;

/// <summary>
/// The wall hangings of the apartment: the scene's wall nodes by room, whether their markers
/// show, and the camera that frames a node while a hanging is chosen for it.
/// </summary>
public class WallHangingSystem : MonoBehaviour
{
	public static WallHangingSystem Instance { get; private set; }

	[SerializeField] private Camera m_WallHangingCamera;

	public Camera WallHangingCamera => m_WallHangingCamera;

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

	private static WallNode[] AllNodes()
	{
		Apartment apartment = Services.Ref.Apartment.Exists ? Services.Apartment : null;
		return apartment != null && apartment.sceneRoot != null
			? apartment.sceneRoot.GetComponentsInChildren<WallNode>(true)
			: new WallNode[0];
	}

	/// <summary>The wall nodes of one room, in scene order.</summary>
	public static List<WallNode> GetRoomWallNodes(int roomIndex)
	{
		List<WallNode> nodes = new List<WallNode>();
		foreach (WallNode node in AllNodes())
		{
			if (node.RoomIndex == roomIndex)
			{
				nodes.Add(node);
			}
		}
		return nodes;
	}

	/// <summary>Shows or hides the nodes' markers (their own renderers, not the hangings on them).</summary>
	public static void SetNodeVisibility(bool visible)
	{
		foreach (WallNode node in AllNodes())
		{
			Renderer marker = node.GetComponent<Renderer>();
			if (marker != null)
			{
				marker.enabled = visible;
			}
		}
	}
}
