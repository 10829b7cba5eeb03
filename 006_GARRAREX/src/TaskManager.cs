/*
 * Keeps the player's daily tasks in static state and syncs them with the web service.
 * GetDailyTasks fetches the task list, UpdateDailyTasks reports progress for actions the client
 * detects, and ClaimDailyTask claims a task. Every response goes through OnDailyTasksRetrieved
 * into ProcessDailyTasks, which updates the Task objects, raises the change and completion events,
 * and starts a timer that fetches the list again when the earliest task resets. The feature stays
 * off until ProcessRestrictedEntries enables it, and presence hints can also force a refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using DeepLinking.Routing;
using Brivator;
using GARRAREX;
using GARRAREX.IAP;
using GARRAREX.Presence;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;
using Client = GARRAREX.Presence.Client;

public static class TaskManager
{
    public const string VisitKey = "visit";
    public const string SingleDanceKey = "single_dance";
    public const string DualDanceKey = "dual_dance";
    public const string SingleActionKey = "single_action";
    public const string DualActionKey = "dual_action";
    public const string SinglePoseKey = "single_pose";
    public const string DualPoseKey = "dual_pose";
    public const string ShopEnterKey = "store";
    public const string PrivateMessageKey = "private_msg";
    public const string BuyKey = "buy_item";
    public const string GiftKey = "send_gift";
    public const string LookChangedKey = "look_change";
    public const string FashionVoteKey = "vote_fashion";
    public const string FashionEnterKey = "enter_fashion";
    public const string MysteryBoxKey = "mystery_box";

    public const string OpenDailyTasksKey = "open_daily_tasks";
    public const string VisitOwnHomeKey = "visit_own_home";
    public const string OpenMailKey = "open_mail";

    /// <summary>
    /// Sets how UpdateDailyTask treats a repeated key: None never skips, Any skips a key already in
    /// the task's history, and Last skips only when the key matches the most recent one.
    /// </summary>
    public enum eDuplicateState
    {
        None,
        Any,
        Last
    }

    public enum eErrorState
    {
        None,
        ErrorNoTasks,
        ErrorFailedToUpdate,
    }

    /// <summary>
    /// Set only by GetDailyTasks and cleared by OnDailyTasksRetrieved, which also handles update
    /// and claim responses.
    /// </summary>
    public static bool IsProcessingRequest { get; private set; } = false;

    /// <summary>
    /// Keys recorded per task id by CheckDuplicateStates; a task's history is dropped when it is
    /// claimed.
    /// </summary>
    private static readonly Dictionary<string, List<string>> m_DupeIdList = new Dictionary<string, List<string>>();

    public static eErrorState ErrorState { get; private set; } = eErrorState.None;

    public class Task
    {
        public string Id { get; private set; }
        public string InstanceId { get; private set; }

        public string Title { get; private set; }
        public string Description { get; private set; }

        public string ImagePath { get; private set; }
        public string SubImagePath { get; private set; }

        public string ActionType { get; private set; }

        public int Progress { get; private set; }
        public int Condition { get; private set; }
        /// <summary>
        /// Reading this has a side effect: it returns the stored value and then stores the current
        /// Progress. Example: stored 2 and Progress 4 returns 2, and the next read returns 4.
        /// </summary>
        public int LastViewedProgress { get { int ret = m_LastViewedProgress; m_LastViewedProgress = Progress; return ret; } }
        private int m_LastViewedProgress = -1;

        public StoreGoody Rewards { get; private set; }

        private DateTime? RefreshDate { get; set; }
        /// <summary>
        /// Seconds left until RefreshDate by server time. It is negative once that time has passed
        /// and -1 when there is no date.
        /// </summary>
        public double TimeRemaining => RefreshDate == null ? -1 : (RefreshDate.Value - WebServices.ServerTime).TotalSeconds;
        public long RefreshTime { get; private set; } = -1;

        /// <summary>
        /// Only a claimed task can expire, so an unclaimed task past its reset time never triggers
        /// the refresh in ProcessExpiringTasks.
        /// </summary>
        public bool HasExpired => Claimed && TimeRemaining <= 0;
        public bool Claimed { get; private set; }
        public bool Active => !Claimed;
        /// <summary>
        /// A Progress of -1 means the server sent no progress, and such a task never counts as
        /// complete.
        /// </summary>
        public bool Complete => Progress != -1 && Progress >= Condition;
        public bool CanClaim => Complete && !Claimed;
        /// <summary>
        /// Read-once flag: each read returns the value and clears it, so any read consumes it.
        /// </summary>
        public bool RecentlyBecameComplete { get { var value = m_RecentlyBecameComplete; m_RecentlyBecameComplete = false; return value; } }
        /// <summary>
        /// When false, UpdateDailyTask sends no progress for this task.
        /// </summary>
        public bool ClientAuthoritative { get; private set; } = true;

        private bool m_RecentlyBecameComplete;

        /// <summary>
        /// Marks the task as claimed and full, with a refresh date 10 seconds ahead, so HasExpired
        /// turns true shortly afterwards.
        /// </summary>
        public void AutoClaim()
        {
            Claimed = true;
            RefreshDate = WebServices.ServerTime.AddSeconds(10);
            Progress = Condition;
        }

        /// <summary>
        /// After this, the next Deserialize uses the new Progress as the viewed value and cannot
        /// raise the completion flag from stale state.
        /// </summary>
        public void ResetTempValues()
        {
            m_LastViewedProgress = -1;
            m_RecentlyBecameComplete = false;
        }

        /// <summary>
        /// Marks the task as claimed and full in the same way as AutoClaim, but with a refresh date
        /// 23 hours ahead.
        /// </summary>
        internal void FakeCancel()
        {
            Claimed = true;
            RefreshDate = WebServices.ServerTime.AddHours(23);
            Progress = Condition;
        }

        /// <summary>
        /// Captures the old completion state and progress before they are overwritten, so the
        /// completion check at the end can compare old and new. Missing fields default to an empty
        /// string, -1 or false.
        /// </summary>
        public void Deserialize(Dictionary<string, object> data)
        {
            var wasComplete = Complete;
            var previousProgress = Progress;

            data.GetValidEntry("task_id", out string id, string.Empty);
            Id = id;
            data.GetValidEntry("instance_id", out string instId, string.Empty);
            InstanceId = instId;
            data.GetValidEntry("title", out string title, string.Empty);
            Title = title;
            data.GetValidEntry("description", out string description, string.Empty);
            Description = description;
            data.GetValidEntry("action", out string actionType, string.Empty);
            ActionType = actionType;
            data.GetValidEntry("image", out string images, string.Empty);
            ImagePath = images;
            data.GetValidEntry("small_image", out string subImages, string.Empty);
            SubImagePath = subImages;
            // With no "source" array the task is client-authoritative; with one, only if it lists
            // "client".
            ClientAuthoritative = !data.GetValidEntry("source", out string[] sources) || sources.Contains("client");
            
            data.GetValidEntry("progress", out int progress, -1);
            Progress = progress;
            data.GetValidEntry("condition", out int condition, -1);
            Condition = condition;

            // Rewards is replaced only when "gives" is present, and every reward entry is fed into
            // the same new StoreGoody.
            if (data.GetValidEntry("gives", out Dictionary<string, object>[] rewards))
            {
                Rewards = new StoreGoody();
                foreach (var reward in rewards)
                {
                    Rewards.Setup(reward);
                }
            }

            // reset_at is read as Unix seconds and given 10 seconds of padding. Example: 86400
            // gives 1970-01-02 00:00:10.
            data.GetValidEntry("reset_at", out int refreshTime, -1);
            RefreshTime = refreshTime;

            if (RefreshTime != -1)
            {
                DateTime utcTime = new DateTime(1970, 1, 1);
                utcTime = utcTime.AddSeconds(RefreshTime);
                RefreshDate = utcTime.AddSeconds(10);
            }
            else
            {
                RefreshDate = null;
            }

            data.GetValidEntry("claimed", out bool claimed, false);
            Claimed = claimed;

            // Seeds the viewed progress only on the first load or after ResetTempValues.
            if( m_LastViewedProgress == -1 )
                m_LastViewedProgress = Progress;
            // Set the 'recently become complete' flag if we went from not complete to complete.
            if (previousProgress != -1)
            {
                // The outer check skips the first load, so tasks that arrive already complete
                // raise no event. Example: progress 2 to 3 with condition 3, unclaimed, sets the
                // flag.
                if (Complete && !wasComplete && !Claimed)
                {
                    m_RecentlyBecameComplete = true;
                }
            }
        }
    }

    public static List<Task> DailyTasks { get; private set; } = new List<Task>(8);
    public static bool ViewedDailyTasks { get; set; } = false;
    private static Task NextExpiringTask { get; set; } = null;

    public static Action OnDailyTasksChanged = null;
    public static Action<Task> OnDailyTasksComplete = null;

    /// <summary>
    /// Needs the server to enable the feature and the client not to hide it.
    /// </summary>
    public static bool IsFeatureActive => FeatureEnabled && !FeatureHidden;
    public static bool FeatureEnabled { get; private set; }
    public static bool FeatureHidden { get; set; }

    /// <summary>
    /// False while the feature is disabled, even if tasks are cached.
    /// </summary>
    public static bool AreDailyTasksAvailable
    {
        get
        {
            if (FeatureEnabled)
            {
                return DailyTasks != null && DailyTasks.Count > 0;
            }

            return false;
        }
    }

    public static bool AllowCancelTasks => false;
    public static bool CanCancelTask => false;

    /// <summary>
    /// Built from the response's "phase" entry and kept outside DailyTasks; it stays null until a
    /// response includes one.
    /// </summary>
    public static Task DailyTaskMainTask { get; private set; }

    private static Task GetDailyTask(string id)
    {
        return DailyTasks.Find(t => t.Id == id);
    }

    /// <summary>
    /// Without forceUpdate, it fetches only when no request is running and no tasks are cached.
    /// forceUpdate fetches even while a request is running. onComplete runs when the request
    /// finishes, whether it succeeded or not.
    /// </summary>
    public static void GetDailyTasks(bool forceUpdate, Action onComplete = null)
    {
        if (!IsFeatureActive)
        {
            onComplete.AttemptInvoke();
            return;
        }

        // && binds tighter than ||, so this reads (!IsProcessingRequest &&
        // !AreDailyTasksAvailable) || forceUpdate.
        bool retrieveTasks = !IsProcessingRequest && !AreDailyTasksAvailable || forceUpdate;
        if (retrieveTasks == false)
        {
            onComplete.AttemptInvoke();
            return;
        }

        IsProcessingRequest = true;

        var webReq = WebServices.DailyTasksGet(OnDailyTasksRetrieved);
        webReq.OnFinished += _ => onComplete.AttemptInvoke();
    }

    /// <summary>
    /// Sends one update request for each task whose ActionType matches, so a single action can
    /// produce several requests.
    /// </summary>
    public static void UpdateDailyTasks(string actionType, int amount = 1, string key = "", eDuplicateState state = eDuplicateState.None)
    {
        if (!IsFeatureActive)
            return;

        foreach (var task in DailyTasks)
        {
            if (task.ActionType != actionType) continue;
            UpdateDailyTask(task.Id, amount, key, state);
        }
    }

    private static void UpdateDailyTask(string taskId, int amount = 1, string key = "", eDuplicateState state = eDuplicateState.None)
    {
        if (!IsFeatureActive)
            return;

        var task = GetDailyTask(taskId);

        // The duplicate check runs before the amount test, so a key is recorded in the history
        // even when the call then returns because amount is zero or less.
        if (task == null || task.Complete || !task.ClientAuthoritative || CheckDuplicateStates(state, taskId, key) || amount <= 0)
        {
            return;
        }

        WebServices.DailyTasksUpdate(taskId, amount, OnDailyTasksRetrieved);
    }

    /// <summary>
    /// Clears the task's duplicate history. When the response arrives, it resets the view state of
    /// the claimed task, or of the main task when isMaster is set, before the response is
    /// processed. It applies rewards only on status 200 and then calls onComplete with the id.
    /// </summary>
    public static void ClaimDailyTask(string id, Action<string> onComplete, bool isMaster = false)
    {
        if (!IsFeatureActive || string.IsNullOrEmpty(id))
        {
            onComplete.AttemptInvoke(id);
            return;
        }

        if (m_DupeIdList.ContainsKey(id))
            m_DupeIdList.Remove(id);

        WebServices.DailyTasksClaim(id, isMaster, req =>
        {
            if (!isMaster)
            {
                DailyTasks.Find(t => t.Id == id)?.ResetTempValues();
            }
            else
            {
                DailyTaskMainTask.ResetTempValues();
            }

            OnDailyTasksRetrieved(req);

            if (req.StatusCode == 200)
                ProcessRewardData(req.ResponseData);

            onComplete.AttemptInvoke(id);
        });
    }

    /// <summary>
    /// Returns true for an empty list.
    /// </summary>
    public static bool AreAllDailyTasksClaimed()
    {
        foreach (Task task in TaskManager.DailyTasks)
        {
            if (task.Claimed == false)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Shared callback for fetch, update and claim responses. On failure, the error state shows
    /// whether cached tasks are still on show or there are none.
    /// </summary>
    private static void OnDailyTasksRetrieved(IWebRequest request)
    {
        if (request.StatusCode == 200 && request.ResponseData != null)
        {
            ErrorState = eErrorState.None;
            ProcessDailyTasks(request.ResponseData);
        }
        else
        {
            ErrorState = AreDailyTasksAvailable ? eErrorState.ErrorFailedToUpdate : eErrorState.ErrorNoTasks;
            LogService.LogError(ZString.Format("Failed to retrieve daily tasks: {0} - {1}", request.StatusCode, ErrorState));
        }

        IsProcessingRequest = false;
    }

    [Obsolete("This method is not implemented yet, requires backend support")]
    public static async UniTask CancelDailyTask(string taskId)
    {
        
    }

    /// <summary>
    /// Returns true when the update should be skipped. Example: with Any and history [a,b], key a
    /// becomes [b,a] and returns true. With Last and history [a,b], key b returns true, while key a
    /// appends to give [a,b,a] and returns false. None or an empty key records nothing.
    /// </summary>
    private static bool CheckDuplicateStates(eDuplicateState state, string taskId, string key)
    {
        if (state == eDuplicateState.None || string.IsNullOrEmpty(key))
            return false;

        if (!m_DupeIdList.ContainsKey(taskId))
        {
            m_DupeIdList.Add(taskId, new List<string>(8));
        }

        switch (state)
        {
            case eDuplicateState.Any:
                if (m_DupeIdList[taskId].Contains(key))
                {
                    //remove and replace to keep the list accurate for a proper history record
                    m_DupeIdList[taskId].Remove(key);
                    m_DupeIdList[taskId].Add(key);
                    return true;
                }

                break;
            case eDuplicateState.Last:

                if (m_DupeIdList[taskId].LastOrDefault() == key)
                    return true;

                break;
        }
        //add this as the id to check against, we don't care about the grand history
        m_DupeIdList[taskId].Add(key);

        return false;
    }

    /// <summary>
    /// FeatureEnabled changes only when "Enabled" is present. When the feature is enabled,
    /// developer accounts get the debug actions once their profile has loaded.
    /// </summary>
    public static void ProcessRestrictedEntries(Dictionary<string, object> data)
    {
        if (data.GetValidEntry("Enabled", out bool enabled))
        {
            FeatureEnabled = enabled;
        }

        if (FeatureEnabled)
        {
            ProcessDeveloperOptions().Forget();
        }
    }

    /// <summary>
    /// Tasks are matched by task_id and updated in place, so existing Task objects and their view
    /// state survive a refresh. Tasks the server no longer lists are dropped before the change
    /// event.
    /// </summary>
    private static void ProcessDailyTasks(Dictionary<string, object> data)
    {
        // Ids the server sent; tasks whose ids are not in this list are removed below.
        var retrievedIds = new List<string>(8);
        if (data.GetValidEntry("tasks", out Dictionary<string, object>[] tasks))
        {
            foreach (var entry in tasks)
            {
                entry.GetValidEntry("task_id", out string taskId, string.Empty);
                retrievedIds.Add(taskId);

                // An entry without task_id gets the empty id and matches an existing task with an
                // empty Id, if there is one.
                Task task = DailyTasks.Find(d => d.Id == taskId);

                if (task == null)
                {
                    task = new Task();
                    DailyTasks.Add(task);
                }

                task.Deserialize(entry);
            }
        }

        if (data.GetValidEntry("phase", out Dictionary<string, object> mainTaskData))
        {
            if (DailyTaskMainTask == null)
            {
                DailyTaskMainTask = new Task();
            }

            DailyTaskMainTask.Deserialize(mainTaskData);
        }

        DailyTasks.RemoveIf(task2 => !retrievedIds.Contains(task2.Id));

        // The change event fires before the completion events.
        OnDailyTasksChanged.AttemptInvoke();

        // Evaluating the Where reads RecentlyBecameComplete, which clears it, so each completion
        // is reported once.
        foreach (var task in DailyTasks.Where(task2 => task2.RecentlyBecameComplete))
        {
            OnDailyTasksComplete.AttemptInvoke(task);
        }

        ProcessExpiringTasks();
    }

    /// <summary>
    /// Cancels any running expiry watcher before choosing a new target.
    /// </summary>
    private static void ProcessExpiringTasks()
    {
        NextExpiringTask = null;
        CancelExpireCheckToken?.Cancel();
        CancelExpireCheckToken?.Dispose();
        CancelExpireCheckToken = null;

        foreach (var task in DailyTasks)
        {
            // An expired claimed task forces a fetch at once; no watcher starts, and the next
            // response runs this method again.
            if (task.HasExpired)
            {
                GetDailyTasks(true);
                return;
            }

            if (task.RefreshTime == -1) continue;

            // Picks the smallest reset time. Example: tasks resetting at 100 and 50 select the one
            // at 50. The main task is not considered.
            if (NextExpiringTask == null || task.RefreshTime < NextExpiringTask.RefreshTime)
                NextExpiringTask = task;
        }

        if (NextExpiringTask != null)
        {
            CancelExpireCheckToken = new System.Threading.CancellationTokenSource();
            CheckForExpiredTasks().AttachExternalCancellation(CancelExpireCheckToken.Token).Forget();
        }
    }

    /// <summary>
    /// Reads the "rewards" section of a claim response: balance first, then XP and items when
    /// present.
    /// </summary>
    private static void ProcessRewardData(Dictionary<string, object> data)
    {
        if (data == null || data.GetValidEntry("rewards", out Dictionary<string, object> rewards) == false)
            return;

        Services.User.UpdateBalance(rewards);

        if (rewards.GetValidEntry("xp", out Dictionary<string, object> xp))
        {
            Services.XPManager.HandleXPResponse(xp);
        }

        if (rewards.GetValidEntry("items", out string[] inventory))
            Services.User.UpdateInventoryItems(inventory);
    }

    private static async UniTask ProcessDeveloperOptions()
    {
        await Services.User.WaitForProfileToBeLoadedAsync();

        if (Services.User.DeveloperAccount)
        {
            RegisterActions();
        }
    }

    /// <summary>
    /// Owned by ProcessExpiringTasks, which cancels, disposes and replaces it on every task
    /// response.
    /// </summary>
    private static System.Threading.CancellationTokenSource CancelExpireCheckToken { get; set; }

    /// <summary>
    /// Waits the remaining seconds and checks again, because TimeRemaining is recomputed from
    /// server time. Once it reaches zero, it waits two frames, forces a fetch and pushes a
    /// notification. The fetch response cancels this watcher and may start a new one.
    /// </summary>
    private static async UniTask CheckForExpiredTasks()
    {
        if (NextExpiringTask == null)
        {
            DebugAssert.Message("Error: No expiring task found when checking for expired tasks");
            return;
        }

        if (CancelExpireCheckToken == null)
        {
            DebugAssert.Message("Error: CancelExpireCheckToken is null when checking for expired tasks");
            return;
        }

        while (NextExpiringTask != null)
        {
            var timeRemaining = NextExpiringTask.TimeRemaining;

            if (timeRemaining > 0)
            {
                await UniTask.Delay(TimeSpan.FromSeconds(timeRemaining)).AttachExternalCancellation(CancelExpireCheckToken.Token);
                continue;
            }

            await UniTask.DelayFrame(2);

            GetDailyTasks(true);
            PushNewTaskNotification();
            break;
        }
    }

    /// <summary>
    /// Skips the in-game notification while the daily task state is on the state stack.
    /// </summary>
    private static void PushNewTaskNotification()
    {
        // Check for invalid states.
        if (Services.GameStateManager.GetCurrentState<State_DailyTask>() != null)
        {
            return;
        }
        
        NotificationData notification = new NotificationData(NotificationData.eNotificationType.DailyTask)
        {
            Message = LocalisationKeys.MyTaskPushNotificationNewTask.Localise()
        };
        UIManager.NotificationManager.PushNotification(notification);
    }

    /// <summary>
    /// Each call adds another handler, so calling it twice would make every hint fetch twice.
    /// </summary>
    public static void SetupPresenceServer()
    {
        Client client = Services.Client;
        client.HintCallback += PresenceHintUpdate;
    }

    /// <summary>
    /// Hints are ignored while a request is running.
    /// </summary>
    private static void PresenceHintUpdate(eHint hint)
    {
        if(hint == eHint.DailyTasks && !IsProcessingRequest)
            GetDailyTasks(true);
    }
    
    /// <summary>
    /// Replaces only the list; the main task, duplicate history, flags and events stay as they are.
    /// </summary>
    public static void UnitTestReset()
    {
        DailyTasks = new List<Task>(8);
    }

    public static void UnitTestProcessTasks(Dictionary<string, object> data)
    {
        ProcessDailyTasks(data);
    }

    private static void RegisterActions()
    {
        // Each action appears in the debug panel under the "Daily Tasks/" path.
        BrunoMikoski.DebugTools.DebugPanel.AddAction(GetActionPath("1. Display Panel"), DisplayUI);
        BrunoMikoski.DebugTools.DebugPanel.AddAction(GetActionPath("2. Complete All Tasks"), CompleteAllTasks);
        BrunoMikoski.DebugTools.DebugPanel.AddAction(GetActionPath("3. Complete Next Task"), CompleteNextTask);
        BrunoMikoski.DebugTools.DebugPanel.AddAction(GetActionPath("4. Claim Completed Task"), ClaimCompletedTask);
        BrunoMikoski.DebugTools.DebugPanel.AddAction(GetActionPath("5. Push Test Notification"), PushTestNotification);
        BrunoMikoski.DebugTools.DebugPanel.AddAction(GetActionPath("6. PresenceHint"), PresenceHint);
    }

    private static void DisplayUI()
    {
        Services.GameStateManager.Push<State_DailyTask>();
    }

    /// <summary>
    /// Sends each task's full Condition as the amount. UpdateDailyTask still skips complete and
    /// server-authoritative tasks.
    /// </summary>
    private static void CompleteAllTasks()
    {
        if (!TaskManager.AreDailyTasksAvailable)
            return;

        foreach (var task in TaskManager.DailyTasks)
        {
            TaskManager.UpdateDailyTask(task.Id, task.Condition);
        }
    }

    private static void CompleteNextTask()
    {
        if (!TaskManager.AreDailyTasksAvailable)
            return;

        foreach (var task in TaskManager.DailyTasks.Where(task2 => !task2.Complete))
        {
            //update the first uncompleted task
            TaskManager.UpdateDailyTask(task.Id, task.Condition);
            break;
        }
    }

    private static void ClaimCompletedTask()
    {
        if (!TaskManager.AreDailyTasksAvailable)
            return;

        // Claims only the first complete task in list order, with no callback.
        foreach (var task in TaskManager.DailyTasks.Where(task => task.Complete))
        {
            TaskManager.ClaimDailyTask(task.Id, null);
            break;
        }
    }

    private static void PushTestNotification()
    {
        // Schedules a local notification 30 seconds ahead that carries the daily task deeplink.
        var notification =
            Services.LocalNotification.CreateNotification(LocalisationKeys.Avakinlife.Localise(),
                LocalisationKeys.MyTaskPushNotificationNewTask.Localise(), 30,
                DailyTaskHandler.GetDeeplink());

        int id = Services.LocalNotification.ScheduleNotification(notification);
        LogService.Log(ZString.Format("Scheduled notification for task: {0} - available in 30 seconds", id));
    }
    
    private static void PresenceHint()
    {
        // Fires the presence hint locally, so PresenceHintUpdate runs as if the server had sent
        // it.
        Services.Client.HintCallback.AttemptInvoke(eHint.DailyTasks);
    }

    private static string GetActionPath(string action)
    {
        return "Daily Tasks/" + action;
    }
}
