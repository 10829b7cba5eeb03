using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The consent step: the player agrees to the face capture before it starts. Continue can only be
/// pressed once the consent toggle is on.
/// </summary>
public class AgeVerificationConsentSection : AgeVerificationSection
{
	[Header("Consent Components")]
	[SerializeField] private Toggle		m_ConsentToggle;
	[SerializeField] private Button		m_ContinueButton;

	private void Awake()
	{
		if (m_ConsentToggle != null)
		{
			m_ConsentToggle.onValueChanged.AddListener(OnConsentChanged);
		}
	}

	private void OnDestroy()
	{
		if (m_ConsentToggle != null)
		{
			m_ConsentToggle.onValueChanged.RemoveListener(OnConsentChanged);
		}
	}

	/// <summary>
	/// Takes the consent back, so it is given again each time the step is reached from the start.
	/// </summary>
	public void Reset()
	{
		if (m_ConsentToggle != null)
		{
			m_ConsentToggle.isOn = false;
		}

		OnConsentChanged(false);
	}

	private void OnConsentChanged(bool consent)
	{
		if (m_ContinueButton != null)
		{
			m_ContinueButton.interactable = consent;
		}
	}
}
