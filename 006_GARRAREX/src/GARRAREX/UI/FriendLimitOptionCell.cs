/*
 * A scroller cell that reports its Index through CellPressedEventHandler a tenth of a second after
 * being pressed, and ignores further presses while that delay is pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX.UI.Components;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI
{
	public class FriendLimitOptionCell : EnhancedScrollerCellView
	{
		public GARRAREXTextMeshProUGUI OptionText;
		public GARRAREXImage PipImage;
		public GARRAREXButton Button;
		public Sprite SelectedSprite;
		public Sprite DeselectedSprite;
		public int Index;

		public event System.Action<int> CellPressedEventHandler;
		Coroutine m_PressDelay;

		public void OnCellPressed()
		{
			if (m_PressDelay == null)
			{
				m_PressDelay = StartCoroutine(PressDelay());
			}
		}

		public IEnumerator PressDelay()
		{
			yield return new WaitForSeconds(0.1f);
			CellPressedEventHandler.AttemptInvoke(Index);
			m_PressDelay = null;
		}

		void OnDisable()
		{
			// Deactivation stops the coroutine before it clears the handle, so resetting it here
			// keeps later presses working.
			m_PressDelay = null;
		}
	}
}
