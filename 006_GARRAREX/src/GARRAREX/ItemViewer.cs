using System;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The stage a shop item or net actor is looked at on (Main.ItemViewer): it holds one item,
	/// scales it to fit given bounds and back, centres it on the stage, and lays the floor and grid
	/// under it. The wall and floor preview models are what furniture is shown against.
	/// </summary>
	public partial class ItemViewer : MonoBehaviour
	{
		public enum ItemViewerState
		{
			NotActive,
			Active,
		}

		[SerializeField] private GameObject m_WallPreviewModel;
		[SerializeField] private GameObject m_FloorPreviewModel;
		[SerializeField] private Transform m_Floor;
		[SerializeField] private Transform m_Grid;

		private GameObject m_Item;
		private Transform m_ItemParent;
		private Vector3 m_ItemScale = Vector3.one;
		private ItemViewerState m_State = ItemViewerState.NotActive;

		public event Action<ItemViewerState> OnItemViewerStateChangedEvent;

		/// <summary>Told the information of each item put on the stage.</summary>
		public event Action<Temp.ItemInformation> OnItemChangedEvent;

		/// <summary>Plays the net actor sequences of the item on the stage (the one among the stage's objects).</summary>
		public NetActorSequencePlayer NetActorSequencePlayer => GetComponentInChildren<NetActorSequencePlayer>(true);

		public GameObject WallPreviewModel => m_WallPreviewModel;
		public GameObject FloorPreviewModel => m_FloorPreviewModel;
		public GameObject Item => m_Item;
		public ItemViewerState State => m_State;

		/// <summary>Puts the item on the stage (keepParent: it stays where it is in the hierarchy).</summary>
		public void AssignItem(GameObject item, bool keepParent)
		{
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

		/// <summary>Scales the item evenly so that it fills the bounds' largest side.</summary>
		public void ScaleToFitBoundsGolem(Bounds bounds)
		{
			if (m_Item == null)
			{
				return;
			}
			Vector3 size = GetItemBounds().size;
			float largest = Mathf.Max(size.x, Mathf.Max(size.y, size.z));
			float target = Mathf.Max(bounds.size.x, Mathf.Max(bounds.size.y, bounds.size.z));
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

		/// <summary>Sizes the floor under the item to the bounds' footprint.</summary>
		public void GenerateVertexAlphaFloor(Bounds bounds)
		{
			if (m_Floor == null)
			{
				return;
			}
			m_Floor.gameObject.SetActive(true);
			m_Floor.position = transform.position;
			m_Floor.localScale = new Vector3(bounds.size.x, 1f, bounds.size.z);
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
			if (m_Item != null)
			{
				m_Item.transform.localScale = m_ItemScale;
				if (m_Item.transform.parent == transform)
				{
					m_Item.transform.SetParent(m_ItemParent, false);
				}
			}
			m_Item = null;
			m_ItemParent = null;
			if (m_Floor != null)
			{
				m_Floor.gameObject.SetActive(false);
			}
			SetState(ItemViewerState.NotActive);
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
