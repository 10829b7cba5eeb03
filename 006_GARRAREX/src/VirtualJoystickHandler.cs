using GARRAREX;
using UnityEngine;

/// <summary>
/// The on-screen joystick of touch devices: two stick areas (0 left, 1 right). A touch that starts
/// in an area drives that stick until it ends; the stick reads the touch's offset from where it
/// began, up to the area's radius, as x and z. Hidden, the joystick still works (only its graphics
/// go); the UIManager creates it from its prefab and shows or hides it.
/// </summary>
public class VirtualJoystickHandler : MonoBehaviour
{
	/// <summary>
	/// The "VirtualJoystick" configuration: whether touch devices offer the joystick at all.
	/// </summary>
	public class VirtualJoystickConfig
	{
		public bool Enable;
	}

	private const int NoFinger = -1;

	[SerializeField] private RectTransform[] m_StickAreas = new RectTransform[2];
	[SerializeField] private RectTransform[] m_StickKnobs = new RectTransform[2];
	[SerializeField] private CanvasGroup m_Graphics;
	[SerializeField] private float m_Radius = 100f;

	private static VirtualJoystickConfig s_Config;

	private readonly int[] m_Fingers = { NoFinger, NoFinger };
	private readonly Vector2[] m_Origins = new Vector2[2];
	private readonly Vector2[] m_Sticks = new Vector2[2];
	private bool m_Shown;

	public static VirtualJoystickConfig Config
	{
		get
		{
			if (s_Config == null)
			{
				Services.Configuration.GetValue("VirtualJoystick", out s_Config);
			}

			return s_Config;
		}
	}

	/// <summary>
	/// On a touch device whose configuration offers the joystick and whose player turned it on.
	/// </summary>
	public static bool ShouldUse()
	{
		return Valmetix.StreamingFiles.OnMobile && Config != null && Config.Enable && LifeSettings.UseVirtualJoystick;
	}

	public bool Enabled => isActiveAndEnabled && m_Shown;

	public void Setup()
	{
		for (int i = 0; i < m_Sticks.Length; i++)
		{
			Release(i);
		}

		if (ShouldUse())
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	public void Show()
	{
		m_Shown = true;
		SetGraphicsVisible(true);
	}

	public void Hide()
	{
		m_Shown = false;
		SetGraphicsVisible(false);
	}

	/// <summary>
	/// Whether a screen position falls on one of the stick areas.
	/// </summary>
	public bool Contains(Vector2 position)
	{
		for (int i = 0; i < m_StickAreas.Length; i++)
		{
			if (m_StickAreas[i] != null && RectTransformUtility.RectangleContainsScreenPoint(m_StickAreas[i], position, Services.UIManager.UICamera))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The finger on the left (movement) stick, or -1.
	/// </summary>
	public int GetJoystickFingerID()
	{
		return m_Fingers[0];
	}

	/// <summary>
	/// The stick's deflection, -1 to 1 on x (right) and z (forward).
	/// </summary>
	public Vector3 GetStick(int index)
	{
		Vector2 stick = m_Sticks[index];
		return new Vector3(stick.x, 0f, stick.y);
	}

	public void SetDebugText(string label, string value)
	{
		LogService.Log("VirtualJoystick " + label + ": " + value);
	}

	private void Update()
	{
		for (int t = 0; t < Input.touchCount; t++)
		{
			Touch touch = Input.GetTouch(t);
			int stick = StickOfFinger(touch.fingerId);
			if (touch.phase == TouchPhase.Began && stick == NoFinger)
			{
				for (int i = 0; i < m_StickAreas.Length; i++)
				{
					if (m_Fingers[i] == NoFinger && m_StickAreas[i] != null &&
						RectTransformUtility.RectangleContainsScreenPoint(m_StickAreas[i], touch.position, Services.UIManager.UICamera))
					{
						m_Fingers[i] = touch.fingerId;
						m_Origins[i] = touch.position;
						break;
					}
				}
			}
			else if (stick != NoFinger)
			{
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					Release(stick);
				}
				else
				{
					m_Sticks[stick] = Vector2.ClampMagnitude((touch.position - m_Origins[stick]) / m_Radius, 1f);
					MoveKnob(stick);
				}
			}
		}
	}

	private int StickOfFinger(int fingerId)
	{
		for (int i = 0; i < m_Fingers.Length; i++)
		{
			if (m_Fingers[i] == fingerId)
			{
				return i;
			}
		}

		return NoFinger;
	}

	private void Release(int stick)
	{
		m_Fingers[stick] = NoFinger;
		m_Sticks[stick] = Vector2.zero;
		MoveKnob(stick);
	}

	private void MoveKnob(int stick)
	{
		if (stick < m_StickKnobs.Length && m_StickKnobs[stick] != null)
		{
			m_StickKnobs[stick].anchoredPosition = m_Sticks[stick] * m_Radius;
		}
	}

	private void SetGraphicsVisible(bool visible)
	{
		if (m_Graphics != null)
		{
			m_Graphics.alpha = visible ? 1f : 0f;
		}
	}
}
