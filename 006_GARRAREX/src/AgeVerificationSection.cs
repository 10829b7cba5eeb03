using UnityEngine;

/// <summary>
/// One section of the age verification panel. Section says which step of State_AgeVerification it
/// shows; the panel finds its sections by it and shows or hides each one's object.
/// </summary>
public class AgeVerificationSection : MonoBehaviour
{
	[SerializeField] private State_AgeVerification.Sections m_Section;

	public State_AgeVerification.Sections Section => m_Section;

	public bool IsShown => gameObject.activeSelf;

	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}
}
