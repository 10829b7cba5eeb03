using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// Turns a drag over this object into a TouchKit swipe: each drag is judged by SwipeRecognizer
	/// (made on Start, when SwipeRecognizerReadyEventHandler is raised so the owner can set its
	/// boundary), and a recognised swipe is sent up the hierarchy as DragSlidePressCallback.
	/// </summary>
	public class UIDragPressTK : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		private const string SWIPE_MESSAGE = "DragSlidePressCallback";

		[SerializeField] private TKSwipeDirection m_Directions = TKSwipeDirection.Horizontal;
		[SerializeField] private float m_MinimumDistanceCm = 1f;

		private Vector2 m_DragStart;
		private float m_DragStartTime;

		public TKSwipeRecognizer SwipeRecognizer { get; private set; }

		public event Action SwipeRecognizerReadyEventHandler;

		private void Start()
		{
			SwipeRecognizer = new TKSwipeRecognizer(m_Directions, m_MinimumDistanceCm);
			SwipeRecognizer.gestureRecognizedEvent += OnSwipeRecognized;
			SwipeRecognizerReadyEventHandler?.Invoke();
		}

		private void OnDestroy()
		{
			if (SwipeRecognizer != null)
			{
				SwipeRecognizer.gestureRecognizedEvent -= OnSwipeRecognized;
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			m_DragStart = eventData.pressPosition;
			m_DragStartTime = Time.unscaledTime;
		}

		public void OnDrag(PointerEventData eventData)
		{
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			SwipeRecognizer?.Recognize(m_DragStart, eventData.position, Time.unscaledTime - m_DragStartTime);
		}

		private void OnSwipeRecognized(TKSwipeRecognizer recognizer)
		{
			SendMessageUpwards(SWIPE_MESSAGE, recognizer, SendMessageOptions.DontRequireReceiver);
		}
	}
}
