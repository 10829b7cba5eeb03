using GARRAREX;

/// <summary>
/// Where travel starts (the top bar's travel button, a server's "ui://push_state"): it opens
/// the travel screens at once, passing its data on, and stays under them, so popping it leaves
/// travel; when the screens close it leaves too.
/// The new screens start at State_TravelFront, the old at State_TravelOpen; the configuration's
/// Travel.UseNewScreens chooses, unless DebugUseNewTravelScreens overrides it.
/// </summary>
public class State_Travel : GameState
{
	/// <summary>Null follows the configuration; true or false forces the new or old screens.</summary>
	public static bool? DebugUseNewTravelScreens;

	private object m_Data;
	/// <summary>Its place on the stack: the travel screens are the states above it.</summary>
	private int m_Depth;

	public State_Travel()
	{
		Id = "State_Travel";
	}

	public override void AttachData(object obj)
	{
		m_Data = obj;
	}

	protected override void OnEnter()
	{
		m_Depth = m_OwningManager.StateCount - 1;
		// The screens are pushed at the next update, once this state is active: pushed from here, it
		// would be left active under them and never resumed (so never left) when they close.
		bool useNew = DebugUseNewTravelScreens ?? (!Services.Configuration.GetValue("Travel", out GARRAREX.ConfigurationClasses.Travel travel) || travel == null || travel.UseNewScreens);
		if (useNew)
		{
			Services.GameStateManager.Push<State_TravelFront>(m_Data, StateMachine.PushState.Queue);
		}
		else
		{
			Services.GameStateManager.Push<State_TravelOpen>(m_Data, StateMachine.PushState.Queue);
		}
	}

	protected override void OnResume()
	{
		m_OwningManager.Pop(null);
	}

	protected override void OnExit()
	{
		// Popped from under its screens (PopExact: TravelManager.DismissTravel, a game's link), it takes them with it.
		while (m_OwningManager.StateCount > m_Depth)
		{
			m_OwningManager.Pop(null);
		}
	}
}
