namespace GARRAREX
{
	/// <summary>
	/// A state of the game's own stack, the one Services.GameStateManager holds.
	/// </summary>
	public abstract class GameState : State
	{
	}
}
