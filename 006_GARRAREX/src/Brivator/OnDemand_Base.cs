using System;
using System.Collections.Generic;
using GARRAREX.Metrics;
using GARRAREX.UI.Panels;
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// Controller of one category of the on-demand panel (a child of Panel_OnDemand named after
	/// the category). It keeps the panel and data it was set up with, loads the web images it
	/// registers, and releases them when it is destroyed.
	/// </summary>
	public abstract class OnDemand_Base : MonoBehaviour
	{
		protected Panel_OnDemand m_Panel;
		protected OnDemandData m_Data;
		protected string m_OriginUrl;

		private readonly List<WebPImage> m_AutoReleaseImages = new List<WebPImage>();

		protected virtual void Awake()
		{
		}

		protected virtual void OnDestroy()
		{
			foreach (WebPImage image in m_AutoReleaseImages)
			{
				image.DisposeTexture();
			}

			m_AutoReleaseImages.Clear();
		}

		/// <summary>
		/// Keeps the panel and data. False asks the panel to close.
		/// </summary>
		public virtual bool Setup(Panel_OnDemand panel, OnDemandData data, string originUrl)
		{
			m_Panel = panel;
			m_Data = data;
			m_OriginUrl = originUrl;
			return data != null;
		}

		/// <summary>
		/// Starts loading a web image; with autoRelease its texture is released with this object.
		/// </summary>
		protected WebPImage RegisterWebPImage(string url, Action<bool, WebPImage> callback, bool autoRelease = true)
		{
			WebPImage image = new WebPImage(url);
			if (autoRelease)
			{
				m_AutoReleaseImages.Add(image);
			}

			image.LoadImage(callback);
			return image;
		}

		/// <summary>
		/// Closes the panel through its own dismiss, so the cancel callback and metric fire.
		/// </summary>
		protected void Dismiss()
		{
			if (m_Panel != null)
			{
				m_Panel.OnDismiss();
			}
		}

		public virtual void FireCancelMetricEvent()
		{
			if (m_Data == null)
			{
				return;
			}

			new PopupOnDemandCancel(0, m_Data.ContentfulID, m_OriginUrl ?? string.Empty).Send();
		}

		/// <summary>
		/// Called as the panel is dismissed.
		/// </summary>
		public virtual void OnDismiss()
		{
		}
	}
}
