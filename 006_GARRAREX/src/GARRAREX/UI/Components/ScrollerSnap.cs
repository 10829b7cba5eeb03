using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// Ticks as a snapping scroller (a date carousel's column) passes from one cell to the next:
	/// CellSize is the reciprocal of a cell's height, so the content's offset times CellSize counts
	/// the cells scrolled; each new cell plays the tick when EnableAudio is set.
	/// </summary>
	public class ScrollerSnap : MonoBehaviour
	{
		[SerializeField]
		private ScrollRect m_ScrollRect;
		[SerializeField]
		private AudioSource m_TickAudio;

		public bool EnableAudio { get; set; } = true;
		public float CellSize { get; set; } = 0.01f;

		private int m_CurrentCell;

		private void OnEnable()
		{
			if (m_ScrollRect != null)
			{
				m_CurrentCell = CellIndex();
				m_ScrollRect.onValueChanged.AddListener(OnScrolled);
			}
		}

		private void OnDisable()
		{
			if (m_ScrollRect != null)
			{
				m_ScrollRect.onValueChanged.RemoveListener(OnScrolled);
			}
		}

		private void OnScrolled(Vector2 value)
		{
			int cell = CellIndex();
			if (cell == m_CurrentCell)
				return;

			m_CurrentCell = cell;
			if (EnableAudio && m_TickAudio != null)
			{
				m_TickAudio.Play();
			}
		}

		private int CellIndex()
		{
			RectTransform content = m_ScrollRect.content;
			return content == null ? 0 : Mathf.RoundToInt(content.anchoredPosition.y * CellSize);
		}
	}
}
