/*
 * Backward-walk state: keeps the base animation target speed and hands over to stopping when the
 * stick is released; its enter and exit only log.
 */
using UnityEngine;
namespace MovementSystem
{
	[DisallowMultipleComponent]
	public sealed class MovementStateWalkBackwards : MovementState<Movement>
	{
		//------------------------------------------------------------------
		public override void OnEnter(Movement context)
		{
			Debug.Log("Entered MovementStateWalkBackwards");
		}
		//------------------------------------------------------------------
		public override void OnExit(Movement context)
		{
			Debug.Log("Exiting MovementStateWalkBackwards");
		}
		//------------------------------------------------------------------
		public override void Tick(Movement context, float deltaTime)
		{
			base.Tick(context, deltaTime);
			// Release is the only exit checked; strafe input is not examined here.
			if (context.ContextGetLeftStickReleased())
			{
				context.ContextChangeState(nameof(MovementStateStopping));
			}
		}
	}
}
