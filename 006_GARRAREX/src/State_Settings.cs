using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Settings;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;

/// <summary>
/// The settings screen. It owns Panel_Settings, builds a nav button for each tab page, and runs
/// the pages (PageState subclasses) on its own state machine: a tab replaces every page, any other
/// page is pushed above the current one and pops back to it.
/// </summary>
public class State_Settings : GameStateWithStateMachine
{
	/// <summary>
	/// Every page the settings screen can show. The Tab_ pages have a nav button; the names are
	/// also the keys of the "RestrictedPages" configuration.
	/// </summary>
	public enum ePage
	{
		Tab_General,
		Tab_Account,
		Tab_Audio,
		Tab_PushNotifications,
		Tab_Controls,
		Tab_Credits,

		Controls_Shortcuts,
		Controls_Keyboard,
		Controls_Mouse,

		Valmetix_ChatSettings,
		Valmetix_KnownLanguages,
		Valmetix_Theme,

		Scroller_Languages,
		Scroller_CameraMode,
		Scroller_Resolution,
		Scroller_QualityPC,
		Scroller_ScreenModePC,

		Form_ChangeEmail,
		Form_ChangePassword,
		Form_LinkEmailAddress,
		ResetFriendCode,
		LegalText_TermsAndConditions,
		LegalText_PrivacyPolicy,
		GDPR,
		AccountDelete,
		PrivacySettings,
	}

	/// <summary>
	/// What a page state is pushed with: the page, its data and panel, and the actions through
	/// which it changes page, pops itself or leaves the settings.
	/// </summary>
	public class PushStateData
	{
		public ePage Page;
		/// <summary>
		/// Handed through to the page as it is, such as the callback a form calls on success.
		/// </summary>
		public object ExtraData;
		/// <summary>
		/// Pushes a new page even when a page of the same kind is already on the stack.
		/// </summary>
		public bool AlwaysPush;

		public Panel_Settings Panel;
		public PageData PageData;
		public Action<PushStateData> ChangePageState;
		public Action PopCurrentState;
		public Action ExitSettings;

		public PushStateData(ePage page, object extraData = null, bool alwaysPush = false)
		{
			Page = page;
			ExtraData = extraData;
			AlwaysPush = alwaysPush;
		}
	}

	private const float k_NavButtonHeight = 120f;

	private static readonly ePage[] s_Tabs =
	{
		ePage.Tab_General,
		ePage.Tab_Account,
		ePage.Tab_Audio,
		ePage.Tab_PushNotifications,
		ePage.Tab_Controls,
		ePage.Tab_Credits,
	};

	private Panel_Settings m_Panel;
	private ePage m_StartPage = ePage.Tab_General;
	private object m_StartExtraData;
	private int m_LastMinute = -1;

	public State_Settings()
	{
		Id = GetType().Name;
	}

	/// <summary>
	/// An ePage or a PushStateData opens that page first; anything else opens the general tab.
	/// </summary>
	public override void AttachData(object obj)
	{
		if (obj is ePage page)
		{
			m_StartPage = page;
			m_StartExtraData = null;
		}
		else if (obj is PushStateData data)
		{
			m_StartPage = data.Page;
			m_StartExtraData = data.ExtraData;
		}
	}

	protected override void OnEnter()
	{
		base.OnEnter();

		// Pages are rebuilt on every visit so they show the current settings.
		PageDataFactory.UnloadAll();

		m_Panel = Services.UIManager.Push<Panel_Settings>();
		m_Panel.OnNavButtonPressedEvent = OnNavButtonPressed;
		m_Panel.OnChangeLogPressedEvent = OnChangeLogPressed;
		m_Panel.InitNavBar(k_NavButtonHeight);

		int index = 0;
		foreach (ePage tab in s_Tabs)
		{
			// A tab the configuration restricts has no data and gets no button.
			if (PageDataFactory.GetPageData(tab) == null)
			{
				continue;
			}

			m_Panel.GenerateNavButton(new NavButtonData
			{
				Id = tab.ToString(),
				Page = tab,
				SpriteURL = "Settings/" + tab,
				SelectedSpriteURL = "Settings/" + tab + "_Selected",
			}, index++, k_NavButtonHeight);
		}

		m_Panel.RefreshNavButtons(k_NavButtonHeight);
		UpdateTime();

		ChangePage(new PushStateData(m_StartPage, m_StartExtraData));
	}

	protected override void OnExit()
	{
		// The pages pop first, so their views and back handlers go before the panel.
		base.OnExit();

		// The settings changed on the pages are kept in the "life_settings" user entry, which
		// the next main-scene load reads back (the LifeClient's own only while it lives: a logout
		// closes the settings after the main scene has gone).
		if (Services.Ref.LifeClient.Exists) Services.LifeClient.SaveSettings();
		Services.UserEntry.Set("life_settings", UserEntryService.Options.Default, GARRAREX.Main.m_Settings);
		Services.UserEntry.Push();

		// Push categories toggled on their page go to the server once, when they differ from
		// what it last held.
		Brivator.User user = Services.User;
		if (user.PushMails != user.OriginalPushMails || user.PushGift != user.OriginalPushGift || user.PushFriends != user.OriginalPushFriends
			|| user.PushChat != user.OriginalPushChat || user.PushDailyTasks != user.OriginalPushDailyTasks)
		{
			WebServices.PushPreferencesSet(user.PushMails, user.PushGift, user.PushFriends, user.PushChat, user.PushDailyTasks);
			user.OriginalPushMails = user.PushMails;
			user.OriginalPushGift = user.PushGift;
			user.OriginalPushFriends = user.PushFriends;
			user.OriginalPushChat = user.PushChat;
			user.OriginalPushDailyTasks = user.PushDailyTasks;
		}

		if (m_Panel != null)
		{
			m_Panel.OnDestroyCallback.AttemptInvoke();
			Services.UIManager.Pop(m_Panel);
			m_Panel = null;
		}

		m_StartPage = ePage.Tab_General;
		m_StartExtraData = null;
	}

	protected override void OnReset()
	{
		// Pushed again while open: show the page asked for.
		ChangePage(new PushStateData(m_StartPage, m_StartExtraData));
	}

	protected override void ActiveUpdate()
	{
		base.ActiveUpdate();
		UpdateTime();
	}

	private void UpdateTime()
	{
		DateTime now = DateTime.Now;
		if (m_Panel == null || now.Minute == m_LastMinute)
		{
			return;
		}

		m_LastMinute = now.Minute;
		m_Panel.UpdateTime(now.ToString("HH:mm"));
	}

	/// <summary>
	/// Fills in the page's data and panel and pushes its state. A page with no data (restricted or
	/// unknown) or no state is not shown.
	/// </summary>
	private void ChangePage(PushStateData data)
	{
		if (m_Panel == null || data == null)
		{
			return;
		}

		data.Panel = m_Panel;
		data.PageData = PageDataFactory.GetPageData(data.Page);
		if (data.PageData == null)
		{
			LogService.LogError("State_Settings: no page data for " + data.Page);
			return;
		}

		State pageState = CreatePageState(data.Page);
		if (pageState == null)
		{
			LogService.LogError("State_Settings: no page state for " + data.Page);
			return;
		}

		data.ChangePageState = ChangePage;
		data.PopCurrentState = PopPage;
		data.ExitSettings = ExitSettings;

		if (data.PageData.HasTab && !data.PageData.ShowBackButton)
		{
			// A tab replaces every page, so back from a tab's sub-page returns to that tab. A page that keeps its tab
			// but shows Back (Mouse, Keyboard, Shortcuts) opens over the tab it came from.
			m_StateMachine.Terminate();
		}
		else if (!data.AlwaysPush)
		{
			// The same page already open further down comes back to the top with the new data.
			foreach (State state in m_StateMachine.States)
			{
				if (state.GetType() == pageState.GetType())
				{
					while (m_StateMachine.GetCurrentState() != state)
					{
						m_StateMachine.Pop();
					}

					m_StateMachine.Pop(null, false);
					break;
				}
			}
		}

		m_StateMachine.Push(pageState, data, StateMachine.PushState.AlwaysPush);
	}

	/// <summary>
	/// Pops the page on top; popping the last page leaves the settings.
	/// </summary>
	private void PopPage()
	{
		if (m_StateMachine.Count <= 1)
		{
			ExitSettings();
			return;
		}

		m_StateMachine.Pop();
	}

	private void ExitSettings()
	{
		if (m_OwningManager != null && m_OwningManager.GetCurrentState() == this)
		{
			m_OwningManager.Pop();
		}
		else
		{
			Services.GameStateManager.PopExact<State_Settings>();
		}
	}

	private void OnNavButtonPressed(NavButtonData data)
	{
		// The tab already shown alone is not rebuilt.
		State current = m_StateMachine.GetCurrentState();
		State pageState = CreatePageState(data.Page);
		if (m_StateMachine.Count == 1 && current != null && pageState != null && current.GetType() == pageState.GetType())
		{
			return;
		}

		ChangePage(new PushStateData(data.Page));
	}

	private void OnChangeLogPressed()
	{
		Services.GameStateManager.Push<State_Changelog>();
	}

	private static State CreatePageState(ePage page)
	{
		switch (page)
		{
			case ePage.Tab_General:                     return new PageState_General();
			case ePage.Tab_Account:                     return new PageState_Account();
			case ePage.Tab_Audio:                       return new PageState_Audio();
			case ePage.Tab_PushNotifications:           return new PageState_PushNotifications();
			case ePage.Tab_Controls:                    return new PageState_Controls();
			case ePage.Tab_Credits:                     return new PageState_Credits();

			case ePage.Controls_Shortcuts:              return new PageState_Shortcuts();
			case ePage.Controls_Keyboard:               return new PageState_Keyboard();
			case ePage.Controls_Mouse:                  return new PageState_Mouse();

			case ePage.Valmetix_ChatSettings:           return new Valmetix.PageState_ChatSettings();
			case ePage.Valmetix_KnownLanguages:         return new Valmetix.PageState_KnownLanguages();
			case ePage.Valmetix_Theme:                  return new Valmetix.PageState_Theme();

			case ePage.Scroller_Languages:              return new PageState_Languages();
			case ePage.Scroller_CameraMode:             return new PageState_CameraMode();
			case ePage.Scroller_Resolution:             return new PageState_Resolution();
			case ePage.Scroller_QualityPC:              return new PageState_Quality();
			case ePage.Scroller_ScreenModePC:           return new PageState_ScreenMode();

			case ePage.Form_ChangeEmail:                return new PageState_ChangeEmail();
			case ePage.Form_ChangePassword:             return new PageState_ChangePassword();
			case ePage.Form_LinkEmailAddress:           return new PageState_LinkEmailAddress();
			case ePage.ResetFriendCode:                 return new PageState_ResetFriendCode();
			case ePage.LegalText_TermsAndConditions:    return new PageState_TermsAndCondition();
			case ePage.LegalText_PrivacyPolicy:         return new PageState_PrivacyPolicy();
			case ePage.GDPR:                            return new PageState_GDPR();
			case ePage.PrivacySettings:                 return new PageState_Privacy();
			default:                                    return null;
		}
	}
}
