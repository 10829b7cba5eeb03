using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// The component on an avakin's root object: it builds the avakin from its config and reports
	/// how far the build got.
	/// </summary>
	public class AvakinController : MonoBehaviour
	{
		public enum eAvatarType
		{
			Undefined,
			LocalScenePlayer,
			RemoteNonPlayer,
			NonScene
		}

		public enum eStateProgress
		{
			None,
			Finished
		}

		/// <summary>Called with the avakin's object once its build ends, and how far it got.</summary>
		public delegate void FinishedCallback(GameObject avakin, eStateProgress progress);
	}
}
