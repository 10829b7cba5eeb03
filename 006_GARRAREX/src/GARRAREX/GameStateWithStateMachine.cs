namespace GARRAREX
{
	/// <summary>
	/// A state of the game's stack that runs its own stack of sub-states (m_StateMachine), made on
	/// enter and emptied on exit.
	/// </summary>
	public abstract class GameStateWithStateMachine : StateWithStateMachine
	{
	}
}
