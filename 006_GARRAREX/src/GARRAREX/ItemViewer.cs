using System;
using System.Collections;
using Cysharp.Text;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
using GARRAREX.Utils.Extensions;
using Inventory.Interfaces;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The stage a shop item or net actor is looked at on (Main.ItemViewer): it holds one item,
	/// scales it to fit given bounds and back, centres it on the stage, and lays the floor and grid
	/// under it. The wall and floor preview models are what furniture is shown against. ShowItem
	/// loads a shop item's bundle onto the stage; ShowGolemItem builds a golem item through the
	/// sequence player.
	/// </summary>
	public class ItemViewer : MonoBehaviour
	{
		public enum ItemViewerState
		{
			NotActive,
			Active,
		}

		/// <summary>Seconds the item takes to slide onto the stage.</summary>
		private const float EnterTime = 0.25f;

		[SerializeField] private ItemPreviewModel m_WallPreviewModel;
		[SerializeField] private ItemPreviewModel m_FloorPreviewModel;
		[SerializeField] private Transform m_Floor;
		[SerializeField] private Transform m_Grid;
		[SerializeField] private Transform m_CameraTarget;
		[SerializeField] private GameObject m_AnimatedChar;
		[SerializeField] private float m_EnterDistance = 2f;

		private GameObject m_Item;
		private Transform m_ItemParent;
		private Vector3 m_ItemScale = Vector3.one;
		private ItemViewerState m_State = ItemViewerState.NotActive;
		private Future<AssetBundle> m_ResourceRequest;
		private Coroutine m_LoadCoroutine;
		private Coroutine m_EnterCoroutine;
		private int m_LoadVersion;
		private bool m_OwnsItem;

		public event Action<ItemViewerState> OnItemViewerStateChangedEvent;

		/// <summary>Told the information of each item put on the stage.</summary>
		public event Action<Temp.ItemInformation> OnItemChangedEvent;

		/// <summary>Plays the net actor sequences of the item on the stage (the one among the stage's objects).</summary>
		public NetActorSequencePlayer NetActorSequencePlayer => GetComponentInChildren<NetActorSequencePlayer>(true);

		public ItemPreviewModel WallPreviewModel => m_WallPreviewModel;
		public ItemPreviewModel FloorPreviewModel => m_FloorPreviewModel;
		public GameObject Item => m_Item;
		public ItemViewerState State => m_State;

		/// <summary>The avatar that shows how an animated item is used (sits on the chair, …).</summary>
		public GameObject AnimatedChar => m_AnimatedChar;

		/// <summary>
		/// Loads the item's bundle and puts its "mainAsset" on the stage (walls and floors as a
		/// tinted preview model), sliding in from the left or the right; the callback is told the
		/// item, the new object and the bundle. A failed load puts nothing on the stage and the
		/// callback is not called. A newer ShowItem or Cleanup drops an older load.
		/// </summary>
		public void ShowItem(ShopItem item, bool enterFromLeft, Action<IInventoryItem, GameObject, AssetBundle> callback)
		{
			Cleanup();
			if (item == null)
			{
				return;
			}
			// The stage shows what it loads: the shop's petkin path (State_ShopItemViewer.OnPetkinItemSelected) calls this with it off.
			gameObject.SetActive(true);
			m_LoadCoroutine = StartCoroutine(LoadItemCoroutine(item, enterFromLeft, callback, ++m_LoadVersion));
		}

		/// <summary>
		/// Builds a golem item through the stage's sequence player: a golem with preview sequences
		/// is framed by the player as it plays them, a plain model is put on the stage here; the
		/// callback gets no bundle.
		/// </summary>
		public void ShowGolemItem(ShopItem item, bool enterFromLeft, Action<IInventoryItem, GameObject, AssetBundle> callback)
		{
			Cleanup();
			NetActorSequencePlayer player = NetActorSequencePlayer;
			if (item == null || player == null)
			{
				return;
			}
			player.Cleanup();
			int version = ++m_LoadVersion;
			player.CreateShopItem(item, model =>
			{
				if (version != m_LoadVersion || model == null)
				{
					return;
				}
				// A golem with preview sequences is framed by the player as each sequence plays;
				// a plain model is put on the stage here.
				if (player.SequenceInfos.Count == 0)
				{
					AssignItem(model, true);
					m_OwnsItem = true;
					RecentreItem();
					GenerateVertexAlphaFloor(null);
					AlignGrid();
					Enter(enterFromLeft);
				}
				callback?.Invoke(item, model, null);
			});
		}

		/// <summary>Progress of the bundle load of the last ShowItem, from 0 to 1 (1 when there is none).</summary>
		public float GetResourceRequestProgress()
		{
			if (m_ResourceRequest == null || m_ResourceRequest.IsDone)
			{
				return 1f;
			}
			return Mathf.Clamp01(m_ResourceRequest.Progress);
		}

		/// <summary>Puts the camera target back at the centre of the item (or of the stage when empty).</summary>
		public void RefreshCameraOffset()
		{
			if (m_CameraTarget == null)
			{
				return;
			}
			m_CameraTarget.position = m_Item != null ? GetItemBounds().center : transform.position;
		}

		/// <summary>Plays one interaction: the avatar's animation on AnimatedChar and the item's own.</summary>
		public void PlayAnimatedItem(AnimatedItemData.Interaction interaction)
		{
			if (interaction == null)
			{
				return;
			}
			if (m_AnimatedChar != null && !string.IsNullOrEmpty(interaction.AvatarAnim))
			{
				m_AnimatedChar.SetActive(true);
				Animator charAnimator = m_AnimatedChar.GetComponentInChildren<Animator>(true);
				if (charAnimator != null)
				{
					charAnimator.Play(interaction.AvatarAnim);
				}
			}
			if (m_Item != null && !string.IsNullOrEmpty(interaction.ItemAnim))
			{
				Animator itemAnimator = m_Item.GetComponentInChildren<Animator>(true);
				if (itemAnimator != null)
				{
					itemAnimator.Play(interaction.ItemAnim);
				}
			}
		}

		/// <summary>Tints every material of the item on the stage with the colour.</summary>
		public void UpdateTintableColour(Color32 colour)
		{
			if (m_Item == null)
			{
				return;
			}
			Renderer[] renderers = m_Item.GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < renderers.Length; i++)
			{
				Material[] materials = renderers[i].materials;
				for (int j = 0; j < materials.Length; j++)
				{
					materials[j].color = colour;
				}
			}
		}

		/// <summary>Puts the item on the stage (keepParent: it stays where it is in the hierarchy).</summary>
		public void AssignItem(GameObject item, bool keepParent)
		{
			// An object the viewer made itself is destroyed when another takes its place.
			if (m_OwnsItem && m_Item != null && m_Item != item)
			{
				Destroy(m_Item);
			}
			m_OwnsItem = false;
			m_Item = item;
			m_ItemParent = item.transform.parent;
			m_ItemScale = item.transform.localScale;
			if (!keepParent)
			{
				item.transform.SetParent(transform, false);
			}
			SetState(ItemViewerState.Active);
			OnItemChangedEvent?.Invoke(item.GetComponent<Temp.ItemInformation>());
		}

		/// <summary>Gives the item back its own scale.</summary>
		public void UnscaleToFit()
		{
			if (m_Item != null)
			{
				m_Item.transform.localScale = m_ItemScale;
			}
		}

		/// <summary>Scales the item evenly so that it fills the bounds' largest side (no bounds: unchanged).</summary>
		public void ScaleToFitBoundsGolem(Bounds? bounds)
		{
			if (m_Item == null || !bounds.HasValue)
			{
				return;
			}
			Vector3 size = GetItemBounds().size;
			float largest = Mathf.Max(size.x, Mathf.Max(size.y, size.z));
			float target = Mathf.Max(bounds.Value.size.x, Mathf.Max(bounds.Value.size.y, bounds.Value.size.z));
			if (largest > 0f && target > 0f)
			{
				m_Item.transform.localScale = m_Item.transform.localScale * (target / largest);
			}
		}

		/// <summary>Moves the item so that its bounds stand centred on the stage, its base on the floor.</summary>
		public void RecentreItem()
		{
			if (m_Item == null)
			{
				return;
			}
			Bounds bounds = GetItemBounds();
			Vector3 offset = transform.position - new Vector3(bounds.center.x, bounds.min.y, bounds.center.z);
			m_Item.transform.position += offset;
		}

		/// <summary>Sizes the floor under the item to the bounds' footprint (no bounds: the item's own).</summary>
		public void GenerateVertexAlphaFloor(Bounds? bounds)
		{
			if (m_Floor == null || (!bounds.HasValue && m_Item == null))
			{
				return;
			}
			Bounds footprint = bounds ?? GetItemBounds();
			m_Floor.gameObject.SetActive(true);
			m_Floor.position = transform.position;
			m_Floor.localScale = new Vector3(footprint.size.x, 1f, footprint.size.z);
		}

		/// <summary>Puts the grid at the base of the item.</summary>
		public void AlignGrid()
		{
			if (m_Grid == null || m_Item == null)
			{
				return;
			}
			m_Grid.position = new Vector3(m_Grid.position.x, GetItemBounds().min.y, m_Grid.position.z);
		}

		/// <summary>Takes the item off the stage (back to where it was) and empties it.</summary>
		public void Cleanup()
		{
			m_LoadVersion++;
			if (m_LoadCoroutine != null)
			{
				StopCoroutine(m_LoadCoroutine);
				m_LoadCoroutine = null;
			}
			if (m_EnterCoroutine != null)
			{
				StopCoroutine(m_EnterCoroutine);
				m_EnterCoroutine = null;
			}
			m_ResourceRequest = null;
			if (m_AnimatedChar != null)
			{
				m_AnimatedChar.SetActive(false);
			}
			if (m_Item != null && m_OwnsItem)
			{
				Destroy(m_Item);
			}
			else if (m_Item != null)
			{
				m_Item.transform.localScale = m_ItemScale;
				if (m_Item.transform.parent == transform)
				{
					m_Item.transform.SetParent(m_ItemParent, false);
				}
			}
			m_Item = null;
			m_OwnsItem = false;
			m_ItemParent = null;
			if (m_Floor != null)
			{
				m_Floor.gameObject.SetActive(false);
			}
			SetState(ItemViewerState.NotActive);
		}

		private IEnumerator LoadItemCoroutine(ShopItem item, bool enterFromLeft, Action<IInventoryItem, GameObject, AssetBundle> callback, int version)
		{
			// Path, name and extension are joined with no separator, as the bundle paths end with
			// their own slash.
			string bundlePath = Globals.DataURL(ZString.Format("{0}{1}{2}", item.BundlePathAsString, item.BundleName, item.BundleExtensionAsString), true);
			m_ResourceRequest = Services.ResourceManager.Get<AssetBundle>(bundlePath, ResourceOptions.Default().SetAllChannelMask().SetVersion(item.FileVersion).SetReadMode(ResourceOptions.ReadMode.CDN));
			while (!m_ResourceRequest.IsDone)
			{
				yield return null;
			}

			AssetBundle bundle = m_ResourceRequest.IsSuccess ? m_ResourceRequest.Get() : null;
			if (bundle == null)
			{
				LogService.LogError(ZString.Format("ItemViewer - failed to load the bundle of {0}: {1}", item.ID, m_ResourceRequest.GetFailure()));
				m_LoadCoroutine = null;
				yield break;
			}

			AssetBundleRequest assetRequest = bundle.LoadAssetAsync("mainAsset");
			yield return assetRequest;
			if (version != m_LoadVersion)
			{
				yield break;
			}

			GameObject model = null;
			Temp.ItemInformation.Type type = Temp.ItemInformation.Type.Furniture;
			switch (item.CategoryAsString)
			{
				case "walls":
				case "Walls":
					model = CreatePreviewModel(m_WallPreviewModel, item, assetRequest.asset as Texture2D);
					type = Temp.ItemInformation.Type.Wall;
					break;
				case "floors":
				case "Floors":
					model = CreatePreviewModel(m_FloorPreviewModel, item, assetRequest.asset as Texture2D);
					type = Temp.ItemInformation.Type.Floor;
					break;
				default:
					if (assetRequest.asset is GameObject prefab)
					{
						model = Instantiate(prefab);
					}
					break;
			}
			m_LoadCoroutine = null;
			if (model == null)
			{
				LogService.LogError(ZString.Format("ItemViewer - the bundle of {0} has no usable mainAsset", item.ID));
				yield break;
			}

			// The item's information, as the apartment gives each piece it places: the viewer's state reads it when the item changes.
			Temp.ItemInformation.AddItemInformationComponent(type, model).Finalise(model.GetComponentsInChildren<AudioSource>(true).Length > 0);
			AssignItem(model, false);
			m_OwnsItem = true;
			RecentreItem();
			GenerateVertexAlphaFloor(null);
			AlignGrid();
			RefreshCameraOffset();
			Enter(enterFromLeft);
			callback?.Invoke(item, model, bundle);
		}

		/// <summary>A copy of the preview model wearing the mask tinted with the item's default colour.</summary>
		private static GameObject CreatePreviewModel(ItemPreviewModel previewModel, ShopItem item, Texture2D mask)
		{
			if (previewModel == null || mask == null)
			{
				return null;
			}
			var texture = new Texture2D(256, 256, TextureFormat.RGB24, true);
			texture.MultiplyMaskColor(item.DefaultColor, mask);
			ItemPreviewModel preview = Instantiate(previewModel);
			preview.Texture = texture;
			return preview.gameObject;
		}

		/// <summary>Slides the item from one side of the stage to where it stands.</summary>
		private void Enter(bool fromLeft)
		{
			if (m_Item == null)
			{
				return;
			}
			if (m_EnterCoroutine != null)
			{
				StopCoroutine(m_EnterCoroutine);
			}
			m_EnterCoroutine = StartCoroutine(EnterCoroutine(m_Item.transform, fromLeft ? -m_EnterDistance : m_EnterDistance));
		}

		private IEnumerator EnterCoroutine(Transform item, float offset)
		{
			Vector3 end = item.position;
			Vector3 start = end + transform.right * offset;
			for (float time = 0f; time < EnterTime && item != null; time += Time.deltaTime)
			{
				item.position = Vector3.Lerp(start, end, time / EnterTime);
				yield return null;
			}
			if (item != null)
			{
				item.position = end;
			}
			m_EnterCoroutine = null;
		}

		private Bounds GetItemBounds()
		{
			Renderer[] renderers = m_Item.GetComponentsInChildren<Renderer>();
			if (renderers.Length == 0)
			{
				return new Bounds(m_Item.transform.position, Vector3.zero);
			}
			Bounds bounds = renderers[0].bounds;
			for (int i = 1; i < renderers.Length; i++)
			{
				bounds.Encapsulate(renderers[i].bounds);
			}
			return bounds;
		}

		private void SetState(ItemViewerState state)
		{
			if (m_State == state)
			{
				return;
			}
			m_State = state;
			OnItemViewerStateChangedEvent?.Invoke(state);
		}
	}
}
