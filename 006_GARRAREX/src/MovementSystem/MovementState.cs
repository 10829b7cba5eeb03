/*
 * Base for movement states run by a state machine; enter and exit hooks default to no-ops.
 */
using UnityEngine;
namespace MovementSystem
{
	public abstract class MovementState<TContext> : MonoBehaviour where TContext : Movement
	{
		// Lifecycle hooks you can optionally override
		public virtual void OnEnter(TContext context) { }
		public virtual void OnExit(TContext context) { }
		public virtual void Tick(TContext context, float deltaTime) 
		{ 
			var nspeed = context.ContextGetNormalisedVelocity();
			// Subclasses that call base.Tick then set their own target speed afterward in the same
			// tick.
			context.ContextGetAnimationAdaptor().SetTargetSpeed(nspeed, snap: false);
		}
	}
}
