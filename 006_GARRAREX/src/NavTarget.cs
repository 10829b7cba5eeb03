using UnityEngine;

/// <summary>
/// The marker on the floor where the live avatar is walking to. Display shows or hides it as a
/// walk starts and ends; SetVisible lets a lock hide it for a while without forgetting whether it
/// is displayed.
/// </summary>
public class NavTarget : MonoBehaviour
{
	private bool m_Displayed;
	private bool m_Visible = true;

	public bool IsShowing => m_Displayed && m_Visible;

	public void Display(bool show)
	{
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
}
