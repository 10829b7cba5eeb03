using System;
using DG.Tweening;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// One page of the interaction selection panel: its cells show the items from startIdx to
	/// endIdx (inclusive); cells past endIdx are hidden. The panel slides and fades pages in and
	/// out as the player turns them. With prices shown the price-page cells are used (fewer per
	/// page), else the plain ones.
	/// </summary>
	public class InteractionSelectionGrid : MonoBehaviour
	{
		private const float ANIMATION_TIME = 0.25f;

		[SerializeField] private InteractionCell[] m_Cells = new InteractionCell[0];
		[SerializeField] private InteractionCell[] m_PriceCells = new InteractionCell[0];
		[SerializeField] private CanvasGroup m_CanvasGroup;

		private int m_StartIdx;
		private int m_EndIdx;
		private bool m_DisplayPrices;
		private Action<InteractionCell, int> m_CellInitialise;
		private Action<InteractionCell, int> m_CellSelectedState;

		private InteractionCell[] ActiveCells => m_DisplayPrices && m_PriceCells.Length > 0 ? m_PriceCells : m_Cells;

		public void Setup(int startIdx, int endIdx, bool displayPrices, Action<InteractionCell, int> cellInitialise, Action<InteractionCell, int> cellSelectedState)
		{
			m_StartIdx = startIdx;
			m_EndIdx = endIdx;
			m_DisplayPrices = displayPrices;
			m_CellInitialise = cellInitialise;
			m_CellSelectedState = cellSelectedState;
		}

		public void InitialiseCells()
		{
			foreach (InteractionCell cell in m_DisplayPrices ? m_Cells : m_PriceCells)
			{
				if (cell != null && Array.IndexOf(ActiveCells, cell) < 0)
				{
					cell.gameObject.SetActive(false);
				}
			}
			InteractionCell[] cells = ActiveCells;
			for (int i = 0; i < cells.Length; i++)
			{
				int idx = m_StartIdx + i;
				bool used = idx <= m_EndIdx;
				cells[i].gameObject.SetActive(used);
				if (used)
				{
					m_CellInitialise?.Invoke(cells[i], idx);
				}
			}
		}

		public void RefreshSelectedState()
		{
			InteractionCell[] cells = ActiveCells;
			for (int i = 0; i < cells.Length && m_StartIdx + i <= m_EndIdx; i++)
			{
				m_CellSelectedState?.Invoke(cells[i], m_StartIdx + i);
			}
		}

		public void SetPosition(float x)
		{
			RectTransform rect = (RectTransform)transform;
			rect.DOKill();
			rect.anchoredPosition = new Vector2(x, rect.anchoredPosition.y);
		}

		/// <summary>Slides the page to x; onComplete is called when it is there.</summary>
		public void Animate(float x, Action onComplete)
		{
			RectTransform rect = (RectTransform)transform;
			rect.DOKill();
			rect.DOAnchorPosX(x, ANIMATION_TIME).OnComplete(() => onComplete?.Invoke());
		}

		public void Fade(bool fadeIn)
		{
			if (m_CanvasGroup == null)
			{
				return;
			}
			m_CanvasGroup.DOKill();
			m_CanvasGroup.alpha = fadeIn ? 0f : 1f;
			m_CanvasGroup.DOFade(fadeIn ? 1f : 0f, ANIMATION_TIME);
		}
	}
}
