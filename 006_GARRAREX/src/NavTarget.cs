using UnityEngine;

/// <summary>
/// The marker on the floor where the live avatar is walking to. Display shows or hides it as a
/// walk starts and ends (shown, it grows in over GROW_TIME unless immediate); SetVisible lets a
/// lock hide it for a while without forgetting whether it is displayed.
/// </summary>
public class NavTarget : MonoBehaviour
{
	private const float GROW_TIME = 0.2f;

	private bool m_Displayed;
	private bool m_Visible = true;
	private Vector3 m_Scale = Vector3.one;
	private float m_Grow = 1f;

	public bool IsShowing => m_Displayed && m_Visible;

	private void Awake()
	{
		m_Scale = transform.localScale;
	}

	public void Display(bool show, bool immediate = false)
	{
		if (show && !m_Displayed)
		{
			m_Grow = immediate ? 1f : 0f;
			transform.localScale = m_Scale * m_Grow;
		}
		m_Displayed = show;
		Refresh();
	}

	public void SetVisible(bool visible)
	{
		m_Visible = visible;
		Refresh();
	}

	private void Refresh()
	{
		foreach (Renderer marker in GetComponentsInChildren<Renderer>(true))
		{
			marker.enabled = IsShowing;
		}
	}

	private void Update()
	{
		if (m_Displayed && m_Grow < 1f)
		{
			m_Grow = Mathf.Min(1f, m_Grow + Time.deltaTime / GROW_TIME);
			transform.localScale = m_Scale * m_Grow;
		}
	}
}
