/*
 * Running gait: sets run animation speed from velocity and leaves for strafe, stopping or walking,
 * checked in that order.
 */
using GARRAREX;
using System;
using UnityEngine;
namespace MovementSystem
{
	[DisallowMultipleComponent]
	public sealed class MovementStateRunning : MovementState<Movement>
	{
		[Range(0.0f, 0.5f)]
		public float runAnimationSpeedMin = 0.5f;
		[Range(0.51f, 1.5f)]
		public float runAnimationSpeed = 1.2f;
		[Range(0.0f, 1.0f)]
		public float RunToWalkThresholdPercent = 0.5f;
		bool m_gaitAchievedRunning = false;
		//------------------------------------------------------------------
		public override void OnEnter(Movement context)
		{
			Debug.Log("Entered MovementStateRunning");

			// On entry speed is rescaled from the walk-to-run threshold up to 1: threshold 0.6 and
			// velocity 0.8 give 0.5, so animSpeed is 0.85 with defaults.
			float normalisedSpeed = Mathf.InverseLerp(context.ContextGetWalkToRunVelocityThreshold(), 1.0f, context.ContextGetNormalisedVelocity());
			float animSpeed = Mathf.Lerp(runAnimationSpeedMin, runAnimationSpeed, normalisedSpeed);
			context.ContextGetAnimationAdaptor().SetTargetSpeed(animSpeed, snap: false);
			context.ContextGetAnimationAdaptor().PlayRunAnimation(animSpeed);
			// Reset on every entry; the tick sets it once the context reports RUNNING.
			m_gaitAchievedRunning = false;
		}
		//------------------------------------------------------------------
		public override void OnExit(Movement context)
		{
			Debug.Log("Exiting MovementStateRunning");
		}
		//------------------------------------------------------------------
		public override void Tick(Movement context, float deltaTime)
		{
			base.Tick(context, deltaTime);

			// Per tick the raw normalised velocity drives the lerp instead: 0.8 gives 0.5 + 0.7 ×
			// 0.8 = 1.06.
			float animSpeed = Mathf.Lerp(runAnimationSpeedMin, runAnimationSpeed, context.ContextGetNormalisedVelocity());
			context.ContextGetAnimationAdaptor().SetTargetSpeed(animSpeed, snap: false);
			if (context.ContextGetStrafeActivated())
			{
				context.ContextChangeState(nameof(MovementStateStrafe));
			}
			else if (context.ContextGetLeftStickReleased())
			{
				context.ContextChangeState(nameof(MovementStateStopping));
			}
			else
			{
				if (context.ContextGetGait() == Movement.GAIT.RUNNING)
				{
					m_gaitAchievedRunning = true;
				}
				// Falling below 90% of StickPeggedPercent switches to walking: with 0.9 the stick
				// must stay at or above 0.81 to keep running.
				if (context.ContextGetWalkOnly() || context.ContextGetStickLeftMagnitude() < context.StickPeggedPercent * 0.9f)
				{ 
					context.ContextChangeState(nameof(MovementStateWalking));
				}
			}
		}
	}
}
