/*
 * Scroll cell that shows one group member: their nickname, online or last-seen status, friend and
 * favourite icons, and a custom action button. The base SelectableScrollCell drives it through the
 * GetUsername and SetDetails overrides. SetGroup can then overwrite the status text with the
 * member's localised role and role colour. OnCustomButtonPressed receives the cell's data when the
 * button is pressed.
 */
using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using Brivator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.Groups
{
    public class GroupMemberCell : SelectableScrollCell<GroupUserCellData>
    {
        [Header("UI Buttons")]
        [SerializeField] private GARRAREXButton m_BtnCustomButton;
        
        [Header("UI Friend")]
        [SerializeField] private GameObject m_FavouriteIcon;
        [SerializeField] private GameObject m_FriendIcon;
        
        [Header("UI Status")]
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtStatus;
        
        [Header("UI Online")]
        [SerializeField] private GameObject m_ObjOnline;
        [SerializeField] private GARRAREXImage m_ImgOnline;
        
        private const string HexColorOnline = "00FF00";
        private const string HexColorOffline = "C7CBD1";
        private const string AdminColor = "FF4D00";
        private const string OwnerColor = "19E68C";
        private const string MemberColor = "808080";

        public Action<GroupUserCellData> OnCustomButtonPressed;
        
        /// <summary>
        /// While the nickname is unknown the cell shows a placeholder and asks the Friend for it.
        /// OnNameRetrieved then replaces the placeholder with the raw and processed names.
        /// </summary>
        protected override void GetUsername()
        {
            if (string.IsNullOrEmpty(m_Data.Person.Nickname))
            {
                SetName("...");
                m_Data.Person.GetNickname(OnNameRetrieved);
            }
            else
            {
                OnNameRetrieved();
            }
        }

        private void OnNameRetrieved()
        {
            SetName(m_Data.Person.Nickname, m_Data.Person.ProcessedNickname);
        }

        protected override void SetDetails()
        {
            // Someone counts as online if presence says so or if they share the current scene,
            // even when the client is disconnected.
            if (IsOnline() == true || m_Data.Person.IsInSameScene == true)
            {
                m_TxtStatus.text = LocalisationKeys.Online.Localise();
                m_TxtStatus.color = Color.green;
                m_ObjOnline.SetActive(true);
                m_ImgOnline.color = HexColorOnline.FromHexString();
            }
            else
            {
                m_TxtStatus.text = m_Data.Person.LastSeenString;
                m_TxtStatus.color = Color.grey;
                m_ImgOnline.color = HexColorOffline.FromHexString();
                // The offline dot is hidden on the local user's own cell and shown for everyone
                // else.
                m_ObjOnline.SetActive(m_Data.Person.UserID != Services.User.UserID);
            }

            // The favourite icon can only show alongside the friend icon; non-friends get neither.
            if (m_Data.Person.Friendship == Friend.eState.friend)
            {
                m_FriendIcon.SetActive(true);
                m_FavouriteIcon.SetActive(m_Data.Person.IsFavourited);
            }
            else
            {
                m_FriendIcon.SetActive(false);
                m_FavouriteIcon.SetActive(false);
            }

            // No custom action is offered on the local user's own row.
            m_BtnCustomButton.gameObject.SetActive(!m_Data.IsUser);
        }

        private bool IsOnline()
        {
            // Without a connection, presence data is not consulted and the result is false.
            if (Services.Client.IsConnected() == false)
            {
                return false;
            }
            
            Presence.User user = Services.Client.GetUser(m_Data.Person.UserID);
            // A user missing from presence counts as offline.
            return user != null && user.m_State == Presence.eUserState.Online;
        }

        /// <summary>
        /// This writes the same status text as SetDetails, so whichever of the two runs last
        /// decides what is shown.
        /// </summary>
        public void SetGroup(GroupMember member)
        {
            LocalisationKey key;
            Color color;

            switch (member.GroupRoll)
            {
                case GroupMember.GroupRole.ADMIN:
                    key = member.IsUser ? LocalisationKeys.GroupsAdminYou : LocalisationKeys.Admin;
                    color = AdminColor.FromHexString();
                    break;

                case GroupMember.GroupRole.OWNER:
                    key = member.IsUser ? LocalisationKeys.GroupsOwnerYou : LocalisationKeys.GroupsOwner;
                    color = OwnerColor.FromHexString();
                    break;

                case GroupMember.GroupRole.MEMBER:
                    key = member.IsUser ? LocalisationKeys.GroupsMemberYou : LocalisationKeys.GroupsMember;
                    color = MemberColor.FromHexString();
                    break;

                // Moderators and unknown roles leave the status text and colour untouched, so
                // whatever SetDetails wrote stays visible.
                case GroupMember.GroupRole.MODERATOR:
                default:
                    return;
            }

            m_TxtStatus.text = key.Localise();
            m_TxtStatus.gameObject.SetActive(true);
            m_TxtStatus.color = color;
        }

        public void OnBtnCustomPressed()
        {
            OnCustomButtonPressed.AttemptInvoke(m_Data);
        }
    }
}
