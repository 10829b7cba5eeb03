/*
 * Runs the username step of first-time setup: the caller attaches an AttachUsernameData, then
 * entering the state poses the camera and avatar, makes sure a username is available (fetching a
 * suggestion behind a spinner if needed) and only then shows the username panel. Panel callbacks
 * keep the attached data in step with the panel, send a metric for each action, pass the result to
 * the caller's confirm or back callback and pop the state, whose exit removes the panel and its
 * back-button handler. AttachData must run before OnEnter, since every initialisation step reads
 * StateData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.FTUE;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;

namespace States.FTUE
{
	public class State_FTUEUsername : State
	{
		/// <summary>
		/// Serves as both the state Id and the spinner key, so PushSpinner and PopSpinner match.
		/// </summary>
		private const string IdKey = "State_FTUEUsername";

		private Panel_FTUEUsername Panel { get; set; }

		private AttachUsernameData StateData { get; set; }
		
		public State_FTUEUsername()
		{
			Id = IdKey;
		}

		public class AttachUsernameData
		{
			public Action<Dictionary<string, object>> OnConfirmAction { get; set; }
			public Action OnBackAction { get; set; }

			public Dictionary<string, object> Localisation { get; }

			private string Username { get; }
			public WebServices.UsernameData UsernameData { get; set; }

			public UsernameComponent.DisplayType UsernameDisplayType { get; set; }
			
			public AnimationReactions Reactions { get; }
			public CameraSetup CameraSetup { get; }
			
			/// <summary>
			/// Returns early on missing parameters or config, leaving Localisation, CameraSetup and
			/// Reactions null; the state's camera and avatar setup read those, so a usable instance
			/// needs a config entry.
			/// </summary>
			public AttachUsernameData(Dictionary<string, object> parameters)
			{
				if (parameters == null || parameters.Count == 0)
				{
					DebugAssert.Message("No parameters sent to FTUE Username state");
					return;
				}
				
				if (!parameters.GetValidEntry("config", out Dictionary<string, object> config))
				{
					DebugAssert.Message("No config sent to FTUE Username state");
					return;
				}

				if (parameters.GetValidEntry("username", out string username))
				{
					Username = username;
				}
				
				if (parameters.GetValidEntry("username_type", out int usernameType))
				{
					// The stored integer is cast straight to the enum without a range check.
					UsernameDisplayType = (UsernameComponent.DisplayType) usernameType;
				}

				parameters.GetValidEntry("localisation", out Dictionary<string, object> localisation);
				// Falls back to an empty dictionary so the panel always receives a non-null
				// localisation table.
				Localisation = localisation ?? new Dictionary<string, object>();

				CameraSetup = new CameraSetup(parameters);
				Reactions = new AnimationReactions(config);
			}

			/// <summary>
			/// This is used for example to skip the username selection screen.
			/// If we are creating an account via QuickStart the username signture will
			/// be retrieved from the backend. We can then go straight into a validated 
			/// account creation call
			/// </summary>
			public IEnumerator AcquireUsernameData()
			{
				if (!string.IsNullOrEmpty(Username))
				{
					// Stays true until the callback runs; if the name was already validated, the
					// callback runs at once and the loop below never yields.
					bool isPending = true;
					if (SuggestedUsernames.AlreadyValidated(Username, out WebServices.UsernameData usernameData))
					{
						OnUsernameValidated(usernameData, default);
					}
					else
					{
						WebServices.ValidateUsername(Username, OnUsernameValidated);
					}

					void OnUsernameValidated(WebServices.UsernameData usernameData, int? statusCode)
					{
						isPending = false;
						// Failed or invalid results leave UsernameData as it was, so an empty or
						// null UsernameData means the caller's later flow must pick a name.
						if (usernameData != null && usernameData.Validate())
						{
							UsernameData = usernameData;
						}
					}

					// Keeps yielding until the callback has run.
					while (isPending)
					{
						yield return null;
					}
				}
			}
		}

		public override void AttachData(object attachData)
		{
			// Objects of any other type are ignored and the previous StateData is kept.
			if (attachData is AttachUsernameData stateData)
			{
				StateData = stateData;
			}
		}

		protected override void OnEnter()
		{
			Services.LifeClient.LiveAvatar.StopImmediate();
			Initialise().Forget();
		}

		protected override void OnExit()
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);

			UIManager.Pop<Panel_FTUEUsername>(true);
		}

		#region Initialisation
		
		/// <summary>
		/// The panel is pushed only after username data exists, because Panel.Initialise receives
		/// StateData.UsernameData.
		/// </summary>
		private async UniTask Initialise()
		{
			InitialiseCamera();
			InitialiseAvatar();
			await InitialiseUsernameData();
			InitialisePanel();
		}

		private async UniTask InitialiseUsernameData()
		{
			if (!SuggestedUsernames.IsInitialised)
			{
				SuggestedUsernames.Initialise();
			}
			// Skipped when AcquireUsernameData or a previous visit already filled the data.
			if (StateData.UsernameData == null)
			{
				UIManager.PushSpinner(IdKey);
				
				// Waits for any in-flight suggestion request to finish before asking for a name.
				await UniTask.WaitUntil(() => SuggestedUsernames.PendingRequest == false);

				SuggestedUsernames.TryGetUsername(data =>
				{
					StateData.UsernameData = data;
					// A suggested name always resets the display type to Default.
					StateData.UsernameDisplayType = UsernameComponent.DisplayType.Default;
				});

				// The callback may complete later; the wait has no timeout, so the spinner stays
				// up until data arrives.
				await UniTask.WaitUntil(() => StateData.UsernameData != null);
				
				UIManager.PopSpinner(IdKey);
			}
		}

		private void InitialisePanel()
		{
			Panel = UIManager.Push<Panel_FTUEUsername>();
			Panel.Initialise(StateData.UsernameData, GetDisplayNameType());
			Panel.OnConfirmAction = OnConfirmPressed;
			Panel.OnBackAction = OnBackPressed;
			Panel.OnUsernameAction = OnUsernameChanged;
			Panel.SetLocalisation(StateData.Localisation);

			// Registered against the panel object so OnExit can remove exactly this handler.
			Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnBackPressed);
		}
		
		private void InitialiseAvatar()
		{
			Services.LifeClient.LiveAvatar.transform.localPosition = StateData.CameraSetup.Position;
			// Only the Y axis comes from CameraSetup.Rotation; X and Z are set to 0.
			Services.LifeClient.LiveAvatar.transform.eulerAngles = new Vector3(0, StateData.CameraSetup.Rotation);

			bool isFemale = Services.LifeClient.LiveAvatar.Avakin.m_AvakinConfig.IsFemale;
			Services.LifeClient.LiveAvatar.Avakin.StopActionAnimation();
			Services.LifeClient.LiveAvatar.Avakin.ChangeMood(Brivator.eMood.Happy);
			Services.LifeClient.LiveAvatar.Avakin.PlayAction(
				StateData.Reactions.GetRandomReaction(isFemale),
				false,
				true,
				Brivator.eAnimationType.Full);
		}

		private void InitialiseCamera()
		{
			StateData.CameraSetup.PushItemPickerCamera();
		}

		#endregion

		
		#region Actions purely for panel
		
		private void OnConfirmPressed()
		{
			// Confirm does nothing unless the panel's latest data validates.
			if (Panel.LastProcessedUsernameData.Validate())
			{
				// The metric reads StateData before the assignment below, so it reports the
				// username stored from the last OnUsernameChanged.
				TriggerMetrics(LoginNewAccountDetails.ActionType.Continue);
				StateData.UsernameData = Panel.LastProcessedUsernameData;
				// The "username" and "username_type" keys match those the AttachUsernameData
				// constructor reads, so this dictionary can seed a new instance later.
				StateData.OnConfirmAction.AttemptInvoke(new Dictionary<string, object>
				{
					["username"] = StateData.UsernameData.Username,
					["username_type"] = (int) StateData.UsernameDisplayType,
					["username_signature"] = StateData.UsernameData.Signature
				});
				Services.GameStateManager.PopExact<State_FTUEUsername>();
			}
		}

		private void OnBackPressed()
		{
			// Clearing the data makes the back metric report an empty username; if the panel
			// processed nothing, existing data is kept.
			if (Panel.LastProcessedUsernameData != null)
			{
				StateData.UsernameData = null;
			}
			
			TriggerMetrics(LoginNewAccountDetails.ActionType.Back);
			
			StateData.OnBackAction.AttemptInvoke();
			Services.GameStateManager.PopExact<State_FTUEUsername>();
		}

		private void OnUsernameChanged()
		{
			// Keeps StateData matched to the panel so later confirm and back metrics report what
			// was on screen.
			StateData.UsernameData = Panel.LastProcessedUsernameData;
			StateData.UsernameDisplayType = Panel.UsernameComponent.DisplayNameType;
			TriggerMetrics(LoginNewAccountDetails.ActionType.Randomise);
		}

		#endregion

		private void TriggerMetrics(LoginNewAccountDetails.ActionType actionType)
		{
			// A null UsernameData is sent as an empty username.
			new LoginNewAccountDetails(StateData.UsernameData == null ? String.Empty : StateData.UsernameData.Username, StateData.UsernameDisplayType, actionType).Send();
		}

		private UsernameComponent.DisplayType GetDisplayNameType()
		{
			// After InitialiseUsernameData the data is normally set, so Randomised is used only
			// when no username exists.
			if (StateData.UsernameData != null) return StateData.UsernameDisplayType;
			return UsernameComponent.DisplayType.Randomised;
		}
	}
}
