/*
 * Strafe state: starts the walk animation and stays until strafing ends, then goes to stationary
 * or walking depending on the stick.
 */
using UnityEngine;
namespace MovementSystem
{
	[DisallowMultipleComponent]
	public sealed class MovementStateStrafe : MovementState<Movement>
	{

		//------------------------------------------------------------------
		public override void OnEnter(Movement context)
		{
			Debug.Log("Entered MovementStateStrafe");
			// Normalised velocity is passed directly as the walk animation's speed; per-tick
			// target speed then comes from base.Tick.
			context.ContextGetAnimationAdaptor().PlayWalkAnimation(context.ContextGetNormalisedVelocity());
		}
		//------------------------------------------------------------------
		public override void OnExit(Movement context)
		{
			Debug.Log("Exiting MovementStateStrafe");
		}
		//------------------------------------------------------------------
		public override void Tick(Movement context, float deltaTime)
		{
			base.Tick(context, deltaTime);
			// Only the strafe flag is checked; releasing the stick while strafing keeps this
			// state.
			if (!context.ContextGetStrafeActivated())
			{
				bool stickReleased = context.ContextGetLeftStickReleased();
				if (stickReleased)
				{ 
					context.ContextChangeState(nameof(MovementStateStationary));
				}
				else
				{
					context.ContextChangeState(nameof(MovementStateWalking));
				}
			}
		}
	}
}
