using System;
using System.Collections.Generic;
using Brivator.UI.Panels.Components;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The live HUD's drawer: a stack of pages (the front page's buttons, moods, animations, …) shown
	/// in one content area, and how far the drawer is pulled out.
	/// </summary>
	public partial class LiveDrawerController : MonoBehaviour
	{
		public enum ePage
		{
			None,
			Front,
			Mood,
			Animation,
			DanceItemPicker,
			Interaction,
			HideAvakin,
			Alert,
		}

		public enum eExpandState
		{
			/// <summary>Pulled in, only its tab shows.</summary>
			Hidden,
			/// <summary>Moved off the screen entirely.</summary>
			OffScreen,
			Expanded,
		}

		/// <summary>
		/// What a drawer page's state gets from the drawer: a way to switch the content (or icon) area
		/// to a view of a given type, and what back does.
		/// </summary>
		public class StateData
		{
			public Func<Type, LiveDrawerView> ChangeContentViewEvent;
			public Func<Type, LiveDrawerView> ChangeIconViewEvent;
			public Action OnBackPressedEvent;
		}

		private class Page
		{
			public ePage Id;
			public Action OnBack;
			/// <summary>The page's state, entered while the page is on top.</summary>
			public State State;
		}

		[SerializeField] private Transform m_ContentArea;
		[SerializeField] private Transform m_IconArea;
		[SerializeField] private GameObject m_SideIcon;

		private readonly List<Page> m_Pages = new List<Page>();
		private eExpandState m_ExpandState = eExpandState.Hidden;
		private bool m_ShowSideIcon = true;

		/// <summary>Raised when the drawer starts moving to another expand state.</summary>
		public event Action<eExpandState> OnBeginTranslateEvent;

		/// <summary>Raised when the icon area should be laid out again (side bar items came or went).</summary>
		public event Action OnIconAreaRefresh;

		public ePage CurrentPage => m_Pages.Count > 0 ? m_Pages[m_Pages.Count - 1].Id : ePage.None;
		public eExpandState ExpandState => m_ExpandState;

		public bool ShowSideIcon
		{
			get { return m_ShowSideIcon; }
			set
			{
				m_ShowSideIcon = value;
				if (m_SideIcon != null)
				{
					m_SideIcon.SetActive(value);
				}
			}
		}

		/// <summary>
		/// Opens page on top of the others. onBack runs when back is pressed on it; with
		/// replaceSame, a page of the same kind already open is taken out first.
		/// </summary>
		public void Push(ePage page, eExpandState expandState, Action onBack, bool replaceSame)
		{
			if (replaceSame)
			{
				RemovePages(p => p.Id == page);
			}
			SuspendTop();
			var added = new Page { Id = page, OnBack = onBack };
			m_Pages.Add(added);
			Snap(expandState);
			EnterPage(added);
		}

		/// <summary>Closes the top page; the drawer stays as it is.</summary>
		public void Pop()
		{
			Pop(m_ExpandState, null);
		}

		/// <summary>Closes the top page, moves the drawer to expandState, then calls onComplete.</summary>
		public void Pop(eExpandState expandState, Action onComplete)
		{
			PopImmediate(expandState, onComplete);
		}

		/// <summary>Closes the top page without the drawer's move being waited for.</summary>
		public void PopImmediate(eExpandState expandState, Action onComplete)
		{
			if (m_Pages.Count > 0)
			{
				Page top = m_Pages[m_Pages.Count - 1];
				RemovePages(p => p == top);
				ResumeTop();
			}
			Snap(expandState);
			onComplete?.Invoke();
		}

		/// <summary>Closes page wherever it is in the stack; the drawer moves only if it was on top.</summary>
		public void PopExact(ePage page, eExpandState expandState)
		{
			bool wasTop = CurrentPage == page;
			RemovePages(p => p.Id == page);
			if (wasTop)
			{
				ResumeTop();
				Snap(expandState);
			}
		}

		public void PopAll()
		{
			RemovePages(p => true);
		}

		/// <summary>Runs the back of the top page; false when no page is open.</summary>
		public bool Back()
		{
			if (m_Pages.Count == 0)
			{
				return false;
			}
			Page top = m_Pages[m_Pages.Count - 1];
			if (top.OnBack != null)
			{
				top.OnBack();
			}
			else
			{
				Pop();
			}
			return true;
		}

		/// <summary>Puts the drawer at expandState at once.</summary>
		public void Snap(eExpandState expandState)
		{
			if (m_ExpandState != expandState)
			{
				OnBeginTranslateEvent?.Invoke(expandState);
			}
			m_ExpandState = expandState;
		}

		public void RefreshIconArea()
		{
			OnIconAreaRefresh?.Invoke();
		}

		/// <summary>Shows the content area's view of type viewType (its first such child) and hides the others.</summary>
		public LiveDrawerView ChangeContentView(Type viewType)
		{
			return ChangeView(m_ContentArea, viewType);
		}

		/// <summary>As ChangeContentView, in the icon area.</summary>
		public LiveDrawerView ChangeIconView(Type viewType)
		{
			return ChangeView(m_IconArea, viewType);
		}

		private static LiveDrawerView ChangeView(Transform area, Type viewType)
		{
			if (area == null)
			{
				return null;
			}
			LiveDrawerView found = null;
			foreach (LiveDrawerView view in area.GetComponentsInChildren<LiveDrawerView>(true))
			{
				// Only the area's own views, not the cells inside them.
				if (view.transform.parent != area)
				{
					continue;
				}
				bool match = found == null && viewType.IsInstanceOfType(view);
				if (match)
				{
					found = view;
				}
				view.gameObject.SetActive(match);
			}
			return found;
		}
	}
}
