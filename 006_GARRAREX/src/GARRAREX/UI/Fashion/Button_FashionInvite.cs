/*
 * Shows one friend in the fashion invite list with a name, an online or last-seen line, a profile
 * picture and a selection tick, and reports taps to the callback from Setup. m_LoadedId records
 * whose name and picture were requested while the row is enabled. CheckRefresh requests both only
 * when the friend's id differs from it. OnDisable releases the picture and clears m_LoadedId, so
 * re-enabling loads both again. The name and picture callbacks compare the id they carry with the
 * current friend, so late results for a previous friend are dropped.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Cysharp.Text;

using GARRAREX.Async;
using GARRAREX.UI.Components;
using GARRAREX.UI.Emoji;
using Brivator;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI.Fashion
{
    /// <summary>
    /// A button for the fashion invite panel to invite a friends
    /// </summary>
    public class Button_FashionInvite : MonoBehaviour
    {
        [SerializeField]
        private RawImage m_ProfilePicture = null;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TextUsername = null;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TextOnline = null;
        [SerializeField]
        private Color m_ColorOnline = Color.white;
        [SerializeField]
        private Image m_ImageLine = null;
        [SerializeField]
        private Image m_ImageBox = null;
        [SerializeField]
        private Image m_ImageTick = null;

        private System.Action<Button_FashionInvite, Friend> m_OnSelected = null;
        private Friend m_Friend = null;
        private string m_LoadedId = string.Empty;

        private void OnEnable()
        {
            CheckRefresh();
        }

        private void CheckRefresh()
        {
            if (m_Friend != null && m_Friend.SouqaID != m_LoadedId)
            {
                m_TextUsername.text = "...";
                m_LoadedId = m_Friend.SouqaID;
                LoadUserName();
                LoadProfilePicture();
            }
        }

        private void OnDisable()
        {
            RemoveProfilePicture(true);
            m_LoadedId = string.Empty;
        }

        public void Setup(Friend friend, System.Action<Button_FashionInvite, Friend> onSelected)
        {
            // When the row switches to a different friend whose data was already requested, the
            // old picture registration is released before m_Friend is replaced, because
            // RemoveProfilePicture unloads by the current friend's id.
            if (m_Friend != null && m_Friend.SouqaID != friend.SouqaID && m_Friend.SouqaID == m_LoadedId)
            {
                RemoveProfilePicture(true);
            }
            m_Friend = friend;
            m_TextOnline.text = m_Friend.Online ? Localisation.GetText("Online") : ZString.Format("{0}: {1}", Localisation.GetText("LastSeenTitle"), m_Friend.LastSeenString) ;
            // Offline friends show the last-seen text in the line image's colour; online friends
            // use m_ColorOnline.
            m_TextOnline.color = m_Friend.Online ? m_ColorOnline : m_ImageLine.color;

            m_OnSelected = onSelected;
            CheckRefresh();
        }

        public void ToggleSelected(bool selected)
        {
            m_ImageTick.gameObject.SetActive(selected);
            // The tick and the empty box are always shown opposite each other.
            m_ImageBox.gameObject.SetActive(! selected);
        }

        public void OnSelectAction()
        {
            m_OnSelected.AttemptInvoke(this, m_Friend);
        }

        private void RemoveProfilePicture(bool cancelLoad)
        {
            if (m_Friend != null)
            {
                Services.ProfileImgManager.Unload(this, m_Friend.SouqaID, OnProfilePictureDownloadedCallback);
            }
            m_ProfilePicture.texture = null;
            m_ProfilePicture.gameObject.SetActive(false);
        }

        private void SetDefaultProfilePicture()
        {
            m_ProfilePicture.texture = Services.ProfilePictureServiceManager.GetDefaultProfileImage();
            m_ProfilePicture.gameObject.SetActive(true);
        }

        private void LoadProfilePicture()
        {
            RemoveProfilePicture(true);
            // When Load returns true the default picture is shown; a later callback carrying this
            // friend's texture replaces it.
            if (Services.ProfileImgManager.Load(this, m_Friend.SouqaID, OnProfilePictureDownloadedCallback, ProfileImgData.eSize.x128))
            {
                SetDefaultProfilePicture();
            }
        }

        private void OnProfilePictureDownloadedCallback(string userID, Texture2D theTexture)
        {
            if (theTexture != null && m_Friend != null && m_Friend.SouqaID == userID)
            {
                m_ProfilePicture.texture = theTexture;
                m_ProfilePicture.gameObject.SetActive(true);
            }
            else
            {
                // A texture meant for another id is released under that id; in every unmatched
                // case the row falls back to the default picture.
                if (theTexture != null)
                {
                    Services.ProfileImgManager.Unload(this, userID, OnProfilePictureDownloadedCallback);
                }

                RemoveProfilePicture(false);
                SetDefaultProfilePicture();
            }
        }

        private void LoadUserName()
        {
            m_TextUsername.text = "...";
            // The id is captured before the lookup so OnLoadUserName checks the result against the
            // friend it was requested for, not whoever is current later.
            string userID = m_Friend.SouqaID;
            Services.Username.LookUp(userID, (response) =>
            {
                OnLoadUserName(userID, response);
            });
        }

        private void OnLoadUserName(string userID, Future<UsernameService.UsernameData> response)
        {
            if (m_Friend != null && m_Friend.SouqaID == userID)
            {
                if (response.IsSuccess)
                {
                    m_TextUsername.SetProcessedText(response.Get().ProcessedName, null, false, response.Get().Name);
                }
                else
                {
                    // A failed lookup shows a localised fallback text instead of the name.
                    m_TextUsername.text = Localisation.GetText("Region_unknown_Title");
                }
            }
        }
    }
}
