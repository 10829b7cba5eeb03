/*
 * Scroll cell for one group in search results: name, privacy or request status, member count,
 * language flag, and age-verified and recommended badges. Initialise draws every field and clears
 * the shared SearchGroupCellData's dirty flag. After that, only the status is redrawn, in
 * LateUpdate, whenever that flag is set again through SetDirty or any other holder of the data.
 * The GameObject takes the group id as its name. Pressing view hands the cell itself to
 * OnViewAction.
 */
using System;
using Cysharp.Text;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using Brivator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.Groups
{
    public class GroupSearchCell : EnhancedScrollerCellView
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtPrivacy;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtMemberCount;
        [SerializeField] private GARRAREXImage m_ImgLanguage;
        [SerializeField] private RectTransform m_AgeVerified;
        [SerializeField] private RectTransform m_Recommended;
        [SerializeField] private GARRAREXImage m_ImgSelected;
        
        [Space]
        [SerializeField] private FlagGraphicsSO m_FlagGraphics;
        
        public SearchGroupCellData Data { get; private set; }
        
        public Action<GroupSearchCell> OnViewAction;
        
        private const string ColorOrange = "C45728";
        private const string ColorApproved = "F7E891";

        /// <summary>
        /// A null data clears Data, which stops LateUpdate refreshes, but leaves the visuals from
        /// any earlier use as they were.
        /// </summary>
        public void Initialise(SearchGroupCellData data, bool showRecommended = true)
        {
            Data = data;

            if (Data == null)
            {
                return;
            }
            
            name = Data.Group.Id;

            // Cleared before drawing because every field is drawn fresh below, so a pending
            // refresh would add nothing.
            Data.IsDirty = false;
            
            SetName();
            SetStatus();
            SetMemberCount();
            SetLanguage();
            SetAgeVerified();
            SetRecommended(showRecommended);
        }

        /// <summary>
        /// Marking the data dirty instead of redrawing means several changes in one frame lead to a
        /// single refresh in LateUpdate.
        /// </summary>
        public void SetDirty()
        {
            Data.IsDirty = true;
        }

        private void LateUpdate()
        {
            if (Data == null || Data.IsDirty == false)
            {
                return;
            }

            Data.IsDirty = false;
            Refresh();
        }

        /// <summary>
        /// Only the status is redrawn. The name, count, language and badges stay as first drawn
        /// until Initialise runs again.
        /// </summary>
        private void Refresh()
        {
            SetStatus();
        }

        private void SetName()
        {
            if (m_TxtName == null)
            {
                return;
            }

            m_TxtName.text = Data.Group.Name;
        }

        private void SetStatus()
        {
            // Draws the request state when the group has a request token. A null request, or a
            // state other than APPROVED or PENDING, leaves the privacy text and highlight as they
            // were.
            void HasRequestToken()
            {
                if (Data.Group.GroupRequest == null)
                {
                    return;
                }

                switch (Data.Group.GroupRequest.Status)
                {
                    case GroupRequest.State.APPROVED:
                        m_ImgSelected.gameObject.SetActive(true);
                        m_ImgSelected.Color = ColorApproved.FromHexString();
                        m_TxtPrivacy.text = LocalisationKeys.GroupsApproved.Localise();
                        m_TxtPrivacy.color = ColorApproved.FromHexString();
                        break;

                    case GroupRequest.State.PENDING:
                        m_ImgSelected.gameObject.SetActive(true);
                        m_ImgSelected.Color = ColorOrange.FromHexString();
                        m_TxtPrivacy.text = LocalisationKeys.GroupsRequestSent.Localise();
                        m_TxtPrivacy.color = ColorOrange.FromHexString();
                        break;
                }
            }
            
            if (m_TxtPrivacy == null)
            {
                return;
            }

            // An invite outranks privacy and any request: it is shown in orange and ends the
            // method.
            if (Data.Group.HasInviteToken == true)
            {
                m_TxtPrivacy.text = LocalisationKeys.GroupsInvitation.Localise();
                m_TxtPrivacy.color = ColorOrange.FromHexString();
                m_ImgSelected.gameObject.SetActive(true);
                m_ImgSelected.Color = ColorOrange.FromHexString();
                return;
            }
            
            // OPEN never looks at the request token. REQUESTINVITE and PRIVATE show the request
            // state instead of their own label when a token exists.
            switch (Data.Group.Privacy)
            {
                case GroupData.PrivacyState.OPEN:
                    m_TxtPrivacy.text = LocalisationKeys.GroupsOpen.Localise();
                    m_TxtPrivacy.color = Color.white;
                    m_ImgSelected.gameObject.SetActive(false);
                    break;

                case GroupData.PrivacyState.REQUESTINVITE:
                    if (Data.Group.HasRequestToken == true)
                    {
                        HasRequestToken();
                        break;
                    }
                    
                    m_TxtPrivacy.text = LocalisationKeys.GroupsRequest.Localise();
                    m_TxtPrivacy.color = Color.white;
                    m_ImgSelected.gameObject.SetActive(false);
                    break;
                
                case GroupData.PrivacyState.PRIVATE:
                    if (Data.Group.HasRequestToken == true)
                    {
                        HasRequestToken();
                        break;
                    }
                    
                    m_TxtPrivacy.text = LocalisationKeys.ChatPrivate.Localise();
                    m_TxtPrivacy.color = Color.white;
                    m_ImgSelected.gameObject.SetActive(false);
                    break;
                
                // Any other privacy state blanks the label and hides the highlight.
                default:
                    m_TxtPrivacy.text = string.Empty;
                    m_ImgSelected.gameObject.SetActive(false);
                    break;
            }
        }
        
        private void SetMemberCount()
        {
            if (m_TxtMemberCount == null)
            {
                return;
            }
            
            // Shows the count over the capacity; for example, 12 members of 50 reads "12/50".
            // ZString formats the text with fewer allocations than string.Format.
            m_TxtMemberCount.text = ZString.Format("{0}/{1}",
                Data.Group.MemberCount,
                Data.Group.MemberCapacity);
        }

        private void SetLanguage()
        {
            if (m_FlagGraphics == null)
            {
                return;
            }

            // Maps the group's language to a flag and prefers its raster sprite, using the SVG
            // only when no raster is set. A flag with no entry leaves the previous image in place.
            FlagGraphicsSO.Entry flagSprite = m_FlagGraphics.Get(Localisation.GetLanguageFlag(Data.Group.Language));
            if (flagSprite != null)
            {
                if (flagSprite.m_Raster != null)
                {
                    m_ImgLanguage.SetSprite(flagSprite.m_Raster);
                }
                else
                {
                    m_ImgLanguage.SetLocalSVG(flagSprite.m_SVG);
                }
            }
        }

        private void SetAgeVerified()
        {
            // The badge shows only for RESTRICTED groups.
            m_AgeVerified.gameObject.SetActive(Data.Group.AgeVerified == GroupData.AgeVerifiedState.RESTRICTED);
        }

        private void SetRecommended(bool showRecommended)
        {
            // Both the group's flag and the caller's showRecommended must be true, so a list can
            // suppress the badge.
            m_Recommended.gameObject.SetActive(Data.Group.IsRecommended && showRecommended);
        }

        public void OnAgeVerifiedPressed()
        {
            // Anchors a localised tooltip to the badge that was pressed.
            Panel_TextTooltip.Spawn(m_AgeVerified, null, null, LocalisationKeys.GroupsAgeVerifiedToolTip, null);
        }

        public void OnRecommendedPressed()
        {
            Panel_TextTooltip.Spawn(m_Recommended, null, null, LocalisationKeys.GroupsRecommendedToolTip, closeAction: null);
        }

        public void OnViewPressed()
        {
            OnViewAction.AttemptInvoke(this);
        }
    }
}
