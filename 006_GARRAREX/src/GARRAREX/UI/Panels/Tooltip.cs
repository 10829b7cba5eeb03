using System;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// Base of the small panels that point at a target (a button or a cell): SetPosition places the
	/// tooltip below the target when it fits, above it otherwise, kept inside its parent, and tells
	/// the subclass which way it points through Flip. A press outside the tooltip calls OnClose.
	/// </summary>
	public abstract class Tooltip : Panel
	{
		/// <summary>
		/// Which way the tooltip points at its target: Up when it sits below the target.
		/// </summary>
		protected enum eDirection
		{
			Up,
			Down,
			Left,
			Right,
		}

		/// <summary>
		/// Called when the player presses outside the tooltip; the spawner closes it from here.
		/// </summary>
		public Action OnClose;

		protected RectTransform m_Rect;

		/// <summary>
		/// The target's centre in the tooltip's parent space (relative to the parent's centre).
		/// </summary>
		protected Vector2 m_TargetPos;

		protected override void Awake()
		{
			base.Awake();
			m_Rect = GetComponent<RectTransform>();
		}

		protected virtual float GetHeight()
		{
			return m_Rect.rect.height;
		}

		public virtual void SetPosition(RectTransform rect)
		{
			RectTransform parent = m_Rect.parent as RectTransform;
			if (rect == null || parent == null)
			{
				return;
			}

			Vector3[] corners = new Vector3[4];
			rect.GetWorldCorners(corners);
			Vector3 bottom = parent.InverseTransformPoint((corners[0] + corners[3]) * 0.5f);
			Vector3 top = parent.InverseTransformPoint((corners[1] + corners[2]) * 0.5f);
			Rect bounds = parent.rect;
			m_TargetPos = new Vector2(bottom.x, (bottom.y + top.y) * 0.5f) - bounds.center;

			float height = GetHeight();
			float width = m_Rect.rect.width;
			float halfBoundsHeight = bounds.height * 0.5f;
			float halfBoundsWidth = bounds.width * 0.5f;

			m_Rect.anchorMin = m_Rect.anchorMax = new Vector2(0.5f, 0.5f);
			m_Rect.pivot = new Vector2(0.5f, 0.5f);

			float belowY = bottom.y - bounds.center.y - height * 0.5f;
			eDirection direction;
			float y;
			if (belowY - height * 0.5f >= -halfBoundsHeight)
			{
				direction = eDirection.Up;
				y = belowY;
			}
			else
			{
				direction = eDirection.Down;
				y = top.y - bounds.center.y + height * 0.5f;
			}

			float x = Mathf.Clamp(m_TargetPos.x, -halfBoundsWidth + width * 0.5f, halfBoundsWidth - width * 0.5f);
			m_Rect.anchoredPosition = new Vector2(x, y);
			Flip(direction);
		}

		protected virtual void Flip(eDirection direction) { }

		protected virtual void Update()
		{
			if (OnClose != null && Input.GetMouseButtonDown(0) &&
				!RectTransformUtility.RectangleContainsScreenPoint(m_Rect, Input.mousePosition, Services.UIManager.UICamera))
			{
				OnClose();
			}
		}
	}
}
