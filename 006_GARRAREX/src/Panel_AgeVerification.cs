using System;
using UnityEngine;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

/// <summary>
/// Age verification screen: one section per step of State_AgeVerification (found by its
/// Section), shown by the state as it goes, with a back and a close button. While the flow is not
/// open, the screen only says it is coming soon.
/// </summary>
public class Panel_AgeVerification : Panel
{
	[Header("Generic Components")]
	[SerializeField] private GameObject m_BackButton;
	[SerializeField] private GameObject m_CloseButton;
	[SerializeField] private GameObject m_ComingSoon;
	[SerializeField] private AgeVerificationSection[] m_Sections;

	[Header("Age Estimation Components")]
	[SerializeField] private GameObject m_BtnHowItWorks;
	[SerializeField] private GameObject m_BtnBenefits;

	public Action OnExitAction;
	public Action OnBackAction;
	public Action<bool> OnPausedAction;

	public bool IsBackButtonActive => m_BackButton.activeInHierarchy;

	/// <summary>
	/// True while the age estimation step offers "how it works" (its benefits are shown).
	/// </summary>
	public bool IsHowItWorksDisplayed => m_BtnHowItWorks.activeSelf;

	/// <summary>
	/// Hides every section and the back button and shows only the coming soon message.
	/// </summary>
	public void ShowComingSoon()
	{
		HidePanels();
		DisplayBackButton(false);
		DisplayCloseButton(true);
		m_ComingSoon.SetActive(true);
	}

	public void HidePanels()
	{
		m_ComingSoon.SetActive(false);

		if (m_Sections == null)
		{
			return;
		}

		foreach (AgeVerificationSection section in m_Sections)
		{
			if (section != null)
			{
				section.Show(false);
			}
		}
	}

	public void DisplayBackButton(bool display)
	{
		m_BackButton.SetActive(display);
	}

	public void DisplayCloseButton(bool display)
	{
		m_CloseButton.SetActive(display);
	}

	/// <summary>
	/// Shows the section of that step, leaving the others as they are.
	/// </summary>
	public void ShowPanel(State_AgeVerification.Sections section)
	{
		AgeVerificationSection panel = GetPanel(section);
		if (panel != null)
		{
			panel.Show(true);
		}
	}

	/// <summary>
	/// The section of that step, or null when the panel has none.
	/// </summary>
	public AgeVerificationSection GetPanel(State_AgeVerification.Sections section)
	{
		if (m_Sections == null)
		{
			return null;
		}

		return Array.Find(m_Sections, panel => panel != null && panel.Section == section);
	}

	/// <summary>
	/// Shows Benefits or HowItWorks inside the age estimation step; its button then offers the
	/// other one.
	/// </summary>
	public void SetAgeEstimationSection(State_AgeVerification.Sections section)
	{
		bool howItWorks = section == State_AgeVerification.Sections.HowItWorks;

		m_BtnHowItWorks.SetActive(!howItWorks);
		m_BtnBenefits.SetActive(howItWorks);

		AgeVerificationSection benefits = GetPanel(State_AgeVerification.Sections.Benefits);
		if (benefits != null)
		{
			benefits.Show(!howItWorks);
		}

		AgeVerificationSection howItWorksSection = GetPanel(State_AgeVerification.Sections.HowItWorks);
		if (howItWorksSection != null)
		{
			howItWorksSection.Show(howItWorks);
		}
	}

	/// <summary>
	/// The pause flag is the inverse of focus: losing focus passes true.
	/// </summary>
	private void OnApplicationFocus(bool hasFocus)
	{
		OnPausedAction.AttemptInvoke(!hasFocus);
	}

	public void OnBackPressed() => OnBackAction.AttemptInvoke();

	public void OnExitPressed() => OnExitAction.AttemptInvoke();
}
