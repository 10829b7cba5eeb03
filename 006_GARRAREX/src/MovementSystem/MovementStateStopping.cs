/*
 * Deceleration state between moving and idle: it waits for the character to stop with the stick
 * released, or returns to the prior state if the stick is pushed again.
 */
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;
namespace MovementSystem
{
	[DisallowMultipleComponent]
	public sealed class MovementStateStopping : MovementState<Movement>
	{
		//------------------------------------------------------------------
		public override void OnEnter(Movement context)
		{
			Debug.Log("Entered MovementStateStopping");
		}
		//------------------------------------------------------------------
		public override void OnExit(Movement context)
		{
			Debug.Log("Exiting MovementStateStopping");
		}
		//------------------------------------------------------------------
		public override void Tick(Movement context, float deltaTime)
		{
			base.Tick(context, deltaTime);
			var noVel = context.ContextGetNoVelocity();
			var leftStickReleased = context.ContextGetLeftStickReleased();
			if (context.ContextGetStrafeActivated())
			{
				context.ContextChangeState(nameof(MovementStateStrafe));
			}
			else if (noVel && leftStickReleased)
			{
				// Both conditions are needed; released while still moving matches no branch, so
				// the state holds.
				context.ContextChangeState(nameof(MovementStateStationary));
			}
			else if(!leftStickReleased)
			{
				//go back to whatever we were doing cowboy
				var prev = context.ContextGetPreviousStateName();
				DebugAssert.Assert(prev.IsNotNullOrEmpty(), "how did we transition to Stopping when we were not in a moving tyupe state?");
				context.ContextChangeState(prev);
			}
		}
	}
}
