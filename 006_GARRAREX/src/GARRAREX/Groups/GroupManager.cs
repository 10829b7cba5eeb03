/*
 * Keeps the client's view of social groups: the group the user belongs to, the cached lists of
 * recommended, searched, invited and requested groups, and the chat client for the current group.
 * Public operations send a web request, check it with ValidateRequest, turn failures into a
 * service code with GroupErrorCode, and then update the shared GroupDataList, the per-flag
 * GroupCount totals and FeatureState. Presence hints and chat events arrive as callbacks and
 * trigger the same refresh methods, then push in-app notifications. Config must be loaded before
 * GetCurrentGroup goes past its wait, and most other operations read Config as well. Listeners
 * learn of changes through GroupUpdateAction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BrunoMikoski.DebugTools;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Groups.Chat;
using GARRAREX.IAP;
using GARRAREX.Metrics;
using GARRAREX.Presence;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator;
using Brivator.Metrics;
using UnityEngine;

namespace GARRAREX.Groups
{
    /// <summary>
    /// Registered through the service attributes and also put on the debug panel. Static helpers
    /// below reach the registered instance through Services.GroupManager rather than through this,
    /// so they only see the instance held by the locator.
    /// </summary>
    [ServiceImplementation]
    [DebuggableClass(SubTitle = "Group Manager related debug options")]
    public class GroupManager : IOnServiceUnregistered
    {
        /// <summary>
        /// Reference point for ConvertTimeStamp(long): timestamps are counted in seconds from this
        /// UTC instant.
        /// </summary>
        private static DateTime EpochTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Set by SetCurrentGroup and cleared by CloseCurrentGroup. Null means the user is not in a
        /// group, or the group could not be loaded.
        /// </summary>
        public GroupData CurrentGroup { get; private set; }
        public bool HasGroup => CurrentGroup != null;

        public GroupChatClient ChatClient { get; private set; }
        /// <summary>
        /// Needs both a live client and the config flag. CreateChatClient turns the flag off when
        /// the endpoint is empty, so this stays false after that.
        /// </summary>
        public bool ChatAvailable => ChatClient != null && Config.ChatConfig.IsEnabled;

        /// <summary>
        /// Single cache shared by every list view. A group found by both a search and an invitation
        /// is one GroupData object carrying several flags, not two entries.
        /// </summary>
        private List<GroupData> GroupDataList { get; } = new List<GroupData>();
        private bool HasGroupDataList => GroupDataList.Count > 0;

        /// <summary>
        /// Holds the cached total for each of the four list flags. Only these four keys are added
        /// in the constructor, so indexing with any other FlagType throws.
        /// </summary>
        private Dictionary<GroupData.FlagType, int> GroupCount { get; }
        public int RecommendedCount => GroupCount[GroupData.FlagType.Recommended];
        public int PendingCount => GroupCount[GroupData.FlagType.Invitation];
        public int RequestCount => GroupCount[GroupData.FlagType.JoinRequest];
        public int SearchCount => GroupCount[GroupData.FlagType.Search];

        public GroupsConfig Config { get; private set; }
        private bool IsConfigLoaded => Config != null;

        public GroupSearchFilter SearchFilter { get; set; } = new GroupSearchFilter();

        public eFeatureState FeatureState { get; private set; }
        public bool IsFeatureAvailable => FeatureState == eFeatureState.Enabled;

        /// <summary>
        /// Before the first failed load, LoadRetryDateTime is the default DateTime, so a retry is
        /// available at once.
        /// </summary>
        public bool IsRetryAvailable => WebServices.ServerTime >= LoadRetryDateTime;
        private DateTime LoadRetryDateTime { get; set; }

        /// <summary>
        /// Backoff delay in seconds, picked by how many loads have failed in a row and capped at
        /// the last slot. With 0 failures it is 30, with 2 it is 300, and with 4 or more it is 600.
        /// </summary>
        private int LoadRetryInSeconds =>
            RetryInSecondsIndex[Mathf.Min(LoadRetryCount, RetryInSecondsIndex.Length - 1)];

        private int LoadRetryCount { get; set; }

        /// <summary>
        /// Steps of the load-failure backoff in seconds, indexed by LoadRetryInSeconds.
        /// </summary>
        private readonly int[] RetryInSecondsIndex = { 30, 120, 300, 480, 600 };

        public string LastErrorMessage { get; private set; }
        public bool HasErrorMessage => !string.IsNullOrEmpty(LastErrorMessage);

        /// <summary>
        /// Set to JoinGroup while a join or invite-accept request is in flight, so
        /// PresenceUpdateMembers does not post a "joined a group" notification for the user's own
        /// join.
        /// </summary>
        private eUpdateAction CurrentAction { get; set; } = eUpdateAction.None;

        /// <summary>
        /// Raised with the action that happened and a bool flag. Every raise goes through
        /// AttemptInvoke.
        /// </summary>
        public event Action<eUpdateAction, bool> GroupUpdateAction;

        /// <summary>
        /// Friend ids recorded through AddFriendToGroup. That method never adds the same id twice.
        /// </summary>
        public List<long> FriendsAlreadyInGroups { get; } = new List<long>(10);
        /// <summary>
        /// Compares the cached count of outgoing join requests with the configured limit, so Config
        /// must be loaded before this is read.
        /// </summary>
        public bool JoinLimitReached => GroupCount[GroupData.FlagType.JoinRequest] >= Config.JoinRequestLimit;
        
        #region Service Registration

        /// <summary>
        /// Starts listening for config, then sets all four list counts to zero so the count
        /// properties can be read before any list is fetched.
        /// </summary>
        public GroupManager()
        {
            AddConfigurationListener();
            // Each flag that the count properties and RemoveGroup use needs a key here, or its
            // lookup fails.
            GroupCount = new Dictionary<GroupData.FlagType, int>
            {
                { GroupData.FlagType.Recommended, 0 },
                { GroupData.FlagType.Invitation, 0 },
                { GroupData.FlagType.JoinRequest, 0 },
                { GroupData.FlagType.Search, 0 }
            };
            DebugRegister();
        }

        /// <summary>
        /// Called when the locator drops this service. It shuts the chat down without leaving the
        /// group (false), removes the presence hint handler that SetupPresenceServer added, and
        /// takes the instance off the debug panel.
        /// </summary>
        public void OnUnregisteredFromServiceLocator(ServiceLocator serviceLocator)
        {
            // Fire-and-forget: unregistration goes on without waiting for the chat shutdown to
            // finish.
            ShutdownChatClient(false).Forget();
            if (Services.Client != null)
            {
                Services.Client.HintCallback -= PresenceHintUpdate;
            }
            DebugUnregister();
        }

        #endregion

        #region Config Setup

        /// <summary>
        /// Listens for the GroupsConfig key and reads it once right away. If the value is already
        /// there at PRE_LOAD, Config is set at construction and the listener is removed.
        /// </summary>
        private void AddConfigurationListener()
        {
            Services.Configuration.AddListener(nameof(GroupsConfig), OnConfigLoaded);
            // Direct call with a null key, so a value that is already stored does not need a
            // change event to be picked up.
            OnConfigLoaded(null, Configuration.ValueOverrideLevel.PRE_LOAD);
        }

        /// <summary>
        /// Adds the listener again first, because OnConfigLoaded removes it after the first value
        /// it reads. Without that, the value fetched here would never reach Config.
        /// </summary>
        public async UniTask ReloadConfiguration()
        {
            Services.Configuration.AddListener(nameof(GroupsConfig), OnConfigLoaded);
            await Services.Configuration.GetRestrictedEntries(nameof(GroupsConfig));
        }

        /// <summary>
        /// Replaces Config each time GroupsConfig can be read. Because the listener is removed
        /// afterwards, later changes only arrive through ReloadConfiguration.
        /// </summary>
        private void OnConfigLoaded(string key, Configuration.ValueOverrideLevel level)
        {
            if (Services.Configuration.GetValue(nameof(GroupsConfig), out GroupsConfig groupsConfig))
            {
                Config = groupsConfig;
                // Unsubscribes after a successful read, which is why every reload must subscribe
                // again.
                Services.Configuration.RemoveListener(nameof(GroupsConfig), OnConfigLoaded);
            }
        }

        /// <summary>
        /// Does nothing once the feature is Enabled or Locked. Otherwise it waits 100 ms, fetches
        /// the config again, and, if groups are enabled, loads the current group and refreshes the
        /// top-bar group button.
        /// </summary>
        public async UniTask ReinitialiseGroups()
        {
            LogService.Log($"{nameof(ReinitialiseGroups)}: {FeatureState}");
            // Disabled and DisabledWithAccess both take the default branch and retry the setup.
            switch (FeatureState)
            {
                case eFeatureState.Enabled:
                case eFeatureState.Locked:
                    break;
                default:
                    // The 100 ms pause comes before the reload, which runs the config fetch after
                    // the caller's current step.
                    await UniTask.Delay(100);
                    LogService.Log($"{nameof(ReinitialiseGroups)}: - ReloadConfiguration");
                    await ReloadConfiguration();
                    LogService.Log($"{nameof(ReinitialiseGroups)}: IsEnabled:{Config.IsEnabled}");
                    if (Config.IsEnabled)
                    {
                        await GetCurrentGroup();
                        Services.UIManager.TopBarManager.SetGroupSocialButton();
                    }

                    break;
            }
        }

        #endregion

        #region Current Group Operations

        /// <summary>
        /// Main load path. It waits for config, asks the server for the user's group, and on
        /// success sets FeatureState to Enabled. It then either builds CurrentGroup or, for a user
        /// with no group, refreshes received invites and outgoing join requests. Returns true only
        /// when the user ends up in a group.
        /// </summary>
        public async UniTask<bool> GetCurrentGroup()
        {
            // Polls until Config is set, so no request is sent before the enabled flag and limits
            // are known.
            await UniTask.WaitUntil(() => IsConfigLoaded);
            if (!Config.IsEnabled)
            {
                LogService.Log("Groups Feature is currently disabled");
                FeatureState = eFeatureState.Disabled;
                return false;
            }

            // The group request is sent only after the feature check has passed.
            var request = WebServices.GroupGetCurrentGroup();
            await request.ToUniTask();

            // A failure that is not the lock code moves the next allowed retry forward by the
            // backoff and counts one more failure.
            var error = ValidateRequest(request, out var errorData);
            if (error != RequestError.None)
            {
                var (message, code) = GroupErrorCode(errorData, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? $"Error: GetCurrentGroup - {error} - {message} - {code}"
                    : code);

                // The lock code has its own handling: FeatureState becomes Locked and the current
                // group is closed, with no retry backoff.
                if (await ProcessGroupLockedErrorCode(code))
                {
                    return false;
                }

                // The delay is read before the counter goes up, so the first failure waits 30
                // seconds and the second waits 120.
                LoadRetryDateTime = WebServices.ServerTime.AddSeconds(LoadRetryInSeconds);
                LoadRetryCount++;
                FeatureState = eFeatureState.DisabledWithAccess;
                return false;
            }

            // A successful response resets the backoff, so the next failure waits the shortest
            // delay again.
            FeatureState = eFeatureState.Enabled;
            LoadRetryCount = 0;
            var role = GroupMember.DeserializeGroupRole(request.ResponseData);
            // The role in the response picks the branch. Any role inside a group loads that group;
            // NOT_A_MEMBER fills the invitation and join-request lists instead. Any other value
            // throws.
            switch (role)
            {
                case GroupMember.GroupRole.OWNER:
                case GroupMember.GroupRole.MEMBER:
                case GroupMember.GroupRole.MODERATOR:
                case GroupMember.GroupRole.ADMIN:
                    await SetCurrentGroup(request.ResponseData);
                    if (!HasGroup)
                    {
                        return false;
                    }

                    // Only admins also load the invites they sent and the requests others made to
                    // join. Plain members return at this point.
                    if (!CurrentGroup.IsAdmin())
                    {
                        return true;
                    }

                    // Admin extras are loaded after SetCurrentGroup, which has already cleared the
                    // list cache.
                    await CurrentGroup.GetInvitesSent();
                    await CurrentGroup.GetJoinRequests(false);
                    return true;
                // Both list loads pass false, so neither shows its own spinner during this
                // background load.
                case GroupMember.GroupRole.NOT_A_MEMBER:
                    await GetPendingInvites(false);
                    await GetJoinRequests(false);
                    return false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Reads the "clan" object from the response. If it is missing, CurrentGroup is left as it
        /// was.
        /// </summary>
        private async UniTask SetCurrentGroup(IDictionary<string, object> data)
        {
            if (data.GetValidEntry("clan", out Dictionary<string, object> clan))
            {
                await SetCurrentGroup(new GroupData(clan, null, true));
            }
        }

        /// <summary>
        /// Sets CurrentGroup first, then loads its members. On success it starts chat, empties
        /// every cached list and count, and clears the search filters, because a user in a group no
        /// longer needs browse results.
        /// </summary>
        private async UniTask SetCurrentGroup(GroupData newGroup, bool attemptJoin = false)
        {
            CurrentGroup = newGroup;
            // attemptJoin is passed through unchanged to GetMemberList.
            if (await CurrentGroup.GetMemberList(attemptJoin))
            {
                CreateChatClient();
                // All four counts are zeroed together with the list, so the two cannot disagree.
                GroupDataList.Clear();
                GroupCount[GroupData.FlagType.Invitation] = 0;
                GroupCount[GroupData.FlagType.Recommended] = 0;
                GroupCount[GroupData.FlagType.Search] = 0;
                GroupCount[GroupData.FlagType.JoinRequest] = 0;

                SearchFilter.ClearFilters();
                GroupUpdateAction.AttemptInvoke(eUpdateAction.JoinGroup, false);
                return;
            }

            // When the member list fails, the error popup, the close and the DisabledWithAccess
            // state are skipped if the feature is already Locked.
            if (FeatureState != eFeatureState.Locked)
            {
                GroupData.DisplayErrorPopup(LocalisationKeys.GenericError, CurrentGroup.LastErrorMessage);
                await CloseCurrentGroup(true, eUpdateAction.LeaveGroup);
                FeatureState = eFeatureState.DisabledWithAccess;
            }
        }

        /// <summary>
        /// Clears CurrentGroup before raising the event, so listeners see HasGroup as false.
        /// leaveGroup is passed to the chat shutdown.
        /// </summary>
        private async UniTask CloseCurrentGroup(bool leaveGroup, eUpdateAction action)
        {
            CurrentGroup = null;
            GroupUpdateAction.AttemptInvoke(action, false);
            await ShutdownChatClient(leaveGroup);
        }

        /// <summary>
        /// Sends a create request and maps the returned service code to a CreateState. A null
        /// argument returns Error without sending anything.
        /// </summary>
        public async UniTask<CreateState> CreateGroup(GroupData data)
        {
            if (data == null)
            {
                return CreateState.Error;
            }

            // The spinner is popped as soon as the request finishes, before any follow-up call.
            Services.UIManager.PushSpinner(nameof(GroupManager));
            var request = WebServices.GroupCreate(data, Config);
            await request.ToUniTask();
            Services.UIManager.PopSpinner(nameof(GroupManager));
            
            var error = ValidateRequest(request, out var errorData);
            // On success the balance is fetched again, since creating a group goes through a paid
            // request.
            if (error == RequestError.None)
            {
                await WebServices.GetBalanceAsync();
                return CreateState.Success;
            }

            var (message, code) = GroupErrorCode(errorData, request.StatusCode);
            SetErrorMessage(Services.User.DebugClient
                ? $"Error: CreateNewGroup - {error} - {message} - {code}"
                : code);
            // Each service code below maps to one CreateState. Codes not listed, and failures with
            // no service code (where the code is the HTTP status), give Error.
            switch (code)
            {
                // The balance is refreshed here too, so the shown funds match the server before
                // InvalidFunds is reported.
                case "CLN-1025":
                    await WebServices.GetBalanceAsync();
                    return CreateState.InvalidFunds;
                case "CLN-1005":
                case "CLN-1001":
                case "CLN-1031":
                case "CLN-1039":
                case "CLN-1040":
                    return CreateState.InvalidGroupName;
                case "CLN-1032":
                case "CLN-1043":
                    return CreateState.InvalidAgeVerification;
                // These two codes lead to a fresh GetCurrentGroup before Error is returned, so the
                // local group state is synced with the server.
                case "CLN-1012":
                case "CLN-1038":
                    await GetCurrentGroup();
                    return CreateState.Error;
                case "CLN-1041":
                    return CreateState.InvalidPrivacy;
                case "CLN-1042":
                    return CreateState.InvalidGroupDescription;
                // This code fetches the config again before returning Error.
                case "CLN-1044":
                    await ReloadConfiguration();
                    return CreateState.Error;
                default:
                    return CreateState.Error;
            }
        }

        /// <summary>
        /// Checks a name with the server. An empty name returns false without a request.
        /// </summary>
        public static async UniTask<bool> CreateNameAvailable(string groupName)
        {
            if (string.IsNullOrEmpty(groupName))
            {
                return false;
            }

            var request = WebServices.GroupCheckGroupName(groupName);
            await request.ToUniTask();
            var error = ValidateRequest(request, out var errorData, true);
            if (error == RequestError.None)
            {
                // Only a 204 counts as available. A 200 with no error still returns false.
                return request.StatusCode == 204;
            }

            var (message, code) = GroupErrorCode(errorData, request.StatusCode);
            var codeMsg = Services.User.DebugClient ? $"{error} - {message} - {code}" : code;
            // This code gives false without an error log. Every other failure is logged and also
            // gives false.
            if ("CLN-1001" == code)
            {
                return false;
            }

            LogService.LogError($"Error: GroupCheckGroupName - Failed with {codeMsg}");
            return false;
        }

        /// <summary>
        /// An invite token sends the call to AcceptPending. Otherwise a plain join request is sent,
        /// and success is confirmed by loading the current group again.
        /// </summary>
        public async UniTask<bool> JoinGroup(GroupData groupData)
        {
            if (groupData == null)
            {
                return false;
            }

            // Returns AcceptPending's result, and that path does its own spinner and CurrentAction
            // handling.
            if (groupData.HasInviteToken)
            {
                return await AcceptPending(groupData);
            }

            Services.UIManager.PushSpinner(nameof(GroupManager));
            // Marks the join as in progress so a member hint that arrives meanwhile does not post
            // a notification about it.
            CurrentAction = eUpdateAction.JoinGroup;
            var request = WebServices.GroupJoin(groupData.Id);
            await request.ToUniTask();
            var error = ValidateRequest(request, out var errorData, true);
            // On failure the spinner and CurrentAction are reset first, then the code decides what
            // happens to the local copy of the group.
            if (error != RequestError.None)
            {
                Services.UIManager.PopSpinner(nameof(GroupManager));
                CurrentAction = eUpdateAction.None;
                
                var (message, code) = GroupErrorCode(errorData, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? $"Error: Joining Group - {error} - {message} - {code}"
                    : code);
                // Depending on the code, the group is refreshed, marked full, or removed as
                // private or locked. The last two codes show a popup and load the current group
                // again, returning whether the user is now in one.
                switch (code)
                {
                    case "CLN-1004":
                        await groupData.RefreshGroupData(true);
                        return false;
                    case "CLN-1006":
                        groupData.SetGroupFull();
                        return false;
                    case "CLN-1037":
                        RemoveGroup(groupData, GroupData.PrivacyState.PRIVATE);
                        return false;
                    case "CLN-1034":
                        RemoveGroup(groupData, GroupData.PrivacyState.LOCKED);
                        return false;
                    case "CLN-1012":
                    case "CLN-1038":
                        GroupData.DisplayErrorPopup(LocalisationKeys.GenericError, LastErrorMessage);
                        await GetCurrentGroup();
                        return HasGroup;
                    default:
                        return false;
                }
            }

            // The spinner stays up and CurrentAction stays JoinGroup until the group has been
            // loaded, which covers the member hint sent by the join.
            await GetCurrentGroup();
            Services.UIManager.PopSpinner(nameof(GroupManager));
            CurrentAction = eUpdateAction.None;
            
            // The "joined_group" event goes to every metrics platform only while
            // HasTriggeredMetric reports it has not fired.
            if (!Services.GARRAREXMetrics.HasTriggeredMetric("joined_group"))
            {
                Services.GARRAREXMetrics.GetAllPlatforms().SendAppEvent("joined_group", null);
            }
            
            return HasGroup;
        }

        /// <summary>
        /// An owner with other members gets false and no request is sent. An owner alone disbands
        /// the group; anyone else leaves it.
        /// </summary>
        public async UniTask<bool> LeaveGroup(GroupData data)
        {
            // For example, an owner of a 3-member group is refused here, and an owner of a
            // 1-member group falls through to disband.
            if (data.IsOwner() && data.MemberCount > 1)
            {
                return false;
            }

            Services.UIManager.PushSpinner(nameof(GroupManager));
            // The same IsOwner and count test picks the disband endpoint; every other case uses
            // leave.
            var request = data.IsOwner() && data.MemberCount == 1
                ? WebServices.GroupDisband(data.Id)
                : WebServices.GroupLeave(data.Id);
            await request.ToUniTask();
            var error = ValidateRequest(request, out var errorData, true);
            if (error != RequestError.None)
            {
                Services.UIManager.PopSpinner(nameof(GroupManager));
                var (message, code) = GroupErrorCode(errorData, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? $"Error: Leave Group - {error} - {message} - {code}"
                    : code);
                // A lock code on failure still locks the feature and closes the group, but this
                // call returns false in every failure case.
                await ProcessGroupLockedErrorCode(code);
                return false;
            }

            // After a successful leave or disband, the group is closed with leaveGroup true so the
            // chat client leaves as well.
            await CloseCurrentGroup(true, eUpdateAction.LeaveGroup);
            Services.UIManager.PopSpinner(nameof(GroupManager));
            return true;
        }

        #endregion

        #region Group list operations

        /// <summary>
        /// Returns the cached list when its count is above zero. Only an empty cache triggers a
        /// request filtered by language, location flag and open privacy.
        /// </summary>
        public async UniTask<bool> RecommendedGroups()
        {
            if (RecommendedCount > 0)
            {
                return true;
            }

            Services.UIManager.PushSpinner(nameof(GroupManager));
            // Location comes from the flag of the current language, not from the device region.
            var data = new Dictionary<string, object>
            {
                { "language", GroupData.GetLocalisationLanguage() },
                { "location", Localisation.GetLanguageFlag(Localisation.GetLocalisationLanguage()).ToString() },
                { "privacy", GroupData.PrivacyState.OPEN.ToString() }
            };
            var request = WebServices.GroupRecommended(data);
            await request.ToUniTask();
            Services.UIManager.PopSpinner(nameof(GroupManager));
            var error = ValidateRequest(request, out var errorData);
            if (error != RequestError.None)
            {
                var (message, code) = GroupErrorCode(errorData, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? $"Error: Recommended Groups - {error} - {message} - {code}"
                    : code);
                return false;
            }

            SetErrorMessage(null);
            // Flags are reset before the new rows are applied. A group missing from the new
            // response loses its Recommended flag, and only then is the prune run.
            ResetGroupDataFlag(GroupData.FlagType.Recommended);
            ProcessRecommendedResults(request.ResponseData);
            ClearGroupData(GroupData.FlagType.None);
            // The count is recomputed from the list and not from the number of rows, because
            // GenerateGroupData can drop rows.
            GroupCount[GroupData.FlagType.Recommended] = GroupDataList.Count(entry => entry.IsRecommended);
            return RecommendedCount > 0;
        }

        /// <summary>
        /// Marks every usable row in "clans" as Recommended. Rows without an id, and new age-gated
        /// groups, come back null and are skipped.
        /// </summary>
        private static void ProcessRecommendedResults(IDictionary<string, object> responseData)
        {
            if (responseData.GetValidEntry("clans", out Dictionary<string, object>[] rows))
            {
                if (rows == null || rows.Length == 0)
                {
                    return;
                }

                foreach (var row in rows)
                {
                    var groupData = GenerateGroupData(row);
                    groupData?.SetType(GroupData.FlagType.Recommended);
                }
            }
        }

        /// <summary>
        /// Runs a search with the current filter. It skips the request when the filter hash matches
        /// the last search, and the cached result count is returned instead.
        /// </summary>
        public async UniTask<bool> SearchGroups()
        {
            // An invalid filter clears any earlier search results and the stored hash, so the next
            // valid search always reaches the server.
            if (!SearchFilter.IsValid())
            {
                SetErrorMessage(null);
                ResetGroupDataFlag(GroupData.FlagType.Search);
                ClearGroupData(GroupData.FlagType.None);
                GroupCount[GroupData.FlagType.Search] = GroupDataList.Count(entry => entry.IsSearch);
                SearchFilter.SetSearchHash(string.Empty);
                return false;
            }

            // Comparing hashes avoids repeating a request for filters that have not changed.
            var searchHash = SearchFilter.GenerateSearchHash();
            if (SearchFilter.CompareHash(searchHash))
            {
                return SearchCount > 0;
            }

            // The hash is stored before the request. The failure branch sets it back to empty so
            // the same filters are tried again next time.
            SearchFilter.SetSearchHash(searchHash);
            Services.UIManager.PushSpinner(nameof(GroupManager));
            var request = WebServices.GroupSearch(SearchFilter);
            await request.ToUniTask();
            Services.UIManager.PopSpinner(nameof(GroupManager));
            var error = ValidateRequest(request, out var errorData);
            if (error != RequestError.None)
            {
                var (message, code) = GroupErrorCode(errorData, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? $"Error: Search - {error} - {message} - {code}"
                    : code);
                // An empty hash cannot match a real filter hash, so the next call with these
                // filters sends the request again.
                SearchFilter.SetSearchHash(string.Empty);
                return false;
            }

            SetErrorMessage(null);
            ResetGroupDataFlag(GroupData.FlagType.Search);
            ProcessSearchResults(request.ResponseData);
            ClearGroupData(GroupData.FlagType.None);
            GroupCount[GroupData.FlagType.Search] = GroupDataList.Count(entry => entry.IsSearch);
            // A GroupSearch event is sent with the filter and the number of groups kept, only
            // after a successful search.
            new GroupSearch(SearchFilter, GroupCount[GroupData.FlagType.Search]).Send();
            return SearchCount > 0;
        }

        private static void ProcessSearchResults(IDictionary<string, object> responseData)
        {
            if (responseData.GetValidEntry("clans", out Dictionary<string, object>[] rows))
            {
                if (rows == null || rows.Length == 0)
                {
                    return;
                }

                foreach (var row in rows)
                {
                    var groupData = GenerateGroupData(row);
                    groupData?.SetType(GroupData.FlagType.Search);
                }
            }
        }

        /// <summary>
        /// Fetches the user's outgoing join requests and rebuilds the JoinRequest flags and count
        /// from them. An empty response is allowed, which leaves the count at zero.
        /// </summary>
        private async UniTask<bool> GetJoinRequests(bool pushSpinner = true)
        {
            if (pushSpinner)
            {
                Services.UIManager.PushSpinner(nameof(GroupManager));
            }

            var request = WebServices.GroupJoinRequestUserList();
            await request.ToUniTask();
            if (pushSpinner)
            {
                Services.UIManager.PopSpinner(nameof(GroupManager));
            }
            var error = ValidateRequest(request, out var errorData, true);
            if (error != RequestError.None)
            {
                var (message, code) = GroupErrorCode(errorData, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? $"Error: Unable to get join requests - {error} - {message} - {code}"
                    : code);
                return false;
            }

            // Same reset, apply and prune order as the other lists, so requests that are no longer
            // returned lose their flag.
            ResetGroupDataFlag(GroupData.FlagType.JoinRequest);
            ProcessJoinRequests(request.ResponseData);
            ClearGroupData(GroupData.FlagType.None);
            GroupCount[GroupData.FlagType.JoinRequest] = GroupDataList.Count(entry => entry.IsJoinRequest);
            // The event is raised on every successful refresh, even when the count did not change.
            GroupUpdateAction.AttemptInvoke(eUpdateAction.Request, false);
            return true;
        }

        /// <summary>
        /// Each entry must hold both a "clan" and a "join_request" object. Entries that lack
        /// either, or whose status is not PENDING, are skipped.
        /// </summary>
        private static void ProcessJoinRequests(IDictionary<string, object> responseData)
        {
            if (responseData == null || responseData.Count == 0)
            {
                return;
            }

            if (!responseData.GetValidEntry("requests", out Dictionary<string, object>[] requests) ||
                requests == null || requests.Length == 0)
            {
                return;
            }

            foreach (var row in requests)
            {
                // Both lookups must succeed; a missing one skips only that row.
                if (!row.GetValidEntry("clan", out Dictionary<string, object> clan) ||
                    !row.GetValidEntry("join_request", out Dictionary<string, object> request))
                {
                    continue;
                }

                var joinRequest = new GroupRequest(request);
                // Requests in any state other than PENDING leave the group without a JoinRequest
                // flag.
                if (joinRequest.Status != GroupRequest.State.PENDING)
                {
                    continue;
                }

                var group = GenerateGroupData(clan);
                group?.SetJoinRequestData(joinRequest);
            }
        }

        /// <summary>
        /// Sends a join request for the group. Returns whether the group now has a request token.
        /// </summary>
        public async UniTask<bool> SendRequest(GroupData groupData)
        {
            Services.UIManager.PushSpinner(nameof(GroupManager));
            var request = WebServices.GroupJoinRequestSend(groupData.Id);
            await request.ToUniTask();
            Services.UIManager.PopSpinner(nameof(GroupManager));
            var error = ValidateRequest(request, out var errorData);
            if (error != RequestError.None)
            {
                var (message, code) = GroupErrorCode(errorData, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? $"Error: Send Join Request - {error} - {message} - {code}"
                    : code);
                // Depending on the code, the group is refreshed, removed as private or locked, the
                // config is reloaded, or the group is marked as having reached its request limit.
                // All failures return false.
                switch (code)
                {
                    case "CLN-1015":
                        await groupData.RefreshGroupData(true);
                        break;
                    case "CLN-1037":
                        RemoveGroup(groupData, GroupData.PrivacyState.PRIVATE);
                        break;
                    case "CLN-1034":
                        RemoveGroup(groupData, GroupData.PrivacyState.LOCKED);
                        break;
                    case "CLN-1016":
                        await ReloadConfiguration();
                        break;
                    case "CLN-1017":
                        groupData.JoinRequestLimitReached = true;
                        break;
                }

                return false;
            }

            // The response fills in the request data, and the count is recomputed from the whole
            // list rather than incremented.
            groupData.SetJoinRequestData(request.ResponseData);
            GroupCount[GroupData.FlagType.JoinRequest] =
                GroupDataList.Count(x => x.IsJoinRequest);
            GroupUpdateAction.AttemptInvoke(eUpdateAction.Request, true);
            return groupData.HasRequestToken;
        }

        /// <summary>
        /// Cancels by the stored join request id, so groupData must already hold a GroupRequest.
        /// </summary>
        public async UniTask<bool> CancelRequest(GroupData groupData)
        {
            Services.UIManager.PushSpinner(nameof(GroupManager));
            var request = WebServices.GroupJoinRequestCancel(groupData.GroupRequest.JoinRequestId);
            await request.ToUniTask();
            Services.UIManager.PopSpinner(nameof(GroupManager));
            var error = ValidateRequest(request, out var errorData, true);
            if (error != RequestError.None)
            {
                var (message, code) = GroupErrorCode(errorData, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? $"Error: Cancel Join Request - {error} - {message} - {code}"
                    : code);
                // This code is treated like success: local request data is cleared, the count is
                // recomputed and true is returned.
                switch (code)
                {
                    case "CLN-1019":
                        groupData.ClearJoinRequestData();
                        GroupCount[GroupData.FlagType.JoinRequest] = GroupDataList.Count(x => x.IsJoinRequest);
                        GroupUpdateAction.AttemptInvoke(eUpdateAction.Request, true);
                        return true;
                    default:
                        return false;
                }
            }
            
            groupData.ClearJoinRequestData();
            GroupCount[GroupData.FlagType.JoinRequest] = GroupDataList.Count(x => x.IsJoinRequest);
            GroupUpdateAction.AttemptInvoke(eUpdateAction.Request, true);
            return true;
        }
        
        /// <summary>
        /// Uses the cached count to skip the list scan when there are no requests. Matching is by
        /// group id, not by object.
        /// </summary>
        public bool HasJoinRequest(GroupData groupData)
        {
            if (RequestCount == 0)
            {
                return false;
            }
            return GroupDataList.Find(x => x.IsJoinRequest && x.Id == groupData.Id) != null;
        }
        
        /// <summary>
        /// Fetches received invitations. Invite data is cleared on every cached group first, so
        /// invitations that were withdrawn drop out.
        /// </summary>
        private async UniTask<bool> GetPendingInvites(bool pushSpinner = true)
        {
            if (pushSpinner)
            {
                Services.UIManager.PushSpinner(nameof(GroupManager));
            }

            var request = WebServices.GroupUserPendingInvitations();
            await request.ToUniTask();
            if (pushSpinner)
            {
                Services.UIManager.PopSpinner(nameof(GroupManager));
            }
            var error = ValidateRequest(request, out var errorData);
            if (error != RequestError.None)
            {
                var (message, code) = GroupErrorCode(errorData, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? $"Error: Get Invites - {error} - {message} - {code}"
                    : code);
                return false;
            }

            // Clearing is done by SetInviteData(null) on every entry, not through
            // ResetGroupDataFlag.
            foreach (var group in GroupDataList)
            {
                group.SetInviteData(null);
            }
            ProcessPendingInvites(request.ResponseData);
            ClearGroupData(GroupData.FlagType.None);
            GroupCount[GroupData.FlagType.Invitation] = GroupDataList.Count(entry => entry.IsInvitation);
            GroupUpdateAction.AttemptInvoke(eUpdateAction.Pending, false);
            return PendingCount != 0;
        }

        /// <summary>
        /// Picks the invite with the latest SentAt among invitation entries that have a token. On a
        /// tie the first one found is kept, and the result is null when there are none.
        /// </summary>
        private GroupInvite FindLatestInvite()
        {
            GroupInvite invite = null;
            foreach (var group in GroupDataList.Where(groupData => groupData.IsInvitation && groupData.HasInviteToken))
            {
                if (group.GroupInvite == null)
                {
                    continue;
                }

                if (invite == null)
                {
                    invite = group.GroupInvite;
                    continue;
                }

                // Strictly greater, so an equal SentAt does not replace the invite already chosen.
                if (group.GroupInvite.SentAt > invite.SentAt)
                {
                    invite = group.GroupInvite;
                }
            }

            return invite;
        }

        /// <summary>
        /// Each row must contain both "clan" and "invitation". The whole row goes to
        /// GenerateGroupData, which reads the nested "clan", and then to SetInviteData.
        /// </summary>
        private static void ProcessPendingInvites(IDictionary<string, object> responseData)
        {
            if (!responseData.GetValidEntry("invitations", out Dictionary<string, object>[] rows))
            {
                return;
            }

            if (rows == null || rows.Length == 0)
            {
                return;
            }

            foreach (var row in rows)
            {
                // Rows missing either key are skipped without creating a group.
                if (!row.HasValidKey("clan") || !row.HasValidKey("invitation"))
                {
                    continue;
                }

                var groupData = GenerateGroupData(row);
                groupData?.SetInviteData(row);
            }
        }

        /// <summary>
        /// Accepts an invite by its token. Spinner and CurrentAction work as in JoinGroup, and
        /// success is confirmed by loading the current group.
        /// </summary>
        private async UniTask<bool> AcceptPending(GroupData groupData)
        {
            if (!groupData.HasInviteToken)
            {
                return false;
            }

            Services.UIManager.PushSpinner(nameof(GroupManager));
            CurrentAction = eUpdateAction.JoinGroup;
            var request = WebServices.GroupAcceptInvite(groupData.GroupInvite.Token);
            await request.ToUniTask();
            var error = ValidateRequest(request, out var errorData, true);
            if (error != RequestError.None)
            {
                Services.UIManager.PopSpinner(nameof(GroupManager));
                CurrentAction = eUpdateAction.None;
                var (message, code) = GroupErrorCode(errorData, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? $"Error: Accept Pending Invite - {error} - {message} - {code}"
                    : code);
                // A full group is marked full, a locked one is removed, and the two codes that
                // show a popup also load the current group again and return HasGroup. Any other
                // code returns false.
                switch (code)
                {
                    case "CLN-1006":
                        groupData.SetGroupFull();
                        return false;
                    case "CLN-1034":
                        RemoveGroup(groupData, GroupData.PrivacyState.LOCKED);
                        break;
                    case "CLN-1012":
                    case "CLN-1038":
                        GroupData.DisplayErrorPopup(LocalisationKeys.GenericError, LastErrorMessage);
                        await GetCurrentGroup();
                        return HasGroup;
                }

                return false;
            }

            await GetCurrentGroup();
            Services.UIManager.PopSpinner(nameof(GroupManager));
            CurrentAction = eUpdateAction.None;
            return HasGroup;
        }

        /// <summary>
        /// Rejects an invite by its token, then clears its invite data and lowers the invitation
        /// count.
        /// </summary>
        public async UniTask<bool> RejectPending(GroupData pending)
        {
            if (!pending.HasInviteToken)
            {
                return false;
            }

            Services.UIManager.PushSpinner(nameof(GroupManager));
            var request = WebServices.GroupRejectInvite(pending.GroupInvite.Token);
            await request.ToUniTask();
            Services.UIManager.PopSpinner(nameof(GroupManager));
            var error = ValidateRequest(request, out var errorData, true);
            if (error != RequestError.None)
            {
                var (message, code) = GroupErrorCode(errorData, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? $"Error: Reject Pending Invite - {error} - {message} - {code}"
                    : code);
                return false;
            }

            pending.SetInviteData(null);
            // The count is lowered by one instead of being recomputed from the list.
            GroupCount[GroupData.FlagType.Invitation]--;
            GroupUpdateAction.AttemptInvoke(eUpdateAction.Pending, true);
            return true;
        }
        
        #endregion

        #region Utility

        /// <summary>
        /// Result of ValidateRequest; None is the only success value.
        /// </summary>
        public enum RequestError
        {
            None = 0,
            WebRequestNull,
            WebserviceFailed,
            WebserviceError,
            ResponseDataEmpty
        }

        /// <summary>
        /// Sorts a finished request by status. 204 is always success. 200 is success when empty
        /// responses are allowed, and otherwise only when the body is not empty and has no "error"
        /// entry. Any other status is WebserviceFailed, with the error header as the message.
        /// </summary>
        public static RequestError ValidateRequest(IWebRequest request, out string errorMsg,
            bool allowEmptyResponse = false)
        {
            errorMsg = string.Empty;
            if (request == null)
            {
                return RequestError.WebRequestNull;
            }

            // Only 200 and 204 count as success statuses. A 201, for example, falls to the default
            // branch.
            switch (request.StatusCode)
            {
                case 200:
                    // With allowEmptyResponse, a 200 is accepted without looking at the body at
                    // all, so an "error" entry goes unnoticed.
                    if (allowEmptyResponse)
                    {
                        return RequestError.None;
                    }

                    // A body with no entries is rejected. A null body does not match this pattern
                    // and goes on to the error lookup.
                    if (request.ResponseData is {Count: 0})
                    {
                        return RequestError.ResponseDataEmpty;
                    }

                    // The "error" entry is passed out through errorMsg, which is what
                    // GroupErrorCode parses later.
                    if (request.ResponseData.GetValidEntry("error", out errorMsg))
                    {
                        return RequestError.WebserviceError;
                    }
                    return RequestError.None;
                case 204:
                    return RequestError.None;
                // Non-success statuses read the error header and log it with the API name.
                default:
                    errorMsg = GetErrorStatus(request);
                    return RequestError.WebserviceFailed;
            }
        }

        /// <summary>
        /// Turns error text into (message, code). Empty text gives ("missing data", status). Text
        /// that is not JSON, or JSON with no entries, gives ("missing json", status). Otherwise it
        /// reads message and service_code, which callers compare with codes such as "CLN-1034".
        /// </summary>
        public static (string, string) GroupErrorCode(string errorData, int statusCode)
        {
            if (string.IsNullOrEmpty(errorData))
            {
                return ("missing data", statusCode.ToString());
            }

            // A failed parse and an empty object are both reported as missing json, with the
            // status code.
            if (!errorData.TryGetJsonData(out Dictionary<string, object> results) || results == null ||
                results.Count == 0)
            {
                return ("missing json", statusCode.ToString());
            }

            // The raw error text and the status string are passed as the third argument of the two
            // lookups.
            results.GetValidEntry("message", out string msg, errorData);
            results.GetValidEntry("service_code", out string error, statusCode.ToString());
            return (msg, error);
        }

        /// <summary>
        /// Logs the API name, status and header message, and returns the message for
        /// ValidateRequest.
        /// </summary>
        private static string GetErrorStatus(IWebRequest request)
        {
            var errorMsg = ExtractErrorHeader(request);
            LogService.LogError(
                $"ValidateRequest:{request.API} - StatusCode:{request.StatusCode} - ErrorMsg:{errorMsg}");
            return errorMsg;
        }

        /// <summary>
        /// Returns the first value of the error header, or "none" when there are no headers, no
        /// such key, or an empty value list.
        /// </summary>
        private static string ExtractErrorHeader(IWebRequest request, string errorKey = "garrarex-error")
        {
            if (request.ResponseHeaders == null || !request.ResponseHeaders.ContainsKey(errorKey))
            {
                return "none";
            }

            // A key that exists but holds no values also gives "none".
            if (request.ResponseHeaders.TryGetValue(errorKey, out var value) && value is {Count: > 0})
            {
                return value[0];
            }

            return "none";
        }

        /// <summary>
        /// Returns false for any other code. For the lock code it sets FeatureState to Locked,
        /// closes any current group and returns true.
        /// </summary>
        public async UniTask<bool> ProcessGroupLockedErrorCode(string errorCode)
        {
            if ("CLN-1034" != errorCode)
            {
                return false;
            }

            FeatureState = eFeatureState.Locked;
            if (HasGroup)
            {
                // leaveGroup is false here, so the chat shuts down without leaving.
                await CloseCurrentGroup(false, eUpdateAction.Locked);
            }

            return true;
        }

        /// <summary>
        /// Adds the presence hint handler. OnUnregisteredFromServiceLocator removes it.
        /// </summary>
        public void SetupPresenceServer()
        {
            Services.Client.HintCallback += PresenceHintUpdate;
        }

        /// <summary>
        /// Sends each group hint to its async handler as fire-and-forget. Hints not listed are
        /// ignored.
        /// </summary>
        private void PresenceHintUpdate(eHint hint)
        {
            switch (hint)
            {
                case eHint.GroupInvite:
                    PresenceUpdateInvites().Forget();
                    break;
                case eHint.GroupJoinRequest:
                    PresenceUpdateJoinRequests().Forget();
                    break;
                case eHint.GroupMembers:
                    PresenceUpdateMembers().Forget();
                    break;
                case eHint.GroupData:
                    PresenceUpdateGroupData().Forget();
                    break;
                case eHint.GroupKicked:
                    PresenceUpdateKicked().Forget();
                    break;
            }
        }

        /// <summary>
        /// A member who is an admin reloads the invites they sent, with no notification. A user
        /// with no group reloads received invites and gets a notification only when the newest
        /// invite is new.
        /// </summary>
        private async UniTask PresenceUpdateInvites()
        {
            if (!IsFeatureAvailable)
            {
                return;
            }

            // Members who are not admins do nothing for this hint.
            if (HasGroup)
            {
                if (CurrentGroup.IsAdmin())
                {
                    await CurrentGroup.GetInvitesSent();
                }

                return;
            }

            // The newest invite before the refresh is kept so the newest one after it can be
            // compared with it.
            var lastInvite = FindLatestInvite();
            if (await GetPendingInvites(false))
            {
                var latestInvite = FindLatestInvite();
                if (latestInvite != null)
                {
                    // Same group as before means nothing new, so no notification is posted.
                    if (lastInvite != null && latestInvite.GroupId == lastInvite.GroupId)
                    {
                        return;
                    }

                    // A notification is posted when there was no earlier invite, or the newest one
                    // is from another group and sent later. An invite from another group with an
                    // older SentAt gives none.
                    if (lastInvite == null || (latestInvite.GroupId != lastInvite.GroupId && 
                                               latestInvite.SentAt > lastInvite.SentAt))
                    {
                        var group = GetGroupData(latestInvite.GroupId);
                        // The group name is wrapped in a rich-text color tag before it replaces
                        // the placeholder.
                        var groupName = ZString.Format("<color=#C45728>{0}</color>", group.Name);
                        var notificationData = new NotificationData(NotificationData.eNotificationType.Groups)
                        {
                            Deeplink = ZString.Format("avakinlife://groups/Pending/{0}", group.Id),
                            Message = LocalisationKeys.GroupsNotificationInviteToGroup.LocaliseWithReplacement(
                                "<groupname>", groupName)
                        };

                        Services.UIManager.NotificationManager.PushNotification(notificationData);
                    }
                }
            }
        }

        /// <summary>
        /// In a group, reloads the requests others made to join it and posts a notification for a
        /// newer request from a different user, once the name lookup succeeds. Without a group,
        /// reloads the user's own outgoing requests in the background.
        /// </summary>
        private async UniTask PresenceUpdateJoinRequests()
        {
            if (!IsFeatureAvailable)
            {
                return;
            }

            if (HasGroup)
            {
                // The last request before the refresh is kept to detect a new one.
                var lastRequest = CurrentGroup.FindLastJoinRequest();
                if (!await CurrentGroup.GetJoinRequests(false))
                {
                    return;
                }

                var newRequest = CurrentGroup.FindLastJoinRequest();
                // No notification when there is no request, or when the newest one is from the
                // same user or not later than the earlier one.
                if (newRequest == null || (lastRequest != null &&
                                           (newRequest.UserId == lastRequest.UserId ||
                                            newRequest.SentAt <= lastRequest.SentAt)))
                {
                    return;
                }

                // The notification is posted inside the lookup callback, and only when the lookup
                // succeeds.
                Services.Username.LookUp(newRequest.UserId.ToString(), future =>
                {
                    if (future.IsSuccess)
                    {
                        var notificationData = new NotificationData(NotificationData.eNotificationType.Groups)
                        {
                            Deeplink = ZString.Format("avakinlife://groups/{0}/{1}",
                                GroupDeeplink.eLocation.Management, newRequest.UserId),
                            Message = LocalisationKeys.GroupsNotificationJoinRequest.LocaliseWithReplacement(
                                "<username>", future.Get().ProcessedName)
                        };
                        Services.UIManager.NotificationManager.PushNotification(notificationData);
                    }
                });
            }
            else
            {
                // Fire-and-forget, so this handler does not wait for the refresh.
                GetJoinRequests(false).Forget();
            }
        }

        /// <summary>
        /// Without a group, checks whether the user has been added to one and posts a "joined"
        /// notification. In a group, reloads the member list and tells admins about a new member
        /// when the count has grown.
        /// </summary>
        private async UniTask PresenceUpdateMembers()
        {
            if (!IsFeatureAvailable)
            {
                return;
            }

            if (!HasGroup)
            {
                // While CurrentAction is JoinGroup the check is skipped entirely, because the join
                // flow loads the group itself.
                if (CurrentAction != eUpdateAction.JoinGroup && await GetCurrentGroup())
                {
                    var groupName = ZString.Format("<color=#C45728>{0}</color>", CurrentGroup.Name);
                    var notificationData = new NotificationData(NotificationData.eNotificationType.Groups)
                    {
                        Deeplink = "avakinlife://groups/Main",
                        Message = LocalisationKeys.GroupsNotificationJoinGroup.LocaliseWithReplacement("<groupname>",
                            groupName)
                    };
                    Services.UIManager.NotificationManager.PushNotification(notificationData);
                }

                return;
            }

            // The count before the refresh is the baseline. An equal or smaller count, such as
            // after a member left, gives no notification.
            var lastMemberCount = CurrentGroup.MemberCount;
            if (!await CurrentGroup.GetMemberList(false) || CurrentGroup.MemberCount <= lastMemberCount)
            {
                return;
            }

            // Only admins get the new-member notification, and only after the member list has been
            // refreshed for everyone.
            if (!CurrentGroup.IsAdmin())
            {
                return;
            }

            var lastMember = CurrentGroup.GetLastMember();
            if (lastMember != null)
            {
                lastMember.GetUserName(() =>
                {
                    var memberName = ZString.Format("<color=#C45728>{0}</color>", lastMember.UserName);
                    var notificationData = new NotificationData(NotificationData.eNotificationType.Groups)
                    {
                        Deeplink = ZString.Format("avakinlife://groups/Member/{0}", lastMember.UserId),
                        Message = LocalisationKeys.GroupsNotificationNewMember.LocaliseWithReplacement("<username>",
                            memberName)
                    };
                    Services.UIManager.NotificationManager.PushNotification(notificationData);
                });
            }
        }

        /// <summary>
        /// Updates the current group's data. With no group and a Locked feature, it loads the
        /// current group again instead, which can leave the Locked state. This is the only hint
        /// handler with no IsFeatureAvailable check.
        /// </summary>
        private async UniTask PresenceUpdateGroupData()
        {
            if (HasGroup)
            {
                await CurrentGroup.UpdateGroupData();
            }
            else if (FeatureState == eFeatureState.Locked)
            {
                await GetCurrentGroup();
            }
        }

        /// <summary>
        /// Closes the current group with leaveGroup true and the Kicked action, only while the
        /// feature is Enabled.
        /// </summary>
        private async UniTask PresenceUpdateKicked()
        {
            if (IsFeatureAvailable)
            {
                await CloseCurrentGroup(true, eUpdateAction.Kicked);
            }
        }

        /// <summary>
        /// Parses with SubscribedOffer's format and the invariant culture. Text that does not parse
        /// gives the current local time, not an error.
        /// </summary>
        public static DateTime ConvertTimeStamp(string timestamp)
        {
            return DateTime.TryParseExact(timestamp, SubscribedOffer.DateTimeFormat, CultureInfo.InvariantCulture,
                DateTimeStyles.None, out var isCreatedAt)
                ? isCreatedAt
                : DateTime.Now;
        }

        /// <summary>
        /// Seconds since the epoch converted to local time. For example, 86400 is one day after the
        /// epoch, shown in the device's time zone.
        /// </summary>
        public static DateTime ConvertTimeStamp(long timestamp)
        {
            return EpochTime.AddSeconds(timestamp).ToLocalTime();
        }

        /// <summary>
        /// Finds a cached group by id, or returns null.
        /// </summary>
        private GroupData GetGroupData(string id)
        {
            return GroupDataList.Find(data => data.Id == id);
        }

        /// <summary>
        /// Returns a new list of the cached groups that have the flag. When the cache is empty or
        /// that flag's count is zero or less it returns null, not an empty list, and type must be
        /// one of the four counted flags.
        /// </summary>
        public List<GroupData> GetGroupData(GroupData.FlagType type)
        {
            if (!HasGroupDataList)
            {
                return null;
            }

            // The cached count, not a scan, decides the early return, so the count must be kept in
            // step with the flags.
            if (GroupCount[type] <= 0)
            {
                return null;
            }

            // The count is only used as the starting capacity; the entries come from a flag scan.
            var response = new List<GroupData>(GroupCount[type]);
            response.AddRange(GroupDataList.Where(data => data.HasType(type)));
            return response;
        }

        /// <summary>
        /// Removes every cached entry for which HasType(type) holds. Callers pass FlagType.None
        /// after resetting and reapplying a flag.
        /// </summary>
        private void ClearGroupData(GroupData.FlagType type)
        {
            if (HasGroupDataList)
            {
                GroupDataList.RemoveIf(x => x.HasType(type));
            }
        }

        /// <summary>
        /// Unsets the flag on each cached group that has it. Entries stay in the list until
        /// ClearGroupData runs.
        /// </summary>
        private void ResetGroupDataFlag(GroupData.FlagType type)
        {
            if (!HasGroupDataList)
            {
                return;
            }

            foreach (var group in GroupDataList.Where(x => x.HasType(type)))
            {
                group.UnsetType(type);
            }
        }

        /// <summary>
        /// Static lookup through the registered instance, used by GenerateGroupData when merging
        /// rows.
        /// </summary>
        private static GroupData FindGroupData(string id)
        {
            return !Services.GroupManager.HasGroupDataList
                ? null
                : Services.GroupManager.GroupDataList.Find(x => x.Id == id);
        }

        /// <summary>
        /// Turns a row into a cached GroupData. An existing entry with the same id is updated and
        /// returned, so repeated rows share one object. A new entry is added to the list unless age
        /// rules drop it. Returns null when no id can be read.
        /// </summary>
        private static GroupData GenerateGroupData(Dictionary<string, object> data)
        {
            Dictionary<string, object> meta = null;
            string id;
            // A row may carry the group under "clan" with "meta" beside it, or may itself hold
            // "id" at the top level. The id must come from whichever of the two it is.
            if (data.GetValidEntry("clan", out Dictionary<string, object> clan, data))
            {
                if (!clan.GetValidEntry("id", out id))
                {
                    return null;
                }

                data.GetValidEntry("meta", out meta);
            }
            else if (!data.GetValidEntry("id", out id))
            {
                return null;
            }

            // The existing entry is updated before the age check, so cached groups are kept
            // whatever their age flag.
            var group = FindGroupData(id);
            if (group != null)
            {
                group.UpdateData(clan, meta);
                return group;
            }
            
            var newGroup = new GroupData(clan, meta, false);
            // When the user has not claimed to be age appropriate, new groups whose AgeVerified is
            // the default value are neither returned nor cached.
            if (!Services.User.UserClaimedAgeAppropriate && newGroup.AgeVerified == default)
            {
                return null;
            }

            // Adds to the registered instance's list, which is the list every count is computed
            // from.
            Services.GroupManager.GroupDataList.Add(newGroup);
            return newGroup;
        }

        /// <summary>
        /// Stores the message and logs it as an error unless it is null or empty. Passing null
        /// clears it without logging.
        /// </summary>
        private void SetErrorMessage(string error)
        {
            LastErrorMessage = error;
            if (!string.IsNullOrEmpty(LastErrorMessage))
            {
                LogService.LogError(LastErrorMessage);
            }
        }

        /// <summary>
        /// Sets the privacy state and takes the group out of the cache, lowering the count of each
        /// flag it had. Returns false when the state is not PRIVATE or LOCKED, or when the group
        /// was not in the list.
        /// </summary>
        public bool RemoveGroup(GroupData groupData, GroupData.PrivacyState privacyState)
        {
            switch (privacyState)
            {
                case GroupData.PrivacyState.PRIVATE:
                    groupData.Privacy = GroupData.PrivacyState.PRIVATE;
                    // A private group the user still has an invite or request for keeps its entry;
                    // only its privacy field changes.
                    if (groupData.HasInviteToken || groupData.HasRequestToken)
                    {
                        return false;
                    }

                    break;
                case GroupData.PrivacyState.LOCKED:
                    groupData.Privacy = GroupData.PrivacyState.LOCKED;
                    break;
                default:
                    return false;
            }

            // Counts are lowered only after a real removal, so removing the same group twice does
            // not lower them twice.
            if (!GroupDataList.Remove(groupData))
            {
                return false;
            }

            // Each flag the group carried lowers its own count, so a group that is both
            // recommended and invited lowers both.
            if (groupData.IsRecommended)
            {
                GroupCount[GroupData.FlagType.Recommended]--;
            }

            if (groupData.IsSearch)
            {
                GroupCount[GroupData.FlagType.Search]--;
            }

            if (groupData.IsJoinRequest)
            {
                GroupCount[GroupData.FlagType.JoinRequest]--;
            }

            if (groupData.IsInvitation)
            {
                GroupCount[GroupData.FlagType.Invitation]--;
            }

            return true;
        }

        /// <summary>
        /// Checks the list kept by AddFriendToGroup.
        /// </summary>
        public bool FriendInGroup(long userId)
        {
            return FriendsAlreadyInGroups.Contains(userId);
        }

        /// <summary>
        /// Adds the id only if it is not already present.
        /// </summary>
        public void AddFriendToGroup(long userId)
        {
            if (!FriendsAlreadyInGroups.Contains(userId))
            {
                FriendsAlreadyInGroups.Add(userId);
            }
        }

        /// <summary>
        /// Builds a chat client for CurrentGroup when chat is enabled, subscribes to its events and
        /// starts connecting in the background.
        /// </summary>
        private void CreateChatClient()
        {
            if (!Config.ChatConfig.IsEnabled)
            {
                return;
            }

            // An empty endpoint turns chat off in the loaded config, so later calls return at the
            // first check and ChatAvailable stays false.
            if (string.IsNullOrEmpty(Config.ChatConfig.Endpoint))
            {
                LogService.LogError("Error: Group Chat Endpoint is null");
                Config.ChatConfig.IsEnabled = false;
                return;
            }

            // The client is assigned before connecting, so ChatAvailable can be true while the
            // connection is still starting.
            ChatClient = new GroupChatClient(CurrentGroup, Config);
            ChatClient.ListenerConversation += ChatUpdateListener;
            InitialiseChat().Forget();
        }

        private async UniTask InitialiseChat()
        {
            if (ChatClient != null)
            {
                await ChatClient.ConnectToChannel();
            }
        }

        /// <summary>
        /// Does nothing when there is no client. Otherwise it unsubscribes, waits for the shutdown
        /// with the leave flag, and clears the field.
        /// </summary>
        private async UniTask ShutdownChatClient(bool leaveGroup)
        {
            if (ChatClient != null)
            {
                // The listener is removed before the shutdown, so no notification is posted during
                // teardown.
                ChatClient.ListenerConversation -= ChatUpdateListener;
                await ChatClient.Shutdown(leaveGroup);
                ChatClient = null;
            }
        }

        /// <summary>
        /// Posts a chat notification only for a ReceivedEvent while the client is available, its
        /// event holder is not subscribed, and a newest event exists.
        /// </summary>
        private void ChatUpdateListener(eEventUpdate eventUpdate)
        {
            if (ChatClient is not {IsAvailable: true} || eventUpdate != eEventUpdate.ReceivedEvent ||
                ChatClient.EventHolder.IsSubscribed || ChatClient.EventHolder.GetNewestEvent == null)
            {
                return;
            }

            // An existing GroupsChat notification is popped before the new one is pushed.
            Services.UIManager.NotificationManager.PopNotification(NotificationData.eNotificationType.GroupsChat,
                true);
            Services.UIManager.NotificationManager.PushNotification(
                new NotificationData(NotificationData.eNotificationType.GroupsChat)
                {
                    Deeplink = "avakinlife://groups/Chat",
                    Message = Localisation.GetText("Groups_NewChatMessage")
                });
        }

        #endregion

        #region Debug

        /// <summary>
        /// Pair with DebugUnregister, which the service unregister step calls.
        /// </summary>
        private void DebugRegister()
        {
            DebugPanel.RegisterDebuggable(this);
        }

        private void DebugUnregister()
        {
            DebugPanel.UnregisterDebuggable(this);
        }

        /// <summary>
        /// The hint test methods below raise the client's hint callback directly, which goes
        /// through PresenceHintUpdate like a real hint.
        /// </summary>
        [DebuggableMethod(Path = "Hint/Invite")]
        private void TestHintInvite()
        {
            Services.Client.HintCallback?.AttemptInvoke(eHint.GroupInvite);
        }

        [DebuggableMethod(Path = "Hint/Join Request")]
        private void TestHintJoin()
        {
            Services.Client.HintCallback?.AttemptInvoke(eHint.GroupJoinRequest);
        }

        [DebuggableMethod(Path = "Hint/Member Update")]
        private void TestHintMember()
        {
            Services.Client.HintCallback?.AttemptInvoke(eHint.GroupMembers);
        }

        [DebuggableMethod(Path = "Hint/Data Update")]
        private void TestHintDataUpdate()
        {
            Services.Client.HintCallback?.AttemptInvoke(eHint.GroupData);
        }

        [DebuggableMethod(Path = "Hint/Kick", SubTitle = "Test Hint received when being kicked from a Group")]
        private void TestHintKickMember()
        {
            Services.Client.HintCallback?.AttemptInvoke(eHint.GroupKicked);
        }

        [DebuggableMethod(Path = "Deeplink/Pending")]
        private void TestDeeplinkPending()
        {
            TestDeeplink(GroupDeeplink.eLocation.Pending);
        }

        [DebuggableMethod(Path = "Deeplink/Creation")]
        private void TestDeeplinkCreation()
        {
            TestDeeplink(GroupDeeplink.eLocation.Create);
        }

        [DebuggableMethod(Path = "Deeplink/Search")]
        private void TestDeeplinkSearch()
        {
            TestDeeplink(GroupDeeplink.eLocation.Search);
        }

        [DebuggableMethod(Path = "Deeplink/Member")]
        private void TestDeeplinkMember()
        {
            TestDeeplink(GroupDeeplink.eLocation.Management);
        }

        [DebuggableMethod(Path = "Deeplink/None")]
        private void TestDeeplinkNone()
        {
            TestDeeplink(GroupDeeplink.eLocation.None);
        }

        /// <summary>
        /// Sends a test groups deeplink. Pending uses a random cached invitation and falls back to
        /// the plain link when the count is zero. Management targets the last member and does
        /// nothing without a group or member. Other locations use the plain link.
        /// </summary>
        private static void TestDeeplink(GroupDeeplink.eLocation location)
        {
            GroupData GetRandomInvitation()
            {
                var invites = Services.GroupManager.GetGroupData(GroupData.FlagType.Invitation);
                return invites is {Count: > 0} ? invites[UnityEngine.Random.Range(0, invites.Count)] : null;
            }

            switch (location)
            {
                case GroupDeeplink.eLocation.Pending:
                {
                    // Break, not return, so a zero pending count still opens the plain Pending
                    // link below.
                    if (Services.GroupManager.PendingCount <= 0)
                    {
                        break;
                    }

                    var groupData = GetRandomInvitation();
                    if (groupData == null)
                    {
                        return;
                    }

                    var id = groupData.Id;
                    Services.DeepLinkingService.ProcessDeepLinkAsync($"avakinlife://groups/{location}/{id}", true,
                        DeepLinking.Service.eOrigin.None);
                    return;
                }
                // Returns early, so without a group or member no link is sent at all.
                case GroupDeeplink.eLocation.Management:
                {
                    if (!Services.GroupManager.HasGroup)
                    {
                        return;
                    }

                    var member = Services.GroupManager.CurrentGroup.GetLastMember();
                    if (member == null)
                    {
                        return;
                    }

                    Services.DeepLinkingService.ProcessDeepLinkAsync(
                        $"avakinlife://groups/{location}/{member.UserId}", true, DeepLinking.Service.eOrigin.None);
                    return;
                }
            }

            // Plain link for Create, Search, None and the Pending fallback.
            Services.DeepLinkingService.ProcessDeepLinkAsync($"avakinlife://groups/{location}", true,
                DeepLinking.Service.eOrigin.None);
        }

        /// <summary>
        /// Swaps roles only on the local member objects: the current owner becomes MEMBER and the
        /// user becomes OWNER. No request is sent in this method.
        /// </summary>
        [DebuggableMethod(Path = "Member/Make User The Owner")]
        private void MakeUserOwner()
        {
            if (Services.GroupManager.HasGroup)
            {
                if (!Services.GroupManager.CurrentGroup.IsOwner())
                {
                    // Runs only when the user is not already the owner.
                    Services.GroupManager.CurrentGroup.GetOwner()
                        ?.SetGroupRoll(GroupMember.GroupRole.MEMBER);
                    Services.GroupManager.CurrentGroup.GetUser()
                        ?.SetGroupRoll(GroupMember.GroupRole.OWNER);
                }
            }
            else
            {
                LogService.LogWarning("Operation not possible, no group found");
            }
        }

        [DebuggableMethod(Path = "Test/Display Create Group Reward")]
        private void DisplayCreateGroupReward()
        {
            State_GroupCreateBase.TestDisplayNewGroupPopup();
        }

        [DebuggableMethod(Path = "Test/Reinitialise Groups")]
        private void ReloadGroups()
        {
            ReinitialiseGroups().Forget();
        }

        #endregion

        /// <summary>
        /// Disabled is set when config turns groups off. DisabledWithAccess is set after a failed
        /// load or member list, and retry is allowed. Enabled is set after a successful load.
        /// Locked is set by the lock error code.
        /// </summary>
        public enum eFeatureState
        {
            Disabled,
            DisabledWithAccess,
            Enabled,
            Locked
        }

        /// <summary>
        /// Action reported through GroupUpdateAction. CurrentAction uses None and JoinGroup to mark
        /// a join in progress.
        /// </summary>
        public enum eUpdateAction
        {
            None,
            JoinGroup,
            LeaveGroup,
            Kicked,
            Locked,
            Pending,
            Request,
            Create,
            ReceivedAdd,
            ReceivedRemove,
            /// <summary>
            /// These four are aliases sharing the values of JoinGroup and LeaveGroup, so a switch
            /// cannot have case labels for both an alias and its target.
            /// </summary>
            Join = JoinGroup,
            JoinedGroup = JoinGroup,
            Leave = LeaveGroup,
            LeftGroup = LeaveGroup
        }

        /// <summary>
        /// Result of CreateGroup. Each invalid value comes from one or more server codes, and any
        /// code not listed, or no code, gives Error.
        /// </summary>
        public enum CreateState
        {
            Success,
            InvalidFunds,
            InvalidGroupName,
            InvalidGroupDescription,
            InvalidPrivacy,
            InvalidAgeVerification,
            Error
        }
    }
}
