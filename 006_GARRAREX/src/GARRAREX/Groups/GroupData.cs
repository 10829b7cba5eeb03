/*
 * Holds the client-side state of one group and drives the server calls that read or change it.
 * Server dictionaries enter through the constructor and UpdateData, which copy only changed fields
 * and push RefreshTime forward. Most async methods send a web request, validate it through
 * GroupManager, store a message through SetErrorMessage on failure, and on success raise
 * GroupUpdateAction with the eUpdateAction that changed. The member, sent-invite and join-request
 * lists are rebuilt from server responses and patched locally after single actions. CurrentAction
 * is shared state: while it is MetaData, UpdateGroupData returns false without a request. Static
 * helpers build the picker lists and popups used by the group UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using UnityEngine;
using Brivator;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Groups.Chat;
using GARRAREX.UserReporting;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace GARRAREX.Groups
{
    public class GroupData
    {
        #region Internal keys

        /// <summary>
        /// Dictionary keys used only inside this class, both to read server responses in UpdateData
        /// and to build the create and save payloads.
        /// </summary>
        private const string KeyName = "name";
        private const string KeyClanId = "clan_id";
        private const string KeyDescription = "description";
        private const string KeyMessage = "message";
        private const string KeyAreaId = "area_id";
        private const string KeyMemberCount = "member_count";
        private const string KeyMemberCapacity = "capacity";
        private const string KeyTags = "tags";

        #endregion

        #region Server keys

        /// <summary>
        /// Public, unlike the keys above. KeyClan and KeyMeta name the nested group and meta
        /// dictionaries read from invitation and current-group responses.
        /// </summary>
        public const string KeyId = "id";
        public const string KeyClan = "clan";
        public const string KeyMeta = "meta";
        public const string KeyLanguage = "language";
        public const string KeyLocation = "location";
        public const string KeyPrivacy = "privacy";
        public const string KeyAgeVerified = "age_restricted";

        public const string KeyTag = "tag";

        #endregion

        #region Enums

        /// <summary>
        /// Bit flags combined in GroupType, so several can hold at once; for example Recommended |
        /// Search is 1 + 8 = 9. None is 0, and HasType treats it as asking whether no flag is set
        /// at all.
        /// </summary>
        [Flags]
        public enum FlagType
        {
            None = 0,
            Recommended = 1 << 0,
            JoinRequest = 1 << 1,
            Invitation = 1 << 2,
            Search = 1 << 3
        }

        /// <summary>
        /// Server privacy strings are parsed into this with Enum.TryParse, which also accepts the
        /// alias names, so "PENDING" yields the same value as REQUESTINVITE.
        /// </summary>
        public enum PrivacyState
        {
            OPEN, // ready to join
            REQUESTINVITE, // open but requires approval to join
            PRIVATE, // invite only
            LOCKED, // banned from group
            NONE,
            /// <summary>
            /// Aliases share their target's underlying value, so a test such as Privacy ==
            /// PrivacyState.PRIVATE is also true for INVITE_ONLY.
            /// </summary>
            INVITE_ONLY = PRIVATE,
            PENDING = REQUESTINVITE,
            CLOSED = LOCKED
        };

        /// <summary>
        /// Parsed from the age_restricted key; VERIFIED has the same value as RESTRICTED.
        /// UpdateData falls back to UNRESTRICTED when the key is missing or does not parse.
        /// </summary>
        public enum AgeVerifiedState
        {
            RESTRICTED,
            UNRESTRICTED,
            NONE,
            VERIFIED = RESTRICTED
        }

        /// <summary>
        /// Returned by SendInviteViaFriendCode and SendInviteViaUserId; ProcessSentInviteResponse
        /// picks the value on success and ProcessSentInviteError on failure.
        /// </summary>
        public enum InviteResponse
        {
            Successful, // group invites sent
            SuccessfulWithErrors, // group invites sent with some errors
            AlreadySent, // group invite already sent to users
            Failure, // group invite failed
            FailureRequest, // request failed
            FailureInvitesNotSent, // no group invites were sent
            FailureInviteLimitReached, // invite limit reached
            Locked // group is locked
        }

        /// <summary>
        /// Returned by TransferOwnership; FailureTransferToMember and Locked come from two specific
        /// server codes, and every other error maps to Failure.
        /// </summary>
        public enum TransferOwnershipResponse
        {
            Successful,
            Failure,
            FailureTransferToMember,
            Locked
        }

        /// <summary>
        /// Argument of the GroupUpdateAction event, telling listeners which part of the group
        /// changed; the same values are kept in CurrentAction while a request runs.
        /// </summary>
        public enum eUpdateAction
        {
            None,
            Members, // Kick / Promote / Demote / Leave, etc
            JoinRequest, // Failed to fetch join request list
            InviteRequest, // Failed to fetch invite request list
            MetaData, // Failed to update meta data - private groups
            ReceivedJoinAdd,
            TransferJoinAccept,
            TransferJoinReject,
        };

        #endregion

        #region Data Fields

        /// <summary>
        /// Id, CreatorId, OwnerId and CreatedAt have no setters, so only the constructors fill them
        /// and later server updates leave them alone.
        /// </summary>
        public string Id { get; }
        public long CreatorId { get; }
        private long OwnerId { get; }
        private DateTime CreatedAt { get; }

        public string Name { get; set; }
        public string Description { get; set; }
        public string Message { get; set; }

        public Localisation.Language Language { get; set; }

        /// <summary>
        /// Server language code for Language, looked up by the enum's integer value in
        /// Localisation.m_LanguageType; used in the create and save payloads.
        /// </summary>
        private string LanguageType
        {
            get { return Localisation.m_LanguageType[(int)Language]; }
        }

        public eFlagNames Location { get; set; }

        private long AreaId { get; set; }

        public PrivacyState Privacy { get; set; }

        /// <summary>
        /// Non-members get the server-reported member_count held in MemberCountInternal; members
        /// get the size of MemberList, which GetMemberList keeps current.
        /// </summary>
        public int MemberCount
        {
            get
            {
                return (!IsMember()) ? MemberCountInternal : MemberList.Count;
            }
        }

        /// <summary>
        /// Written only from metaData in UpdateData, by the copy constructor and by SetGroupFull.
        /// </summary>
        private int MemberCountInternal { get; set; }

        /// <summary>
        /// Read from the capacity key; when the key is missing the configured MaxGroupSize is used
        /// instead.
        /// </summary>
        public int MemberCapacity { get; private set; }

        /// <summary>
        /// Three slots, with NONE marking an empty one; UpdateData writes server tags into the
        /// slots by position.
        /// </summary>
        public eInterests[] Interests { get; private set; } = new[] { eInterests.NONE, eInterests.NONE, eInterests.NONE };

        public AgeVerifiedState AgeVerified { get; set; } = AgeVerifiedState.UNRESTRICTED;

        /// <summary>
        /// Sorted by MemberComparison whenever it is rebuilt from a server response; RemoveMember
        /// and TransferOwnership patch it locally.
        /// </summary>
        public List<GroupMember> MemberList { get; } = new();
        /// <summary>
        /// Invites this group has sent, matched to users by ReceiverId; GetInvitesSent rebuilds it
        /// and the send methods merge into it.
        /// </summary>
        public List<GroupInvite> SentInviteList { get; } = new();
        /// <summary>
        /// Join requests other users sent to this group; GetJoinRequests refills it newest first,
        /// and accept or reject removes single entries.
        /// </summary>
        public List<GroupRequest> ReceivedJoinRequestList { get; } = new();

        /// <summary>
        /// Invite the local user received for this group; its Token is what RefreshInviteData
        /// sends, and SetInviteData keeps the Invitation flag in step with it.
        /// </summary>
        public GroupInvite GroupInvite { get; private set; }

        public bool HasInviteToken =>
            GroupInvite != null && !string.IsNullOrEmpty(GroupInvite.Token);

        /// <summary>
        /// The local user's own pending join request to this group; SetJoinRequestData keeps only
        /// the newest pending one and sets the JoinRequest flag with it.
        /// </summary>
        public GroupRequest GroupRequest { get; private set; }

        public bool HasRequestToken =>
            GroupRequest != null && !string.IsNullOrEmpty(GroupRequest.JoinRequestId);

        public bool JoinRequestLimitReached { get; set; }

        /// <summary>
        /// Last text stored by SetErrorMessage: a formatted diagnostic on debug clients, otherwise
        /// the server message returned by GroupErrorCode.
        /// </summary>
        public string LastErrorMessage { get; private set; }

        /// <summary>
        /// Raised through AttemptInvoke after a successful change, carrying the area that changed.
        /// </summary>
        public event Action<eUpdateAction> GroupUpdateAction;

        /// <summary>
        /// Set to MetaData or Members while the matching request runs and reset to None afterwards;
        /// UpdateGroupData returns early while it is MetaData.
        /// </summary>
        private eUpdateAction CurrentAction { get; set; }

        /// <summary>
        /// Server time after which RefreshGroupData fetches again; UpdateData moves it
        /// RefreshSeconds ahead, a failed refresh only 10 seconds ahead.
        /// </summary>
        private DateTime RefreshTime { get; set; }
        /// <summary>
        /// Compared against WebServices.ServerTime rather than the device clock, so the interval
        /// follows server time.
        /// </summary>
        private bool RefreshRequired => GARRAREX.WebService.WebServices.ServerTime >= RefreshTime;
        private static int RefreshSeconds => Services.GroupManager.Config.GroupRefreshInterval;

        #endregion

        #region Flags

        /// <summary>
        /// Bitwise OR of FlagType values, changed only through SetType and UnsetType.
        /// </summary>
        public int GroupType { get; private set; }

        public bool IsRecommended => HasType(FlagType.Recommended);
        public bool IsJoinRequest => HasType(FlagType.JoinRequest);
        public bool IsInvitation => HasType(FlagType.Invitation);
        public bool IsSearch => HasType(FlagType.Search);

        #endregion

        #region Helpers

        /// <summary>
        /// Tests against the configured MaxGroupSize, not the group's own MemberCapacity.
        /// </summary>
        public bool MemberLimitReached => MemberCount >= Services.GroupManager.Config.MaxGroupSize;

        public bool InviteLimitReached =>
            SentInviteList.Count >= Services.GroupManager.Config.InviteLimit;
        /// <summary>
        /// Goes negative when MemberCount exceeds the configured size; a size of 30 with 28 members
        /// gives 2.
        /// </summary>
        public int AvailableSlots => Services.GroupManager.Config.MaxGroupSize - MemberCount;
        /// <summary>
        /// True when at least one friend passes CanInviteFriend, meaning not a member, not already
        /// invited and without a pending join request.
        /// </summary>
        public bool CanInviteFriends =>
            FriendsManager.FriendsCount > 0 && FriendsManager.FriendsList.Any(CanInviteFriend);

        #endregion

        #region Object Creation

        public GroupData() { }

        /// <summary>
        /// Builds a group from a server dictionary plus optional meta data. With userGroup set, the
        /// member list is read from the members entry; otherwise a single owner placeholder is
        /// added from OwnerId, with CreatedAt as its join time, so GetOwner and the role checks
        /// have an owner to find. An empty dictionary returns before anything is read, leaving
        /// every field at its default.
        /// </summary>
        public GroupData(IDictionary<string, object> data, IDictionary<string, object> meta, bool userGroup)
        {
            if (data is { Count: 0 })
            {
                return;
            }

            if (data.GetValidEntry(KeyId, out string groupId))
            {
                Id = groupId;
            }

            if (data.GetValidEntry("creator_id", out long creatorId))
            {
                CreatorId = creatorId;
            }

            if (data.GetValidEntry("owner_id", out long ownerId))
            {
                OwnerId = ownerId;
            }

            // A missing timestamp leaves CreatedAt at the DateTime default, which then becomes the
            // owner placeholder's join time.
            if (data.GetValidEntry("created_at", out string createdAt))
            {
                CreatedAt = GroupManager.ConvertTimeStamp(createdAt);
            }

            // Shared field parsing; it also sets RefreshTime, so a new group is not refreshed
            // again until the interval has passed.
            UpdateData(data, meta);

            if (userGroup)
            {
                ProcessGroupMemberResponse(data);
            }
            else
            {
                MemberList.Add(new GroupMember(OwnerId, CreatedAt, GroupMember.GroupRole.OWNER));
            }
        }

        /// <summary>
        /// Copies identity, editable fields and the member count. Interests is cloned, so editing
        /// the copy's slots leaves the source alone, but MemberList is assigned the same List
        /// instance, so both objects see the same members. Flags, capacity, invites and join
        /// requests are not copied, and a null source yields an empty group.
        /// </summary>
        public GroupData(GroupData copy)
        {
            if (copy == null)
            {
                return;
            }

            Id = copy.Id;
            CreatorId = copy.CreatorId;
            OwnerId = copy.OwnerId;
            CreatedAt = copy.CreatedAt;

            Name = copy.Name;
            Description = copy.Description;
            Message = copy.Message;

            Language = copy.Language;
            Interests = (eInterests[])copy.Interests.Clone();

            Location = copy.Location;
            AreaId = copy.AreaId;

            Privacy = copy.Privacy;

            AgeVerified = copy.AgeVerified;

            MemberList = copy.MemberList;
            MemberCountInternal = copy.MemberCountInternal;
        }

        /// <summary>
        /// Payload for creating a group: NONE slots are dropped from the tags, so interests [A,
        /// NONE, B] become the strings ["A", "B"]. Privacy is sent as its name string and language
        /// as its code, while location and the age restriction are sent as enum values.
        /// </summary>
        public Dictionary<string, object> GenerateCreateGroupPayload()
        {
            List<string> interests = Interests.Where(interest => interest != eInterests.NONE)
                .Select(interest => interest.ToString()).ToList();

            return new Dictionary<string, object>
            {
                { KeyName, Name },
                { KeyPrivacy, Privacy.ToString() },
                { KeyDescription, Description },
                { KeyLanguage, LanguageType },
                { KeyLocation, Location },
                { KeyTags, interests.ToArray() },
                { KeyAgeVerified, AgeVerified }
            };
        }

        /// <summary>
        /// Copies each recognised field from data only when it differs and returns whether anything
        /// changed; callers raise MetaData events from that result. Meta data supplies only
        /// member_count. RefreshTime moves forward even when nothing changed or data is empty.
        /// </summary>
        public bool UpdateData(IDictionary<string, object> data, IDictionary<string, object> metaData = null)
        {
            bool changed = false;
            if (data is { Count: > 0 })
            {
                if (data.GetValidEntry(KeyName, out string groupName) && Name != groupName)
                {
                    Name = groupName;
                    changed = true;
                }

                if (data.GetValidEntry(KeyDescription, out string description) && Description != description)
                {
                    Description = description;
                    changed = true;
                }

                if (data.GetValidEntry(KeyMessage, out string message) && Message != message)
                {
                    Message = message;
                    changed = true;
                }

                // The code is converted back to the enum before comparing, so receiving the
                // current language again does not count as a change.
                if (data.GetValidEntry(KeyLanguage, out string language))
                {
                    Localisation.Language lng = Localisation.GetLanguageFromType(language);
                    if (Language != lng)
                    {
                        Language = lng;
                        changed = true;
                    }
                }

                if (data.GetValidEntry(KeyLocation, out string location) && Enum.TryParse(location, out eFlagNames flag) &&
                    Location != flag)
                {
                    Location = flag;
                    changed = true;
                }

                if (data.GetValidEntry(KeyPrivacy, out string privacy) && Enum.TryParse(privacy, out PrivacyState state) &&
                    Privacy != state)
                {
                    Privacy = state;
                    changed = true;
                }

                // A missing or unparsable value resets AgeVerified to UNRESTRICTED without setting
                // changed, so that reset alone raises no event.
                if (data.GetValidEntry(KeyAgeVerified, out string ageVerified) && Enum.TryParse(ageVerified, out AgeVerifiedState age))
                {
                    if (AgeVerified != age)
                    {
                        AgeVerified = age;
                        changed = true;
                    }
                }
                else
                {
                    AgeVerified = AgeVerifiedState.UNRESTRICTED;
                }

                if (data.GetValidEntry(KeyAreaId, out long areaId) && AreaId != areaId)
                {
                    AreaId = areaId;
                    changed = true;
                }

                // The i-th tag overwrites slot i. Unparsable tags are skipped and slots past the
                // server's array keep their old values, so tags ["A"] over [B, C, NONE] give [A,
                // C, NONE].
                if (data.GetValidEntry(KeyTags, out string[] interests))
                {
                    for (int i = 0; i < interests.Length; i++)
                    {
                        if (Enum.TryParse(interests[i], out eInterests interest) && Interests[i] != interest)
                        {
                            Interests[i] = interest;
                            changed = true;
                        }
                    }
                }

                // A missing capacity falls back to the configured MaxGroupSize without marking a
                // change.
                if (data.GetValidEntry(KeyMemberCapacity, out int capacity))
                {
                    if (MemberCapacity != capacity)
                    {
                        MemberCapacity = capacity;
                        changed = true;
                    }
                }
                else
                {
                    MemberCapacity = Services.GroupManager.Config.MaxGroupSize;
                }
            }

            // member_count is read only from metaData, never from data; it is what non-members see
            // through MemberCount.
            if (metaData is { Count: > 0 } && metaData.GetValidEntry(KeyMemberCount, out int count) &&
                MemberCountInternal != count)
            {
                MemberCountInternal = count;
                changed = true;
            }

            RefreshTime = WebServices.ServerTime.AddSeconds(RefreshSeconds);

            return changed;
        }

        #endregion

        #region Flag Methods

        /// <summary>
        /// Set and unset touch only the given bits; with GroupType 6 (JoinRequest | Invitation),
        /// UnsetType(Invitation) leaves 2.
        /// </summary>
        public void SetType(FlagType type) => GroupType |= (int)type;
        public void UnsetType(FlagType type) => GroupType &= ~(int)type;
        public bool HasType(FlagType type) => HasType(GroupType, type);

        /// <summary>
        /// None asks whether no bit is set; any other value asks whether at least one of its bits
        /// is set. For GroupType 6, HasType(Invitation) is 6 &amp; 4 = 4, so true, and
        /// HasType(None) is false.
        /// </summary>
        private static bool HasType(int groupType, FlagType type)
        {
            return ((int)type == 0) ? groupType == 0 : (groupType & (int)type) != 0;
        }

        #endregion

        #region Join Request

        /// <summary>
        /// A null or empty dictionary clears the request and its flag; otherwise the parsed request
        /// goes through the overload's pending and newer-than checks.
        /// </summary>
        public void SetJoinRequestData(Dictionary<string, object> data)
        {
            if (data is not { Count: not 0 })
            {
                GroupRequest = null;
                UnsetType(FlagType.JoinRequest);
            }
            else
            {
                SetJoinRequestData(new GroupRequest(data));
            }
        }

        /// <summary>
        /// Ignores requests that are not PENDING and any request not sent strictly after the stored
        /// one, so an older response cannot replace a newer request. A non-pending request leaves
        /// the stored request and the flag as they were.
        /// </summary>
        public void SetJoinRequestData(GroupRequest request)
        {
            if (request.Status is not GroupRequest.State.PENDING)
            {
                return;
            }

            // Update last request
            if (GroupRequest is not null && request.SentAt <= GroupRequest.SentAt)
            {
                return;
            }

            GroupRequest = request;
            SetType(FlagType.JoinRequest);
        }

        public void ClearJoinRequestData()
        {
            GroupRequest = null;
            UnsetType(FlagType.JoinRequest);
        }

        #endregion

        #region Joining

        /// <summary>
        /// Fetches the join requests sent to this group, replaces ReceivedJoinRequestList and
        /// raises JoinRequest. On failure the stored message is fixed text with the error and code,
        /// not the server message, and the group-locked handling is not called.
        /// </summary>
        public async UniTask<bool> GetJoinRequests(bool showSpinner = false)
        {
            if (showSpinner)
            {
                Services.UIManager.PushSpinner(nameof(GroupManager));
            }

            IWebRequest request = WebServices.GroupJoinRequestOwnerList(Id);
            await request.ToUniTask();

            Services.UIManager.PopSpinner(nameof(GroupManager));

            var error = GroupManager.ValidateRequest(request, out string errorCode, false);
            if (error != GroupManager.RequestError.None)
            {
                SetErrorMessage(ZString.Format
                    ("Error: Failed to Get Join Request List - {0} - {1}", error, errorCode));
                return false;
            }

            ProcessJoinRequestList(request.ResponseData);
            GroupUpdateAction.AttemptInvoke(eUpdateAction.JoinRequest);
            return true;
        }

        /// <summary>
        /// Clears first, so a response without requests leaves the list empty; the entries that do
        /// arrive are ordered newest first.
        /// </summary>
        private void ProcessJoinRequestList(IDictionary<string, object> responseData)
        {
            ReceivedJoinRequestList.Clear();

            if (responseData.GetValidEntry("requests", out Dictionary<string, object>[] requestList) &&
                requestList is not null && requestList.Length > 0)
            {
                foreach (Dictionary<string, object> request in requestList)
                {
                    ReceivedJoinRequestList.Add(new GroupRequest(request));
                }

                ReceivedJoinRequestList.Sort(SortJoinRequests);
            }
        }

        /// <summary>
        /// The arguments are compared in reverse, giving descending SentAt: a later request sorts
        /// before an earlier one.
        /// </summary>
        private static int SortJoinRequests(GroupRequest x, GroupRequest y)
        {
            return y.SentAt.CompareTo(x.SentAt);
        }

        /// <summary>
        /// Approves the held request from userId and returns false without a call when none is
        /// held. On success the request is dropped locally and the member list is reloaded with a
        /// spinner, which also raises Members.
        /// </summary>
        public async UniTask<bool> AcceptJoinRequest(long userId)
        {
            GroupRequest joinRequest = ReceivedJoinRequestList.Find(x => x.HasUserId && x.UserId == userId);
            if (joinRequest == null)
            {
                return false;
            }

            Services.UIManager.PushSpinner(nameof(GroupManager));

            IWebRequest request = WebServices.GroupJoinRequestApprove(joinRequest.JoinRequestId);
            await request.ToUniTask();

            Services.UIManager.PopSpinner(nameof(GroupManager));

            // Handle the error
            var error = GroupManager.ValidateRequest(request, out string errorCode, true);
            if (error != GroupManager.RequestError.None)
            {
                (string debugMessage, string llmsg) = GroupManager.GroupErrorCode(errorCode, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? ZString.Format("Error: Failed to Approve Join Request From - {0} - {1} - {2} {3}", userId, error, debugMessage, llmsg)
                    : llmsg);

                // Every failure code is handed to ProcessGroupLockedErrorCode before returning
                // false.
                await Services.GroupManager.ProcessGroupLockedErrorCode(llmsg);
                return false;
            }
            // End

            ReceivedJoinRequestList.Remove(joinRequest);
            await GetMemberList(true);

            return true;
        }

        /// <summary>
        /// Same flow as AcceptJoinRequest, but success only removes the request locally; the member
        /// list is not reloaded and no event is raised.
        /// </summary>
        public async UniTask<bool> RejectJoinRequest(long userId)
        {
            GroupRequest joinRequest = ReceivedJoinRequestList.Find(x => x.HasUserId && x.UserId == userId);
            if (joinRequest == null)
            {
                return false;
            }

            Services.UIManager.PushSpinner(nameof(GroupManager));

            IWebRequest request = WebServices.GroupJoinRequestReject(joinRequest.JoinRequestId);
            await request.ToUniTask();

            Services.UIManager.PopSpinner(nameof(GroupManager));

            // Handle the error
            var error = GroupManager.ValidateRequest(request, out string errorCode, true);
            if (error != GroupManager.RequestError.None)
            {
                (string debugMessage, string llmsg) = GroupManager.GroupErrorCode(errorCode, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? ZString.Format("Error: Failed to Reject Join Request From: {0} - {1} - {2} {3}", userId, error, debugMessage, llmsg)
                    : llmsg);

                await Services.GroupManager.ProcessGroupLockedErrorCode(llmsg);
                return false;
            }
            // End

            ReceivedJoinRequestList.Remove(joinRequest);
            return true;
        }

        /// <summary>
        /// Scans for the latest SentAt instead of relying on the list's order; returns null for an
        /// empty list, and the first of equal times wins.
        /// </summary>
        public GroupRequest FindLastJoinRequest()
        {
            GroupRequest last = null;

            foreach (GroupRequest request in ReceivedJoinRequestList)
            {
                if (last == null || request.SentAt > last.SentAt)
                {
                    last = request;
                }
            }

            return last;
        }

        #endregion

        #region Invitation

        /// <summary>
        /// Refreshes a non-member's copy of the group through the received invite token, the route
        /// RefreshGroupData takes for private groups. CurrentAction is MetaData for the length of
        /// the request, which keeps UpdateGroupData out.
        /// </summary>
        private async UniTask<bool> RefreshInviteData()
        {
            if (IsMember())
            {
                LogService.LogWarning("Operation not allowed: User is a member of the group - please use UpdateGroupData");
                return false;
            }

            if (GroupInvite == null)
            {
                LogService.LogError("Operation not allowed: missing group invite data");
                return false;
            }

            Services.UIManager.PushSpinner(nameof(GroupData));
            CurrentAction = eUpdateAction.MetaData;

            IWebRequest request = WebServices.RefreshInviteData(GroupInvite.Token);
            await request.ToUniTask();

            Services.UIManager.PopSpinner(nameof(GroupData));

            var error = GroupManager.ValidateRequest(request, out string errorCode);
            if (error != GroupManager.RequestError.None)
            {
                CurrentAction = eUpdateAction.None;
                (string debugMessage, string llmsg) = GroupManager.GroupErrorCode(errorCode, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? ZString.Format
                        ("Error: Unable to refresh the group's meta data: {0} - {1} - {2}", error, debugMessage, llmsg)
                    : llmsg);

                // The locked code and CLN-1037 remove the group through the manager; any other
                // failure keeps it and retries after 10 seconds.
                switch (llmsg)
                {
                    case "CLN-1034": // group is locked
                        Services.GroupManager.RemoveGroup(this, PrivacyState.LOCKED);
                        return false;

                    case "CLN-1037":
                        // Returns true only when the manager did not remove the group.
                        return Services.GroupManager.RemoveGroup(this, PrivacyState.PRIVATE) == false;

                    // NB : 1037 ---> error requesting group data (GROUP_NOT_FOUND)

                    // NB. for now any failures shouldn't remove the data from the group listing. Needs further details on how to handle on the client.
                    // NB. if an error event is triggered due to no longer being in the group then refresh state.
                }

                // After a failure the retry window is a fixed 10 seconds instead of the configured
                // interval.
                RefreshTime = WebServices.ServerTime.AddSeconds(10);
                return false;
            }

            CurrentAction = eUpdateAction.None;

            // The invitation is stored again first, then its nested clan and meta dictionaries
            // update the fields; a response without an invitation still returns true.
            if (request.ResponseData.GetValidEntry("invitation", out Dictionary<string, object> invitation))
            {
                SetInviteData(invitation);

                if (invitation.GetValidEntry(KeyClan, out Dictionary<string, object> clanData))
                {
                    invitation.GetValidEntry(KeyMeta, out Dictionary<string, object> metaData);
                    UpdateData(clanData, metaData);
                }
            }

            return true;
        }

        /// <summary>
        /// Keeps GroupInvite and the Invitation flag in step: a non-empty dictionary sets both, and
        /// anything else clears both.
        /// </summary>
        public void SetInviteData(Dictionary<string, object> data)
        {
            if (data is { Count: > 0 })
            {
                GroupInvite = new GroupInvite(data);
                SetType(FlagType.Invitation);
            }
            else
            {
                GroupInvite = null;
                UnsetType(FlagType.Invitation);
            }
        }

        /// <summary>
        /// Only the local owner or an admin may list sent invites; anyone else gets false without a
        /// request. No spinner is shown, and the list is cleared only after a successful response,
        /// so a failure keeps the old invites.
        /// </summary>
        public async UniTask<bool> GetInvitesSent()
        {
            if (!IsAdmin())
            {
                return false;
            }

            IWebRequest request = WebServices.GroupOwnerPendingInvitations(Id);
            await request.ToUniTask();

            var error = GroupManager.ValidateRequest(request, out string errorCode, true);
            if (error != GroupManager.RequestError.None)
            {
                (string debugMessage, string llmsg) = GroupManager.GroupErrorCode(errorCode, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? ZString.Format("Error: Unable to get owners sent invites - {0} - {1} - {2}", error, debugMessage, llmsg)
                    : llmsg);

                await Services.GroupManager.ProcessGroupLockedErrorCode(llmsg);
                return false;
            }

            SentInviteList.Clear();
            ProcessGetInvitesSent(request.ResponseData);
            GroupUpdateAction.AttemptInvoke(eUpdateAction.InviteRequest);

            return true;
        }

        /// <summary>
        /// Appends the parsed invites; a response with none leaves the list as GetInvitesSent
        /// cleared it.
        /// </summary>
        private void ProcessGetInvitesSent(IDictionary<string, object> data)
        {
            List<GroupInvite> inviteList = DeserializeInvite(data);
            if (inviteList is not { Count: > 0 })
            {
                return;
            }

            foreach (GroupInvite invite in inviteList)
            {
                SentInviteList.Add(invite);
            }
        }

        /// <summary>
        /// Revokes the invite sent to userId by its token; returns false without a call when no
        /// such invite is held.
        /// </summary>
        public async UniTask<bool> RevokeSentInviteRequest(long userId)
        {
            GroupInvite invite = SentInviteList.Find(x => x.ReceiverId == userId);
            if (invite == null)
            {
                return false;
            }

            Services.UIManager.PushSpinner(nameof(GroupData));

            IWebRequest request = WebServices.GroupRevokeSentInvite(invite.Token);
            await request.ToUniTask();

            Services.UIManager.PopSpinner(nameof(GroupData));

            var error = GroupManager.ValidateRequest(request, out string errorCode, true);
            if (error == GroupManager.RequestError.None)
            {
                return RevokeInviteCompleted();
            }

            (string debugMessage, string llmsg) = GroupManager.GroupErrorCode(errorCode, request.StatusCode);
            // This code is handled like success: the invite is still dropped locally and
            // InviteRequest raised.
            if ("CLN-1010" == llmsg)
            {
                // ReSharper disable once TailRecursiveCall
                return RevokeInviteCompleted();
            }

            SetErrorMessage(Services.User.DebugClient
                ? ZString.Format("Error: RevokeSentInviteRequest: {0} failed - {1} - {2} - {3}", userId, error, debugMessage, llmsg)
                : llmsg);

            await Services.GroupManager.ProcessGroupLockedErrorCode(llmsg);
            return false;

            // Shared success path; it removes the captured invite rather than searching the list
            // again.
            bool RevokeInviteCompleted()
            {
                SentInviteList.Remove(invite);
                GroupUpdateAction.AttemptInvoke(eUpdateAction.InviteRequest);
                return true;
            }
        }

        /// <summary>
        /// Returns AlreadySent before any request when an invite with the same friend code is held;
        /// an empty code skips that check. Server failures go through ProcessSentInviteError.
        /// </summary>
        public async UniTask<InviteResponse> SendInviteViaFriendCode(string friendCode)
        {
            if (HasSentInvite(friendCode))
            {
                return InviteResponse.AlreadySent;
            }

            Services.UIManager.PushSpinner(nameof(GroupData));

            IWebRequest request = WebServices.GroupSendInviteViaFriendCode(Id, friendCode);
            await request.ToUniTask();

            Services.UIManager.PopSpinner(nameof(GroupData));

            var error = GroupManager.ValidateRequest(request, out string errorCode);
            if (error == GroupManager.RequestError.None)
            {
                return ProcessSentInviteResponse(request.ResponseData);
            }

            (string debugMessage, string llmsg) = GroupManager.GroupErrorCode(errorCode, request.StatusCode);
            SetErrorMessage(Services.User.DebugClient
                ? ZString.Format("Error: Sent Invite Via Friend Code - {0} - {1} - {2}", error, debugMessage, llmsg)
                : llmsg);

            return await ProcessSentInviteError(llmsg);
        }

        /// <summary>
        /// Invites several users in one request. Unlike the friend-code path there is no local
        /// duplicate check; the response is merged by receiver instead.
        /// </summary>
        public async UniTask<InviteResponse> SendInviteViaUserId(List<long> userList)
        {
            Services.UIManager.PushSpinner(nameof(GroupData));

            IWebRequest request = WebServices.GroupSendInviteViaUserId(Id, userList);
            await request.ToUniTask();

            Services.UIManager.PopSpinner(nameof(GroupData));

            var error = GroupManager.ValidateRequest(request, out string errorCode);
            if (error == GroupManager.RequestError.None)
            {
                return ProcessSentInviteResponse(request.ResponseData);
            }

            (string debugMessage, string llmsg) = GroupManager.GroupErrorCode(errorCode, request.StatusCode);
            SetErrorMessage(Services.User.DebugClient
                ? ZString.Format("Error: Sent Invite Via User Id - {0} - {1} - {2}", error, debugMessage, llmsg)
                : llmsg);

            return await ProcessSentInviteError(llmsg);
        }

        /// <summary>
        /// Errors in the response only lower the result to SuccessfulWithErrors, but if no
        /// invitations came back the result is FailureInvitesNotSent. Each returned invite merges
        /// into the entry for the same receiver or is appended, then InviteRequest is raised.
        /// </summary>
        private InviteResponse ProcessSentInviteResponse(IDictionary<string, object> data)
        {
            var result = InviteResponse.Successful;
            if (DeserializeInviteErrors(data))
            {
                result = InviteResponse.SuccessfulWithErrors;
            }

            var inviteList = DeserializeInvite(data);
            if (inviteList is not { Count: > 0 })
            {
                return InviteResponse.FailureInvitesNotSent;
            }

            foreach (GroupInvite invite in inviteList)
            {
                GroupInvite groupInvite =
                    SentInviteList.Find(x => x.ReceiverId == invite.ReceiverId);
                if (groupInvite is not null)
                {
                    groupInvite.Merge(invite);
                }
                else
                {
                    SentInviteList.Add(invite);
                }
            }

            GroupUpdateAction.AttemptInvoke(eUpdateAction.InviteRequest);
            return result;
        }

        /// <summary>
        /// CLN-1023 reloads the group configuration before reporting the limit, the locked code
        /// goes to the manager and returns Locked, and any other code gives FailureRequest.
        /// </summary>
        private static async UniTask<InviteResponse> ProcessSentInviteError(string errorCode)
        {
            switch (errorCode)
            {
                case "CLN-1023": // pending invites limit exceeded
                    await Services.GroupManager.ReloadConfiguration();
                    return InviteResponse.FailureInviteLimitReached;

                case "CLN-1034": // group is locked
                    await Services.GroupManager.ProcessGroupLockedErrorCode(errorCode);
                    return InviteResponse.Locked;

                default:
                    return InviteResponse.FailureRequest;
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when data or its invitations array is missing or empty;
        /// callers test for null and empty together.
        /// </summary>
        private static List<GroupInvite> DeserializeInvite(IDictionary<string, object> data)
        {
            if (data == null || data.Count == 0)
            {
                return null;
            }

            if (!data.GetValidEntry("invitations", out Dictionary<string, object>[] inviteData))
            {
                return null;
            }

            if (inviteData == null || inviteData.Length == 0)
            {
                return null;
            }

            var inviteList = new List<GroupInvite>(inviteData.Length);
            inviteList.AddRange(inviteData.Select(invite => new GroupInvite(invite)));
            return inviteList;
        }

        /// <summary>
        /// True whenever the errors array is non-empty, even if no entry carries user_ids. Each
        /// user_ids value read as one long is passed to the manager's AddFriendToGroup.
        /// </summary>
        private static bool DeserializeInviteErrors(IDictionary<string, object> data)
        {
            if (!data.GetValidEntry("errors", out Dictionary<string, object>[] errorCount))
            {
                return false;
            }

            if (errorCount == null || errorCount.Length == 0)
            {
                return false;
            }

            foreach (Dictionary<string, object> error in errorCount)
            {
                if (error.GetValidEntry("user_ids", out long userId))
                {
                    Services.GroupManager.AddFriendToGroup(userId);
                }
            }

            return true;
        }

        /// <summary>
        /// Runs after a member list reload: drops the sent invite whose ReceiverId matches any
        /// member other than the local user, at most one invite per member.
        /// </summary>
        private void RemoveAcceptedInviteFromNewMembers()
        {
            if (SentInviteList is not { Count: > 0 })
            {
                return;
            }

            foreach (GroupMember member in MemberList)
            {
                if (member.IsUser)
                {
                    continue;
                }

                GroupInvite invite = SentInviteList.Find(x => x.ReceiverId == member.UserId);
                if (invite != null)
                {
                    SentInviteList.Remove(invite);
                }
            }
        }

        #endregion
        #region Transfer Ownership

        /// <summary>
        /// The owner and the target are looked up before the request, and after success their roles
        /// are swapped locally without reloading the list. CLN-1027 reloads the member list and
        /// reports FailureTransferToMember.
        /// </summary>
        public async UniTask<TransferOwnershipResponse> TransferOwnership(long userId)
        {
            GroupMember groupOwner = GetOwner();
            GroupMember groupMember = GetMember(userId);

            Services.UIManager.PushSpinner(nameof(GroupData));

            IWebRequest request = WebServices.GroupTransferOwnership(userId, Id);
            await request.ToUniTask();

            Services.UIManager.PopSpinner(nameof(GroupData));

            // Handle the error
            var error = GroupManager.ValidateRequest(request, out string errorCode, true);
            if (error != GroupManager.RequestError.None)
            {
                (string debugMessage, string llmsg) = GroupManager.GroupErrorCode(errorCode, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? ZString.Format("Error: Unable to transfer ownership to {0} - {1} - {2} - {3}", userId, error, debugMessage, llmsg)
                    : llmsg);

                switch (llmsg)
                {
                    case "CLN-1027":
                        await GetMemberList(true);
                        return TransferOwnershipResponse.FailureTransferToMember;

                    case "CLN-1034":
                        await Services.GroupManager.ProcessGroupLockedErrorCode(llmsg);
                        return TransferOwnershipResponse.Locked;

                    default:
                        return TransferOwnershipResponse.Failure;
                }
            }
            // End

            groupMember.SetGroupRoll(GroupMember.GroupRole.OWNER);
            groupOwner.SetGroupRoll(GroupMember.GroupRole.MEMBER);

            return TransferOwnershipResponse.Successful;
        }
        #endregion

        #region Refresh Data

        /// <summary>
        /// Refreshes a non-member's copy of the group. Until RefreshTime passes it returns true
        /// without a call unless forced; members are refused and must use UpdateGroupData. Private
        /// groups are refreshed through the invite token, or left as they are when no invite is
        /// held.
        /// </summary>
        public async UniTask<bool> RefreshGroupData(bool force = false)
        {
            if (!RefreshRequired && !force)
            {
                return true;
            }

            if (IsMember())
            {
                LogService.LogWarning("Operation not allowed: User is a member of the group - please use UpdateGroupData");
                return false;
            }

            // NB: only pull and refresh meta data if we have a voucher to view the group
            if (Privacy == PrivacyState.PRIVATE)
            {
                if (GroupInvite == null)
                {
                    return true;
                }

                return await RefreshInviteData();
            }

            Services.UIManager.PushSpinner(nameof(GroupData));
            CurrentAction = eUpdateAction.MetaData;

            IWebRequest request = WebServices.RefreshGroupData(Id);
            await request.ToUniTask();

            Services.UIManager.PopSpinner(nameof(GroupData));

            var error = GroupManager.ValidateRequest(request, out string errorCode);
            if (error != GroupManager.RequestError.None)
            {
                CurrentAction = eUpdateAction.None;
                (string debugMessage, string llmsg) = GroupManager.GroupErrorCode(errorCode, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? ZString.Format
                        ("Error: Unable to refresh the group's meta data: {0} - {1} - {2}", error, debugMessage, llmsg)
                    : llmsg);

                // Same handling as RefreshInviteData: the two codes remove the group, other
                // failures keep it and retry after 10 seconds.
                switch (llmsg)
                {
                    case "CLN-1034": // group is locked
                        Services.GroupManager.RemoveGroup(this, PrivacyState.LOCKED);
                        return false;

                    case "CLN-1037":  // NB : 1037 ---> error requesting group data (GROUP_NOT_FOUND)
                        return Services.GroupManager.RemoveGroup(this, PrivacyState.PRIVATE) == false;

                    // NB. for now any failures shouldn't remove the data from the group listing. Needs further details on how to handle on the client.
                    // NB. if an error event is triggered due to no longer being in the group then refresh state.
                }

                RefreshTime = WebServices.ServerTime.AddSeconds(10);
                return false;
            }

            CurrentAction = eUpdateAction.None;

            // The response is an array of groups; only the entry whose id matches this group is
            // applied, and a response without it returns false.
            if (!request.ResponseData.GetValidEntry("clans", out Dictionary<string, object>[] group))
            {
                return false;
            }

            if (group == null || group.Length == 0)
            {
                return false;
            }

            foreach (Dictionary<string, object> g in group)
            {
                if (!g.GetValidEntry(KeyId, out string groupId) || groupId != Id)
                {
                    continue;
                }

                bool changed = UpdateData(g);

                // After the update the manager is asked about removal for the current privacy;
                // when RemoveGroup returns true no event is raised and the method returns false.
                if (Services.GroupManager.RemoveGroup(this, Privacy))
                {
                    return false;
                }

                if (changed)
                {
                    GroupUpdateAction.AttemptInvoke(eUpdateAction.MetaData);
                }

                return true;
            }

            return false;
        }

        #endregion
        #region Save MetaData

        /// <summary>
        /// Sends only the fields that differ between this group and saveData, and copies saveData's
        /// fields over on success. CurrentAction stays MetaData until 50 ms after the event is
        /// raised, so any UpdateGroupData call in that window returns early instead of overwriting
        /// the new values.
        /// </summary>
        public async UniTask<bool> SaveMetaData(GroupData saveData)
        {
            var payload = GetSaveMetaDataPayload(saveData);

            Services.UIManager.PushSpinner(nameof(GroupData));

            CurrentAction = eUpdateAction.MetaData;
            IWebRequest request = WebServices.SaveGroupData(payload);
            await request.ToUniTask();

            var error = GroupManager.ValidateRequest(request, out string errorCode);
            if (error != GroupManager.RequestError.None)
            {
                (string debugMessage, string llmsg) = GroupManager.GroupErrorCode(errorCode, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? ZString.Format
                        ("Error: Unable to update the group's meta data: {0} - {1} - {2}", error, debugMessage, llmsg)
                    : llmsg);

                CurrentAction = eUpdateAction.None;

                // CLN-1005 is matched but takes no action; only the locked code is forwarded to
                // the manager.
                switch (llmsg)
                {
                    case "CLN-1005":
                        break;
                    case "CLN-1034": // group is locked
                        await Services.GroupManager.ProcessGroupLockedErrorCode(llmsg);
                        break;
                }

                // The spinner is popped on both paths; on this one it stays up until the error
                // handling has finished.
                Services.UIManager.PopSpinner(nameof(GroupData));
                return false;
            }

            SetSaveChanges(saveData);

            GroupUpdateAction.AttemptInvoke(CurrentAction);

            await UniTask.Delay(50);

            CurrentAction = eUpdateAction.None;
            Services.UIManager.PopSpinner(nameof(GroupData));
            return true;
        }

        /// <summary>
        /// Always includes the clan id; every other field is added only when saveData differs, so
        /// changing just the description sends clan_id and description. Message and the age
        /// restriction are never sent, although SetSaveChanges copies them. Tags, location and
        /// privacy go out as enum values, language as its code string.
        /// </summary>
        private Dictionary<string, object> GetSaveMetaDataPayload(GroupData saveData)
        {
            var payload = new Dictionary<string, object> { { KeyClanId, Id } };

            if (Description != saveData.Description)
            {
                payload.Add(KeyDescription, saveData.Description);
            }

            if (Language != saveData.Language)
            {
                payload.Add(KeyLanguage, saveData.LanguageType);
            }

            if (!CompareInterests(Interests, saveData.Interests))
            {
                payload.Add(KeyTags, saveData.Interests);
            }

            if (Location != saveData.Location)
            {
                payload.Add(KeyLocation, saveData.Location);
            }

            if (Privacy != saveData.Privacy)
            {
                payload.Add(KeyPrivacy, saveData.Privacy);
            }

            return payload;
        }

        /// <summary>
        /// Interests takes saveData's array itself, not a copy, so later edits to saveData's slots
        /// also change this group.
        /// </summary>
        private void SetSaveChanges(GroupData saveData)
        {
            Description = saveData.Description;
            Language = saveData.Language;
            Interests = saveData.Interests;
            Location = saveData.Location;
            Message = saveData.Message;
            Privacy = saveData.Privacy;
            AgeVerified = saveData.AgeVerified;
        }

        #endregion

        #region Group Data (current user)

        /// <summary>
        /// Refreshes the local user's own group from the current-group endpoint, updating the
        /// user's role and the group fields and raising Members or MetaData only for what changed.
        /// Returns false while a metadata request holds CurrentAction or when the local user is not
        /// in MemberList.
        /// </summary>
        public async UniTask<bool> UpdateGroupData()
        {
            if (CurrentAction == eUpdateAction.MetaData)
            {
                return false;
            }

            GroupMember memberUser = GetUser();
            if (memberUser == null)
            {
                LogService.LogWarning("Operation not allowed: User isn't a member of the group");
                return false;
            }

            IWebRequest request = WebServices.GroupGetCurrentGroup();
            await request.ToUniTask();

            // Handle the error
            var error = GroupManager.ValidateRequest(request, out string errorCode);
            if (error != GroupManager.RequestError.None)
            {
                (string debugMessage, string llmsg) = GroupManager.GroupErrorCode(errorCode, request.StatusCode);

                SetErrorMessage(Services.User.DebugClient
                    ? ZString.Format("Error: GetCurrentGroup - {0} - {1} - {2}", error, debugMessage, llmsg)
                    : llmsg);

                await Services.GroupManager.ProcessGroupLockedErrorCode(llmsg);
                return false;
            }
            // End

            if (request.ResponseData.HasValidKey("role"))
            {
                GroupMember.GroupRole role = GroupMember.DeserializeGroupRole(request.ResponseData);
                // The result of SetGroupRoll decides whether Members is raised.
                if (memberUser.SetGroupRoll(role))
                {
                    GroupUpdateAction.AttemptInvoke(eUpdateAction.Members);
                }
            }

            if (request.ResponseData.GetValidEntry(KeyClan, out Dictionary<string, object> groupData))
            {
                if (UpdateData(groupData))
                {
                    GroupUpdateAction.AttemptInvoke(eUpdateAction.MetaData);
                }
            }

            return true;
        }

        #endregion

        #region Helper Methods

        public bool IsAdmin()
        {
            return IsAdmin(Services.User.UserID);
        }

        /// <summary>
        /// The owner counts as an admin; a userId missing from MemberList gives false.
        /// </summary>
        public bool IsAdmin(long userId)
        {
            GroupMember user = GetMember(userId);
            return user is
            {
                GroupRoll: GroupMember.GroupRole.OWNER or GroupMember.GroupRole.ADMIN
            };
        }

        public bool IsOwner()
        {
            return IsOwner(Services.User.UserID);
        }

        /// <summary>
        /// A userId missing from MemberList gives false, as with IsAdmin.
        /// </summary>
        private bool IsOwner(long userId)
        {
            GroupMember user = GetMember(userId);
            return user is
            {
                GroupRoll: GroupMember.GroupRole.OWNER
            };
        }

        public bool IsMember()
        {
            return IsMember(Services.User.UserID);
        }

        /// <summary>
        /// Depends on MemberList, which for a group built without userGroup may hold only the owner
        /// placeholder.
        /// </summary>
        public bool IsMember(long userId)
        {
            return MemberList.Any(member => member.UserId == userId);
        }

        /// <summary>
        /// A string id that does not parse as a long is never a member.
        /// </summary>
        public bool IsMember(string souqaId)
        {
            return long.TryParse(souqaId, out long userId) && IsMember(userId);
        }

        public bool HasSentInvite(long userId)
        {
            return SentInviteList.Any(invite => invite.ReceiverId == userId);
        }

        private bool HasSentInvite(string friendCode)
        {
            return !string.IsNullOrEmpty(friendCode) && SentInviteList.Any(invite => invite.FriendCode == friendCode);
        }

        public bool HasJoinRequest(long userId)
        {
            return ReceivedJoinRequestList.Any(x => x.HasUserId && x.UserId == userId);
        }

        public GroupMember GetUser()
        {
            return GetMember(Services.User.UserID);
        }

        public GroupMember GetMember(long userId)
        {
            return MemberList.Find(member => member.UserId == userId);
        }

        /// <summary>
        /// Null when the list is empty or no member holds OWNER.
        /// </summary>
        public GroupMember GetOwner()
        {
            return MemberList.Count > 0
                ? MemberList.Find(x => x.GroupRoll == GroupMember.GroupRole.OWNER)
                : null;
        }

        /// <summary>
        /// The latest JoinedAt wins; ties keep the earlier list entry, and an empty list gives
        /// null.
        /// </summary>
        public GroupMember GetLastMember()
        {
            GroupMember last = null;

            foreach (GroupMember member in MemberList)
            {
                if (last == null)
                {
                    last = member;
                    continue;
                }

                if (member.JoinedAt > last.JoinedAt)
                {
                    last = member;
                }
            }

            return last;
        }

        /// <summary>
        /// Changes only what non-members see through MemberCount, since members' counts come from
        /// MemberList.
        /// </summary>
        public void SetGroupFull() => MemberCountInternal = MemberCapacity;

        /// <summary>
        /// A null person, an existing member, an already-invited user and a user with a pending
        /// join request cannot be invited.
        /// </summary>
        public bool CanInviteFriend(Person person)
        {
            if (person == null)
            {
                return false;
            }

            if (IsMember(person.UserID))
            {
                return false;
            }

            if (HasSentInvite(person.UserID))
            {
                return false;
            }

            if (HasJoinRequest(person.UserID))
            {
                return false;
            }

            return true;
        }

        public List<long> GetMembershipIdList()
        {
            return new List<long>(MemberList.Select(member => member.UserId));
        }

        /// <summary>
        /// Orders by the GroupRole enum's underlying values first, then by earliest JoinedAt within
        /// the same role.
        /// </summary>
        private static int MemberComparison(GroupMember x, GroupMember y)
        {
            if (x.GroupRoll == y.GroupRoll)
            {
                return x.JoinedAt.CompareTo(y.JoinedAt);
            }

            return x.GroupRoll.CompareTo(y.GroupRoll);
        }

        /// <summary>
        /// An empty message still replaces the previous one but is not logged.
        /// </summary>
        private void SetErrorMessage(string error)
        {
            LastErrorMessage = error;

            if (!string.IsNullOrEmpty(LastErrorMessage))
            {
                LogService.LogError(LastErrorMessage);
            }
        }

        #endregion

        #region Member List

        /// <summary>
        /// Reloads the whole member list, removes sent invites for users now in it, then raises
        /// Members. A failed request leaves the old list in place.
        /// </summary>
        public async UniTask<bool> GetMemberList(bool showSpinner)
        {
            if (showSpinner)
            {
                Services.UIManager.PushSpinner(nameof(GroupData));
            }

            IWebRequest request = WebServices.GroupMemberList(Id);
            await request.ToUniTask();

            Services.UIManager.PopSpinner(nameof(GroupData));

            // Handle the error
            var error = GroupManager.ValidateRequest(request, out string errorCode, true);
            if (error != GroupManager.RequestError.None)
            {
                (string debugMessage, string llmsg) = GroupManager.GroupErrorCode(errorCode, request.StatusCode);
                SetErrorMessage(Services.User.DebugClient
                    ? ZString.Format
                        ("Error: Unable to get group members list : {0} - {1} - {2}", error, debugMessage, llmsg)
                    : llmsg);

                await Services.GroupManager.ProcessGroupLockedErrorCode(llmsg);
                return false;
            }
            // End

            ProcessGroupMemberResponse(request.ResponseData);
            RemoveAcceptedInviteFromNewMembers();
            GroupUpdateAction.AttemptInvoke(eUpdateAction.Members);
            return true;
        }

        /// <summary>
        /// The list is replaced only when the response holds at least one member; a missing or
        /// empty array leaves MemberList untouched.
        /// </summary>
        private void ProcessGroupMemberResponse(IDictionary<string, object> data)
        {
            if (data.GetValidEntry("members", out Dictionary<string, object>[] memberData) && memberData is { Length: > 0 })
            {
                MemberList.Clear();

                foreach (Dictionary<string, object> entry in memberData)
                {
                    var member = new GroupMember(entry);
                    MemberList.Add(member);
                }

                MemberList.Sort(MemberComparison);
            }
        }

        #endregion

        #region Remove Member

        /// <summary>
        /// Kicks userId only when the local user is owner or admin, the target is not the owner and
        /// the target is in MemberList; each refusal logs a warning and sends no request.
        /// </summary>
        public async UniTask<bool> RemoveMember(long userId)
        {
            if (!IsAdmin())
            {
                LogService.LogWarning("Operation not allowed: Current user is not an admin.");
                return false;
            }

            if (IsOwner(userId))
            {
                LogService.LogWarning("Operation not allowed: Target user is the group owner.");
                return false;
            }

            GroupMember memberToBeRemoved = GetMember(userId);
            if (memberToBeRemoved == null)
            {
                LogService.LogWarning(ZString.Format
                    (
                        "Warning: Unable kick user {0} as they are not a member of group - {1}",
                        userId, Id
                    )
                );
                return false;
            }

            Services.UIManager.PushSpinner(nameof(GroupData));

            CurrentAction = eUpdateAction.Members;

            IWebRequest request = WebServices.GroupMemberKick(userId, Id);
            await request.ToUniTask();

            Services.UIManager.PopSpinner(nameof(GroupData));

            // Handle the error
            var error = GroupManager.ValidateRequest(request, out string errorCode, true);
            if (error == GroupManager.RequestError.None)
            {
                return RemoveDone();
            }

            (string debugMessage, string llmsg) = GroupManager.GroupErrorCode(errorCode, request.StatusCode);
            // This code is handled like success, so the member is still removed locally and
            // Members raised.
            if ("CLN-1035" == llmsg)
            {
                // ReSharper disable once TailRecursiveCall
                return RemoveDone();
            }

            SetErrorMessage(Services.User.DebugClient
                ? ZString.Format("Error: Unable kick user {0} from group - {1} - {2} - {3}", userId, error, debugMessage, llmsg)
                : llmsg);

            CurrentAction = eUpdateAction.None;

            switch (llmsg)
            {
                case "CLN-1034": // group is locked
                    await Services.GroupManager.ProcessGroupLockedErrorCode(llmsg);
                    break;

                // If we kick a user and they replace you with an admin, we will receive this error.
                case "CLN-1026":
                    await UpdateGroupData();
                    break;
            }

            return false;

            // Raises the event with CurrentAction, which is Members here, before resetting it to
            // None.
            bool RemoveDone()
            {
                MemberList.Remove(memberToBeRemoved);
                GroupUpdateAction.AttemptInvoke(CurrentAction);
                CurrentAction = eUpdateAction.None;
                return true;
            }
        }

        #endregion

        #region Change Admin permission

        public async UniTask<bool> ChangeAdminRight(long userId, bool promote)
        {
            return false;
        }

        #endregion

        #region Reporting

        /// <summary>This function simply returns from config if group reporting is enabled</summary>
        public bool IsReportingEnabled(bool allowOwner = true)
        {
            // Reporting is off when the UserReporting_UGC entry is missing; with allowOwner false
            // the group's owner is also excluded.
            Services.Configuration.GetValue("UserReporting_UGC", out GARRAREX.ConfigurationClasses.UserReporting configData);
            return configData != null && configData.EnabledGroups && (allowOwner || !IsOwner());
        }

        /// <summary>
        /// Reports the group itself with allowOwner false, so the owner cannot report their own
        /// group. The context carries the event log, selected language, group id and owner id, and
        /// the callback handed to Data_GroupReporting pushes State_UserReporting with the collected
        /// data.
        /// </summary>
        public void ShowGroupReport(DataReport.eReportLocation location)
        {
            if (!IsReportingEnabled(false))
            {
                return;
            }

            GroupMember owner = GetOwner();
            var reportData = new Dictionary<string, object>
            {
                ["log"] = Services.Main.ReportEventLogCallback(),
                ["sfs_language"] = Services.LifeClient.LanguageSelection.Selection,
                ["group_id"] = Id,
                ["group_owner_id"] = OwnerId
            };

            var dataReport = new Data_GroupReporting
                (
                 this, owner.UserId.ToString(), location, reportData,
                 data => { Services.GameStateManager.Push<State_UserReporting>(data); }
                );
        }

        /// <summary>
        /// Reports one chat message; owners may report here. The chat cell's id is always added,
        /// the message text only when the cell's event is a MessageEvent, after
        /// LifeCompression.UnescapeUTF16.
        /// </summary>
        public void ShowGroupChatReport(GroupChatMessage chatMessage)
        {
            if (!IsReportingEnabled(true) || !chatMessage)
            {
                return;
            }

            var contextProperties = new Dictionary<string, object>
            {
                ["log"] = Services.Main.ReportEventLogCallback(),
                ["sfs_language"] = Services.LifeClient.LanguageSelection.Selection,
                ["group_id"] = Id,
                ["group_owner_id"] = OwnerId,
                ["group_chat_id"] = chatMessage.Cell.GetID()
            };

            if (chatMessage.Cell.Event is ChatClient.MessageEvent messageEvent)
            {
                contextProperties.Add
                    (
                     "group_chat_message",
                     LifeCompression.UnescapeUTF16(messageEvent.Message)
                    );
            }

            var dataReport = new Data_UserReporting
                (
                 chatMessage.Cell.UserId.ToString(), DataReport.eReportLocation.group_chat,
                 contextProperties, data => { Services.GameStateManager.Push<State_UserReporting>(data); }
                );
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Names with an underscore treat the first part as a category: a value A_B gives the text
        /// for FriendFinder_A_B followed by the text for FriendFinder_A in parentheses. Names
        /// without one use their own key, and NONE uses the shared None text.
        /// </summary>
        public static string GetInterestName(eInterests eInterest)
        {
            if (eInterest == eInterests.NONE)
            {
                return LocalisationKeys.None.Localise();
            }

            string[] interestArray = eInterest.ToString().Split('_');
            if (interestArray.Length == 1)
            {
                return Localisation.GetText(ZString.Format("FriendFinder_{0}", eInterest));
            }

            string multiTitle = Localisation.GetText(ZString.Format("FriendFinder_{0}", interestArray[0]));
            string multiName = Localisation.GetText(ZString.Format("FriendFinder_{0}", eInterest));

            return ZString.Format("{0} ({1})", multiName, multiTitle);
        }

        /// <summary>
        /// Builds a grouped picker from the first 243 eInterests values, opening a header each time
        /// the part before the first underscore changes. Excluded values are skipped but their
        /// header is still added, and a header is marked Selected when it holds the selected value.
        /// With includeNone a NONE entry comes first, outside any header.
        /// </summary>
        public static List<BaseData> GenerateInterestData
            (eInterests selected, List<eInterests> notInclude = null, bool includeNone = false)
        {
            var interestList = new List<BaseData>(243);

            string curTitle = string.Empty;
            HeaderData curHeaderData = null;

            if (includeNone)
            {
                var noneSelection = new SelectionData("Text", eInterests.NONE, LocalisationKeys.None.Localise(), null,
                                                      selected == eInterests.NONE);
                interestList.Add(noneSelection);
            }

            for (int i = 0; i < 243; i++)
            {
                var interest = (eInterests)i;
                string[] interestArray = interest.ToString().Split('_');
                // curTitle starts empty, so the first value always opens a header; that is what
                // makes curHeaderData non-null at the add below.
                if (curTitle != interestArray[0])
                {
                    curTitle = interestArray[0];
                    curHeaderData = new HeaderData(Localisation.GetText(ZString.Format("FriendFinder_{0}", curTitle)));
                    interestList.Add(curHeaderData);
                }

                if (notInclude is not null && notInclude.Contains(interest))
                {
                    continue;
                }

                bool isSelected = selected == interest;
                var interestData = new SelectionData
                    (
                     "Text", interest, Localisation.GetText(ZString.Format("FriendFinder_{0}", interest)), null,
                     isSelected
                    );
                if (isSelected && curHeaderData is not null)
                {
                    curHeaderData.Selected = true;
                }

                curHeaderData!.SelectionData.Add(interestData);
            }

            return interestList;
        }

        /// <summary>
        /// Language picker over the first 14 Language values, skipping USEnglish and
        /// ChineseTraditional, which GetLocalisationLanguage folds into English and
        /// ChineseSimplified. An optional None entry comes first, and each entry shows the native
        /// name with the language's flag graphic.
        /// </summary>
        public static List<BaseData> GenerateLanguageData
            (Localisation.Language selected, FlagGraphicsSO flagData, bool includeNone = false)
        {
            SelectionData GenerateEntry(Localisation.Language language)
            {
                eFlagNames flag = Localisation.GetLanguageFlag(language);
                bool isSelected = selected == language;
                var data = new SelectionData
                    (
                     "Flag", language, Localisation.GetLocalisationLanguageNativeName(language),
                     flagData.Get(flag), isSelected
                    );
                return data;
            }

            const int capacity = 14;
            var languageList = new List<BaseData>(capacity);

            if (includeNone)
            {
                languageList.Add(GenerateEntry(Localisation.Language.None));
            }

            for (var i = 0; i < capacity; i++)
            {
                var language = (Localisation.Language)i;
                if (language is Localisation.Language.USEnglish or Localisation.Language.ChineseTraditional)
                {
                    continue;
                }

                languageList.Add(GenerateEntry(language));
            }

            return languageList;
        }

        /// <summary>
        /// Location picker: a fixed list of eight countries comes first, after NONE when
        /// includeNone is set, followed by every other eFlagNames value in enum order except MAX,
        /// each listed once. Without includeNone, NONE is not in the fixed list and so appears
        /// among the remaining values.
        /// </summary>
        public static List<BaseData> GenerateLocationData
            (eFlagNames selected, FlagGraphicsSO flagData, bool includeNone = false)
        {
            List<eFlagNames> flags;
            if (includeNone)
            {
                flags = new List<eFlagNames>
                {
                    eFlagNames.NONE, eFlagNames.GBR, eFlagNames.USA, eFlagNames.FRA, eFlagNames.GER, eFlagNames.ESP,
                    eFlagNames.ITA, eFlagNames.RUS, eFlagNames.CAN
                };
            }
            else
            {
                flags = new List<eFlagNames>
                {
                    eFlagNames.GBR, eFlagNames.USA, eFlagNames.FRA, eFlagNames.GER, eFlagNames.ESP, eFlagNames.ITA,
                    eFlagNames.RUS, eFlagNames.CAN
                };
            }

            var list = new List<eFlagNames>((eFlagNames[])Enum.GetValues(typeof(eFlagNames)));
            list.Remove(eFlagNames.MAX);
            // Removes the values already in the fixed list so none appears twice.
            list.RemoveAll(f => flags.Contains(f));
            flags.AddRange(list);

            var locationList = new List<BaseData>(flags.Count);

            foreach (eFlagNames flag in flags)
            {
                bool isSelected = selected == flag;
                var selectionData = new SelectionData
                    ("Flag", flag, Localisation.GetText(ZString.Format("Country_{0}", flag)), flagData.Get(flag), isSelected);
                locationList.Add(selectionData);
            }

            return locationList;
        }

        /// <summary>
        /// Resolves a user id to a Friend: a known friend first, then an entry in the pending map,
        /// otherwise a new Friend in state none that is registered with FriendsManager so later
        /// lookups find it.
        /// </summary>
        public static Friend GetPerson(long userId)
        {
            string souqaId = userId.ToString();

            // Try to fetch by id - could be stranger or not
            Friend person = FriendsManager.GetFriend(souqaId);
            if (person != null)
            {
                return person;
            }

            // Try to find id using pending hash-map
            person = FriendsManager.GetPerson(souqaId);
            if (person != null)
            {
                return person;
            }

            // Create new person
            person = new Friend(souqaId, Friend.eState.none);
            FriendsManager.AddPerson(person);
            return person;
        }

        /// <summary>
        /// Compares slot by slot in order, so [A, B, NONE] and [B, A, NONE] differ; arrays of
        /// different length are unequal.
        /// </summary>
        public static bool CompareInterests(eInterests[] interestA, eInterests[] interestB)
        {
            if (interestA.Length != interestB.Length)
            {
                return false;
            }

            for (int i = 0; i < interestA.Length; i++)
            {
                if (interestA[i] != interestB[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Server language code for the current client language, with US English sent as English
        /// and Traditional Chinese as Simplified.
        /// </summary>
        public static string GetLocalisationLanguage()
        {
            Localisation.Language language = Localisation.GetLocalisationLanguage();
            switch (language)
            {
                case Localisation.Language.English:
                case Localisation.Language.USEnglish:
                    return Localisation.m_LanguageType[(int)Localisation.Language.English];

                case Localisation.Language.ChineseSimplified:
                case Localisation.Language.ChineseTraditional:
                    return Localisation.m_LanguageType[(int)Localisation.Language.ChineseSimplified];

                default:
                    return Localisation.m_LanguageType[(int)language];
            }
        }

        /// <summary>
        /// Returns null and shows nothing when GetButtonPrompts has no case for the type. The title
        /// is empty, and the actions are attached to whichever buttons were chosen, disabled ones
        /// included.
        /// </summary>
        public static Panel_GroupPopup DisplayPopup
            (PopupDataFactory.eButtonType type, string message, Action actionRight = null, Action actionLeft = null)
        {
            if (!GetButtonPrompts(type, out Panel_GroupPopup.ButtonData btnRight, out Panel_GroupPopup.ButtonData btnLeft))
            {
                return null;
            }

            btnRight.Action = actionRight;
            btnLeft.Action = actionLeft;
            return Panel_GroupPopup.ShowPopup(string.Empty, message, btnRight, btnLeft);
        }

        public static Panel_GroupPopup DisplayPopup
            (PopupDataFactory.eButtonType type, LocalisationKey localisationKey, Action actionRight = null,
             Action actionLeft = null)
        {
            return DisplayPopup(type, localisationKey.Localise(), actionRight, actionLeft);
        }

        /// <summary>
        /// Without an error the localised message is returned alone; otherwise the error follows
        /// after a blank line.
        /// </summary>
        public static string GenerateMessageWithError(LocalisationKey message, string errorMessage)
        {
            return string.IsNullOrEmpty(errorMessage)
                ? message.Localise()
                : ZString.Format("{0} \n\n {1}", message.Localise(), errorMessage);
        }

        /// <summary>
        /// A single Confirm button with no action attached.
        /// </summary>
        public static Panel_GroupPopup DisplayErrorPopup(LocalisationKey message, string errorMessage)
        {
            return DisplayPopup(PopupDataFactory.eButtonType.Confirm, GenerateMessageWithError(message, errorMessage));
        }

        /// <summary>
        /// Maps a button type to its left and right buttons; single-button types disable the left
        /// one. Unlisted types still get Back and Continue, as out parameters must be set, but
        /// return false so DisplayPopup shows nothing.
        /// </summary>
        private static bool GetButtonPrompts
            (PopupDataFactory.eButtonType type, out Panel_GroupPopup.ButtonData btnRight,
             out Panel_GroupPopup.ButtonData btnLeft)
        {
            switch (type)
            {
                case PopupDataFactory.eButtonType.NONE:
                    btnRight = Panel_GroupPopup.ButtonData.Disabled;
                    btnLeft = Panel_GroupPopup.ButtonData.Disabled;
                    break;

                case PopupDataFactory.eButtonType.OK:
                    btnLeft = Panel_GroupPopup.ButtonData.Disabled;
                    btnRight = Panel_GroupPopup.ButtonData.Ok;
                    break;

                case PopupDataFactory.eButtonType.Confirm:
                    btnLeft = Panel_GroupPopup.ButtonData.Disabled;
                    btnRight = Panel_GroupPopup.ButtonData.Confirm;
                    break;

                case PopupDataFactory.eButtonType.Continue:
                    btnLeft = Panel_GroupPopup.ButtonData.Disabled;
                    btnRight = Panel_GroupPopup.ButtonData.Continue;
                    break;

                case PopupDataFactory.eButtonType.Done:
                    btnLeft = Panel_GroupPopup.ButtonData.Disabled;
                    btnRight = Panel_GroupPopup.ButtonData.Done;
                    break;

                case PopupDataFactory.eButtonType.CancelOK:
                    btnLeft = Panel_GroupPopup.ButtonData.Cancel;
                    btnRight = Panel_GroupPopup.ButtonData.Ok;
                    break;

                case PopupDataFactory.eButtonType.CancelRetry:
                    btnLeft = Panel_GroupPopup.ButtonData.Cancel;
                    btnRight = Panel_GroupPopup.ButtonData.Retry;
                    break;

                case PopupDataFactory.eButtonType.NoYes:
                    btnLeft = Panel_GroupPopup.ButtonData.No;
                    btnRight = Panel_GroupPopup.ButtonData.Yes;
                    break;

                case PopupDataFactory.eButtonType.ConnectNowLater:
                    btnLeft = new Panel_GroupPopup.ButtonData(LocalisationKeys.Later.Localise());
                    btnRight = new Panel_GroupPopup.ButtonData(LocalisationKeys.ConnectNow.Localise());
                    break;

                case PopupDataFactory.eButtonType.BackAgree:
                    btnLeft = Panel_GroupPopup.ButtonData.Back;
                    btnRight = Panel_GroupPopup.ButtonData.Agree;
                    break;

                case PopupDataFactory.eButtonType.BackContinue:
                    btnLeft = Panel_GroupPopup.ButtonData.Back;
                    btnRight = Panel_GroupPopup.ButtonData.Continue;
                    break;

                default:
                    btnLeft = Panel_GroupPopup.ButtonData.Back;
                    btnRight = Panel_GroupPopup.ButtonData.Continue;
                    return false;
            }

            return true;
        }

        #endregion
    }
}
