using System;
using System.Collections.Generic;
using System.Linq;
using GARRAREX.UI.Panels;

namespace GARRAREX.UI
{
	/// <summary>
	/// Drives the top bar: it pushes Panel_TopBar, opens the menu state of each button pressed (closing
	/// the menu opened before), keeps the queue of open menus (the last is Current and is highlighted),
	/// hides the bar while any caller asks it to, and passes interactability, the social button and
	/// currency overrides on to the panel.
	/// </summary>
	public class TopBarManager : UnityEngine.MonoBehaviour
	{
		public enum Type
		{
			None,
			Profile,
			Friends,
			Mail,
			Shop,
			Travel,
			Edit,
			BuildMachine,
			MarketFeed,
			Settings,
			FreeCoins,
			Level,
			Currency,
			Subscription,
		}

		/// <summary>
		/// The menu state each button opens, by class name: the states live in the areas of the game
		/// and are looked up when the button is pressed.
		/// </summary>
		private static readonly Dictionary<Type, string> s_StateNames = new Dictionary<Type, string>
		{
			{ Type.Profile, "State_Profile" },
			{ Type.Friends, "State_Friends" },
			{ Type.Mail, "State_Mail" },
			{ Type.Shop, "State_ShopMaster" },
			{ Type.Travel, "State_Travel" },
			{ Type.Edit, "State_EditAvakin" },
			{ Type.BuildMachine, "State_BuildMachine" },
			{ Type.MarketFeed, "State_MarketFeed" },
			{ Type.Settings, "State_Settings" },
			{ Type.FreeCoins, "State_EarnCoins" },
			{ Type.Level, "State_Levelup" },
			{ Type.Currency, "State_Store" },
			{ Type.Subscription, "State_Subscription" },
		};

		/// <summary>
		/// The menus whose own code takes them off the queue as they close (the feed's panel, the store, the
		/// subscription) and never puts them on: the bar puts them on as it opens them.
		/// </summary>
		private static readonly HashSet<Type> s_QueuedByBar = new HashSet<Type> { Type.MarketFeed, Type.Currency, Type.Subscription };

		/// <summary>
		/// Raised with the new and the previous Current whenever Current changes.
		/// </summary>
		public static event Action<Type, Type> StateChangedEvent;

		private readonly List<Type> m_Queue = new List<Type>();
		private readonly Dictionary<Type, State> m_OpenStates = new Dictionary<Type, State>();
		private readonly HashSet<string> m_HiddenBy = new HashSet<string>();
		private Panel_TopBar m_Panel;
		private bool m_IsLocked;

		/// <summary>
		/// The menu open last, or None when the player is out of the menus.
		/// </summary>
		public Type Current => m_Queue.Count > 0 ? m_Queue[m_Queue.Count - 1] : Type.None;

		public Panel_TopBar Panel => m_Panel;

		/// <summary>
		/// Handed to the next state a button opens (e.g. the friend to show), then cleared.
		/// </summary>
		public object ExtraData { get; set; }

		/// <summary>
		/// The travel section a deep link asks the travel menu to open.
		/// </summary>
		public string TravelDeeplink { get; set; }

		public bool SocialButtonExpanded { get; private set; }

		/// <summary>
		/// Pushes the top bar panel and listens to its buttons. Called once the main scene is loaded.
		/// </summary>
		public void Initialise()
		{
			if (m_Panel != null)
			{
				return;
			}

			m_Panel = Services.UIManager.Push<Panel_TopBar>(null, eShowType.HIDE);
			if (m_Panel == null)
			{
				return;
			}

			m_Panel.Initialise();
			m_Panel.OnButtonPressed += HandleButtonPress;
			m_Panel.OnSubscriptionPressed += () => HandleButtonPress(Type.Subscription);
			m_Panel.UpdateHighlight(Current);
			RefreshVisibility();
		}

		/// <summary>
		/// Opens the menu of the button; pressing the button of the open menu closes it instead.
		/// </summary>
		public void HandleButtonPress(Type type)
		{
			if (type == Type.None || m_IsLocked)
			{
				return;
			}

			if (type == Current && m_OpenStates.ContainsKey(type))
			{
				CloseStates(type);
				return;
			}

			// The button's menu on top that the game opened itself (the front end's feed after the login) closes too.
			State top = Services.GameStateManager.GetCurrentState<State>();
			if (top != null && !m_OpenStates.ContainsValue(top) && s_StateNames.TryGetValue(type, out string name) && top.GetType().Name == name)
			{
				Services.GameStateManager.Pop();
				return;
			}

			if (Current != Type.None)
			{
				CloseStates(Current);
			}

			object data = ExtraData;
			ExtraData = null;
			if (type == Type.Travel && !string.IsNullOrEmpty(TravelDeeplink))
			{
				data = new DeepLinkObject(TravelDeeplink, null);
				TravelDeeplink = null;
			}
			State state = CreateState(type);
			if (state == null)
			{
				LogService.LogError("TopBarManager: no state for " + type);
				return;
			}

			m_OpenStates[type] = state;
			if (s_QueuedByBar.Contains(type))
			{
				AddToQueue(type);
			}
			Services.GameStateManager.Push(state, data);
		}

		/// <summary>
		/// Pops the menu state the button opened, with every state above it.
		/// </summary>
		public void CloseStates(Type type)
		{
			if (!m_OpenStates.TryGetValue(type, out State state))
			{
				return;
			}

			m_OpenStates.Remove(type);
			while (Services.GameStateManager.States.Contains(state))
			{
				Services.GameStateManager.Pop();
			}

			RemoveFromQueue(type);
		}

		/// <summary>
		/// A menu state calls this as it opens; it becomes Current.
		/// </summary>
		public void AddToQueue(Type type)
		{
			Type previous = Current;
			m_Queue.Remove(type);
			m_Queue.Add(type);
			OnQueueChanged(previous);
		}

		/// <summary>
		/// A menu state calls this as it closes.
		/// </summary>
		public void RemoveFromQueue(Type type)
		{
			Type previous = Current;
			if (m_Queue.Remove(type))
			{
				OnQueueChanged(previous);
			}
		}

		public void ClearQueue()
		{
			Type previous = Current;
			m_Queue.Clear();
			OnQueueChanged(previous);
		}

		/// <summary>
		/// The bar shows only while no caller has asked to hide it; each caller asks under its own id.
		/// Without a value the caller hides it; visible and isVisible are the callers' other names
		/// for toggle.
		/// </summary>
		public void ToggleVisiblity(string id, bool toggle = false, bool? visible = null, bool? isVisible = null)
		{
			toggle = visible ?? isVisible ?? toggle;
			if (toggle)
			{
				m_HiddenBy.Remove(id);
			}
			else
			{
				m_HiddenBy.Add(id);
			}

			RefreshVisibility();
		}

		public void ToggleAllInteractability(bool interactable)
		{
			m_IsLocked = !interactable;
			if (m_Panel == null)
			{
				return;
			}

			foreach (Type type in m_Panel.ButtonTypes)
			{
				m_Panel.ToggleButtonInteractability(type, interactable);
			}
		}

		public void ToggleButtonInteractability(Type type, bool interactable)
		{
			if (m_Panel != null)
			{
				m_Panel.ToggleButtonInteractability(type, interactable);
			}
		}

		/// <summary>
		/// True while the bar's buttons are locked (ToggleAllInteractability(false)).
		/// </summary>
		public bool IsLocked()
		{
			return m_IsLocked;
		}

		public void SetSocialArrow(bool expanded)
		{
			SocialButtonExpanded = expanded;
			if (m_Panel != null)
			{
				m_Panel.SetSocialArrow(expanded);
			}
		}

		/// <summary>
		/// The player is in a group: the friends button becomes the social button.
		/// </summary>
		public void SetGroupSocialButton()
		{
			if (m_Panel != null)
			{
				m_Panel.SetupSocialButton(true);
			}
		}

		/// <summary>
		/// Shows other balances (wallet keys) in the bar's two currency slots.
		/// </summary>
		public void BalanceOverride(string top, string bottom)
		{
			if (m_Panel != null && m_Panel.CurrencyUI != null)
			{
				m_Panel.CurrencyUI.OverrideKey(0, top);
				m_Panel.CurrencyUI.OverrideKey(1, bottom);
			}
		}

		public void BalanceOverrideClear()
		{
			if (m_Panel != null && m_Panel.CurrencyUI != null)
			{
				m_Panel.CurrencyUI.ClearOverrideAll();
			}
		}

		private void OnQueueChanged(Type previous)
		{
			Type current = Current;
			if (current == previous)
			{
				return;
			}

			// A menu left by its own state no longer needs closing from the bar.
			foreach (Type open in m_OpenStates.Keys.Where(t => !m_Queue.Contains(t) && t != current).ToList())
			{
				if (!Services.GameStateManager.States.Contains(m_OpenStates[open]))
				{
					m_OpenStates.Remove(open);
				}
			}

			if (m_Panel != null)
			{
				m_Panel.UpdateHighlight(current);
			}

			StateChangedEvent?.Invoke(current, previous);
		}

		private void RefreshVisibility()
		{
			if (m_Panel == null)
			{
				return;
			}

			if (m_HiddenBy.Count == 0)
			{
				Services.UIManager.SetPanelVisibility(m_Panel, null, eShowType.SHOW);
			}
			else
			{
				Services.UIManager.SetPanelVisibility(m_Panel, null, eShowType.HIDE);
			}
		}

		private static State CreateState(Type type)
		{
			if (!s_StateNames.TryGetValue(type, out string name))
			{
				return null;
			}

			System.Type stateType = typeof(TopBarManager).Assembly.GetTypes()
				.FirstOrDefault(t => t.Name == name && typeof(State).IsAssignableFrom(t) && !t.IsAbstract);
			return stateType != null ? (State)Activator.CreateInstance(stateType) : null;
		}
	}
}
