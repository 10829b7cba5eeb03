using System;
using GARRAREX.Chat;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// The page listing the reactions to one chat line. Its return button goes back to the page
	/// that opened it through OnReturnPanel.
	/// </summary>
	public class UIChatReactionList : MonoBehaviour
	{
		[SerializeField] private Sprite m_IconSprite;

		private ChatData m_Data;

		public Action OnReturnPanel;
		public Sprite IconSprite => m_IconSprite;
		public ChatData Data => m_Data;

		public void Initialise(ChatData data)
		{
			m_Data = data;
		}

		public void OnBtnReturn()
		{
			OnReturnPanel.AttemptInvoke();
		}
	}
}
