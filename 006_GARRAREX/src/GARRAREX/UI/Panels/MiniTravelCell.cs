using System;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// One place in the mini travel list: its name, thumbnail and corner flag, and a mark when it
	/// is the one picked. A press is passed to OnPressedEvent.
	/// </summary>
	public class MiniTravelCell : EnhancedScrollerCellView
	{
		/// <summary>What a cell shows.</summary>
		public class CellData
		{
			public string Name;
			public string Type;
			public string ThumbnailUrl;
			public string CornerIconUrl;
			public Color CornerColor = Color.clear;
		}

		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtName = null;
		[SerializeField] private GARRAREXImage m_ImgThumbnail = null;
		[SerializeField] private GARRAREXImage m_ImgCornerIcon = null;
		[SerializeField] private Image m_ImgCorner = null;
		[SerializeField] private GameObject m_Selected = null;

		public Action<MiniTravelCell> OnPressedEvent;

		public CellData Data { get; private set; }

		public void Setup(CellData data)
		{
			Data = data;
			m_TxtName.text = data.Name;
			if (!string.IsNullOrEmpty(data.ThumbnailUrl))
			{
				m_ImgThumbnail.LoadImage(data.ThumbnailUrl);
			}
			bool hasCorner = !string.IsNullOrEmpty(data.CornerIconUrl);
			m_ImgCorner.gameObject.SetActive(hasCorner);
			if (hasCorner)
			{
				m_ImgCorner.color = data.CornerColor;
				m_ImgCornerIcon.LoadImage(data.CornerIconUrl);
			}
		}

		public void Select(bool selected)
		{
			m_Selected.SetActive(selected);
		}

		/// <summary>The cell's button calls this.</summary>
		public void OnPressed()
		{
			OnPressedEvent?.Invoke(this);
		}
	}
}
