using System;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Contests;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI
{
	/// <summary>
	/// One requirement of a fashion contest in the item picker's list: its title and description,
	/// a tick when the look meets it. Pressing the cell tells the callback (to pick an item for it).
	/// </summary>
	public class FashionRequirementCell : EnhancedScrollerCellView
	{
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtDescription = null;
		[SerializeField] private GameObject m_Satisfied = null;
		[SerializeField] private GameObject m_Unsatisfied = null;

		private ContestPrerequisite m_Requirement;
		private Action<ContestPrerequisite> m_OnPressed;

		public void Initialise(ContestPrerequisite requirement, Action<ContestPrerequisite> onPressed)
		{
			m_Requirement = requirement;
			m_OnPressed = onPressed;

			if (m_TxtTitle != null)
			{
				m_TxtTitle.text = requirement.Title;
			}
			if (m_TxtDescription != null)
			{
				m_TxtDescription.text = requirement.Description;
			}
			if (m_Satisfied != null)
			{
				m_Satisfied.SetActive(requirement.Satisfied);
			}
			if (m_Unsatisfied != null)
			{
				m_Unsatisfied.SetActive(!requirement.Satisfied);
			}
		}

		public void OnPressed()
		{
			m_OnPressed.AttemptInvoke(m_Requirement);
		}
	}
}
