/*
 * Fills one reusable scroller row of a star-power ranking with rank, star power, XP level,
 * username and profile picture. The row background is tinted when the entry belongs to the current
 * user. The username and picture load asynchronously, and each callback compares the requested
 * user ID with m_Entry so that replies for a user the row no longer shows are discarded. Picture
 * registrations are released on disable and before a new entry is applied.
 */
using EnhancedUI.EnhancedScroller;
using Brivator;
using GARRAREX.Async;
using GARRAREX.Fashion;
using GARRAREX.UI.Components;
using GARRAREX.UI.Emoji;
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Fashion
{
    public class LeaderboardStarPowerElement : EnhancedScrollerCellView
    {
        [SerializeField] private Color m_StandardCol = Color.white;
        [SerializeField] private Color m_UserCol = Color.white;

        [SerializeField] private GARRAREXImage m_ImageBg;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TextRank;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TextUsername;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TextStarPower;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TextXP;

        [SerializeField] private RawImage m_ImageProfile;

        private Action m_OnClickAction;

        /// <summary>
        /// Null after Initialise is given a null entry; callbacks then ignore any reply.
        /// </summary>
        private StarPowerEntry m_Entry;

        private void OnDisable()
        {
            // Besides unloading, this also clears and hides the picture.
            RemoveProfilePicture();
        }

        public void Initialise(StarPowerEntry entry, Action clickAction)
        {
            m_OnClickAction = clickAction;
            // A null entry skips the unload and every display update, so the labels keep their
            // previous text while m_Entry becomes null.
            if (entry != null)
            {
                RemoveProfilePicture();
            }
            m_Entry = entry;

            if (m_Entry != null)
            {
                m_TextRank.text = m_Entry.Rank.ToString();
                m_TextStarPower.text = Localisation.ConvertNumber(m_Entry.StarPower);
                m_TextXP.text = m_Entry.XPLevel.ToString();

                // Compares against Services.User.UserID, so the current user's own row takes
                // m_UserCol and every other row takes m_StandardCol.
                if (m_Entry.UserID == Services.User.UserID)
                {
                    m_ImageBg.color = m_UserCol;
                }
                else
                {
                    m_ImageBg.color = m_StandardCol;
                }

                m_TextUsername.text = "...";

                if (m_Entry != null)
                {
                    LoadUserName();
                    // Both lookups start only after m_Entry holds the new entry, which both
                    // callbacks compare against.
                    LoadProfilePicture();
                }
            }
        }

        public void OnButtonClicked()
        {
            m_OnClickAction.AttemptInvoke();
        }

        private void RemoveProfilePicture()
        {
            if (m_Entry != null)
            {
                Services.ProfileImgManager.Unload(this, m_Entry.UserID.ToString(), OnProfilePictureDownloadedCallback);
            }
            m_ImageProfile.texture = null;
            m_ImageProfile.gameObject.SetActive(false);
        }

        //We don't have a profile picture, so show the default one (as we're waiting for it to download)
        private void SetDefaultProfilePicture()
        {
            m_ImageProfile.texture = Services.ProfilePictureServiceManager.GetDefaultProfileImage();
            m_ImageProfile.gameObject.SetActive(true);
        }

        private void LoadProfilePicture()
        {
            // Runs with the new m_Entry, so it unloads any registration this row already holds for
            // that same user before Load is called again.
            RemoveProfilePicture();
            // On true the default image shows until the callback supplies the texture. On false
            // the image stays hidden.
            if (Services.ProfileImgManager.Load(this, m_Entry.UserID.ToString(), OnProfilePictureDownloadedCallback, ProfileImgData.eSize.x64))
            {
                SetDefaultProfilePicture();
            }
        }

        //Callback for when the profile picture is downloaded
        private void OnProfilePictureDownloadedCallback(string userID, Texture2D theTexture)
        {
            if (theTexture != null && m_Entry != null)
            {
                if (m_Entry.UserID.ToString() == userID)
                {
                    m_ImageProfile.texture = theTexture;
                    m_ImageProfile.gameObject.SetActive(true);
                    return;
                }
            }
            //The picture we have does not belong to us - kill it
            Services.ProfileImgManager.Unload(this, userID, OnProfilePictureDownloadedCallback);
            // A failed load of this row's own picture falls back to the default; a stale one
            // leaves the picture as it is.
            if (m_Entry != null && m_Entry.UserID.ToString() == userID)
            {
                SetDefaultProfilePicture();
            }
        }

        private void LoadUserName()
        {
            m_TextUsername.text = "...";
            // Captured so the reply can be checked against whatever entry the reused cell holds
            // when it arrives.
            string userID = m_Entry.UserID.ToString();
            Services.Username.LookUp(userID, (Future<UsernameService.UsernameData> response) =>
            {
                OnLoadUserName(userID, response);
            });
        }

        private void OnLoadUserName(string userID, Future<UsernameService.UsernameData> response)
        {
            if (m_Entry != null)
            {
                if (m_Entry.UserID.ToString() == userID)
                {
                    if (response != null && response.IsSuccess)
                    {
                        UsernameService.UsernameData username = response.Get();
                        m_TextUsername.SetProcessedText(username.ProcessedName, null, false, username.Name);
                    }
                    else
                    {
                        // A null or failed response falls back to the localised unknown title.
                        m_TextUsername.text = Localisation.GetText("Region_unknown_Title");
                    }
                }
            }
        }
    }
}
