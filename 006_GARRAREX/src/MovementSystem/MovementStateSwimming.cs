/*
 * Swimming state: logs on enter and exit, and each tick only applies the base velocity-driven
 * animation target speed; it never changes state itself.
 */
using UnityEngine;
namespace MovementSystem
{
	[DisallowMultipleComponent]
	public sealed class MovementStateSwimming : MovementState<Movement>
	{
		//------------------------------------------------------------------
		public override void OnEnter(Movement context)
		{
			Debug.Log("Entered MovementStateSwimming");
		}
		//------------------------------------------------------------------
		public override void OnExit(Movement context)
		{
			Debug.Log("Exiting MovementStateSwimming");
		}
		//------------------------------------------------------------------
		public override void Tick(Movement context, float deltaTime)
		{
			base.Tick(context, deltaTime);
		}
	}
}
