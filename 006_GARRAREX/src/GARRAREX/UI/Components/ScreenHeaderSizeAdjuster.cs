using System;
using UnityEngine;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// A screen's title header that is as wide as its title (and icon) plus padding. Whenever its
	/// width changes it reports the new width through OnResized, so the panel can lay out what sits
	/// beside the header.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class ScreenHeaderSizeAdjuster : MonoBehaviour
	{
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
		[SerializeField] private GARRAREXImage m_ImgIcon;
		[SerializeField] private float m_Padding = 60f;
		[SerializeField] private float m_IconSpacing = 10f;
		[SerializeField] private float m_MinWidth;

		public Action<float> OnResized;

		private RectTransform m_RectTrans;
		private bool m_Dirty;

		private RectTransform RectTrans => m_RectTrans != null ? m_RectTrans : (m_RectTrans = GetComponent<RectTransform>());

		/// <summary>
		/// Sets the title; the header is resized at the end of the frame, or at once with updateNow.
		/// </summary>
		public void SetText(string text, bool updateNow = false)
		{
			m_TxtTitle.text = text ?? string.Empty;
			m_Dirty = true;
			if (updateNow)
			{
				UpdateSize();
			}
		}

		/// <summary>
		/// Shows the icon before the title; null hides it.
		/// </summary>
		public void SetIcon(Sprite icon)
		{
			m_ImgIcon.sprite = icon;
			m_ImgIcon.gameObject.SetActive(icon != null);
			m_Dirty = true;
		}

		public void UpdateSize()
		{
			m_Dirty = false;
			float width = m_Padding + m_TxtTitle.preferredWidth;
			if (m_ImgIcon != null && m_ImgIcon.gameObject.activeSelf)
			{
				width += m_ImgIcon.rectTransform.rect.width + m_IconSpacing;
			}

			width = Mathf.Max(width, m_MinWidth);
			Vector2 size = RectTrans.sizeDelta;
			if (!Mathf.Approximately(size.x, width))
			{
				size.x = width;
				RectTrans.sizeDelta = size;
				OnResized?.Invoke(width);
			}
		}

		private void LateUpdate()
		{
			if (m_Dirty)
			{
				UpdateSize();
			}
		}
	}
}
