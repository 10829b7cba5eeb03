/*
 * Walking state: scales the walk animation with velocity and leaves for strafe, stopping or
 * running, checked in that order.
 */
using UnityEngine;
using Google.Protobuf;
namespace MovementSystem
{
	[DisallowMultipleComponent]
	public sealed class MovementStateWalking : MovementState<Movement>
	{
		public float walkAnimationSpeed = 1.0f;
		[Range(0.0f, 1.0f)]
		public float WalkToRunThresholdPercent = 0.6f;
		//------------------------------------------------------------------
		public override void OnEnter(Movement context)
		{
			Debug.Log("Entered MovementStateWalking");
			float walkAnimSpeed = CalcWalkAnimSpeed(context);
			context.ContextGetAnimationAdaptor().PlayWalkAnimation(walkAnimSpeed);
		}
		//------------------------------------------------------------------
		public override void OnExit(Movement context)
		{
			Debug.Log("Exiting MovementStateWalking");
		}
		//------------------------------------------------------------------
		public override void Tick(Movement context, float deltaTime)
		{ 
			base.Tick(context, deltaTime);

			float walkAnimSpeed = CalcWalkAnimSpeed(context);
			context.ContextGetAnimationAdaptor().SetTargetSpeed(walkAnimSpeed, snap: false);

			if (context.ContextGetStrafeActivated())
			{
				context.ContextChangeState(nameof(MovementStateStrafe));
			}
			else if (context.ContextGetLeftStickReleased())
			{
				context.ContextChangeState(nameof(MovementStateStopping));
			}
			else if ( !context.ContextGetWalkOnly()
					&& context.ContextGetVelocity() > context.ContextGetVelocityWalkMax()*WalkToRunThresholdPercent
					&& context.ContextGetLeftStickPegged()
					&& !context.ContextGetWalkOnly())
			{
				// Running needs walk-only off, a pegged stick and velocity above the walk maximum
				// times the threshold: with a walk maximum of 4 and 0.6, above 2.4.
				context.ContextChangeState(nameof(MovementStateRunning));
			}
		}
		//------------------------------------------------------------------
		private float CalcWalkAnimSpeed(Movement context)
		{ 
			float n_vel = context.ContextGetNormalisedVelocity();
			if (context.ContextGetWalkOnly())
			{
				// Walk-only maps the full velocity range onto 0..walkAnimationSpeed: 0.5 gives 0.5
				// with defaults.
				return Mathf.Lerp(0.0f, walkAnimationSpeed, n_vel);
			}
			else
			{ 
				// Otherwise full walk animation speed is reached at the walk-to-run threshold:
				// with 0.6, velocity 0.3 gives 0.5, and anything at or above 0.6 gives 1.0.
				float lr = Mathf.InverseLerp(0.0f, WalkToRunThresholdPercent, n_vel);
				return Mathf.Lerp(0.0f, walkAnimationSpeed, lr);
			}
		}
	}
}
