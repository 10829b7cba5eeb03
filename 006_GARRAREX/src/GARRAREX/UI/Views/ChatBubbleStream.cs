using System;
using System.Collections.Generic;
using GARRAREX.Chat;
using UnityEngine;

namespace GARRAREX.UI.Views
{
	/// <summary>
	/// The chat bubbles over one speaker's head: the newest at the bottom, older ones pushed up,
	/// each gone after a while or when more than MaxBubbles are shown. A stream in a group gets
	/// extra space under some bubbles (AddSpace) so the bubbles of nearby speakers stay level.
	/// </summary>
	public class ChatBubbleStream : MonoBehaviour
	{
		private const int MaxBubbles = 3;
		private const float BubbleLifetime = 10.0f;
		private const float BubbleSpacing = 8.0f;

		/// <summary>
		/// One bubble on show, with the space reserved under it for the group.
		/// </summary>
		public class ActiveBubble
		{
			public ChatBubble Bubble;
			public ChatData Data;
			public float Space;
			public float ShownAt;

			public DateTime ReceivedTime => Data != null ? Data.ReceivedTime : DateTime.MinValue;
			public float Height => Bubble != null ? Bubble.Height + BubbleSpacing : 0.0f;
		}

		[SerializeField] private ChatBubble m_BubblePrefab = null;
		[SerializeField] private RectTransform m_Content = null;

		/// <summary>Newest first.</summary>
		private readonly List<ActiveBubble> m_Bubbles = new List<ActiveBubble>(MaxBubbles + 1);
		private Color? m_Colour;

		public string TargetID { get; private set; }
		public Transform TargetTrans { get; private set; }
		public ActionController Controller { get; private set; }

		private RectTransform Rect => (RectTransform)transform;

		public void Init(string userId, ActionController controller, Transform headBone)
		{
			ClearBubbles();
			TargetID = userId;
			Controller = controller;
			TargetTrans = headBone;
			m_Colour = null;
		}

		private void Update()
		{
			// Bubbles older than their lifetime go, oldest first.
			bool removed = false;
			for (int i = m_Bubbles.Count - 1; i >= 0; i--)
			{
				if (Time.time - m_Bubbles[i].ShownAt > BubbleLifetime)
				{
					RemoveAt(i);
					removed = true;
				}
			}
			if (removed)
			{
				UpdateBubblePosY();
			}
		}

		public void SetActive(bool active)
		{
			if (gameObject.activeSelf != active)
			{
				gameObject.SetActive(active);
			}
		}

		public void UpdatePosition(Vector2 position)
		{
			Rect.anchoredPosition = position;
		}

		public ChatBubble AddMessage(ChatData data)
		{
			if (m_Colour.HasValue)
			{
				data.Colour = m_Colour;
			}

			ChatBubble bubble = Instantiate(m_BubblePrefab, m_Content != null ? m_Content : Rect);
			bubble.Setup(data);
			data.Displayed = true;
			m_Bubbles.Insert(0, new ActiveBubble { Bubble = bubble, Data = data, ShownAt = Time.time });

			while (m_Bubbles.Count > MaxBubbles)
			{
				RemoveAt(m_Bubbles.Count - 1);
			}
			UpdateBubblePosY();
			return bubble;
		}

		/// <summary>
		/// Stacks the bubbles from the bottom: each one sits on the one under it, raised by the
		/// space reserved under it.
		/// </summary>
		public void UpdateBubblePosY()
		{
			float y = 0.0f;
			for (int i = 0; i < m_Bubbles.Count; i++)
			{
				ActiveBubble active = m_Bubbles[i];
				y += active.Space;
				if (active.Bubble != null)
				{
					RectTransform rect = (RectTransform)active.Bubble.transform;
					rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, y);
				}
				y += active.Height;
			}
		}

		public ActiveBubble GetActiveChatBubble(int index)
		{
			return index >= 0 && index < m_Bubbles.Count ? m_Bubbles[index] : null;
		}

		public void AddSpace(int index, float height)
		{
			if (index >= 0 && index < m_Bubbles.Count)
			{
				m_Bubbles[index].Space += height;
			}
		}

		public void ClearSpace()
		{
			for (int i = 0; i < m_Bubbles.Count; i++)
			{
				m_Bubbles[i].Space = 0.0f;
			}
		}

		public void ClearBubbles()
		{
			for (int i = m_Bubbles.Count - 1; i >= 0; i--)
			{
				RemoveAt(i);
			}
		}

		/// <summary>
		/// The speaker's chat colour, for the bubbles on show and those to come.
		/// </summary>
		public void SetBubbleColour(Color colour)
		{
			m_Colour = colour;
			for (int i = 0; i < m_Bubbles.Count; i++)
			{
				ActiveBubble active = m_Bubbles[i];
				if (active.Bubble != null && active.Data != null)
				{
					active.Data.Colour = colour;
					active.Bubble.Setup(active.Data);
				}
			}
		}

		private void RemoveAt(int index)
		{
			ActiveBubble active = m_Bubbles[index];
			m_Bubbles.RemoveAt(index);
			if (active.Bubble != null)
			{
				Destroy(active.Bubble.gameObject);
			}
		}
	}
}
