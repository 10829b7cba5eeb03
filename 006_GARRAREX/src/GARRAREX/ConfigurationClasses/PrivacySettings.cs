/*
 * Connects three privacy settings (private messages, friend requests and online status) to their
 * allowed option lists, their configured PrivacySetup records and the user's stored choices. The
 * UI works in list indices: GetOptionList gives option names, GetOption turns an index back into
 * an eOptions, and GetOptionValue finds the current index. SetDefaultValues applies a configured
 * friend-request default, RevertPrivacySettings resets choices that are no longer allowed, and
 * SaveSettings pushes the user entry. The Logic Rules region decides whether private messages can
 * pass between the local user and another user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Brivator;
using UnityEngine;
using Cysharp.Text;

namespace GARRAREX.ConfigurationClasses
{
    [Serializable]
    public class PrivacySettings
    {
        /// <summary>
        /// None (-1) marks the absence of an option. It is returned for unknown settings or
        /// unparsable defaults and appears in none of the option lists.
        /// </summary>
        public enum eOptions
        {
            None = -1,
            
            /// <summary>
            /// PM/FR/OS
            /// </summary>
            Everyone = 0,
            
            /// <summary>
            /// PM
            /// </summary>
            FriendsOnly,
            
            /// <summary>
            /// Currently not functioning
            /// </summary>
            FriendsOfFriends,
            
            /// <summary>
            /// PM/FR
            /// </summary>
            Nobody,
            
            /// <summary>
            /// OS only
            /// </summary>
            Visible,
            
            /// <summary>
            /// OS only
            /// </summary>
            Hidden,
        }

        public enum eSettings
        {
            /// <summary>
            /// Values: <see cref="eOptions.FriendsOnly"/>, <see cref="eOptions.Everyone"/>
            /// </summary>
            PrivateMessages,
            
            /// <summary>
            /// Values: <see cref="eOptions.Nobody"/>, <see cref="eOptions.Everyone"/>, <see cref="eOptions.FriendsOfFriends"/>
            /// </summary>
            FriendRequest,
            
            /// <summary>
            /// Values: <see cref="eOptions.Visible"/>, <see cref="eOptions.Hidden"/> 
            /// </summary>
            OnlineStatus,
        }
        
        /// <summary>
        /// These private serialized records are reached only through GetSettings. The static
        /// methods here read them from RestrictedEntries.PrivacySettings, not from any other
        /// instance.
        /// </summary>
        [SerializeField] private PrivacySetup private_messages;
        [SerializeField] private PrivacySetup friend_request;
        [SerializeField] private PrivacySetup online_status;

        /// <summary>
        /// List order is the index the UI uses. For private messages, index 0 means Nobody on
        /// developer accounts but FriendsOnly on others.
        /// </summary>
        static private List<eOptions> _pmOptsAdmin = new List<eOptions>{ eOptions.Nobody, eOptions.FriendsOnly, eOptions.Everyone };
        static private List<eOptions> _pmOpts      = new List<eOptions> { eOptions.FriendsOnly, eOptions.Everyone };
        static private List<eOptions> _frOpts      = new List<eOptions> { eOptions.Nobody, eOptions.Everyone };
        /// <summary>
        /// Hidden sits at index 0 and Visible at 1, matching the 0/1 that GetOptionValue returns
        /// for online status.
        /// </summary>
        static private List<eOptions> _osOpts      = new List<eOptions> { eOptions.Hidden, eOptions.Visible };

        /// <summary>
        /// Chosen on each read from DeveloperAccount, so the index-to-option mapping can differ
        /// between users.
        /// </summary>
        static private List<eOptions> GetPMOptions
        {
            get
            {
                return Services.User.DeveloperAccount ? _pmOptsAdmin : _pmOpts;
            }
        }
        
        /// <summary>
        /// Only these two settings are iterated by RevertPrivacySettings, so OnlineStatus is never
        /// reverted there.
        /// </summary>
        public static List<eSettings> GetVisibleOptions { get; } = new List<eSettings>
        {
            eSettings.PrivateMessages,
            eSettings.FriendRequest
        };
        
        /// <summary>
        /// Returns the matching record. A value outside the enum throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public PrivacySetup GetSettings(eSettings settings)
        {
            switch (settings)
            {
                case eSettings.PrivateMessages:
                    return this.private_messages;
                case eSettings.FriendRequest:
                    return this.friend_request;
                case eSettings.OnlineStatus:
                    return this.online_status;
                default:
                {
                    throw new ArgumentOutOfRangeException(nameof(settings), settings, null);
                }
            }
        }
        
        /// <summary>
        /// Returns an icon name for each setting, or null for an unrecognised value.
        /// </summary>
        public static string GetIcon(PrivacySettings.eSettings settings)
        {
            switch( settings )
            {
                case PrivacySettings.eSettings.PrivateMessages:
                    return "NewChatMessage";
                case PrivacySettings.eSettings.FriendRequest:
                    return "BlockedUserList";
                case PrivacySettings.eSettings.OnlineStatus:
                    return "OnlineStatus";
            }
            
            return null;
        }

        /// <summary>
        /// Example: FriendRequest gives ["Nobody", "Everyone"], and PrivateMessages on a
        /// non-developer account gives ["FriendsOnly", "Everyone"]. Unknown settings return null.
        /// </summary>
        public static List<string> GetOptionList(eSettings settings)
        {
            List<eOptions> opts;
            switch (settings)
            {
                case eSettings.PrivateMessages:
                    opts = GetPMOptions;
                    break;
                case eSettings.FriendRequest:
                    opts = _frOpts;
                    break;
                case eSettings.OnlineStatus:
                    opts = _osOpts;
                    break;
                default:
                    return null;
            }

            List<string> ret = new List<string>(opts.Count);
            ret.AddRange(opts.Select(option => option.ToString()));
            return ret;
        }

        /// <summary>
        /// value is an index into the same list GetOptionList used. For example, FriendRequest with
        /// 1 gives Everyone. An index outside the list throws from the List indexer.
        /// </summary>
        public static eOptions GetOption(eSettings settings, int value)
        {
            switch (settings)
            {
                case eSettings.PrivateMessages:
                    return GetPMOptions[value];
                case eSettings.FriendRequest:
                    return _frOpts[value];
                case eSettings.OnlineStatus:
                    return _osOpts[value];
                default:
                    return eOptions.None;
            }
        }

        /// <summary>
        /// Gives the current choice as an index into the option list. FindIndex returns -1 when the
        /// stored value is not in the list, for example a stored Nobody on a non-developer account.
        /// Online status maps hidden to 0 and visible to 1.
        /// </summary>
        public static int GetOptionValue(eSettings settings)
        {
            switch (settings)
            {
                case eSettings.PrivateMessages:
                    return GetPMOptions.FindIndex(options => options == LifeSettings.PrivateMessage);
                case eSettings.FriendRequest:
                    return _frOpts.FindIndex(options => options == Services.User.UserEntry.FriendRequestFrom);
                case eSettings.OnlineStatus:
                    return Services.User.UserEntry.HideOnlineStatus ? 0 : 1;
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// SetupDefaultValues
        /// </summary>
        /// <returns>true if any request has been made to the backend</returns>
        public static bool SetDefaultValues()
        {
            // The || stops at the first true result. SetOnlineStatusFromDefault returns false, so
            // the result comes from the friend-request step alone. True here means
            // FriendRequestFrom was assigned. SaveSettings is the method in this class that
            // pushes.
            return SetFriendRequestFromDefault() || SetOnlineStatusFromDefault();
        }

        static private bool SetFriendRequestFromDefault()
        {
            // A choice the user has already set is never overridden by the default.
            if (Services.User.UserEntry.HasFriendRequestFromSet)
            {
                return false;
            }
            
            PrivacySetup setup = RestrictedEntries.PrivacySettings.GetSettings(eSettings.FriendRequest);

            // Parsed from flag_default. A missing or unparsable value gives None.
            PrivacySettings.eOptions default_opt = setup.DefaultOption;
            
            // No default or code == 0 (code 0 does potentially nothing but save the user setting)
            if (default_opt == eOptions.None || default_opt == eOptions.Everyone)
            {
                return false;
            }
            
            // Unavailable
            if (!setup.IsAvailable())
            {
                return false;
            }
            
            // Subscription conditional - The user does not have a valid subscription
            if (setup.IsSubscriptionOnly && !Services.User.IsSubscribed)
            {
                return false;
            }

            // Example: flag_default "Nobody", available on Steam and not subscription-only, sets
            // FriendRequestFrom to Nobody and returns true.
            Services.User.UserEntry.FriendRequestFrom = default_opt;
            return true;
        }

        static private bool SetOnlineStatusFromDefault()
        {
            return false;
        }
        
        public static void SaveSettings()
        {
            // This to prevent stale values replacing our own
            Services.User.UserEntry.ForceAddModifiedKey("privacy_settings");
            // Runs after the key is forced into the modified set and before the push, so the order
            // of these three calls matters.
            Services.User.UserEntry.ApplyChanges();
            Services.UserEntry.Push();
        }
        
        /// <summary>
        /// If any invalid settings are found, this method will revert them to their last saved values (always a valid choice)
        /// </summary>
        public static bool RevertPrivacySettings()
        {
            // Covers PrivateMessages and FriendRequest only.
            var visibleOptions = GetVisibleOptions;
            bool anyRevertApplied = false;
            
            foreach (eSettings option in visibleOptions) 
            {
                PrivacySetup setup = RestrictedEntries.PrivacySettings.GetSettings(option);

                // Settings with no configured record are left untouched.
                if (setup == null)
                {
                    continue;
                }
                
                // Unavailable || Subscription conditional (not a valid subscription)
                if (!setup.IsAvailable() || (setup.IsSubscriptionOnly && !Services.User.IsSubscribed) )
                {
                    // A revert is attempted when the setting is unavailable on Steam, or when it
                    // is subscription-only and the user is not subscribed.
                    if (RevertOptionValue(option))
                    {
                        anyRevertApplied = true;
                    }
                }
            }

            return anyRevertApplied;
        }

        /// <summary>
        /// Returns true only when a stored value actually changed. The private-message branch
        /// breaks out, so it returns false even after reverting.
        /// </summary>
        static private bool RevertOptionValue( eSettings settings )
        {
            switch( settings )
            {
                case PrivacySettings.eSettings.PrivateMessages:
                {
                    // Revert value
                    LifeSettings.SetInternalPrivateMessage();
                    
                    // Mirrors the reverted value into the local life-client data when that data
                    // exists.
                    LifeUserData local_data = Services.LifeClient.GetLocalUserData();
                    if (local_data != null)
                    {
                        local_data.PrivateMessages = LifeSettings.PrivateMessage;
                    }
                    
                    break;
                }
                    
                case PrivacySettings.eSettings.FriendRequest:
                {
                    // Checked first, so a friend request already set to Everyone reports no
                    // change.
                    if ( Services.User.UserEntry.FriendRequestFrom != PrivacySettings.eOptions.Everyone )
                    {
                        // Revert to all
                        Services.User.UserEntry.FriendRequestFrom = PrivacySettings.eOptions.Everyone;

                        LifeUserData local_data = Services.LifeClient.GetLocalUserData();
                        if (local_data != null)
                        {
                            local_data.FriendRequestsFrom = Services.User.UserEntry.FriendRequestFrom;
                        }
                        
                        return true;
                    }
                    break;
                }

                case PrivacySettings.eSettings.OnlineStatus:
                {
                    // Online status reverts by clearing HideOnlineStatus. It reports a change only
                    // if the flag was set.
                    if ( Services.User.UserEntry.HideOnlineStatus )
                    {
                        Services.User.UserEntry.HideOnlineStatus = false;
                        return true;
                    }
                    break;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Opens the whisper NUX only when three things hold: it has not been finished before, the
        /// other user is known and is not a bot, and private messages are available on Steam for
        /// this user's subscription state.
        /// </summary>
        public static void ShowWhisperNux(string userId)
        {
            // show the whisper nux only if the user has never done so before
            if (Services.NUXManager.HasFinishedActive(NUXManager.eActiveProgression.Live_Whisper))
            {
                return;
            }
            
            // does not open it for bot users
            LifeUserData private_messaging_user = Services.LifeClient.GetUserData(userId);
            if (private_messaging_user == null || private_messaging_user.IsBot)
            {
                return;
            }

            // do not open it if the setting is hidden
            PrivacySetup pm_settings = RestrictedEntries.PrivacySettings.GetSettings(eSettings.PrivateMessages);
            if (!pm_settings.IsAvailable() || ( pm_settings.IsSubscriptionOnly && !Services.User.IsSubscribed ) )
            {
                return;
            }
        
            // opens the nux
            Services.NUXManager.OpenNUX(NUXManager.eActiveProgression.Live_Whisper);
        }

        #region Logic Rules

        /// <summary>
        /// Messaging needs both sides: the local user's setting must allow the sender, and the
        /// other user's setting must allow receiving.
        /// </summary>
        public static bool PrivateMessageIsAvailable(string senderId)
        {
            return PrivateMessageCanWeSendReceiveMessage(senderId) && PrivateMessageCanUserReceiveMessage(senderId);
        }
        
        /// <summary>
        /// A bot sender always passes. Otherwise the local user's PrivateMessages option is checked
        /// against senderId.
        /// </summary>
        public static bool PrivateMessageCanWeSendReceiveMessage(string senderId)
        {
            LifeUserData bot = Services.LifeClient.GetUserData(senderId);
            if (bot != null && bot.IsBot)
            {
                return true;
            }
            
            return IsPrivateMessageAvailable(Services.LifeClient.GetLocalUserData().PrivateMessages, senderId);
        }
        
        /// <summary>
        /// An unknown receiver returns false. A bot receiver always returns true.
        /// </summary>
        public static bool PrivateMessageCanUserReceiveMessage(string receiverId)
        {
            LifeUserData user_data = Services.LifeClient.GetUserData(receiverId);
            if (user_data == null)
            {
                return false;
            }
            
            return user_data.IsBot || IsPrivateMessageAvailable(user_data.PrivateMessages, receiverId);
        }

        /// <summary>
        /// FriendsOnly requires userId in the friends list, and Nobody refuses. Everyone and every
        /// other option, including None, allow messaging.
        /// </summary>
        static bool IsPrivateMessageAvailable(eOptions option, string userId)
        {
            switch (option)
            {
                case eOptions.FriendsOnly:
                    // With zero friends, this returns false without searching the list.
                    if (FriendsManager.FriendsCount == 0)
                    {
                        return false;
                    }
                    if (FriendsManager.FriendsList.Find(friend => friend.SouqaID == userId) == null)
                    {
                        return false;
                    }
                    break;
                case eOptions.Nobody:
                    return false;
            }

            return true;
        }
        
        #endregion
    }
}
