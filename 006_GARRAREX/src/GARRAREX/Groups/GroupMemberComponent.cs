/*
 * Card that presents one member of a group: name, localised role, join date and profile picture.
 * Initialise picks the most recently joined member, or the owner when that member is the local
 * user, and then fills each field. The name arrives asynchronously through
 * GroupMember.GetUserName. The profile button forwards the shown member through OnBtnAction.
 */
using System;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using Brivator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.Groups
{
    public class GroupMemberComponent : MonoBehaviour
    {
        private const string Unknown = "...";
        
        [SerializeField] private GARRAREXTextMeshProUGUI TextName;
        [SerializeField] private GARRAREXTextMeshProUGUI TextGroupRole;
        [SerializeField] private GARRAREXTextMeshProUGUI TextJoinDate;
        
        [SerializeField] private GARRAREXProfilePicture m_ProfilePicture;
        [SerializeField] private GARRAREXButton m_ProfileButton;

        public Action<GroupMember> OnBtnAction;
        private GroupData Data { get; set; }

        private GroupMember Member { get; set; }

        public void Initialise(GroupData data)
        {
            Data = data;
            
            // If the newest joiner is the local user, the card shows the group owner instead.
            Member = LatestMember();
            if (Member.IsUser == true)
            {
                Member = OwnerMember();
            }

            // The placeholder stays if the lookup fails or finds no name, because SetDisplayName
            // then changes nothing.
            TextName.text = Unknown;
            Member.GetUserName(SetDisplayName);
            
            SetGroupRole();
            SetJoinDate();
            SetProfilePicture();

            // The local user cannot open their own profile from this card.
            m_ProfileButton.interactable = !Member.IsUser;
        }

        private void OnDestroy()
        {
            // Releases the picture loaded in SetProfilePicture when the card is destroyed.
            m_ProfilePicture.Unload();
        }

        private void SetDisplayName()
        {
            // The name callback can arrive after the card is destroyed. Unity's overloaded
            // equality makes a destroyed component compare equal to null, so this guard stops
            // writes to destroyed UI.
            if (this == null)
            {
                return;
            }

            // The processed name is preferred, with the raw name as the fallback.
            if (string.IsNullOrEmpty(Member.UserNameProcessed) == false)
            {
                TextName.text = Member.UserNameProcessed;
            }
            else if (string.IsNullOrEmpty(Member.UserName) == false)
            {
                TextName.text = Member.UserName;
            }
        }

        private void SetGroupRole()
        {
            switch (Member.GroupRoll)
            {
                case GroupMember.GroupRole.OWNER:
                    TextGroupRole.text = Member.IsUser == true
                        ? LocalisationKeys.GroupsOwnerYou.Localise()
                        : LocalisationKeys.GroupsOwner.Localise();
                    break;

                case GroupMember.GroupRole.ADMIN:
                    TextGroupRole.text = Member.IsUser == true
                        ? LocalisationKeys.GroupsAdminYou.Localise()
                        : LocalisationKeys.Admin.Localise();
                    break;

                case GroupMember.GroupRole.MEMBER:
                    TextGroupRole.text = Member.IsUser == true
                        ? LocalisationKeys.GroupsMemberYou.Localise()
                        : LocalisationKeys.GroupsMember.Localise();
                    break;

                // MODERATOR and NOT_A_MEMBER show the same placeholder used for an unknown name.
                default:
                    TextGroupRole.text = Unknown;
                    break;
            }
        }

        private void SetJoinDate()
        {
            TextJoinDate.text = Member.JoinedAt.ToString(Localisation.DateFormat);
        }

        private void SetProfilePicture()
        {
            m_ProfilePicture.Load(Member.UserId.ToString(), ProfileImgData.eSize.x256);
        }

        private GroupMember OwnerMember()
        {
            return Data.GetOwner();
        }
        
        /// <summary>
        /// Linear scan for the greatest JoinedAt. On ties the earliest member in list order wins,
        /// because only a strictly later date replaces the current pick. An empty list returns
        /// null.
        /// </summary>
        private GroupMember LatestMember()
        {
            GroupMember member = null;
            foreach (var item in Data.MemberList)
            {
                if (member == null)
                {
                    member = item;
                }
                else if (item.JoinedAt > member.JoinedAt)
                {
                    member = item;
                }
            }

            return member;
        }

        public void OnBtnPressed()
        {
            OnBtnAction.AttemptInvoke(Member);
        }
    }
}
