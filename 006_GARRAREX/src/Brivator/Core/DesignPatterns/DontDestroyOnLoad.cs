using UnityEngine;

namespace Brivator.Core.DesignPatterns
{
	/// <summary>
	/// Keeps its object (and so the whole hierarchy under it) alive across scene loads.
	/// </summary>
	public class DontDestroyOnLoad : MonoBehaviour
	{
		private void Awake()
		{
			// Only a root object can be kept, so a child keeps its root.
			Object.DontDestroyOnLoad(transform.root.gameObject);
		}
	}
}
