using System;
using UnityEngine;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// Raises OnSizeChanged whenever the size of this object's RectTransform changes (the canvas
	/// follows the screen, so on the UI canvas this tells of screen resizes).
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class ResizeNotifier : MonoBehaviour
	{
		public event Action OnSizeChanged;

		private RectTransform m_RectTrans;
		private Vector2 m_LastSize;

		private void Awake()
		{
			m_RectTrans = GetComponent<RectTransform>();
			m_LastSize = m_RectTrans.rect.size;
		}

		private void OnRectTransformDimensionsChange()
		{
			CheckSize();
		}

		private void LateUpdate()
		{
			CheckSize();
		}

		private void CheckSize()
		{
			if (m_RectTrans == null)
			{
				return;
			}

			Vector2 size = m_RectTrans.rect.size;
			if (size != m_LastSize)
			{
				m_LastSize = size;
				OnSizeChanged?.Invoke();
			}
		}
	}
}
