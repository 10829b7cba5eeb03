using DG.Tweening;
using UnityEngine;

namespace GARRAREX.UI.Travel
{
	/// <summary>
	/// Slides a side bar in from the left, by its own width, each time the component is enabled.
	/// </summary>
	public class AnimateSideBar : MonoBehaviour
	{
		[SerializeField] private float m_Duration = 0.25f;

		private RectTransform m_Rect;
		private Vector2 m_HomePosition;
		private bool m_HomeKnown;

		private void OnEnable()
		{
			if (m_Rect == null)
			{
				m_Rect = transform as RectTransform;
				if (m_Rect == null)
				{
					return;
				}
			}

			// The position the bar was laid out at is where every slide ends.
			if (!m_HomeKnown)
			{
				m_HomePosition = m_Rect.anchoredPosition;
				m_HomeKnown = true;
			}

			m_Rect.DOKill(false);
			m_Rect.anchoredPosition = m_HomePosition - new Vector2(m_Rect.rect.width, 0f);
			m_Rect.DOAnchorPos(m_HomePosition, m_Duration).SetEase(Ease.OutQuad);
		}
	}
}
