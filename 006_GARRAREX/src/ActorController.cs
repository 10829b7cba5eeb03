using UnityEngine;

/// <summary>
/// What drives a non-player actor in the room (a pet, say): LifeClient keeps one per actor by
/// name, and resets them all when the room resets. Each kind of actor says what resetting it
/// means.
/// </summary>
public abstract class ActorController : MonoBehaviour
{
	/// <summary>Puts the actor back to its starting state: stops what it does and drops queued actions.</summary>
	public abstract void Reset();
}
