/*
 * Draws the sender header above group chat messages. Initialise stores a GroupChatUserCell and a
 * profile callback, sets the time, then lays the row out one of two ways: the local user's row
 * hides the name and profile button and sits right, while other users' rows show them and sit
 * left. The nickname arrives later through OnNameRetrieved.
 */
using System;
using GARRAREX.UI.Components;
using Brivator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Text;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI;
using GARRAREX.UI.Emoji;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Groups
{
    public class GroupChatUserHeader : EnhancedScrollerCellView
    {
        #region Fields

        #region Main Components

        [Header("Main Components")]

        [SerializeField]
        private GARRAREXButton m_BtnProfile;

        [SerializeField]
        private GARRAREXProfilePicture m_ImgProfile;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtUserName;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtTime;
        
        #endregion
        
        #region Layout Components

        [Header("Layout Components")]

        [SerializeField]
        private HorizontalLayoutGroup m_LayoutGroup;
        
        [SerializeField]
        private RectOffset m_PaddingLeft;
        
        [SerializeField]
        private RectOffset m_PaddingRight;
        
        #endregion
        
        #region Properties
        
        private GroupChatUserCell Data { get; set; }

        private Action<Friend> OnProfileAction;

        #endregion
        
        #endregion

        #region Public Functions

        public void Initialise(GroupChatUserCell data, Action<Friend> profileAction)
        {
            // Set information
            Data = data;
            OnProfileAction = profileAction;
            name = ZString.Format("{0}_header", Data.Person.UserID);

            // Set Time
            SetTime();

            // Both branches set the same layout properties, so a recycled view keeps nothing from
            // a row of the other kind.
            if (Data.IsPlayer)
            {
                // Setup player cell
                m_BtnProfile.gameObject.SetActive(false);
                m_TxtUserName.gameObject.SetActive(false);
                
                // Load Profile Picture
                LoadProfilePicture();
                
                m_LayoutGroup.childAlignment = TextAnchor.MiddleRight;
                m_LayoutGroup.padding = m_PaddingRight;
                // Moving the picture to the last sibling puts it at the right end of the
                // horizontal row.
                m_ImgProfile.transform.SetAsLastSibling();
                
                m_BtnProfile.SetInteractable(false);
            }
            else
            {
                // Setup chat user cell
                m_BtnProfile.gameObject.SetActive(true);
                m_TxtUserName.gameObject.SetActive(true);
                
                // Load Profile Picture and User Name
                LoadProfilePicture();
                LoadUserName();
                
                m_LayoutGroup.childAlignment = TextAnchor.MiddleLeft;
                m_LayoutGroup.padding = m_PaddingLeft;
                // First sibling places the picture at the left edge for other users.
                m_ImgProfile.transform.SetAsFirstSibling();
                
                m_BtnProfile.SetInteractable(true);
            }
        }

        #endregion
        
        #region Private Functions

        private void SetTime()
        {
            // GroupManager.ConvertTimeStamp turns the long timestamp into a DateTime, shown as a
            // short time in the current culture's format.
            m_TxtTime.text = GroupManager.ConvertTimeStamp(Data.TimeStamp).ToShortTimeString();
        }
        
        private void LoadProfilePicture()
        {
            // A null person falls back to the default picture; otherwise the x64 size is requested
            // by user ID.
            if (Data.Person == null)
            {
                m_ImgProfile.LoadDefault();
            }
            else
            {
                m_ImgProfile.Load(Data.Person.UserID.ToString(), ProfileImgData.eSize.x64);
            }
        }

        private void LoadUserName()
        {
            // Placeholder shown until GetNickname calls back.
            m_TxtUserName.text = "...";
            Data.Person.GetNickname(OnNameRetrieved);
        }

        private void OnNameRetrieved()
        {
            // Reads Data at callback time, so it writes the name of whichever cell this view holds
            // then.
            if (Data.Person != null)
            {
                // Prefers the processed nickname, passing the raw one as unprocessed text;
                // otherwise shows the raw nickname.
                if (Data.Person.ProcessedNickname != null)
                {
                    m_TxtUserName.SetProcessedText(Data.Person.ProcessedNickname,unprocessedText:Data.Person.Nickname);
                }
                else
                {
                    m_TxtUserName.text = Data.Person.Nickname;
                }
            }
        }

        #endregion

        #region iBehaviours Respond A

        public void OnBtnProfilePressed()
        {
            // Get friend
            if (Data.Person is Friend friend)
            {
                // Only Friend persons reach the callback; for other Person types the press does
                // nothing.
                OnProfileAction.AttemptInvoke(friend);
            }
        }

        #endregion
    }
}
