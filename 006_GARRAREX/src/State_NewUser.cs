/*
 * Runs the new-user sign-up as a series of child steps pushed onto this state's own state machine,
 * in the order held by StateMapping. The order comes from the SignUpFlow remote config. The
 * built-in default is used instead when email verification is skipped, or when the config is
 * missing, throws or yields fewer than two states. Each step gets a LaunchStepData carrying the
 * shared Data and the complete, cancel and failure callbacks. Those callbacks move the position
 * forward, back, to Exit or to recovery through PushState. A timeline event and a ProcessTime are
 * restarted as phases begin, so each phase is timed.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using static GARRAREX.StateMachine;
using GARRAREX.Telemetry;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;

using Brivator;
// ReSharper disable once CheckNamespace

public class State_NewUser : StateWithStateMachine
{
	private const string IdKey = "State_NewUser";
	/// <summary>
	/// Shared by every instance; the static NewEvent and GetTimeline expose it.
	/// </summary>
	private static readonly Timeline s_Timeline = TelemetrySystem.Timeline("State_NewUser");
	/// <summary>
	/// Step being shown; the next and previous steps are found by locating this value in
	/// StateMapping.
	/// </summary>
	private State m_CurrentState = State.None;
	/// <summary>
	/// Index 0 is where stepping back from the first step lands, and index 1 is the step OnEnter
	/// starts with, so the list needs at least two entries.
	/// </summary>
	private List<State> StateMapping;
	/// <summary>
	/// Set through AttachData and handed unchanged to every child step.
	/// </summary>
	private Data m_NewUserData;
	private ProcessTime m_ProcessTime;
	/// <summary>
	/// Open timing event, paired with m_ProcessTime; non-null only between LoadCompleteStart and
	/// LoadCompleteStop, or after being handed to LoadNewUserProfile at Completed.
	/// </summary>
	private IDisposable m_LoadCompleted;

	public State_NewUser()
	{
		Id = IdKey;
	}

	/// <summary>
	/// Objects that are not Data are ignored, so any earlier value is kept.
	/// </summary>
	public override void AttachData(object obj)
	{
		if (obj is Data data)
		{
			m_NewUserData = data;
		}
	}

	protected override void OnEnter()
	{
		base.OnEnter();

		// Times the load phase; each later phase replaces this through LoadCompleteStart.
		LoadCompleteStart("Load.Completed", "State_NewUser.Load");
		Services.Configuration.TryToRevertFrameRate();

		// Notifications stay locked for the whole flow; OnExit unlocks them with the same owner.
		UIManager.NotificationManager.Lock(this);
		HandleConfiguration();
		// Index 1 rather than 0: in the default order this is AvatarCreate, because index 0 is
		// Exit.
		PushState(StateMapping[1]);
	}

	protected override void OnExit()
	{
		base.OnExit();

		// Disposes the avatars loaded for selection; Data keeps the list reference, but
		// HasLoadedAvakin becomes false.
		m_NewUserData?.KillAvakin();

		UIManager.NotificationManager.Unlock(this);
	}

	private void HandleConfiguration()
	{
		try
		{
			// The mere presence of the key, whatever its value, forces the default order.
			if (Services.Configuration.HasValue("skip_email_verification"))
			{
				InitialiseDefaultStateOrderConfig();
			}
			else
			{
				InitialiseRemoteStateOrderConfig();
			}
		}
		catch (Exception ex)
		{
			// Drops any partly built list so that the fallback below replaces it.
			StateMapping = null;
			LogService.LogError(ZString.Format("Exception thrown {0} initialising remote state order config", ex.ToString()), null);
		}

		// A null list, or one with fewer than two entries, falls back to the default.
		if (StateMapping == null || StateMapping.Count < 2)
		{
			InitialiseDefaultStateOrderConfig();
		}
	}

	/// <summary>
	/// Turns the config's strings into states by enum name and silently drops entries that do not
	/// parse, so ["Exit","AvatarSetupFlow","Bogus","Completed"] yields three states; the exceptions
	/// thrown here are caught by HandleConfiguration, which then uses the default order.
	/// </summary>
	private void InitialiseRemoteStateOrderConfig()
	{
		SignUpFlow config = SignUpFlow.GetConfig();
		if (config == null)
		{
			throw new Exception("Error: SignUpFlow config not found");
		}

		if (!config.HasBootStateOrder)
		{
			throw new Exception("Error: BootStateOrder not found or length is 0");
		}

		StateMapping = new List<State>(config.BootStateOrder.Length);

		foreach (string stateString in config.BootStateOrder)
		{
			State enumValue;
			if (Enum.TryParse(stateString, out enumValue))
			{
				StateMapping.Add(enumValue);
			}
		}
	}

	/// <summary>
	/// States such as AvatarSetupFlow, AvatarRecover and RegisterV3 are absent here, so they only
	/// run when remote config names them or a failure path selects them.
	/// </summary>
	private void InitialiseDefaultStateOrderConfig()
	{
		// The StateMapping defines the sequence of user sign-up steps (without consent states).
		// By default, the order starts with AvatarCreate, followed by AvatarSelection and Register. 
		StateMapping = new List<State>
		{
			State.Exit,
			State.AvatarCreate,
			State.AvatarSelection,
			State.Register,
			State.Completed
		};
	}

	/// <summary>
	/// Records the state, then starts it: Consent recurses straight on, while the step cases push a
	/// child state whose callbacks call back into this class later.
	/// </summary>
	private void PushState(State nextState)
	{
		m_CurrentState = nextState;

		switch (m_CurrentState)
		{
			case State.Failed:
				StateFailed();
				break;
			case State.Exit:
				// Stops the timer because nothing else ends it on this path, then pops this state
				// and returns to the login scene.
				Panel_LoadingScreen.GetOrPush(type: LoadProgress.LoadingType.new_user_exit).UpdatePercent("Loading");
				LoadCompleteStop();
				Services.GameStateManager.Pop();
				Services.SceneLoader.TransitionScene("LoginNew");
				break;
#pragma warning disable CS0618 // Type or member is obsolete
			// Obsolete step, skipped by moving straight to the entry after it.
			case State.Consent:
#pragma warning restore CS0618 // Type or member is obsolete
				PushState(GetNextState());
				break;
			case State.AvatarCreate:
				Panel_LoadingScreen.GetOrPush();
				m_StateMachine.Push<State_NewUserCreate>(new LaunchStepData(m_NewUserData, OnStepComplete, OnStepCancelled, OnStepFailure));
				break;
			case State.AvatarRecover:
				// Recovery reloads the default configs behind a loading screen set to 10 percent;
				// OnRegisterAccountRecoverComplete then resumes at the selection step.
				Panel_LoadingScreen loadingScreen = Panel_LoadingScreen.GetOrPush();
				loadingScreen.UpdatePercent( 10f);
				State_NewUserCreate.StateLoadDefaultConfigs(loadingScreen, OnRegisterAccountRecoverComplete).Forget();
				break;
			case State.AvatarSelection:
				// Closes the previous phase's event and starts timing a user-control phase.
				LoadCompleteStart("User Control Flow", "State_NewUser.UserControl");
				m_StateMachine.Push<State_NewUserSelection>(new LaunchStepData(m_NewUserData, OnStepComplete, OnStepCancelled, OnStepFailure));
				break;
			case State.AvatarSetupFlow:
				LoadCompleteStart("User Control Flow", "State_NewUser.UserControl");
				m_StateMachine.Push<State_NewUserSetupFlow>(new LaunchStepData(m_NewUserData, OnStepComplete, OnStepCancelled, OnStepFailure));
				break;

			case State.Register:
				LoadCompleteStart("Register.Completed", "State_NewUser.Register");
				m_StateMachine.Push<State_NewUserRegister>(new LaunchStepData(m_NewUserData, OnStepComplete, OnStepCancelled, OnStepFailure));
				break;

			case State.RegisterV3:
				m_StateMachine.Push<State_NewUserStartRegister>(new LaunchStepData(m_NewUserData, OnStepComplete, OnStepCancelled, OnStepFailure));
				break;
			case State.Completed:
				// Pops this state and hands the still-open event and timer to LoadNewUserProfile
				// instead of stopping them here.
				Panel_LoadingScreen.GetOrPush(type: LoadProgress.LoadingType.post_login);
				Services.GameStateManager.Pop();
				new LoginNewConfirm("completed").Send();

				Services.AvakinHUD.LoadNewUserProfile(m_LoadCompleted, m_ProcessTime).Forget();
				break;
		}
	}

	/// <summary>
	/// Exit is its own predecessor; in the default order, at Register (index 3) this returns
	/// AvatarSelection (index 2).
	/// </summary>
	private State GetPreviousState()
	{
		if (m_CurrentState == State.Exit)
		{
			return m_CurrentState;
		}

		int currentIndex = StateMapping.FindIndex(state => state == m_CurrentState);
		return StateMapping[--currentIndex];
	}

	/// <summary>
	/// Completed is its own successor; in the default order, at AvatarCreate (index 1) this returns
	/// AvatarSelection.
	/// </summary>
	private State GetNextState()
	{
		if (m_CurrentState == State.Completed)
		{
			return m_CurrentState;
		}

		int currentIndex = StateMapping.FindIndex(state => state == m_CurrentState);
		return StateMapping[++currentIndex];
	}

	private void OnStepComplete()
	{
		// The next state is found before AvatarCreate is removed, because GetNextState needs its
		// index; once it is removed, the default list becomes Exit, AvatarSelection, Register,
		// Completed, so later backward moves skip avatar creation.
		if (m_CurrentState == State.AvatarCreate)
		{
			LogService.Log("Avatar created ***");
			PushState(GetNextState());
			StateMapping.Remove(State.AvatarCreate);
		}
		else
		{
			PushState(GetNextState());
		}
	}

	private void OnStepCancelled()
	{
		State popState = m_CurrentState;

		// Cancelling a selection step always leaves the flow instead of stepping back to a
		// creation step.
		if (popState == State.AvatarSelection || popState == State.AvatarSetupFlow)
		{
			PushState(State.Exit);
		}
		else
		{
			// For example, cancelling Register in the default order returns to AvatarSelection.
			PushState(GetPreviousState());
		}
	}

	private void OnStepFailure()
	{
		State popState = m_CurrentState;

		// Failures reported by selection, setup-flow or any other unlisted step cause no
		// transition here.
		switch (popState)
		{
#pragma warning disable CS0618 // Type or member is obsolete
			case State.Consent:
#pragma warning restore CS0618 // Type or member is obsolete
			case State.AvatarCreate:
			case State.RegisterV3:
				PushState(State.Failed);
				break;

			case State.Register:
				// With no stored request there is no error to inspect, so the flow exits.
				if (m_NewUserData.RegisterRequest == null)
				{
					PushState(State.Exit);
				}
				else
				{
					string error = m_NewUserData.RegisterRequest.ExtractFirstResponseError();
					// Cleared so that a later failure without a new request exits instead of
					// reusing this error.
					m_NewUserData.RegisterRequest = null;

					// The machine is popped back to whichever selection step the order uses, and
					// that step is restarted; a "signature invalid" error goes through
					// AvatarRecover first, which returns to the same step afterwards.
					if (StateMapping.Contains(State.AvatarSelection))
					{
						m_StateMachine.PopUntil<State_NewUserSelection>();
						PushState(error == "signature invalid" ? State.AvatarRecover : State.AvatarSelection);
					}
					else
					{
						m_StateMachine.PopUntil<State_NewUserSetupFlow>();
						PushState(error == "signature invalid" ? State.AvatarRecover : State.AvatarSetupFlow);
					}
				}

				break;
		}
	}

	/// <summary>
	/// Leaves the sign-up flow for the login scene with first-time login re-enabled.
	/// </summary>
	private static void OnStepAlternativeLogin()
	{
		Panel_LoadingScreen.GetOrPush();
		Services.GameStateManager.Pop();
		LoginBootstrap.ReenableFirstTime();
		Services.SceneLoader.TransitionScene("LoginNew");
	}

	private void OnRegisterAccountRecoverComplete()
	{
		State_Login.SetLoadingPercentage(100, "Account Recover Completed");

		// Same choice as in OnStepFailure: AvatarSelection when the order has it, otherwise
		// AvatarSetupFlow.
		if (StateMapping.Contains(State.AvatarSelection))
		{
			PushState(State.AvatarSelection);
		}
		else
		{
			PushState(State.AvatarSetupFlow);
		}
	}

	/// <summary>
	/// The popup's confirm button is the only way out of Failed, and it moves to Exit.
	/// </summary>
	private void StateFailed()
	{
		string messageText = Localisation.GetText("FailedCreateAccountTitle");

		PopupData messageData = PopupDataFactory.GetMessage(
			PopupDataFactory.eButtonType.Confirm,
			null,
			messageText,
			() => { PushState(State.Exit); });

		messageData.VisualStyle = PopupData.Style.eTheme.White;
		messageData.TopData = null;
		messageData.AutoDismiss = true; 
		messageData.SetSizeToExtraSmall();
		PopupController.Show(messageData);
	}

	#region Timeline

	public static IDisposable NewEvent(string eventName)
	{
		return s_Timeline.NewEvent(eventName);
	}

	public static Timeline GetTimeline()
	{
		return s_Timeline;
	}

	/// <summary>
	/// Stops any running event first so that at most one is open; the new pair runs until the next
	/// start, an Exit, or the handover at Completed.
	/// </summary>
	private void LoadCompleteStart(string eventKey, string processKey)
	{
		LoadCompleteStop();
		m_LoadCompleted = NewEvent(eventKey);
		m_ProcessTime = new ProcessTime(processKey);
	}

	public void LoadCompleteStop()
	{
		// m_ProcessTime is always assigned together with m_LoadCompleted, so it is set whenever
		// this check passes.
		if (m_LoadCompleted != null)
		{
			m_ProcessTime.Stop();
			m_LoadCompleted.Dispose();
			m_LoadCompleted = null;
		}
	}

	#endregion

	/// <summary>
	/// Remote config strings map onto these members by name through Enum.TryParse, so renaming a
	/// member changes which config entries are accepted.
	/// </summary>
	private enum State
	{
		None,
		Failed,
		Exit,
		[Obsolete("Consent state is no longer used")]
		Consent,
		AvatarCreate,
		AvatarRecover,
		AvatarSelection,
		AvatarSetupFlow,
		Register,
		RegisterV3,
		Completed
	}

	/// <summary>
	/// State shared by all sign-up steps: scene references, the avatar choices, login details and
	/// the pending register request.
	/// </summary>
	public class Data
	{
		public FrontendScene FrontEndScene { get; }
		public InteractionHighlightSystem HighlightSystem { get; }
		public List<NewAccountAvakin> AvakinList { get; private set; }
		public DefaultAvakin DefaultAvakin { get; set; }
		public WebServices.UsernameData UsernameData { get; set; }
		public UsernameComponent.DisplayType UsernameDisplayType { get; set; }
		public LoginDetails LoginDetails { get; set; }
		public IWebRequest RegisterRequest { get; set; }
		public int SelectionIndex { get; set; }
		/// <summary>
		/// Valid only after SetAvakinList has been called and while SelectionIndex lies within the
		/// list.
		/// </summary>
		public EditableAvakin GetEditableAvakin => AvakinList[SelectionIndex].EditableAvakin;
		public NewAccountAvakin GetSelectedAvakin => AvakinList[SelectionIndex];

		public bool HasLoadedAvakin { get; private set; }
		public bool HasLoadedFrontendScene { get; set; }

		public Data(FrontendScene frontendScene, InteractionHighlightSystem highlightSystem)
		{
			FrontEndScene = frontendScene;
			HighlightSystem = highlightSystem;
		}

		public void SetAvakinList(List<NewAccountAvakin> avakinList)
		{
			AvakinList = avakinList;
			HasLoadedAvakin = true;
		}

		/// <summary>
		/// Disposes every avatar but keeps the list; SetAvakinList must be called again before
		/// HasLoadedAvakin is true.
		/// </summary>
		public void KillAvakin()
		{
			if (AvakinList != null)
			{
				foreach (NewAccountAvakin avakin in AvakinList)
				{
					avakin.Dispose();
				}
			}

			HasLoadedAvakin = false;
		}
	}

	/// <summary>
	/// Handed to each child step; the step reports its outcome through the Trigger methods, which
	/// invoke the callbacks given here.
	/// </summary>
	public class LaunchStepData
	{
		public Action OnCompleted { get; }
		public Action OnCancelled { get; }
		public Action OnFailure { get; }
		public Action OnAlternativeLogin { get; set; }
		public Data NewUserData { get; }

		public LaunchStepData(Data data, Action onComplete, Action onCancelled, Action onFailure = null)
		{
			OnCompleted = onComplete;
			OnCancelled = onCancelled;
			OnFailure = onFailure;
			NewUserData = data;
		}

		public void TriggerCompleted()
		{
			OnCompleted.AttemptInvoke();
		}

		public void TriggerCancelled()
		{
			OnCancelled.AttemptInvoke();
		}

		public void TriggerFailure()
		{
			OnFailure.AttemptInvoke();
		}

		public void TriggerAlternativeLogin()
		{
			OnAlternativeLogin.AttemptInvoke();
		}
	}
}
