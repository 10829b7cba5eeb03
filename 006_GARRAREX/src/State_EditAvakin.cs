/*
 * Wraps avatar editing as a root state that owns a sub-state machine. Entering shows the front-end
 * avatar, sends a navigation metric, pushes the front editing sub-state with a shared
 * EditAvakinStateData and ducks audio; exiting undoes these steps. The location from AttachData is
 * forwarded to the front sub-state, and the OnBack callback in the data lets sub-states step back.
 * A maintenance status change pops this whole state.
 */
using System;
using GARRAREX;
using GARRAREX.Metrics;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;
using Brivator;

public class State_EditAvakin : GameStateWithStateMachine
{
	private const string IdKey = "State_EditAvakin";

	public State_EditAvakin()
	{
		base.Id = IdKey;
	}

	private State_EditAvakin.eLocation Location { get; set; }

	public static event Action OnStateEntered;

	/// <summary>
	/// Any other object, including null, resets Location to None.
	/// </summary>
	public override void AttachData(object obj)
	{
		if (obj is State_EditAvakin.eLocation)
		{
			State_EditAvakin.eLocation location = (State_EditAvakin.eLocation)obj;
			this.Location = location;
			return;
		}
		this.Location = State_EditAvakin.eLocation.None;
	}

	protected override void OnEnter()
	{
		base.OnEnter();
		FrontendController.FrontEndAvatar.gameObject.SetActive(true);
		new ClientNavigation(ClientNavigation.eSource.style, true).Send();
		this.m_StateMachine.Push<State_EditAvakinFront>(new State_EditAvakin.EditAvakinStateData
		{
			Location = this.Location,
			OnBack = new Action(this.OnBack)
		}, StateMachine.PushState.AlwaysPush);
		Services.UIManager.TopBarManager.AddToQueue(TopBarManager.Type.Edit);
		State_EditAvakin.OnStateEntered.AttemptInvoke();
		// Subscribed on enter and removed on exit, so a maintenance change pops this state only
		// while it is active.
		MaintenanceMonitor.MaintenanceStatusChangedEventHandler += new Action<bool>(this.OnMaintenance);
		CameraSystem2.CameraManager cameraManager = Services.CameraManager;
		cameraManager.SignalEnteringRootState();
		cameraManager.SetFrontendStandardCamera(false);
		Services.AudioManager.DuckMusicAndAmbient(this);
	}

	protected override void OnExit()
	{
		base.OnExit();
		new ClientNavigation(ClientNavigation.eSource.style, false).Send();
		Services.AudioManager.UnDuckMusicAndAmbient(this);
		MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= new Action<bool>(this.OnMaintenance);
		Services.UIManager.TopBarManager.RemoveFromQueue(TopBarManager.Type.Edit);
		// The live third-person camera is restored only when the app is in the Live state.
		if (Services.Main.AppState == Main.eAppState.Live)
		{
			Services.CameraManager.SetLiveThirdPersonCamera(false);
		}
		Services.CameraManager.SignalExitingRootState();
	}

	protected override void OnReset()
	{
	}

	protected override void OnSuspend()
	{
		base.OnSuspend();
		// Music is unducked while another state is on top and ducked again in OnResume.
		Services.AudioManager.UnDuckMusicAndAmbient(this);
	}

	protected override void OnPause()
	{
		base.OnSuspend();
		Services.AudioManager.UnDuckMusicAndAmbient(this);
	}

	protected override void OnResume()
	{
		base.OnResume();
		Services.CameraManager.SetFrontendStandardCamera(false);
		Services.AudioManager.DuckMusicAndAmbient(this);
	}

	private void OnMaintenance(bool state)
	{
		this.m_OwningManager.PopExact<State_EditAvakin>(null);
	}

	/// <summary>
	/// With only one sub-state left, back leaves editing entirely by popping this state from its
	/// owning manager; otherwise only the top sub-state is popped.
	/// </summary>
	private void OnBack()
	{
		if (this.m_StateMachine.StateCount == 1)
		{
			this.m_OwningManager.Pop(null, true);
			return;
		}
		this.m_StateMachine.Pop(null, true);
	}

	public enum eLocation
	{
		None,
		Customize,
		AnimationSets,
		Wardrobe
	}

	/// <summary>
	/// Shared by this state and its sub-states; a sub-state may replace Editable, as the create
	/// flow does after saving.
	/// </summary>
	public class EditAvakinStateData
	{
		public State_EditAvakin.eLocation Location { get; set; }

		public EditableAvakin Editable;

		public Action OnBack;

		public OutfitConfig Outfit;

		public AvakinConfig EntryConfig;
	}
}
