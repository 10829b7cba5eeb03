using UnityEngine;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// Turns its object without end, by m_To (degrees about each axis) every m_Period seconds, as
	/// loading spinners do.
	/// </summary>
	public class Rotate : MonoBehaviour
	{
		public Vector3 m_To = new Vector3(0f, 0f, -360f);
		public float m_Period = 1f;
		public bool m_UnscaledTime = true;

		private void Update()
		{
			if (m_Period <= 0f)
			{
				return;
			}

			float delta = m_UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
			transform.localRotation *= Quaternion.Euler(m_To * (delta / m_Period));
		}
	}
}
