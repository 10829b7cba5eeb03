/*
 * Base settings page state that puts its page view on the settings panel when entered and keeps
 * the panel's title, nav buttons and back/exit handlers bound to itself while active. AttachData
 * supplies a push-state record carrying the panel, the page data and the callbacks used to change
 * page, pop or leave settings. OnEnter and OnResume do the same panel setup. OnExit destroys the
 * view while OnSuspend only hides it, and both deregister the back delegate and dismiss any popup.
 * AttachData must run before OnEnter, since OnEnter dereferences the panel without a null check.
 */
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using System;

namespace GARRAREX.UI.Settings
{
	/// <summary>
	/// Default class for a settings page, this is used to handles pages onEnter, exit etc
	/// </summary>
	public class PageState : State
	{
		protected State_Settings.PushStateData m_PushStateData;
		protected PageView m_PageView;

		protected Action<State_Settings.PushStateData> ChangePageStateEvent;
		protected Action PopCurrentStateEvent;

		/// <summary>
		/// Popup currently shown by this page, if any; DismissExistingPopup pops it from the UI
		/// manager and clears it so it is not popped twice.
		/// </summary>
		protected Panel_Popup m_Popup;
		/// <summary>
		/// Gets the settings panel.
		/// </summary>
		protected GARRAREX.UI.Panels.Panel_Settings Panel => m_PushStateData?.Panel;
		/// <summary>
		/// Gets the data of the page.
		/// </summary>
		protected PageData m_PageData => m_PushStateData?.PageData;
		/// <summary>
		/// Gets the type of the page view such as Video.
		/// </summary>
		protected virtual PageView.eType m_PageViewType { get => PageView.eType.NULL; }

		/// <summary>
		/// Id is the concrete subclass's type name, not "PageState".
		/// </summary>
		public PageState() => Id = GetType().Name;

		protected override void OnEnter()
		{
			m_PageView = Panel.PushView(m_PageViewType);
			// No view for this page type leaves nothing to show, so the state pops itself at once
			// and skips the panel setup.
			if(m_PageView == null)
			{
				PopCurrentState();
				return;
			}

			Panel.RefreshCanvases();

			if(m_PushStateData != null && m_PageData != null)
			{
				Panel.SetTitle(m_PageData.Title);
				Panel.SetSubTitle(m_PageData.SubTitle);
				AnimateNavButton();
				ToggleBackButton();
				ToggleCloseButton();
				// Assigning rather than adding replaces whichever page last owned the panel's back
				// and exit buttons.
				m_PushStateData.Panel.OnBackButtonPressedEvent = OnBackButtonPressed;
				m_PushStateData.Panel.OnExitButtonPressedEvent = OnExitButtonPressed;

				// The back delegate is keyed by the panel's game object, the same key OnExit and
				// OnSuspend deregister.
				Services.ApplicationBackHandler.RegisterBackDelegate(m_PushStateData.Panel.gameObject, OnBackButtonPressed);
			}
		}

		protected override void OnExit()
		{
			if(m_PageView != null)
			{
				UnityEngine.Object.Destroy(m_PageView.gameObject);
			}

			if(m_PushStateData != null)
			{
				Services.ApplicationBackHandler.DeregisterBackDelegate(m_PushStateData.Panel.gameObject);
			}

			DismissExistingPopup();
		}

		protected override void OnSuspend()
		{
			if(m_PageView != null)
			{
				// Hidden rather than destroyed, so OnResume can reactivate the same view with its
				// state intact.
				m_PageView.gameObject.SetActive(false);
			}

			if(m_PushStateData != null)
			{
				Services.ApplicationBackHandler.DeregisterBackDelegate(m_PushStateData.Panel.gameObject);
			}

			DismissExistingPopup();
		}

		protected override void OnResume()
		{
			if(m_PageView != null)
			{
				m_PageView.gameObject.SetActive(true);
			}

			// Repeats the OnEnter setup because a page pushed above may have rebound the panel's
			// title, buttons and handlers.
			if(m_PushStateData != null && m_PageData != null)
			{
				Panel.SetTitle(m_PageData.Title);
				Panel.SetSubTitle(m_PageData.SubTitle);
				AnimateNavButton();
				ToggleBackButton();
				ToggleCloseButton();
				m_PushStateData.Panel.OnBackButtonPressedEvent = OnBackButtonPressed;
				m_PushStateData.Panel.OnExitButtonPressedEvent = OnExitButtonPressed;

				Services.ApplicationBackHandler.RegisterBackDelegate(m_PushStateData.Panel.gameObject, OnBackButtonPressed);
			}
		}

		public override void AttachData(object obj)
		{
			base.AttachData(obj);
			// A null argument keeps any earlier push data; a non-null object of another type sets
			// it to null through the as cast.
			if(obj != null)
			{
				m_PushStateData = obj as State_Settings.PushStateData;
			}
		}

		protected virtual void OnBackButtonPressed() => PopCurrentState();

		protected virtual void OnExitButtonPressed() => ExitSettings();

		protected virtual void ChangePageState(State_Settings.PushStateData data) => m_PushStateData?.ChangePageState.AttemptInvoke(data);
		protected virtual void ChangePageState(State_Settings.ePage page) => m_PushStateData?.ChangePageState.AttemptInvoke(new State_Settings.PushStateData(page));
		protected virtual void PopCurrentState() => m_PushStateData?.PopCurrentState.AttemptInvoke();


		protected void DismissExistingPopup()
		{
			if(m_Popup != null)
			{
				Services.UIManager.Pop(m_Popup);
				m_Popup = null;
			}
		}

		protected virtual void ExitSettings() => m_PushStateData?.ExitSettings.AttemptInvoke();

		private void ToggleBackButton() => m_PushStateData.Panel.ToggleNavBarAndBackButton(m_PageData.ShowBackButton);

		private void ToggleCloseButton() => m_PushStateData.Panel.SetCloseButton(m_PageData.HasTab);

		private void AnimateNavButton()
		{
			// Only tabbed pages have a nav button to focus.
			if(m_PageData.HasTab)
			{
				m_PushStateData.Panel.SetFocusedNavButton(m_PageData.Page);
			}
		}
	}
}
