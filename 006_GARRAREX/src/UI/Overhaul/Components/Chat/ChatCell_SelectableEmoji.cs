/*
 * Scroller cell that shows one emoji string and, when selected, passes that same displayed string
 * to the handler given in SetChatData.
 */
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using System;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX.Utils.Extensions;

namespace UI.Overhaul.Components.Chat
{
	public class ChatCell_SelectableEmoji : EnhancedScrollerCellView
	{
		[SerializeField] private GARRAREXTextMeshProUGUI m_Text;
		[SerializeField] private LayoutElement m_LayoutElement;

		public event Action<string> OnPressed;
		
		public void SetChatData(string emoji, Action<string> clickDelegate, Vector2 gridSize)
		{
			OnPressed = clickDelegate;
			
			// Font size follows the grid cell width, so the emoji scales with the cell.
			m_Text.fontSize = gridSize.x;
			m_Text.text = emoji;
		}
		
		public void OnSelected()
		{
            OnPressed.AttemptInvoke(m_Text.text);
		}
	}
}
