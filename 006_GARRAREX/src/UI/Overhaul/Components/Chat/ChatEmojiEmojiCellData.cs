/*
 * Grid and scroller cell data for one emoji name; OnClicked passes that name to OnPressed and does
 * nothing when no handler is set.
 */
using System;
using GARRAREX.UI;
using UnityEngine;

namespace UI.Overhaul.Components.Chat
{
	public class ChatEmojiEmojiCellData : iGridCellInformation, iEnhancedScrollerCellInformation
	{
		public string CellIdentifier { get; set; }
		public Vector2 GridCellSize { get; set; }
		public int GridSpan { get; set; }

		public string Name { get; private set; }
		public Action<string> OnPressed;

		public ChatEmojiEmojiCellData(string name)
		{
			Name = name;
		}
		
		public void OnClicked() => OnPressed?.Invoke(Name);
	}
}
