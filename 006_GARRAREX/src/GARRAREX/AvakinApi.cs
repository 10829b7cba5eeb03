using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The avakin generation service, a scene object of SystemsBootstrap: the avakin generator
	/// runs its request loop as a coroutine on it.
	/// </summary>
	public class AvakinApi : MonoBehaviour
	{
	}
}
