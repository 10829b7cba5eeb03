/*
 * Shows a fashion contest's level, title, description and list of requirements in a panel that
 * scales in and out. Initialise must run first: it stores the contest, colours the level text and
 * gives CellHandling to the requirement scroller. ReloadPanel then either fills the scroller with
 * one cell per requirement or hides the requirements block. Requirement and return presses go back
 * out through the owner's callbacks.
 */
using System;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Contests;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	public class Panel_ItemPickerFashion : Panel
	{
		[SerializeField] private RectTransform m_Panel = null;
		
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtType = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtDescription = null;

		[SerializeField] private GameObject m_Requirements = null;
		[SerializeField] private GARRAREXEnhancedScroller m_Scroller = null;
		[SerializeField] private GameObject m_LoadingRequirements = null;

		/// <summary>
		/// These fixed tints set the level label colour in Initialise.
		/// </summary>
		private static readonly Color BronzeColour = new Color(0.6f, 0.31f, 0.13f, 1f);
		private static readonly Color SilverColour = new Color(0.49f, 0.49f, 0.49f, 1f);
		private static readonly Color GoldColour = new Color(0.65f, 0.52f, 0.05f, 1f);

		private Contest m_Contest;
		
		public Action OnReturnPressed;
		public Action<ContestPrerequisite> OnRequirementPressed;
		
		/// <summary>
		/// Kills any tween still running on the panel without completing it, so no show or hide
		/// callback fires after the object is gone.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			DOTween.Kill(m_Panel, false);
		}

		protected override void OnTweenShow(Action finishedCallback)
		{
			// Starts the panel at zero scale so that each show grows it from nothing to full size
			// over 0.3 s with an overshoot ease.
			m_Panel.localScale = Vector3.zero;
			
			m_Panel.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
			{
				finishedCallback.AttemptInvoke();
			});
		}

		protected override void OnTweenHide(Action finishedCallback)
		{
			// Hide always starts from full scale, even if a show tween was interrupted, and
			// shrinks to zero over 0.2 s.
			m_Panel.localScale = Vector3.one;
			
			m_Panel.DOScale(Vector3.zero, 0.2f).OnComplete(() => 
			{	
				finishedCallback.AttemptInvoke();
			});
		}
		
		public void Initialise(Contest contest)
		{
			m_Contest = contest;
			// The localisation key is built from the enum name, so a Gold contest looks up
			// "Fashion_Gold".
			m_TxtType.text = Brivator.Localisation.GetText($"Fashion_{contest.ContestLevel.ToString()}");
			
			// For a level other than these three, the text keeps whatever colour it had before.
			switch (contest.ContestLevel)
			{
				case eContestLevel.Bronze:
					m_TxtType.color = BronzeColour;
					break;
				
				case eContestLevel.Silver:
					m_TxtType.color = SilverColour;
					break;
				
				case eContestLevel.Gold:
					m_TxtType.color = GoldColour;
					break;
			}
			
			m_TxtTitle.text = m_Contest.Title;
			m_TxtDescription.text = m_Contest.Description;
			
			m_Scroller.CellHandling = CellHandling;
		}

		/// <summary>
		/// Needs Initialise to have run first, because it reads m_Contest and relies on the
		/// CellHandling set there.
		/// </summary>
		public void ReloadPanel()
		{
			if (m_Contest.HasRequirements)
			{
				m_Requirements.SetActive(true);
				m_Scroller.Reload(m_Contest.RequirementList.Count);
			}
			else
			{
				m_Requirements.SetActive(false);
			}
		}

		public void ToggleLoading(bool state)
		{
			if (m_LoadingRequirements != null)
			{
				m_LoadingRequirements.SetActive(state);
			}
		}
		
		private void CellHandling(EnhancedScrollerCellView cell, int index)
		{
			FashionRequirementCell requirement = (FashionRequirementCell) cell;
			// Index values run from 0 to RequirementList.Count - 1, which matches the count passed
			// to Reload.
			requirement.Initialise(m_Contest.RequirementList[index], OnRequirementPressed);
		}

		public void OnBtnReturn()
		{
			OnReturnPressed.AttemptInvoke();
		}
	}
}
