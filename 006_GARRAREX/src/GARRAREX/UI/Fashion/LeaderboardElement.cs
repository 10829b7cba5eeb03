/*
 * Fills one reusable scroller row of a leaderboard, either from a LeaderboardEntry through
 * Initialise or as an invite row through InitialiseInvite. Both paths first release the previous
 * entry's profile picture and then configure the row. The username lookup always starts, and the
 * profile picture lookup starts only when is43Device is false. Each async callback compares the
 * user ID it asked for with m_Entry, so a reply for a row that has since been reused or turned
 * into an invite row is dropped. Clicks go to the action given at initialisation.
 */
using EnhancedUI.EnhancedScroller;
using Brivator;
using GARRAREX.Async;
using GARRAREX.Contests;
using GARRAREX.UI.Components;
using GARRAREX.UI.Emoji;
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Fashion
{
    public class LeaderboardElement : EnhancedScrollerCellView
    {
        // Refs
        [SerializeField] private CanvasGroup m_Canvas;

        [SerializeField] private Image m_ImageSelected;
        [SerializeField] private RawImage m_ProfilePic;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TextRank;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TextName;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TextScore;

        [SerializeField] private StarScoreElement m_ScoreElement;
        [SerializeField] private GameObject m_ScoreDisable;

        [SerializeField] private Color m_Selected = Color.black;
        [SerializeField] private Color m_Unselected = Color.black;

        [SerializeField] private GARRAREXButton m_BtnSelected;
        [SerializeField] private GARRAREXButton m_BtnInvite;

        //Callback for when an element is 'selected'
        private Action<LeaderboardElement, LeaderboardEntry> OnElementSelected;
        /// <summary>
        /// Set only by InitialiseInvite. Initialise leaves it as it was but hides the invite
        /// button.
        /// </summary>
        private Action OnInviteAction;

        /// <summary>
        /// Null for invite rows. The name and picture callbacks check it to decide whether a reply
        /// still belongs to this row.
        /// </summary>
        private LeaderboardEntry m_Entry;

        public LeaderboardEntry Entry => m_Entry;
        /// <summary>
        /// Stored per Initialise call. When true, the row shows a numeric score and no profile
        /// picture, and a rejected picture callback does not put up the default image.
        /// </summary>
        private bool m_Is43Device;

        private void OnDisable()
        {
            // Passing true unregisters the picture callback for the current entry but leaves the
            // texture and picture object as they are.
            RemoveProfilePicture(true);
        }

        public void Initialise(LeaderboardEntry entry, Action<LeaderboardElement, LeaderboardEntry> action, bool is43Device = false)
        {
            // Must run before m_Entry is replaced, because the unload uses the previous entry's
            // user ID.
            RemoveProfilePicture();
            m_Entry = entry;
            gameObject.SetActive(true);
            // Needs m_Entry already set, and shows "..." until the lookup replies.
            LoadUserName();

            //Enable Selection
            m_Canvas.alpha = 1;
            m_Canvas.interactable = true;
            m_Canvas.blocksRaycasts = true;
            OnElementSelected = action;
            if (m_BtnInvite != null)
            {
                m_BtnInvite.gameObject.SetActive(false);
            }
            m_BtnSelected.enabled = true;

            m_Is43Device = is43Device;

            if (!m_Is43Device)
            {
                m_ScoreElement.SetScore(m_Entry.Stars);
                m_ScoreElement.gameObject.SetActive(true);
                m_ScoreDisable.SetActive(true);
                m_TextScore.gameObject.SetActive(false);
                LoadProfilePicture();
            }
            else
            {
                // Formatted to two decimals, so 3.5 stars shows as 3.50.
                m_TextScore.text = m_Entry.Stars.ToString("0.00");
                m_TextScore.gameObject.SetActive(true);
                m_ScoreElement.gameObject.SetActive(false);
                m_ScoreDisable.SetActive(false);
                // No picture load is started in this mode, so the picture stays hidden.
                m_ProfilePic.gameObject.SetActive(false);
            }

            m_TextRank.text = Services.FashionManager.GetRankText(m_Entry.Rank);
        }

        public void InitialiseInvite(int rank, Action action, bool is43Device = false)
        {
            RemoveProfilePicture();
            // Clearing the entry makes any pending name or picture reply for the previous user be
            // ignored.
            m_Entry = null;
            OnElementSelected = null;
            OnInviteAction = action;
            // The main row button stops taking clicks, and the invite button shown below carries
            // the action instead.
            m_BtnSelected.enabled = false;
            m_ProfilePic.gameObject.SetActive(false);
            gameObject.SetActive(true);

            //Enable Selection
            m_Canvas.alpha = 1;
            m_Canvas.interactable = true;
            m_Canvas.blocksRaycasts = true;

            m_ScoreElement.gameObject.SetActive(false);
            m_ScoreDisable.SetActive(false);
            m_TextName.text = string.Empty;
            m_TextRank.text = Services.FashionManager.GetRankText(rank);
            m_TextScore.gameObject.SetActive(false);

            m_ImageSelected.color = m_Unselected;
            m_BtnInvite.gameObject.SetActive(true);
        }

        public void SetSelected(bool selected)
        {
            m_ImageSelected.color = selected ? m_Selected : m_Unselected;
            // A selected row becomes non-interactable through its CanvasGroup, so it cannot be
            // picked again until it is deselected.
            m_Canvas.interactable = !selected;
        }

        public void OnBtnClicked()
        {
            OnElementSelected.AttemptInvoke(this, Entry);
        }

        public void OnBtnInviteClicked()
        {
            OnInviteAction.AttemptInvoke();
        }

        private void LoadUserName()
        {
            m_TextName.text = "...";
            // The ID is captured so the reply can be matched against the entry the row holds when
            // it arrives, which may differ after the scroller reuses the cell.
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
                        m_TextName.SetProcessedText(response.Get().ProcessedName, null, false, response.Get().Name);
                    }
                    else
                    {
                        // A null or failed response shows the localised unknown title.
                        m_TextName.text = Localisation.GetText("Region_unknown_Title");
                    }
                }
            }
        }

        private void RemoveProfilePicture(bool destroyed = false)
        {
            if (m_Entry != null)
            {
                // The same callback delegate given to Load is passed back, so the manager can drop
                // this row's registration.
                Services.ProfileImgManager.Unload(this, m_Entry.UserID.ToString(), OnProfilePictureDownloadedCallback);
            }

            if (!destroyed)
            {
                m_ProfilePic.texture = null;
                m_ProfilePic.gameObject.SetActive(false);
            }
        }


        //We don't have a profile picture, so show the default one (as we're waiting for it to download)
        private void SetDefaultProfilePicture()
        {
            m_ProfilePic.texture = Services.ProfilePictureServiceManager.GetDefaultProfileImage();
            m_ProfilePic.gameObject.SetActive(true);
        }

        private void LoadProfilePicture()
        {
            // On true the default image shows until the callback delivers the texture. On false
            // the picture stays hidden, as RemoveProfilePicture left it.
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
                    m_ProfilePic.texture = theTexture;
                    m_ProfilePic.gameObject.SetActive(true);
                    return;
                }
            }
            //The picture we have does not belong to us - kill it
            Services.ProfileImgManager.Unload(this, userID, OnProfilePictureDownloadedCallback);

            // Reached both for a null texture and for a stale user ID, so outside is43Device mode
            // the row shows the default image in either case.
            if (!m_Is43Device)
            {
                SetDefaultProfilePicture();
            }

        }
    }
}
