/*
 * Idle state: plays the idle animation and leaves for strafe, running or walking as input changes.
 */
using static GARRAREX.Services;
using UnityEngine;
namespace MovementSystem
{
	[DisallowMultipleComponent]
	public sealed class MovementStateStationary : MovementState<Movement>
	{
		public float idleAnimationSpeed = 0.3f;
		//------------------------------------------------------------------
		public override void OnEnter(Movement context)
		{
			Debug.Log("Entered MovementStateStationary");
			context.ContextGetAnimationAdaptor().PlayIdleAnimation(idleAnimationSpeed);
		}
		//------------------------------------------------------------------
		public override void OnExit(Movement context)
		{
			Debug.Log("Exiting MovementStateStationary");
			// Leaving idle clears interaction focus, but only when the interaction manager service
			// exists.
			if (Ref.ContextInteractionManager.Exists)
			{
				ContextInteractionManager.ClearFocus(true);
			}
		}
		//------------------------------------------------------------------
		public override void Tick(Movement context, float deltaTime)
		{
			base.Tick(context, deltaTime);

			// Sets the target again to the fixed idle speed after base.Tick set it from velocity.
			context.ContextGetAnimationAdaptor().SetTargetSpeed(idleAnimationSpeed, snap: false);

			// Priority order: strafe first, then a fully pegged stick goes straight to running,
			// and any other non-released stick goes to walking.
			if (context.ContextGetStrafeActivated())
			{
				context.ContextChangeState(nameof(MovementStateStrafe));
			}
			else if (context.ContextGetLeftStickPegged())
			{
				context.ContextChangeState(nameof(MovementStateRunning));
			}
			else if (!context.ContextGetLeftStickReleased())
			{
				context.ContextChangeState(nameof(MovementStateWalking));
			}
		}
	}
}
