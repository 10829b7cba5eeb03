/*
 * State whose enter and exit hooks are empty, so entering or leaving it has no effect.
 */
using GARRAREX;

public class State_Instruction : State
{
	protected override void OnEnter()
	{
	}

	protected override void OnExit()
	{
	}
}
