using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
using Temp;
using UnityEngine;

/// <summary>
/// The wall hangings of the apartment: the scene's wall nodes by room, whether their markers
/// show, the camera that frames a node while a hanging is chosen for it, and hanging an item on
/// a node (it is placed in the node's room's first zone, at the node, replacing what hung there).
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

	/// <summary>Loads the item and hangs it on node, taking down whatever hung there.</summary>
	public void Hang(ShopItem item, WallNode node)
	{
		List<ApartmentZone> zones = Services.Apartment.GetRoomZones(node.RoomIndex);
		if (item == null || zones.Count == 0)
		{
			return;
		}
		string url = Globals.DataURL(ZString.Concat(item.BundlePathAsString, item.BundleName, item.BundleExtensionAsString));
		Services.ResourceManager.Get<AssetBundle>(url, ResourceOptions.Default().SetVersion(item.FileVersion).SetAllChannelMask(), (Future<AssetBundle> result) =>
		{
			AssetBundle bundle = result.IsSuccess ? result.Get() : null;
			GameObject asset = bundle != null ? bundle.LoadAsset<GameObject>("mainAsset") : null;
			if (asset == null || node == null)
			{
				LogService.LogWarning(ZString.Format("WallHangingSystem: could not load wall hanging {0}", item.ID));
				return;
			}

			foreach (PlacementObject placed in Services.Apartment.GetPlacedObjects())
			{
				if (placed.IsWallHanging() && (placed.transform.position - node.transform.position).sqrMagnitude < 0.01f)
				{
					placed.gameObject.SetActive(false);
					Destroy(placed.gameObject);
				}
			}

			GameObject hanging = Instantiate(asset, node.transform.position, node.transform.rotation);
			hanging.name = bundle.name;
			ItemInformation.AddItemInformationComponentFinalised(ItemInformation.Type.WallHanging, hanging);
			PlacementObject placementObject = hanging.AddComponent<PlacementObject>();
			placementObject.GeneratePlacementItemFromTransform(item);
			if (!placementObject.Init(item, AnimatedItemData.GetItemAnimationData(bundle), zones[0], false) || !zones[0].AddObject(placementObject))
			{
				hanging.SetActive(false);
				Destroy(hanging);
				return;
			}
			PlacementSystem.MarkAsEdited();
		});
	}
}
