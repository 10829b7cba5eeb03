/*
 * Fills one row of a scrolled user list with a friend's name, profile picture, availability and
 * selection look, and passes taps on to a listener. Initialise takes a GroupUserSelectionData and
 * runs the name, picture, status and selection steps in that order. The name and the picture can
 * arrive later through callbacks. The picture registration, keyed by CurrentSouqaId, is shared by
 * GetProfilePicture, the load callback and RemoveProfilePicture. It is released when the cell is
 * destroyed or initialised again.
 */
#region Using Directives

using System;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

#endregion
namespace GARRAREX.Groups
{
    public class GroupUserSelectionCell : EnhancedScrollerCellView
    {
        #region Enums, Structs, Delegates & Events

        #endregion

        #region Inspector Variables
        
        [Header("User Information")] 
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtAvailability;
        [SerializeField] private GARRAREXImage m_ImgPicture;
        
        [Header("Selection Data"), SerializeField]
        private GameObject m_Select;
        [SerializeField] private GARRAREXImage m_SelectionRing;
        [SerializeField, Space] private GARRAREXImage m_SelectionBorder;
        
        [Header("Selection Colors"), SerializeField]
        private Color m_SelectedColour = new Color(0,1f,0.5882f,1f);
        [SerializeField] private Color m_UnSelectedColour = new Color(0.31f,0.31f,0.31f,1f);
        #endregion

        #region Properties & Variables

        public GroupUserSelectionData Data { get; private set; }
        /// <summary>
        /// Looked up on each read from the selection object, which SetSelection hides while the
        /// cell is not selected.
        /// </summary>
        public RectTransform ToolTipRect => m_Select.GetComponent<RectTransform>();
        /// <summary>
        /// Id whose picture this cell asked for last. RemoveProfilePicture empties it, and while it
        /// is empty the load callback ignores incoming textures.
        /// </summary>
        private string CurrentSouqaId { get; set; }
        #endregion

        #region Unity Methods
        #endregion

        #region Base Class Methods

        /// <summary>
        /// Receives the cell itself on a tap, so the listener can read Data and call SetSelection.
        /// </summary>
        public Action<GroupUserSelectionCell> OnSelectionAction;
        
        public void Initialise(GroupUserSelectionData data, bool isSelected)
        {
            Data = data;
            // The GameObject is renamed to the friend's SouqaID, which is also what Data.Id
            // returns.
            name = Data.Person.SouqaID;
            
            GetUsername();
            GetProfilePicture();
            SetStatus();
            SetSelection(isSelected);
        }

        #endregion
        
        #region Event Handling

        
        #endregion

        #region Buttons

        public void OnBtnSelectPressed()
        {
            OnSelectionAction.AttemptInvoke((this));
        }
        
        #endregion

        #region UI Methods

        #endregion

        #region Public Methods

        /// <summary>
        /// The selection object shows only when selected, and the ring and border always get the
        /// same colour.
        /// </summary>
        public void SetSelection(bool selected)
        {
            m_Select.SetActive(selected);
            m_SelectionRing.color = selected ? m_SelectedColour : m_UnSelectedColour;
            m_SelectionBorder.color = selected ? m_SelectedColour : m_UnSelectedColour;
        }

        #endregion

        #region Private Methods

        private void OnDestroy()
        {
            RemoveProfilePicture();
        }

        /// <summary>
        /// With no nickname yet, this shows the placeholder and asks Person for it, then fills the
        /// label in OnNameRetrieved; otherwise it fills the label at once.
        /// </summary>
        private void GetUsername()
        {
            if (string.IsNullOrEmpty(Data.Person.Nickname))
            {
                SetName("...");
                Data.Person.GetNickname(OnNameRetrieved);
                return;
            }
            
            OnNameRetrieved();
        }

        private void OnNameRetrieved()
        {
            SetName(Data.Person.Nickname, Data.Person.ProcessedNickname);
        }
        
        /// <summary>
        /// With a processed name, the label shows it through SetProcessedText and keeps username as
        /// the unprocessed text; with null, only the plain username is set.
        /// </summary>
        private void SetName(string username, string processedName = null)
        {
            if (processedName != null)
            {
                m_TxtName.SetProcessedText(processedName, unprocessedText: username);
                return;
            }
            
            m_TxtName.text = username;
        }

        private void GetProfilePicture()
        {
            // Releases any registration left from an earlier Initialise before asking for the new
            // user's picture.
            RemoveProfilePicture();

            CurrentSouqaId = Data.Id;
            m_ImgPicture.gameObject.SetActive(false);
            // When Load returns true, the callback is run straight away with the default picture
            // for the current id.
            if (Services.ProfileImgManager.Load(this, CurrentSouqaId, OnProfilePictureLoadedCallback, ProfileImgData.eSize.x128))
            {
                OnProfilePictureLoadedCallback(CurrentSouqaId, Services.ProfileImgManager.GetDefaultPicture());
            }
        }

        private void RemoveProfilePicture()
        {
            // Unity's equality also treats a destroyed image as null, so a call from OnDestroy
            // after the image is gone stops here.
            if (m_ImgPicture == null)
            {
                return;
            }
            
            if (!string.IsNullOrEmpty(CurrentSouqaId))
            {
                Services.ProfileImgManager.Unload(this, CurrentSouqaId, OnProfilePictureLoadedCallback);
                // Clearing the id keeps a second call from unloading again and makes the callback
                // drop later results.
                CurrentSouqaId = string.Empty;
            }
            
            m_ImgPicture.SetTexture(null);
            m_ImgPicture.gameObject.SetActive(false);
        }

        private void OnProfilePictureLoadedCallback(string userId, Texture2D texture)
        {
            // A null texture shows the default picture before the id check, so it applies whatever
            // id the callback carries.
            if (texture == null)
            {
                m_ImgPicture.SetTexture(Services.ProfileImgManager.GetDefaultPicture());
                m_ImgPicture.gameObject.SetActive(true);
                return;
            }

            // Results for any id other than the one asked for last, such as a user shown earlier
            // in this cell, are dropped.
            if (string.IsNullOrEmpty(CurrentSouqaId) || userId != CurrentSouqaId)
            {
                return;
            }
            
            m_ImgPicture.SetTexture(texture);
            m_ImgPicture.gameObject.SetActive(true);
        }

        private void SetStatus()
        {
            // Hidden unless the data asks for status. When shown, users with a group read as not
            // available in grey, and the others as available in white.
            if (!Data.ShowStatus)
            {
                m_TxtAvailability.gameObject.SetActive(false);
                return;
            }
            
            m_TxtAvailability.gameObject.SetActive(true);
            
            if (Data.HasGroup)
            {
                m_TxtAvailability.text = LocalisationKeys.NotAvailable.Localise();
                m_TxtAvailability.color = Color.grey;
                return;
            }
            
            m_TxtAvailability.text = LocalisationKeys.Available.Localise();
            m_TxtAvailability.color = Color.white;
        }

        #endregion
    }
}
