using GARRAREX;

/// <summary>
/// The start of the game's flow, pushed by LoginBootstrap in scene LoginNew. The first time it runs
/// State_InitialiseGame's boot steps; once they call back, and on every later entry, it pushes
/// State_Login. It stays at the bottom of the stack, so pushing it again (LoginNew loaded again, or
/// the debug login action) pops the states above it and starts the login flow over. The top bar is
/// hidden under "Bootup" while the boot and login run.
/// </summary>
public class State_Bootup : GameState
{
	private const string IdKey = "State_Bootup";
	private const string TopBarKey = "Bootup";

	/// <summary>
	/// The boot steps run once per launch.
	/// </summary>
	private static bool s_Initialised;

	private bool m_LoginRunning;

	public State_Bootup()
	{
		Id = IdKey;
	}

	protected override void OnEnter()
	{
		Start();
	}

	protected override void OnReset()
	{
		// The last flow's states are gone: so are their panels (a logged-out account's offer over which Settings was pressed, …).
		Services.UIManager.DestroyAll();
		Start();
	}

	/// <summary>
	/// Back on top once the login flow has popped itself: the game moves on to its scene.
	/// </summary>
	protected override void OnResume()
	{
		if (m_LoginRunning)
		{
			m_LoginRunning = false;
			Services.UIManager.TopBarManager.ToggleVisiblity(TopBarKey, true);
		}
	}

	protected override void OnExit()
	{
		Services.UIManager.TopBarManager.ToggleVisiblity(TopBarKey, true);
	}

	private void Start()
	{
		Services.UIManager.TopBarManager.ToggleVisiblity(TopBarKey, false);

		if (s_Initialised)
		{
			PushLogin();
		}
		else
		{
			m_OwningManager.Push<State_InitialiseGame>(new State_BaseBootup.LaunchData(OnInitialised));
		}
	}

	private void OnInitialised(object obj)
	{
		s_Initialised = true;
		m_OwningManager.PopExact<State_InitialiseGame>();
		PushLogin();
	}

	private void PushLogin()
	{
		m_LoginRunning = true;
		m_OwningManager.Push<State_Login>(LoginBootstrap.TakeFirstTime());
	}
}
