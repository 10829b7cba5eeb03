/*
 * Shows one task's reward popup. Initialise shows the claim button for a completed task, or the
 * close button and a progress line such as "2/5" for an unfinished one. It also passes the task's
 * rewards to the scroller. Button presses go out through OnClaimPressed and OnClosePressed.
 */
using System;
using GARRAREX.Utils;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX.Utils.Extensions;

public class Panel_DailyTaskRewards : Panel
{
	[SerializeField] private RectTransform m_Body;
	
	[SerializeField] private GameObject m_BtnClose;
	[SerializeField] private GARRAREXButton m_BtnClaim;
	
	[SerializeField] private GameObject m_Progress;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtProgress;

	[SerializeField] private RewardsScroller m_Rewards;

	public Action OnClosePressed;
	public Action OnClaimPressed;

	public void Initialise(TaskManager.Task task)
	{
		m_BtnClose.SetActive(!task.Complete);
		m_BtnClaim.gameObject.SetActive(task.Complete);
		// The claim button is re-enabled on each Initialise, so a disable set earlier through
		// SetClaimInteractability does not carry over to the next task.
		SetClaimInteractability(true);
		
		m_TxtProgress.text = task.Progress + "/" + task.Condition;
		m_Progress.SetActive(!task.Complete);
		
		m_Rewards.Initialise(task.Rewards);
	}
	
	public void SetClaimInteractability(bool state)
	{
		m_BtnClaim.interactable = state;
	}

	#region Callbacks
	
	public void OnBtnClaim()
	{
		OnClaimPressed.AttemptInvoke();
	}
	
	public void OnBtnClose()
	{
		OnClosePressed.AttemptInvoke();
	}

	#endregion	
}
