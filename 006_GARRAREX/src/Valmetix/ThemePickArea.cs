/*
 * Reports where a pointer presses or drags inside this RectTransform as normalised coordinates
 * through Picked.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Valmetix
{
	public sealed class ThemePickArea : MonoBehaviour, IPointerDownHandler, IDragHandler
	{
		public Action<Vector2> Picked;

		public void OnPointerDown(PointerEventData eventData) { Report(eventData); }
		public void OnDrag(PointerEventData eventData) { Report(eventData); }

		void Report(PointerEventData eventData)
		{
			RectTransform area = (RectTransform)transform;
			Vector2 local;
			// Reports nothing when the screen point cannot be projected onto the rectangle.
			if (RectTransformUtility.ScreenPointToLocalPointInRectangle(area, eventData.position, eventData.pressEventCamera, out local))
			{
				Rect rect = area.rect;
				// InverseLerp clamps the result, so drags past an edge give 0 or 1. The centre
				// gives (0.5, 0.5).
				Picked?.Invoke(new Vector2(Mathf.InverseLerp(rect.xMin, rect.xMax, local.x), Mathf.InverseLerp(rect.yMin, rect.yMax, local.y)));
			}
		}
	}
}
