using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
	/// <summary>
	/// Base of the cells a GARRAREXScrollListController lays out. CellIdentifier names the prefab
	/// (recycled cells are kept per prefab); the handler that shows the cell sets its data index and
	/// itself as ParentHandler, then UpdateCell fills the cell from its data.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class GARRAREXAbstractScrollCell : MonoBehaviour
	{
		[SerializeField] private string m_CellIdentifier;

		private RectTransform m_CachedTransform;

		public string CellIdentifier
		{
			get => string.IsNullOrEmpty(m_CellIdentifier) ? name : m_CellIdentifier;
			set => m_CellIdentifier = value;
		}

		/// <summary>
		/// The id of this instance: its prefab id and the cell id it was made for.
		/// </summary>
		public string CellID { get; set; }

		private int m_DataIndex;

		/// <summary>
		/// Index of the cell's data in the whole list.
		/// </summary>
		public int DataIndex
		{
			get => m_DataIndex;
			set
			{
				if (m_DataIndex != value)
				{
					m_DataIndex = value;
					DataIndexChanged = true;
				}
			}
		}

		/// <summary>
		/// Set when DataIndex moves to another item, so the layout refreshes the cell; cleared when
		/// the cell is recycled.
		/// </summary>
		public bool DataIndexChanged { get; set; }

		/// <summary>
		/// Index of the cell's data within its handler.
		/// </summary>
		public int LocalDataIndex => ParentHandler != null ? DataIndex - ParentHandler.StartDataIndex : DataIndex;

		public GARRAREXScrollViewHandler ParentHandler { get; set; }

		public RectTransform CachedTransform
		{
			get
			{
				if (m_CachedTransform == null)
				{
					m_CachedTransform = GetComponent<RectTransform>();
				}

				return m_CachedTransform;
			}
		}

		public abstract void UpdateCell(object cellData);

		/// <summary>
		/// Called as the cell goes back to its pool.
		/// </summary>
		public virtual void OnRecycle()
		{
			DataIndexChanged = false;
		}
	}
}
