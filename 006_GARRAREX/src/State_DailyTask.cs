/*
 * Drives the daily-task screen as a game state. On entry it sends metrics and pushes the task
 * panel, then two frames later builds the cell list from TaskManager's daily tasks, fetching fresh
 * data if the list is empty or any task has expired. Claiming a task shows a spinner and calls
 * TaskManager; on return, reward effects fly toward a temporary top bar and the main progress bar,
 * and a counter of pending reward batches decides when those extra panels are popped. ActiveUpdate
 * watches the inactive task with the least time remaining and refreshes the list once it runs out.
 * A complete main task pushes a rewards sub-state whose callback redraws the main progress bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.IAP;
using GARRAREX.Metrics;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Object = UnityEngine.Object;

public class State_DailyTask : GameStateWithStateMachine
{
    /// <summary>
    /// Null outside the OnEnter/OnExit lifetime; async callbacks below check it because they can
    /// finish after the state has exited.
    /// </summary>
    private Panel_DailyTask m_Panel;
    /// <summary>
    /// Built by BuildData from non-expired tasks only; its index order matches the panel's cell
    /// indices used by OnTaskCellCreated and UpdateCellLastProgress.
    /// </summary>
    private List<TypedCellData<TaskManager.Task>> m_Data;
    /// <summary>
    /// Pushed the first time a claimed task needs effects, and popped by AttemptRewardCleanup.
    /// </summary>
    private Panel_Effects m_Effects;
    /// <summary>
    /// Pushed in OnTaskClaimPressed only when the reward has currency or XP rows; its coin, gem and
    /// XP rects are the effect targets.
    /// </summary>
    private Panel_FakeTopBar m_TopBar;
    /// <summary>
    /// Number of reward animation batches in flight: raised once per WaitAFrameForPanelSpawn and
    /// lowered by each batch's completion callback, so panels are popped only when it reaches zero.
    /// </summary>
    private int m_RewardQueue;
    private eSource m_Source;
    /// <summary>
    /// Inactive cell with the smallest TimeRemaining, or null when every cell is active; polled
    /// each frame by ActiveUpdate.
    /// </summary>
    private TypedCellData<TaskManager.Task> m_FirstToFinish;

    public enum eSource
    {
        none,
        frontend,
        notification,
        push_notification,
    }

    public State_DailyTask()
    {
        Id = GetType().Name;
    }
    
    /// <summary>
    /// Only an eSource value is accepted; any other object leaves the source unchanged, which is
    /// none by default.
    /// </summary>
    public override void AttachData(object obj)
    {
        if (obj is eSource eSource)
        {
            m_Source = eSource;
        }
    }

    protected override void OnEnter()
    {
        base.OnEnter();

        new FeatureDailyTasksUiOpen(m_Source).Send();
        new ClientNavigation(ClientNavigation.eSource.daily_tasks, true).Send();

        TaskManager.OnDailyTasksComplete += OnDailyTasksComplete;
        // The handler is subscribed first, so a completion raised by this report reaches
        // OnDailyTasksComplete; m_Data is still null here, which that handler tolerates.
        TaskManager.UpdateDailyTasks("open_daily_tasks", 1, "", TaskManager.eDuplicateState.None);
        m_Panel = Services.UIManager.Push<Panel_DailyTask>();
        m_Panel.OnMainRewardPressed = OnMainRewardPressed;
        m_Panel.OnClosePressed = OnClosePressed;
        m_Panel.OnCellCreated = OnTaskCellCreated;
        UpdateMainTask();
        // The list is built two frames later; until then m_Data stays null.
        WaitFrameToBuild().Forget();

        // A main task that is already complete opens the rewards sub-state straight away.
        if (TaskManager.DailyTaskMainTask is { Complete: true })
            OnMainRewardPressed();
        
        Services.CameraManager.DisableKeyboardControls();
        Services.PromptManager.DisableButtonPrompts(this);
        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnClosePressed);
        Services.UIManager.NotificationManager.Lock(this);

        TaskManager.ViewedDailyTasks = true;
    }
    
    protected override void OnExit()
    {
        base.OnExit();

        new ClientNavigation(ClientNavigation.eSource.daily_tasks, false).Send();

        // TaskManager's event is static, so without this unsubscribe it would keep calling into
        // this state after exit.
        TaskManager.OnDailyTasksComplete -= OnDailyTasksComplete;

        if (m_Panel != null)
        {
            m_Panel.StopAllCoroutines();
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
            Services.UIManager.Pop(m_Panel);
            m_Panel = null;
        }

        Services.CameraManager.EnableKeyboardControls();
        Services.PromptManager.EnableButtonPrompts(this);
        Services.UIManager.NotificationManager.Unlock(this);
    }

    protected override void ActiveUpdate()
    {
        base.ActiveUpdate();

        // The cell is cleared before fading so this fires once; the refresh runs as the fade-out's
        // completion callback.
        if (m_FirstToFinish is { Data: { TimeRemaining: < 0 } })
        {
            m_FirstToFinish = null;
            
            m_Panel.FadeScroller(0f, GetNewData);
        }
    }

    private void GetNewData()
    {
        // Asks TaskManager for a full refresh; OnFullDataRefresh then rebuilds without sorting and
        // fades the list back in.
        TaskManager.GetDailyTasks(true, OnFullDataRefresh);
    }

    private async UniTask WaitFrameToBuild()
    {
        await UniTask.DelayFrame(2, PlayerLoopTiming.Update);

        BuildData(true);
        GetFirstToFinish();
        
        bool tasksHaveExpired = TaskManager.DailyTasks.Any(t => t.HasExpired);
        // Expired tasks are skipped by BuildData, so a refetch is requested when any exist or when
        // nothing was shown.
        if (m_Data == null || m_Data.Count == 0 || tasksHaveExpired)
        {
            GetNewData();
        }
    }

    private void OnFullDataRefresh()
    {
        BuildData(false);
        GetFirstToFinish();
        
        m_Panel.FadeScroller(1f);
    }

    /// <summary>
    /// Wraps each non-expired task in a 450-tall "DailyTask" cell keyed by task Id, sorts it if
    /// asked, and reloads the panel. The capacity of 4 is only an initial size.
    /// </summary>
    private void BuildData(bool sort)
    {
        m_Data = new List<TypedCellData<TaskManager.Task>>(4);
        foreach (TaskManager.Task task in TaskManager.DailyTasks)
        {
            if (task.HasExpired)
                continue;
            
            TypedCellData<TaskManager.Task> data = new TypedCellData<TaskManager.Task>(task.Id, 450f, "DailyTask");
            data.SetData(task);
            m_Data.Add(data);
        }

        if (sort)
        {
            m_Data.Sort(Comparison);
        }

        m_Panel.Reload(m_Data.CastToInterface());
    }

    /// <summary>
    /// Orders claimable tasks first, then active ones, then by ascending TimeRemaining; each tier
    /// decides only when exactly one side has the flag. Example: both active and not claimable with
    /// 30 and 90 remaining gives -1, so the 30 task comes first.
    /// </summary>
    private static int Comparison(TypedCellData<TaskManager.Task> a, TypedCellData<TaskManager.Task> b)
    {
        if (a.Data.CanClaim)
        {
            if (!b.Data.CanClaim) return -1;
        } 
        else if (b.Data.CanClaim)
        {
            return 1;
        }
        
        if (a.Data.Active)
        {
            if (!b.Data.Active) return -1;
        } 
        else if (b.Data.Active)
        {
            return 1;
        }

        if (a.Data.TimeRemaining < b.Data.TimeRemaining)
        {
            return -1;
        }

        if (a.Data.TimeRemaining > b.Data.TimeRemaining)
        {
            return 1;
        }

        return 0;
    }

    private void OnTaskCellCreated(DailyTaskCell cell, int index)
    {
        cell.name =  m_Data[index].Id;
        cell.Initialise(m_Data[index].Data);
        cell.OnClaimPressed = OnTaskClaimPressed;
        cell.OnCancelPressed = OnTaskCancelPressed;
    }

    /// <summary>
    /// A null cell is ignored; the index must be valid in m_Data.
    /// </summary>
    private void UpdateCellLastProgress(DailyTaskCell cell, int index)
    {
        if (cell != null)
        {
            cell.UpdateLastViewedProgress(m_Data[index].Data.LastViewedProgress);
        }
    }

    private void OnTaskClaimPressed(string taskId, DailyTaskCell cell)
    {
        TypedCellData<TaskManager.Task> data = m_Data.Find(d => d.Id == taskId);
        
        // determine top-bar visibility
        int visibleRows = 0;
        if (data.Data.Rewards != null)
        {
            visibleRows += data.Data.Rewards.CurrencyData.Count;
            visibleRows += data.Data.Rewards.XPData.Count;
        }
        // The top bar is pushed at most once per batch of claims and layered relative to m_Panel
        // with reference 1.
        if (visibleRows > 0 && m_TopBar == null)
        {
            PanelRelationships panelRelationships = new PanelRelationships();
            panelRelationships.AddReference(m_Panel, 1);
            m_TopBar = Services.UIManager.Push<Panel_FakeTopBar>(panelRelationships);
        }
        
        if (cell != null)
        {
            // Disables the claim button so the same task cannot be claimed again while the request
            // is pending.
            cell.ChangeButtonState(false);
        }

        Services.SFXManager.PlaySound(SFXManager.eButtonType.DailyBonusBundle);
        new FeatureDailyTasksClaimReward(data.Data.Id, data.Data.InstanceId, FeatureDailyTasksClaimReward.eClaimType.task).Send();
        
        // The spinner is keyed by the state Id and popped in OnTaskClaimed.
        Services.UIManager.PushSpinner(Id);
        TaskManager.ClaimDailyTask(taskId, OnTaskClaimed);
    }
    
    /// <summary>
    /// Callback from TaskManager.ClaimDailyTask; it pops the spinner and, for a task that ended up
    /// Claimed, starts the reward effects.
    /// </summary>
    private void OnTaskClaimed(string id)
    {
        Services.UIManager.PopSpinner(Id);
        
        TypedCellData<TaskManager.Task> data = m_Data.Find(d => d.Id == id);
        if (data != null)
        {
            // When the id is no longer among TaskManager's daily tasks, the local task object is
            // marked claimed through AutoClaim.
            bool noPlaceholderBlock = TaskManager.DailyTasks.All(t => t.Id != id);
            if (noPlaceholderBlock)
            {
                data.Data.AutoClaim();
            }

            if (data.Data.Claimed)
            {
                // Effects start from the screen origin when the cell cannot be found.
                Vector3 spawnPos = Vector3.zero;
                DailyTaskCell cell = m_Panel.GetCell<DailyTaskCell>(id);
                if (cell != null)
                {
                    spawnPos = cell.BtnClaim.position;
                    cell.UpdateValues(true);
                }

                if (m_Effects == null)
                {
                    PanelRelationships panelRelationships = new PanelRelationships();
                    panelRelationships.AddReference(m_Panel, 1);
                    m_Effects = Services.UIManager.Push<Panel_Effects>(panelRelationships);
                }
            
                WaitAFrameForPanelSpawn(data.Data, spawnPos).Forget();
            }
            else
            {
                // A claim that did not end as Claimed spawns no effects, so the panels are tidied
                // if no other batch is pending.
                AttemptRewardCleanup();
            }
        }
        
        // Claiming a task can finish the main task, which then opens the rewards state.
        if (TaskManager.DailyTaskMainTask is { Complete: true })
            OnMainRewardPressed();
    }

    /// <summary>
    /// Cancelling is gated twice: a global switch silently ignores the press, and an unavailable
    /// cancel shows an OK-only message. Otherwise a confirmation popup runs the local async
    /// function on OK.
    /// </summary>
    private void OnTaskCancelPressed(string taskId, DailyTaskCell cell)
    {
        if (!TaskManager.AllowCancelTasks)
            return;
        
        if (!TaskManager.CanCancelTask)
        {
            DailyTaskPopup.ButtonData contentData = new DailyTaskPopup.ButtonData(LocalisationKeys.Ok)
            {
                ColorText = Color.black,
                ColorBackground = "00FF99".FromHexString(),
            };
            m_Panel.Popup.ShowPopup(string.Empty, LocalisationKeys.MyTaskCancelTaskUnavailable.Localise(), contentData, DailyTaskPopup.ButtonData.Disabled);
            return;
        }
        
        var data = m_Data.Find(d => d.Id == taskId);
        if (data == null)
        {
            LogService.LogError(ZString.Format("Task: {0} not found", taskId));
            return;
        }
        DailyTaskPopup.ButtonData cancelData = new DailyTaskPopup.ButtonData(LocalisationKeys.Ok)
        {
            ColorText = Color.black,
            ColorBackground = "00FF99".FromHexString(),
            Action = () =>
            {
                OnTaskCancelPressedAsync().Forget();
            }
        };
        
        m_Panel.Popup.ShowPopup(string.Empty, LocalisationKeys.MyTaskCancelTaskQuestion.Localise(), cancelData, DailyTaskPopup.ButtonData.Cancel);
        return;

        // Disables the button, awaits TaskManager.CancelDailyTask under a spinner, then refreshes
        // the cell with UpdateValues(false).
        async UniTask OnTaskCancelPressedAsync()
        {
            if (cell != null)
            {
                cell.ChangeButtonState(false);
            }
            
            Services.UIManager.PushSpinner(Id);
            await TaskManager.CancelDailyTask(taskId);
            Services.UIManager.PopSpinner(Id);

            if (cell != null)
            {
                cell.UpdateValues(false);
            }
        }
    }

    /// <summary>
    /// Waits one frame, then animates one claimed task's rewards as one batch tracked by
    /// m_RewardQueue.
    /// </summary>
    private async UniTask WaitAFrameForPanelSpawn(TaskManager.Task taskData, Vector3 spawnPos)
    {
        await UniTask.DelayFrame(1, PlayerLoopTiming.Update);

        GetFirstToFinish();
        
        // determine top-bar visibility
        int visibleRows = 1;
        // One row is counted for the key sprite flying to the main progress bar, plus one per
        // currency and XP entry. Example: one currency and one XP entry give 3, and rewardTask is
        // built with that count and a callback that lowers the queue.
        if (taskData.Rewards != null)
        {
            visibleRows += taskData.Rewards.CurrencyData.Count;
            visibleRows += taskData.Rewards.XPData.Count;
        }
        
        Task rewardTask = new Task(visibleRows, () =>
        {
            m_RewardQueue--;
            AttemptRewardCleanup();
        });
        m_RewardQueue++;
        
        // If a panel needed for the animation is missing, the task is incremented once per row
        // directly so the queue still drains and cleanup runs; only the progress bar is updated.
        if (m_Panel == null || m_Effects == null || (visibleRows > 1 && m_TopBar == null))
        {
            for (int i = 0; i < visibleRows; i++)
            {
                rewardTask.Increment();
            }

            UpdateMainTask(true);
            return;
        }

        // Positions are converted into m_Panel's local space; the key flies from the claim button
        // to the main progress bar.
        Vector3 targetPos = m_Panel.transform.InverseTransformPoint(spawnPos);
        Vector3 exitPos = m_Panel.transform.InverseTransformPoint(m_Panel.MainProgressTransform.position);
        m_Effects.SpawnAwardWithSprite(1, Panel_Effects.eSpawnType.MINIGAME, targetPos, exitPos, null, m_Panel.KeySprite, false, rewardTask.Increment);

        if (taskData.Rewards != null)
        {
            if (taskData.Rewards.Coins > 0)
            {
                exitPos = m_Panel.transform.InverseTransformPoint(m_TopBar.CoinRect.position);
                m_Effects.SpawnAward(taskData.Rewards.Coins, Panel_Effects.eSpawnType.COINS, targetPos, 
                    exitPos, null, "", false, rewardTask.Increment);
            }

            if (taskData.Rewards.Gems > 0)
            {
                exitPos = m_Panel.transform.InverseTransformPoint(m_TopBar.GemRect.position);
                m_Effects.SpawnAward(taskData.Rewards.Gems, Panel_Effects.eSpawnType.GEMS, targetPos, 
                    exitPos, null, "", false, rewardTask.Increment);
            }

            if (taskData.Rewards.AvakinXp > 0)
            {
                exitPos = m_Panel.transform.InverseTransformPoint(m_TopBar.XpRect.position);
                m_Effects.SpawnAward(taskData.Rewards.AvakinXp, Panel_Effects.eSpawnType.XP, targetPos,
                    exitPos, null, "", false, rewardTask.Increment);
            }
        }

        // Waits 1400 ms before the main progress bar is animated.
        await UniTask.Delay(1400);

        UpdateMainTask(true);

        // now to check if all our tasks are completed, we need to trigger a purge and load all uncompleted
        bool noPlaceholderBlock = TaskManager.DailyTasks.All(t => t.Id != taskData.Id);
        // The list is faded out and rebuilt only when the task has left TaskManager's list and the
        // panel still exists.
        if (noPlaceholderBlock && m_Panel != null)
        {
            m_Panel.FadeScroller(0f, RebuildData);
        }
    }

    /// <summary>
    /// Unlike OnFullDataRefresh, this rebuild sorts the cells.
    /// </summary>
    private void RebuildData()
    {
        BuildData(true);
        GetFirstToFinish();
        
        m_Panel.FadeScroller(1f);
    }

    /// <summary>
    /// Called from each batch's completion callback and from a claim that did not end Claimed; it
    /// pops the effects and top-bar panels only when no batch is pending.
    /// </summary>
    private void AttemptRewardCleanup()
    {
        if (m_RewardQueue <= 0)
        {
            if (m_Effects != null)
            {
                Services.UIManager.Pop(m_Effects);
                m_Effects = null;
            }

            if (m_TopBar != null)
            {
                Services.UIManager.Pop(m_TopBar);
                m_TopBar = null;
            }
        }
    }

    private void GetFirstToFinish()
    {
        // Find the task that will come off cooldown first
        m_FirstToFinish = null;
        // Only inactive cells are considered; the strict comparison keeps the earlier cell on a
        // tie.
        foreach (TypedCellData<TaskManager.Task> typedCellData in m_Data.Where(typedCellData => !typedCellData.Data.Active))
        {
            if (m_FirstToFinish == null)
            {
                m_FirstToFinish = typedCellData;
            }
            else if (typedCellData.Data.TimeRemaining < m_FirstToFinish.Data.TimeRemaining)
            {
                m_FirstToFinish = typedCellData;
            }
        }
    }

    private void UpdateMainTask()
    {
        UpdateMainTask(false);
    }
    
    /// <summary>
    /// Without a main task, the bar is reset to zero and not animated.
    /// </summary>
    private void UpdateMainTask(bool animate)
    {
        if (m_Panel == null) return;
        
        if (TaskManager.DailyTaskMainTask != null)
        {
            m_Panel.Initialise(TaskManager.DailyTaskMainTask.Condition);
            m_Panel.UpdateMasterFill(TaskManager.DailyTaskMainTask.Progress, TaskManager.DailyTaskMainTask.Condition, animate);
        }
        else
        {
            m_Panel.Initialise(0);
            m_Panel.UpdateMasterFill(0, 0, false);
        }
    }

    /// <summary>
    /// UpdateMainTask is passed as the callback, so the bar is redrawn without animation after the
    /// main reward claim.
    /// </summary>
    private void OnMainRewardPressed()
    {
        State_DailyTaskRewards.OnRewardClaimed callback = UpdateMainTask;
        m_StateMachine.Push<State_DailyTaskRewards>(callback);
    }

    /// <summary>
    /// Collects tasks that are complete but not yet claimed; with none, the state closes at once,
    /// otherwise a popup offers to claim or close.
    /// </summary>
    private void OnClosePressed()
    {
        List<TaskManager.Task> unclaimed = new List<TaskManager.Task>(TaskManager.DailyTasks.Count);

        foreach (TaskManager.Task task in TaskManager.DailyTasks)
        {
            if (task.Complete && !task.Claimed)
            {
                unclaimed.Add(task);
            }
        }

        if (unclaimed.Count == 0)
        {
            Close();
            return;
        }

        DailyTaskPopup.ButtonData claimData = new DailyTaskPopup.ButtonData(LocalisationKeys.DailyBonusClaim)
        {
            ColorText = Color.black,
            ColorBackground = "00FF99".FromHexString(),
            Action = () =>
            {
                // Claims only as many as the main task still needs. Example: Condition 5, Progress
                // 3 and 4 unclaimed claims the first 2; a negative difference skips the loop.
                int claimRemaining = TaskManager.DailyTaskMainTask.Condition - TaskManager.DailyTaskMainTask.Progress;
                claimRemaining = Mathf.Min(claimRemaining, unclaimed.Count);
                for (int i = 0; i < claimRemaining; i++)
                {
                    DailyTaskCell cell = m_Panel.GetCell<DailyTaskCell>(unclaimed[i].Id);
                    OnTaskClaimPressed(unclaimed[i].Id, cell);
                }
            }
        };

        DailyTaskPopup.ButtonData closeData = new DailyTaskPopup.ButtonData(LocalisationKeys.ChatClose)
        {
            ColorText = Color.black,
            ColorBackground = "D1D3D4".FromHexString(),
            Action = Close
        };

        m_Panel.Popup.ShowPopup(string.Empty, LocalisationKeys.MyTaskCloseClaimMissedBody.Localise(), claimData, closeData);
    }

    private void Close()
    {
        m_OwningManager.Pop();
    }
    
    /// <summary>
    /// Reacts only to the "open_daily_tasks" action, updating that task's cell with its last viewed
    /// progress.
    /// </summary>
    private void OnDailyTasksComplete(TaskManager.Task taskCompleted)
    {
        if (taskCompleted.ActionType == "open_daily_tasks")
        {
            TypedCellData<TaskManager.Task> data = m_Data?.Find(d => d.Id == taskCompleted.Id);
            if (data != null)
            {
                UpdateCellLastProgress(m_Panel.GetCell<DailyTaskCell>(taskCompleted.Id), m_Data.IndexOf(data));
            }
        }
    }
}
