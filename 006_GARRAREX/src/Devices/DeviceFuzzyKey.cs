using UnityEngine;

namespace Devices
{
	/// <summary>
	/// A key read as an analogue value: while its key is held, Value ramps from 0 to the target
	/// over the ramp time, and after release it returns to 0 over the same time. A ramp time of 0
	/// (the default) jumps at once.
	/// </summary>
	public class DeviceFuzzyKey : MonoBehaviour
	{
		private DeviceKeyboardActions m_Action;
		private float m_Target;
		private float m_RampTime;
		private float m_Value;
		private bool m_Pressed;
		private bool m_HeldAfterReset;

		/// <summary>The ramped value, between 0 and the target.</summary>
		public float Value => m_Value;

		/// <summary>Whether the key is held this frame.</summary>
		public bool Pressed => m_Pressed;

		public void Init(DeviceKeyboardActions action, float target, float rampTime = 0f)
		{
			m_Action = action;
			m_Target = target;
			m_RampTime = rampTime;
			m_Value = 0f;
			m_Pressed = false;
			m_HeldAfterReset = false;
		}

		/// <summary>
		/// Drops the value to 0 and keeps it there while the key stays held, so the key acts
		/// once, like a button, until it is pressed again.
		/// </summary>
		public void Reset()
		{
			m_Value = 0f;
			m_HeldAfterReset = m_Pressed;
		}

		private void Update()
		{
			m_Pressed = DeviceKeyboardInputManager.TryGetKey(m_Action, out KeyCode key) && Input.GetKey(key);
			if (!m_Pressed)
			{
				m_HeldAfterReset = false;
			}
			float goal = m_Pressed && !m_HeldAfterReset ? m_Target : 0f;
			if (m_RampTime <= 0f)
			{
				m_Value = goal;
				return;
			}
			float step = Mathf.Abs(m_Target) * Time.deltaTime / m_RampTime;
			m_Value = Mathf.MoveTowards(m_Value, goal, step);
		}
	}
}
