using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// A button that also reads swipes: a press that moves less than SwipeThreshold before it is
	/// released is a press; one that moves further is a swipe in its main direction.
	/// </summary>
	public class SwipeButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
	{
		[SerializeField] private float m_SwipeThreshold = 50f;

		private Vector2 m_PressPosition;
		private bool m_Pressed;
		private bool m_Interactable = true;

		public Action OnPressed;
		public Action OnSwipeUp;
		public Action OnSwipeDown;
		public Action OnSwipeLeft;
		public Action OnSwipeRight;

		/// <summary>
		/// True while a press has moved far enough to count as a swipe.
		/// </summary>
		public bool IsSwiping { get; private set; }

		public void ToggleInteractable(bool interactable)
		{
			m_Interactable = interactable;
			if (!interactable)
			{
				m_Pressed = false;
				IsSwiping = false;
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if (!m_Interactable)
			{
				return;
			}

			m_Pressed = true;
			IsSwiping = false;
			m_PressPosition = eventData.position;
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (m_Pressed && (eventData.position - m_PressPosition).magnitude >= m_SwipeThreshold)
			{
				IsSwiping = true;
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (!m_Pressed)
			{
				return;
			}

			m_Pressed = false;
			Vector2 delta = eventData.position - m_PressPosition;
			if (!IsSwiping && delta.magnitude < m_SwipeThreshold)
			{
				OnPressed?.Invoke();
				return;
			}

			IsSwiping = false;
			if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
			{
				(delta.x > 0f ? OnSwipeRight : OnSwipeLeft)?.Invoke();
			}
			else
			{
				(delta.y > 0f ? OnSwipeUp : OnSwipeDown)?.Invoke();
			}
		}
	}
}
