using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.InputHandler
{
	/// <summary>
	/// The player's world input (taps that walk the avatar or pick an object). Each holder
	/// (eInputLock) takes or gives back its lock; input is allowed only while no holder has one.
	/// </summary>
	public class AvatarInputHandler : MonoBehaviour
	{
		private readonly HashSet<eInputLock> m_Locks = new HashSet<eInputLock>();

		public bool IsInputAllowed => m_Locks.Count == 0;

		public void AllowInput(bool allow, eInputLock lockType = eInputLock.Default)
		{
			if (allow)
				m_Locks.Remove(lockType);
			else
				m_Locks.Add(lockType);
		}
	}
}
