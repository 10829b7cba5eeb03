/*
 * Category tab for an emoji picker: Setup stores the category name and icon and applies the
 * selected look, and OnSelected reports that stored name back through the handler given to Setup.
 */
using System;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX.Utils.Extensions;

namespace UI.Overhaul.Components.Chat
{
	public class ChatCell_EmojiCategory : MonoBehaviour
	{
		[SerializeField] private GARRAREXImage m_Image;
		[SerializeField] private GameObject m_Underline;

		private Sprite m_icon;
		private string m_Name;
		
		public event Action<string> OnPressed;

		/// <summary>
		/// Assigning OnPressed replaces any earlier handler rather than adding to it, so a reused
		/// tab reports only to its latest caller.
		/// </summary>
		public void Setup(string name, bool selected, Sprite image, Action<string> clickDelegate)
		{
			m_Name = name;
			m_icon = image;
			m_Image.sprite = m_icon;
			OnPressed = clickDelegate;
			SetActive(selected);
		}

		public void SetActive(bool active)
		{
			if (active)
			{
				m_Underline.SetActive(true);
				m_Image.color = new Color32(0, 255, 150, 255);
			}
			else
			{
				m_Underline.SetActive(false);
				m_Image.color = Color.white;
			}
		}

		public void OnSelected()
		{
			OnPressed.AttemptInvoke(m_Name);
		}
	}
}
