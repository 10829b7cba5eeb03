/*
 * Shows the information panel for a space and lays it out by whether the space is owned, public or
 * private. Setup sizes the panel and turns the input fields, scroll list, summary block and
 * dividers on or off for that state. The public setters fill in ratings, favourite state, the
 * thumbnail and the bottom buttons. Sub-controllers are exposed as read-only properties so outside
 * code fills their content. Each button handler only forwards to an Action set by that code.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX.UI.Views;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_SpaceInfo : Panel
    {
        /// <summary>
        /// The large height is used only for owned spaces, which show the extra input field and
        /// buttons.
        /// </summary>
        private const float PANEL_HEIGHT_LARGE = 1010;
        private const float PANEL_HEIGHT_SMALL = 740;
        
        #region SERIALISED FIELDS

        [Header("RectTransform")]
        [SerializeField] private RectTransform m_RTPanel;
        [SerializeField] private RectTransform m_RTWelcomMsg;

        [Header("Button GameObjects")]
        [SerializeField] private GameObject m_BtnFavourite;
        [SerializeField] private GameObject m_FavouriteFill;
        [SerializeField] private GameObject m_BtnReport;
        [SerializeField] private GameObject m_BtnLeft;
        [SerializeField] private GameObject m_BtnRight;
        [SerializeField] private Components.GARRAREXTextMeshProUGUI m_TxtBtnLeft;
        [SerializeField] private Components.GARRAREXTextMeshProUGUI m_TxtBtnRight;

        [Header("Ratings")]
        [SerializeField] private Components.GARRAREXTextMeshProUGUI m_TxtGlobalRatingCount;
        [SerializeField] private Components.StarBar m_GlobalStarBar;
        [SerializeField] private Components.StarBar m_UserRatingStarBar;

        [Header("Apartment Thumbnail")]
        [SerializeField] private RawImage m_ImgApartmentThumbnail;
        [SerializeField] private RectTransform m_RTImgApartmentThumbnail;
        [SerializeField] private Components.GARRAREXButton m_BtnApartmentThumbnail;
        [SerializeField] private GameObject m_ApartmentThumbnailBanner;
        [SerializeField] private Components.LoadingThrobber m_ApartmentThumbnailThrobber;

        [Header("Sub Controllers")]
        [SerializeField] private SpaceInfo_ScrollListController m_ScrollListController;
        [SerializeField] private SpaceInfo_SummaryInfoController m_SummaryInfoController;
        [SerializeField] private SpaceInfo_InputFieldController m_TitleIFController;
        [SerializeField] private SpaceInfo_InputFieldController m_TopIFController;
        [SerializeField] private SpaceInfo_InputFieldController m_BottomIFController;

        [Header("Divders")]
        [SerializeField] private GameObject m_DividerTopInputField;
        [SerializeField] private GameObject m_DividerBottomInputField;
        [SerializeField] private GameObject m_DividerButtons;

        #endregion
        
        #region PRIVATE MEMBERS

        private Action OnBtnPressedEvent_Left;
        private Action OnBtnPressedEvent_Right;
        private Action OnBtnPressedEvent_Report;

        #endregion
        
        #region MAIN

        public Action OnBtnPressedEvent_Dismiss;
        public Action OnBtnPressedEvent_Favourite;
        public Action OnBtnPressedEvent_ApartmentThumbnail;
        public Action OnPanelDestroyedEvent;

        #region PANEL CALLBACKS
        
        public override ePanelLocation PanelLocation => ePanelLocation.Game;
        public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Black;

        /// <summary>
        /// Subscribers are told after the base teardown step has run.
        /// </summary>
        protected override void OnBeforeDestroy()
        {
            base.OnBeforeDestroy();
            OnPanelDestroyedEvent.AttemptInvoke();
        }
        
        #endregion
        
        #region SETUP

        public SpaceInfo_InputFieldController TitleController => m_TitleIFController;
        public SpaceInfo_InputFieldController TopInputFieldController => m_TopIFController;
        public SpaceInfo_InputFieldController BottomInputFieldController => m_BottomIFController;
        public SpaceInfo_ScrollListController ScrollListController => m_ScrollListController;
        public SpaceInfo_SummaryInfoController SummaryInfoController => m_SummaryInfoController;
        public Components.StarBar GlobalRatingStarBar => m_GlobalStarBar;
        public Components.StarBar UserRatingStarBar => m_UserRatingStarBar;
        
        /// <summary>
        /// Owned shows every field, divider and owner entry in a scrolling list. Public shows the
        /// list with only the rate entry. Private hides the list and shows the summary block and
        /// top divider. Any other state hides the list, the summary and all dividers.
        /// </summary>
        public void Setup(Main.eAreaState ownership)
        {
            bool isOwned = ownership == Main.eAreaState.Owned;
            bool isPublic = ownership == Main.eAreaState.Public;
            bool isPrivate = ownership == Main.eAreaState.Private;

            // Welcome Message
            m_RTPanel.sizeDelta = new Vector2(m_RTPanel.sizeDelta.x, isOwned ? PANEL_HEIGHT_LARGE : PANEL_HEIGHT_SMALL);
            // For owned spaces the welcome message's bottom anchor moves to the vertical middle of
            // its parent; otherwise it sits at the bottom.
            m_RTWelcomMsg.anchorMin = new Vector2(0f, isOwned ? 0.5f : 0f);

            // Title Input Field
            m_TitleIFController.SetActive(true);
            // Only owned spaces get a title limit of 44 characters; every other state passes 0.
            m_TitleIFController.SetCharacterLimit(isOwned ? 44 : 0);

            // Top Description Input Field
            m_TopIFController.SetActive(true);
            m_TopIFController.SetCharacterLimit(isOwned ? 170 : 0);

            // Bottom Description Input Field
            m_BottomIFController.SetActive(isOwned);
            // The bottom field always gets a limit of 140, though it is shown only for owned
            // spaces.
            m_BottomIFController.SetCharacterLimit(140);

            // Apartment
            m_BtnApartmentThumbnail.interactable = isOwned;

            // Scroll List
            m_ScrollListController.SetActive(isOwned || isPublic);
            m_ScrollListController.SetScrollable(isOwned);
            // The age verification entry needs both ownership and ShouldDisplay. The
            // non-short-circuit & makes ShouldDisplay run on every call, even when the space is
            // not owned.
            m_ScrollListController.SetItemActive(
                leaveEntryActive: isOwned,
                teleportEntryActive: isOwned,
                weatherEntryActive: isOwned,
                fastTrackEntranceEntryActive: isOwned,
                ageVerificationEntryActive: isOwned & AgeVerificationData.ShouldDisplay(),
                ageVerificationEntryVerified: Services.User.IsAgeVerified,
                ratePanelEntryActive: isPublic,
                reportEntry: isOwned);

            m_SummaryInfoController.SetActive(isPrivate);

            // Dividers
            m_DividerTopInputField.SetActive(isPrivate || isOwned);
            m_DividerBottomInputField.SetActive(isOwned);
            m_DividerButtons.SetActive(isOwned);
        }

        /// <summary>
        /// Repeats Setup's scroll list entry choices without touching layout. The arguments match
        /// those in Setup, so both places have to change together to keep the entries consistent.
        /// </summary>
        public void RefreshScrollListController(Main.eAreaState ownership)
        {
            bool isOwned = ownership == Main.eAreaState.Owned;
            bool isPublic = ownership == Main.eAreaState.Public;

            m_ScrollListController.SetItemActive(
                leaveEntryActive: isOwned,
                teleportEntryActive: isOwned,
                weatherEntryActive: isOwned,
                fastTrackEntranceEntryActive: isOwned,
                ageVerificationEntryActive: isOwned & AgeVerificationData.ShouldDisplay(),
                ageVerificationEntryVerified: Services.User.IsAgeVerified,
                ratePanelEntryActive: isPublic,
                reportEntry: isOwned);
        }

        public void SetGlobalRatingCount(int count)
        {
            m_TxtGlobalRatingCount.gameObject.SetActive(true);
            // A count of 12 shows "(12)". The label is made visible on every call.
            m_TxtGlobalRatingCount.text = ZString.Format("({0})", count);
        }

        /// <summary>
        /// The favourite button is always made visible here, so passing false shows the button with
        /// its fill hidden.
        /// </summary>
        public void SetFavouriteFillActive(bool active)
        {
            m_BtnFavourite.SetActive(true);
            m_FavouriteFill.gameObject.SetActive(active);
        }

        public void SetFavouriteButtonActive(bool active)
        {
            m_BtnFavourite.SetActive(active);
        }

        /// <summary>
        /// Returns true once any non-null texture has been set. Setting null later only hides the
        /// image and keeps the old texture, so this still returns true.
        /// </summary>
        public bool HasApartmentThumbnail() => m_ImgApartmentThumbnail.texture != null;
        
        public void SetApartmentThumbnail(Texture2D texture)
        {
            if (texture != null)
            {
                m_ImgApartmentThumbnail.texture = texture;
                m_ImgApartmentThumbnail.gameObject.SetActive(true);

                var delta = m_RTImgApartmentThumbnail.sizeDelta;
                // Width follows the texture's aspect at the current height: a height of 300 with a
                // 1024x512 texture gives a width of 600.
                delta.x = (delta.y * texture.width) / texture.height;
                m_RTImgApartmentThumbnail.sizeDelta = delta;
            }
            else
            {
                m_ImgApartmentThumbnail.gameObject.SetActive(false);
            }
        }

        public void SetApartmentThumbnailThrobberActive(bool active)
        {
            m_ApartmentThumbnailThrobber.SetActive(active);
        }

        public void SetApartmentThumbnailBannerActive(bool active)
        {
            m_ApartmentThumbnailBanner.SetActive(active);
        }

        /// <summary>
        /// A null or empty label hides its button, but the callback is stored in either case.
        /// </summary>
        public void SetButtons(string leftButtonText, Action leftButtonCallback, string rightButtonText, Action rightButtonCallback)
        {
            m_BtnLeft.SetActive(!string.IsNullOrEmpty(leftButtonText));
            m_TxtBtnLeft.text = leftButtonText;
            OnBtnPressedEvent_Left = leftButtonCallback;

            m_BtnRight.SetActive(!string.IsNullOrEmpty(rightButtonText));
            m_TxtBtnRight.text = rightButtonText;
            OnBtnPressedEvent_Right = rightButtonCallback;
        }

        public void SetReportButton(bool active, Action onReportCallback = null)
        {
            m_BtnReport.gameObject.SetActive(active);
            // The callback is replaced on every call, including with null when none is given.
            OnBtnPressedEvent_Report = onReportCallback;
        }
        #endregion

        #region CALLBACKS

        public void OnBtnPressed_Dismiss()
        {
            OnBtnPressedEvent_Dismiss.AttemptInvoke();
        }

        public void OnBtnPressed_Favourite()
        {
            OnBtnPressedEvent_Favourite.AttemptInvoke();
        }

        public void OnBtnPressed_ApartmentThumbnail()
        {
            OnBtnPressedEvent_ApartmentThumbnail.AttemptInvoke();
        }

        public void OnBtnPressed_Left()
        {
            OnBtnPressedEvent_Left.AttemptInvoke();
        }

        public void OnBtnPressed_Right()
        {
            OnBtnPressedEvent_Right.AttemptInvoke();
        }

        public void OnBtnPressed_Report()
        {
            OnBtnPressedEvent_Report.AttemptInvoke();
        }
        #endregion
        #endregion
    }
}
