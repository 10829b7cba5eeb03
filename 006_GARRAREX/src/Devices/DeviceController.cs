using UnityEngine;

namespace Devices
{
	/// <summary>
	/// The gamepad's sticks, read from the input axes each call: stick 0 is the left stick
	/// ("Horizontal", "Vertical"), stick 1 the right ("RightHorizontal", "RightVertical"). The
	/// stick comes back on the ground plane (x across, z forward), zero inside the dead zone and
	/// rescaled from its edge to 1 outside it.
	/// </summary>
	public static class DeviceController
	{
		private static readonly string[] s_HorizontalAxes = { "Horizontal", "RightHorizontal" };
		private static readonly string[] s_VerticalAxes = { "Vertical", "RightVertical" };

		public static Vector3 GetStick(int stick, float deadZone)
		{
			if (stick < 0 || stick >= s_HorizontalAxes.Length)
			{
				return Vector3.zero;
			}
			Vector2 value = new Vector2(Input.GetAxisRaw(s_HorizontalAxes[stick]), Input.GetAxisRaw(s_VerticalAxes[stick]));
			float magnitude = Mathf.Min(value.magnitude, 1f);
			if (magnitude <= deadZone)
			{
				return Vector3.zero;
			}
			value = value.normalized * ((magnitude - deadZone) / (1f - deadZone));
			return new Vector3(value.x, 0f, value.y);
		}
	}
}
