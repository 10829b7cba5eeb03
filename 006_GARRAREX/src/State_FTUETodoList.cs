using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Tutorial;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// The new player's to-do list (the "welcome tour"): a list of first things to try, each opening
/// a tutorial through its deeplink, from the remote configuration's "FTUETodoList". The front end
/// offers it with a prompt until the player accepts or declines, then shows its button until every
/// item's tutorial is done or the list expires. Pushed with an optional Action run when it closes.
/// </summary>
public class State_FTUETodoList : State
{
	private const string CONFIG_KEY = "FTUETodoList";

	public enum DebugType
	{
		Reset,
		Complete,
		Expire
	}

	/// <summary>
	/// Where the player is with the list; kept on the account (User.FTUETodoListTutorialStage).
	/// </summary>
	public enum TutorialStage
	{
		None,
		Accepted,
		Declined,
		Completed,
		Expired
	}

	/// <summary>
	/// One item of the list: its texts and pictures (localisation keys and urls), the tutorial
	/// ("Nux", a TutorialManager.TutorialNUX name) that completes it and the deeplink its button
	/// opens.
	/// </summary>
	public class TodoData
	{
		public string Nux;
		public string CellText;
		public string ImageUrl;
		public string PanelBody;
		public string InfoImage;
		public string InfoText;
		public string CTADeeplinkText;
		public string CTADeeplink;

		public bool IsCompleted => !string.IsNullOrEmpty(Nux) && Services.TutorialManager.HasAllCompleted(TutorialManager.GetTutorialNux(Nux));
	}

	/// <summary>
	/// The configuration: the items, the delay before the front end's prompt, the sessions after
	/// which a declined list is offered again, the sessions after acceptance it lasts, and its
	/// version (a newer version offers the list again to players who finished or left it).
	/// </summary>
	public class Config
	{
		public bool Enabled;
		public int Version;
		public float PopupDelay = 1f;
		public int RepromptSessions;
		public int ExpirySessions;
		public List<TodoData> Items = new List<TodoData>();
	}

	private const string VERSION_PREF_KEY = "FTUETodoListVersion";

	private Panel_FTUETodoList m_Panel;
	private Action m_OnClosed;
	private int m_SelectedIndex;

	private static Config GetConfig()
	{
		return Services.Configuration.GetValue(CONFIG_KEY, out Config config) ? config : null;
	}

	private static List<TodoData> Items => GetConfig()?.Items ?? new List<TodoData>();

	public static bool FeatureDisabled
	{
		get
		{
			Config config = GetConfig();
			return config == null || !config.Enabled || config.Items == null || config.Items.Count == 0;
		}
	}

	public static float PopupDelay => GetConfig()?.PopupDelay ?? 0f;

	/// <summary>
	/// The list is open: the feature is on, the player has neither finished nor outlived it, and
	/// an item is left to do.
	/// </summary>
	public static bool IsTutorialAvailable()
	{
		if (FeatureDisabled)
		{
			return false;
		}

		TutorialStage stage = Services.User.FTUETodoListTutorialStage;
		if (stage == TutorialStage.Completed || stage == TutorialStage.Expired)
		{
			return false;
		}

		Config config = GetConfig();
		if (stage == TutorialStage.Accepted && config.ExpirySessions > 0 &&
		    Services.UserStats.SessionCount - Services.User.FTUETodoLastAccessSession >= config.ExpirySessions)
		{
			return false;
		}

		return Items.Exists(item => !item.IsCompleted);
	}

	/// <summary>
	/// The front end's to-do button shows once the player has accepted the open list.
	/// </summary>
	public static bool ShowFrontendButton => IsTutorialAvailable() && Services.User.FTUETodoListTutorialStage == TutorialStage.Accepted;

	/// <summary>
	/// The front end offers the list to a player who has not answered yet, or again to one who
	/// declined once the reprompt sessions have passed.
	/// </summary>
	public static bool ShowTutorialPrompt
	{
		get
		{
			if (!IsTutorialAvailable())
			{
				return false;
			}

			switch (Services.User.FTUETodoListTutorialStage)
			{
				case TutorialStage.None:
					return true;
				case TutorialStage.Declined:
					int reprompt = GetConfig().RepromptSessions;
					return reprompt > 0 && Services.UserStats.SessionCount - Services.User.FTUETodoLastAccessSession >= reprompt;
				default:
					return false;
			}
		}
	}

	/// <summary>
	/// A configuration version newer than the one the player last saw opens the list again: the
	/// stage goes back to None. Returns whether it did.
	/// </summary>
	public static bool RestTutorialFTUE()
	{
		Config config = GetConfig();
		if (config == null)
		{
			return false;
		}

		int seenVersion = PlayerPrefs.GetInt(VERSION_PREF_KEY, config.Version);
		PlayerPrefs.SetInt(VERSION_PREF_KEY, config.Version);
		if (config.Version <= seenVersion || Services.User.FTUETodoListTutorialStage == TutorialStage.None)
		{
			return false;
		}

		Services.User.FTUETodoListTutorialStage = TutorialStage.None;
		Services.User.UpdateFTUETodoListWebCall();
		return true;
	}

	/// <summary>
	/// Debug: opens the list again, or closes it as completed or expired.
	/// </summary>
	public static void ResetFTUE(DebugType type)
	{
		switch (type)
		{
			case DebugType.Reset:
				Services.User.FTUETodoListTutorialStage = TutorialStage.None;
				break;
			case DebugType.Complete:
				Services.User.FTUETodoListTutorialStage = TutorialStage.Completed;
				break;
			case DebugType.Expire:
				Services.User.FTUETodoListTutorialStage = TutorialStage.Expired;
				break;
		}
		Services.User.UpdateFTUETodoListWebCall();
	}

	public State_FTUETodoList()
	{
		Id = GetType().Name;
	}

	public override void AttachData(object obj)
	{
		m_OnClosed = obj as Action;
	}

	protected override void OnEnter()
	{
		m_Panel = Services.UIManager.Push<Panel_FTUETodoList>();
		m_Panel.OnCTAPressed = OnCTAPressed;
		m_Panel.OnClosePressed = OnClosePressed;
		m_Panel.CellHandler = OnCellHandling;

		// The first item left to do is shown first.
		List<TodoData> items = Items;
		m_SelectedIndex = Math.Max(0, items.FindIndex(item => !item.IsCompleted));
		m_Panel.Initialise(items.Count);
		if (items.Count > 0)
		{
			m_Panel.UpdateInfo(items[m_SelectedIndex]);
		}

		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnClosePressed);
	}

	protected override void OnExit()
	{
		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			Services.UIManager.Pop(m_Panel);
			m_Panel = null;
		}

		m_OnClosed.AttemptInvoke();
		m_OnClosed = null;
	}

	private void OnCellHandling(TodoCell cell, int index)
	{
		List<TodoData> items = Items;
		if (index < 0 || index >= items.Count)
		{
			return;
		}

		cell.Setup(items[index], index, index == m_SelectedIndex, OnCellSelected);
	}

	private void OnCellSelected(int index)
	{
		List<TodoData> items = Items;
		if (index < 0 || index >= items.Count)
		{
			return;
		}

		m_SelectedIndex = index;
		m_Panel.UpdateInfo(items[index]);
		m_Panel.Initialise(items.Count);
	}

	/// <summary>
	/// Closes the list and follows the selected item's deeplink into its tutorial.
	/// </summary>
	private void OnCTAPressed()
	{
		List<TodoData> items = Items;
		string deeplink = m_SelectedIndex < items.Count ? items[m_SelectedIndex].CTADeeplink : null;
		// The link leads on, so the state below is not resumed (the front end would first run the rest of its queue).
		m_OwningManager.Pop(null, string.IsNullOrEmpty(deeplink));
		if (!string.IsNullOrEmpty(deeplink))
		{
			Services.DeepLinkingService.ProcessDeepLinkAsync(deeplink);
		}
	}

	private void OnClosePressed()
	{
		m_OwningManager.Pop();
		// The list's tutorial (the list is its state) goes with it, left to do.
		Services.UIManager.Pop<GARRAREX.UI.Panel_Tutorial>(true);
	}
}
