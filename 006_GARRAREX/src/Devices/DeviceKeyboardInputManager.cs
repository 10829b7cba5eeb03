using System.Collections.Generic;
using UnityEngine;

namespace Devices
{
	/// <summary>
	/// The keyboard's keys for the player and camera actions. Movement is on W, A, S and D (A and D
	/// turn, Q and E strafe), running on left shift, the camera on the arrow keys and zoom on the
	/// plus and minus keys.
	/// </summary>
	public class DeviceKeyboardInputManager : MonoBehaviour
	{
		private static readonly Dictionary<DeviceKeyboardActions, KeyCode> s_Keys = new Dictionary<DeviceKeyboardActions, KeyCode>
		{
			{ DeviceKeyboardActions.PlayerRotateLeft, KeyCode.A },
			{ DeviceKeyboardActions.PlayerRotateRight, KeyCode.D },
			{ DeviceKeyboardActions.PlayerForwards, KeyCode.W },
			{ DeviceKeyboardActions.PlayerBackwards, KeyCode.S },
			{ DeviceKeyboardActions.PlayerStrafeLeft, KeyCode.Q },
			{ DeviceKeyboardActions.PlayerStrafeRight, KeyCode.E },
			{ DeviceKeyboardActions.PlayerRun, KeyCode.LeftShift },
			{ DeviceKeyboardActions.CameraRotateLeft, KeyCode.LeftArrow },
			{ DeviceKeyboardActions.CameraRotateRight, KeyCode.RightArrow },
			{ DeviceKeyboardActions.CameraPitchUp, KeyCode.UpArrow },
			{ DeviceKeyboardActions.CameraPitchDown, KeyCode.DownArrow },
			{ DeviceKeyboardActions.CameraZoomIn, KeyCode.Equals },
			{ DeviceKeyboardActions.CameraZoomOut, KeyCode.Minus },
		};

		/// <summary>
		/// The keys for forwards, left, backwards and right.
		/// </summary>
		public static void GetWASDLayout(out KeyCode w, out KeyCode a, out KeyCode s, out KeyCode d)
		{
			w = s_Keys[DeviceKeyboardActions.PlayerForwards];
			a = s_Keys[DeviceKeyboardActions.PlayerRotateLeft];
			s = s_Keys[DeviceKeyboardActions.PlayerBackwards];
			d = s_Keys[DeviceKeyboardActions.PlayerRotateRight];
		}

		/// <summary>The key bound to the action; false when it has none.</summary>
		public static bool TryGetKey(DeviceKeyboardActions action, out KeyCode key)
		{
			return s_Keys.TryGetValue(action, out key);
		}

		/// <summary>
		/// True only on the frame the action's key goes down, so a held key acts once.
		/// </summary>
		public bool IsOneShot(DeviceKeyboardActions action)
		{
			return s_Keys.TryGetValue(action, out KeyCode lKey) && Input.GetKeyDown(lKey);
		}
	}
}
