using UnityEngine;

namespace GARRAREX.UI.Popup
{
	/// <summary>
	/// Base of the top, body and bottom sections of Panel_Popup. Panel_Popup instantiates the view
	/// its data names, calls Setup with the data and passes on the panel's show, hide and destroy
	/// steps; it lays the sections out by their Height.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class PopupComponentView : MonoBehaviour
	{
		protected PopupData m_Data;

		private RectTransform m_CachedRect;

		protected RectTransform CachedRect
		{
			get
			{
				if (m_CachedRect == null)
				{
					m_CachedRect = GetComponent<RectTransform>();
				}

				return m_CachedRect;
			}
		}

		public float Height => CachedRect.sizeDelta.y;

		public virtual void Setup(PopupData data)
		{
			m_Data = data;
		}

		public void SetHeight(float height)
		{
			Vector2 size = CachedRect.sizeDelta;
			size.y = height;
			CachedRect.sizeDelta = size;
		}

		public void SetAnchoredPositionY(float y)
		{
			Vector2 position = CachedRect.anchoredPosition;
			position.y = y;
			CachedRect.anchoredPosition = position;
		}

		public virtual void OnBeforeShow(bool showAnimation) { }

		public virtual void OnAfterShow(bool showAnimation) { }

		public virtual void OnBeforeHide() { }

		public virtual void OnAfterHide() { }

		public virtual void OnBeforeDestroy() { }

		/// <summary>
		/// Runs a button's callback and, when the data says so, closes the popup.
		/// </summary>
		protected void Press(System.Action callback)
		{
			PopupData data = m_Data;
			callback?.Invoke();
			if (data != null && data.AutoDismiss)
			{
				data.Dismiss();
			}
		}
	}
}
