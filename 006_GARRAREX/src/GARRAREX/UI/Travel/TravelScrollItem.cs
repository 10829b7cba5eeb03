/*
 * Base cell view for travel lists. SetupScrollItem clears the previous UI, caches the
 * GARRAREXButton on the same GameObject and sets the highlight. It then stores the select and
 * double-tap callbacks and the data, and calls SetupUI so subclasses can draw their content.
 * SelectCell and DoubleTap report back through those callbacks, and CleanUI also runs when the
 * object is destroyed.
 */
using System;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using UnityEngine;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI.Travel
{
	public abstract class TravelScrollItem : EnhancedScrollerCellView
	{
		[SerializeField]
		private GameObject m_SelectHighlight;

		private Action<TravelScrollItem> m_OnCellSelected;
		private Action m_OnCellDoubleTap;

		protected TravelInfoDataObject m_ItemData;

		public GARRAREXButton SelectedButton { get; private set; }
		public TravelInfoDataObject ItemData { get { return m_ItemData; } }
		private void OnDestroy()
		{
			CleanUI();
		}

		public virtual void SetupScrollItem(TravelInfoDataObject data, Action<TravelScrollItem> selectedCallback, Action doubleTapCallback, bool isSelected)
		{
			// CleanUI runs before m_ItemData is replaced, so a subclass override still sees the
			// old data while tearing down.
			CleanUI();
			SelectedButton = gameObject.GetComponent<GARRAREXButton>();
			ToggleSelected(isSelected);
			m_OnCellSelected = selectedCallback;
			m_OnCellDoubleTap = doubleTapCallback;
			m_ItemData = data;
			SetupUI();
		}

		public T GetAs<T>() where T : TravelScrollItem
		{
			// Returns null when this cell is not a T.
			return this as T;
		}

		public void SelectCell()
		{
			m_OnCellSelected.AttemptInvoke(this);
		}

		public void DoubleTap()
		{
			m_OnCellDoubleTap.AttemptInvoke();
		}

		public virtual void ToggleSelected(bool state)
		{
			m_SelectHighlight.SetActive(state);
		}

		protected virtual void SetupUI()
		{
		}

		public virtual void CleanUI()
		{
		}
	}
}
