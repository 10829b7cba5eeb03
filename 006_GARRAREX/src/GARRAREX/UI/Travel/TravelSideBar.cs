using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;

namespace GARRAREX.UI.Travel
{
	/// <summary>
	/// Scroller delegate for the side list; every cell has the fixed height m_CellSize.
	/// </summary>
	public class TravelSideBar : MonoBehaviour, IEnhancedScrollerDelegate
	{
		[SerializeField]
		protected EnhancedScroller m_EnhancedScroller;
	    [SerializeField]
	    private float m_CellSize = 144;

	    [Header("Optional")]
		[SerializeField]
		private GameObject m_TxtTitleParent;
		[SerializeField]
		private EnhancedScrollerCellView m_Cell;
		/// <summary>
		/// Must be set before data loads. It fills each cell, and without it cells are returned
		/// unfilled.
		/// </summary>
		public Action<TravelScrollItem, int, TravelInfoDataObject> m_CellHandling;

		private List<TravelInfoDataObject> m_Data;
		private GARRAREXTextMeshProUGUI m_TxtTitle;

		void Awake()
		{
			if (m_TxtTitleParent != null)
			{
				var temp = m_TxtTitleParent.GetComponent<GARRAREXTextMeshProUGUI>();
				if (temp == null)
				{
					temp = m_TxtTitleParent.GetComponentInChildren<GARRAREXTextMeshProUGUI>();
				}
				m_TxtTitle = temp;
			}
		}

		/// <summary>
		/// A null list is treated as empty. The view returns to the top after every initialise.
		/// </summary>
		public void Initialise(List<TravelInfoDataObject> data)
		{
			if (data != null)
			{
				m_Data = data;
			}
			else
			{
				m_Data = new List<TravelInfoDataObject>();
			}
			Refresh();
			m_EnhancedScroller.ScrollPosition = 0;
		}

		public void Refresh()
		{
			m_EnhancedScroller.Delegate = this;
			// 0 reloads with the view scrolled to the start.
			m_EnhancedScroller.ReloadData(0);
		}

		public void ScrollToCellFromIndex(int index)
		{
			m_EnhancedScroller.JumpToDataIndex(index);
		}

		/// <summary>
		/// Scrolls only when the selection falls outside the visible cells minus one at each edge.
		/// For example, with cells 3 to 8 visible, indices 4 to 7 do not move, 2 jumps to the top
		/// and 9 jumps with the offset.
		/// </summary>
		public void ScrollWithSelection(int index)
		{
			//196 is the number of pixels along the y-axis to move to allow both the cell above and below to be seen
			// cell size = 144
			// 144*2 = 288
			// -3.9% in unity = 196(rounded down) pixels
			// 196+288 = 484

			// the cell above and below to be visible
			int startIndex = m_EnhancedScroller.StartCellViewIndex + 1;
			int endIndex = m_EnhancedScroller.EndCellViewIndex - 1;

			if (index < startIndex)
			{
	            //	Scroll top dont need the offset
	            m_EnhancedScroller.JumpToDataIndex(index);
			} else if (index > endIndex)
			{
	            //	Scroll bottom offset means we can see the next cell
	            m_EnhancedScroller.JumpToDataIndex(index, 0, -3.9f);
			}

		}

		public void SetTitleText(string text)
		{
			if (m_TxtTitle != null)
			{
				m_TxtTitle.text = text;
			}
		}


		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			// The cell prefab must derive from TravelScrollItem, or the handler receives null.
			TravelScrollItem cellView = scroller.GetCellView(m_Cell) as TravelScrollItem;
			m_CellHandling.AttemptInvoke(cellView, dataIndex, m_Data[dataIndex] );
			return cellView;
		}

		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			return m_CellSize;
		}

		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			return m_Data.Count;
		}
	}
}
