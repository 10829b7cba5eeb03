/*
 * Runs the claim screen for the main daily task as a sub-state. On claim it disables the button,
 * captures the rewards, sends a metric and asks TaskManager to claim. When the claim returns with
 * the main task no longer Complete, the captured rewards are shown in an award panel, and a
 * level-up state is queued when a level reward is waiting. The caller's callback runs before the
 * state pops itself.
 */
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Metrics;
using GARRAREX.UI.Panels;
using Brivator.Metrics;
using UnityEngine;

public class State_DailyTaskRewards : State
{
    public delegate void OnRewardClaimed();

    private Panel_DailyTaskRewards m_Panel;
    private GARRAREX.IAP.StoreGoody m_StoreGoody;

    private Panel_AwardItem m_PanelAward;
    private OnRewardClaimed m_OnRewardClaimed;
    private bool m_ClaimPending;
    
    public State_DailyTaskRewards()
    {
        Id = GetType().Name;
    }

    /// <summary>
    /// Any non-null object that is not an OnRewardClaimed delegate sets the callback to null.
    /// </summary>
    public override void AttachData(object obj)
    {
        if (obj != null)
            m_OnRewardClaimed = obj as OnRewardClaimed;
    }
    
    protected override void OnEnter()
    {
        m_ClaimPending = false;
        m_Panel = Services.UIManager.Push<Panel_DailyTaskRewards>();
        m_Panel.OnClaimPressed = OnClaimPressed;
        m_Panel.OnClosePressed = OnClosePressed;
        m_Panel.Initialise(TaskManager.DailyTaskMainTask);

        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnClosePressed);
    }

    protected override void OnExit()
    {
        if (m_Panel != null)
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
            Services.UIManager.Pop(m_Panel);
            m_Panel = null;
        }
    }

    private void OnClaimPressed()
    {
        // Guards against repeated presses, including the close path calling this method; reset
        // only on enter.
        if (m_ClaimPending)
            return;
        m_ClaimPending = true;

        m_Panel.SetClaimInteractability(false);

        // Rewards are captured before the claim so OnClaimComplete can still show them.
        m_StoreGoody = TaskManager.DailyTaskMainTask.Rewards;
        
        new FeatureDailyTasksClaimReward(TaskManager.DailyTaskMainTask.Id, TaskManager.DailyTaskMainTask.InstanceId,
            FeatureDailyTasksClaimReward.eClaimType.daily).Send();

        TaskManager.ClaimDailyTask(TaskManager.DailyTaskMainTask.Id, OnClaimComplete, true);
    }

    private void OnClaimComplete(string id)
    {
        if (!TaskManager.DailyTaskMainTask.Complete && m_StoreGoody != null)
        {
            List<BaseClaimData> rewards = m_StoreGoody.GenerateAwardData();
            if (rewards.Count > 0)
            {
                m_PanelAward = Services.UIManager.Push<Panel_AwardItem>();
                m_PanelAward.Initialise(Brivator.Localisation.GetText("MyTask_RewardTitle"), rewards);
                // Once the award panel is gone, a waiting level reward queues the level-up state.
                m_PanelAward.OnPanelDestroyedCallback = () =>
                {
                    m_PanelAward = null;

                    if (Services.XPManager.LevelReward != null)
                    {
                        Services.GameStateManager.Push<State_Levelup>(true, StateMachine.PushState.Queue);
                    }
                };
            }
            else if (Services.XPManager.LevelReward != null)
            {
                Services.GameStateManager.Push<State_Levelup>(true, StateMachine.PushState.Queue);
            }
        }

        Services.GARRAREXMetrics.IncrementAppMetric(UAMetricTypes.DailyTaskRewardClaimed);

        m_OnRewardClaimed?.Invoke();
        m_OwningManager.Pop();
        m_StoreGoody = null;
    }

    /// <summary>
    /// Closing while the main task is complete claims it instead of leaving.
    /// </summary>
    private void OnClosePressed()
    {
        if (TaskManager.DailyTaskMainTask.Complete)
        {
            OnClaimPressed();
            return;
        }

        m_OwningManager.Pop();
    }
}
