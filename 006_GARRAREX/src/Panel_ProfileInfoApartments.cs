/*
 * Fills the apartment page of the profile widget from a ProfileApartmentData and passes its button
 * presses on through public Action fields. UpdateInfoPanel sets the texts and clears every image
 * slot, then starts two async loads: a snapshot request that fills slot 0 through
 * OnCustomSnapshotThumbnailLoaded, and the item's additional images that fill slots 1 onward
 * through LoadImagesCallback. m_ApartmentPhoto and m_LastItem record what was loaded, so the next
 * update and Cleanup can release it. The status label lookup is static, so the first update builds
 * it and every instance shares it.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using DG.Tweening;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Emoji;
using GARRAREX.Utils.Extensions;
using static GARRAREX.WebService.WebServices;
using Brivator;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Panel that controls the apartment info of the profile widget.
/// </summary>
public class Panel_ProfileInfoApartments : Panel_ProfileInfoBase
{
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtScollerSubtitle;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtApartmentName;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtDescription;
    [SerializeField] private List<RawImage> m_ApartmentImages;
    [SerializeField] private List<RectTransform> m_ApartmentImageRectTransforms;

    [SerializeField] private StarBar m_StarBar;
    [FormerlySerializedAs("m_BtnFavourite")] public GARRAREXButton BtnFavourite;
    [FormerlySerializedAs("m_BtnRate")] public GARRAREXButton BtnRate;

    [SerializeField] private GARRAREXImage m_ImgFavourite;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtFavourite;
    [SerializeField] private Sprite m_OverrideFavouriteSprite;

    [SerializeField] private GARRAREXButton m_BtnVisit;
    [SerializeField] private RectTransform m_RectVisit;
    [SerializeField] public RectTransform RateButtonRect;

    [SerializeField] private RectTransform m_RectPurchase;
    [SerializeField] private GARRAREXButton m_BtnPurchase;

    public GARRAREXTextMeshProUGUI SubTitle;
    public ScrollRect ApartmentImagesScrollRect;

   
    public RectTransform RectVisit => m_RectVisit;
    public RectTransform RectPurchase => m_RectPurchase;

    /// <summary>
    /// Next image slot for LoadImagesCallback to fill; UpdateInfoPanel resets it to 1 because slot
    /// 0 is reserved for the snapshot.
    /// </summary>
    private int m_ApartmentImageIndex;
    /// <summary>
    /// Snapshot texture currently shown in slot 0; it is handed back to PhotoServiceManager when
    /// replaced or in Cleanup.
    /// </summary>
    private Texture2D m_ApartmentPhoto;
    /// <summary>
    /// Data whose additional images were last requested; its images are unloaded when different
    /// data arrives or in Cleanup.
    /// </summary>
    private State_ProfileInfoApartments.ProfileApartmentData m_LastItem;

    public Action OnVisitPressed;
    public Action OnFavouritePressed;
    public Action OnPurchasePressed;
    public Action OnRatingPressed;
    /// <summary>
    /// Maps access levels to upper-cased localised labels; stays null until the first
    /// UpdateInfoPanel call on any instance builds it.
    /// </summary>
    private static Dictionary<eAreaAccessLevel, string> m_StatusLocaLookup;

    public void Initialise(bool isForMe)
    {
        // The favourite button shows only when isForMe is true.
        BtnFavourite.gameObject.SetActive(isForMe);
    }

    public void UpdateInfoPanel(State_ProfileInfoApartments.ProfileApartmentData data, bool validHeader)
    {
        var item = data.Item.GetItem();
        // Header values are used only when validHeader is true and the field is non-empty;
        // otherwise the item's own name and description are used.
        m_TxtApartmentName.text = validHeader && !string.IsNullOrEmpty(data.Header.Title) ? data.Header.Title : item.Name;
        var description = validHeader && !string.IsNullOrEmpty(data.Header.Description) ? data.Header.Description : item.Description;
        // Keeps at most 140 characters. A 200-character description becomes its first 139
        // characters, trimmed, followed by three dots.
        m_TxtDescription.text = description.Length <= 140 ? description : ZString.Format("{0}...", description.Substring(0, 139).Trim());

        // Resets the star bar to zero, so the real rating has to be set afterwards through
        // UpdateRating.
        UpdateRating(0);

        // Clearing every slot keeps pictures from the previous apartment out of view until the new
        // loads fade in.
        foreach (var image in m_ApartmentImages)
            image.color = Color.clear;

        // Slot 0 is shown only while a custom snapshot is expected; the callback hides it again if
        // no texture arrives.
        if (validHeader && !string.IsNullOrEmpty(data.Header.snapshotUuid) )
        {
            m_ApartmentImages[0].gameObject.SetActive(true);
            PhotoServiceManager.GetSpaceSnapshots(new List<HeaderData> { data.Header }, Brivator.Photo.PhotoServiceManager.PicSizeRequested.Default, this, OnCustomSnapshotThumbnailLoaded);
        }
        else
        {
            m_ApartmentImages[0].gameObject.SetActive(false);
        }

        if (m_StatusLocaLookup == null)
        {
            var base_loc_string = "ApartmentState_{0}";

            m_StatusLocaLookup = new Dictionary<eAreaAccessLevel, string>(3);
            m_StatusLocaLookup.Add(eAreaAccessLevel.Friends_Only, Localisation.GetText(string.Format(base_loc_string, "FriendsOnly")).ToUpper());
            m_StatusLocaLookup.Add(eAreaAccessLevel.Private, Localisation.GetText(string.Format(base_loc_string, "Private")).ToUpper());
            m_StatusLocaLookup.Add(eAreaAccessLevel.Public, Localisation.GetText(string.Format(base_loc_string, "Public")).ToUpper());
        }

        // Set up subtitle
        if (validHeader && m_StatusLocaLookup.ContainsKey(data.Header.accessLevel))
        {
            // Use custom apartment status
            SubTitle.text = m_StatusLocaLookup[data.Header.accessLevel];
        }
        else
        {
            // Use default loc
            SubTitle.text = Localisation.GetText("ApartmentInfoWidget_ApartmentSubtitle");
        }

        // The previous item's extra images are unloaded only when a different data object arrives,
        // so passing the same data again keeps them.
        if (m_LastItem != null && m_LastItem != data)
        {
            m_LastItem.Item.GetItem().AdditionalImageParams.UnloadImages(null);
            m_LastItem = null;
        }

        m_ApartmentImageIndex = 1;
        if (item.AdditionalImageParams != null)
        {
            // m_LastItem is set only when there are images to unload later; otherwise it stays
            // null after the release above.
            m_LastItem = data;
            item.AdditionalImageParams.LoadAllImages(LoadImagesCallback, this);
        }

        // Scrolls the image strip back to its start.
        ApartmentImagesScrollRect.horizontalNormalizedPosition = 0;
        // Purchase is offered only for items that are neither hidden nor free.
        m_BtnPurchase.gameObject.SetActive(!item.Hidden && !item.IsFree);
    }

    #region Async callbacks


    /// <summary>
    /// Called when a custom snapshot thumbnail is loaded 
    /// </summary>
    private void OnCustomSnapshotThumbnailLoaded(HeaderData data, Texture2D texture)
    {
        if (texture != null)
        {
            // Releases the previous snapshot before replacing it, unless the same texture came
            // back.
            if (m_ApartmentPhoto != null && m_ApartmentPhoto != texture)
                PhotoServiceManager.ReleaseMediaEntry(m_ApartmentPhoto);
            m_ApartmentPhoto = texture;
            m_ApartmentImages[0].texture = texture;
            m_ApartmentImages[0].color = Color.white;
            // From() makes the image fade in from transparent to the white set above over half a
            // second.
            m_ApartmentImages[0].DOFade(0, 0.5f).From();
            m_ApartmentImages[0].gameObject.SetActive(true);

            // Change width of image to match aspect ratio
            var sizeDelta = m_ApartmentImageRectTransforms[0].sizeDelta;
            // Keeps the slot's height and scales the width to the texture's aspect ratio. A
            // 1024x512 texture in a slot 300 high gets a width of 600.
            sizeDelta.x = ((sizeDelta.y * texture.width) / texture.height);
            m_ApartmentImageRectTransforms[0].sizeDelta = sizeDelta;
        }
        else
        {
            // A null texture means there is no snapshot, so slot 0 stays hidden.
            m_ApartmentImages[0].gameObject.SetActive(false);
        }
    }


    private void LoadImagesCallback(bool success, WebPImage image)
    {
        // Each successful load fills the next slot. Once the index reaches the slot count, further
        // images are dropped, so with four slots only three extra images show.
        if (success && image != null && image.Texture != null && m_ApartmentImageIndex < m_ApartmentImages.Count)
        {
            m_ApartmentImages[m_ApartmentImageIndex].texture = image.Texture;
            m_ApartmentImages[m_ApartmentImageIndex].color = Color.white;
            m_ApartmentImages[m_ApartmentImageIndex].DOFade(0, 0.5f).From();
            m_ApartmentImageIndex++;
        }
    }
    #endregion

    #region Update Functions

    public void UpdateFavouriteButton(bool isFavourite)
    {
        m_ImgFavourite.overrideSprite = isFavourite ? m_OverrideFavouriteSprite : null;
        // The label offers the opposite action: a favourited apartment shows the unfavourite text.
        m_TxtFavourite.text = isFavourite ? Localisation.GetText("ApartmentInfoWidget_Unfavourite") : Localisation.GetText("ApartmentInfoWidget_Favourite");
    }

    public void UpdateVisitButton(bool state)
    {
        m_BtnVisit.gameObject.SetActive(state);
    }

    public void UpdateStarBar(bool show)
    {
        // Show runs only when the bar is hidden or in the middle of hiding; the return skips the
        // hide check below.
        if (show && (m_StarBar.IsHidden || m_StarBar.IsHiding))
        {
            m_StarBar.Show(false);
            return;
        }

        // Hide runs when the bar is visible or still showing.
        if (!show && (!m_StarBar.IsHidden || m_StarBar.IsShowing))
        {
            m_StarBar.Hide(false);
        }
    }

    public void UpdateRating(float rating)
    {
        m_StarBar.SetScore(rating);
    }

    public void SetScrollerSubTitle(string text)
    {
        m_TxtScollerSubtitle.text = text;
    }

    public void SetScrollerSubTitle(string text, string processedText)
    {
        m_TxtScollerSubtitle.SetProcessedText(processedText, null, false, text);
    }
    #endregion

    #region Private Functions
    /// <summary>
    /// Releases the snapshot texture and unloads the extra images of m_LastItem. It runs from the
    /// base OnDestroy.
    /// </summary>
    protected override void Cleanup() 
    {
        if (m_ApartmentPhoto != null)
        {
            PhotoServiceManager.ReleaseMediaEntry(m_ApartmentPhoto);
            m_ApartmentPhoto = null;
        }

        if (m_LastItem != null)
        {
            // AdditionalImageParams is non-null here because m_LastItem is only set when it was.
            m_LastItem.Item.GetItem().AdditionalImageParams.UnloadImages(null);
        }
    }
    #endregion

    #region On Click Functions
    public void OnBtnVisit()
    {
        // Click handlers only forward to the matching Action field, so their behaviour comes from
        // whatever is assigned to it.
        OnVisitPressed.AttemptInvoke();
    }

    public void OnBtnFavourite()
    {
        OnFavouritePressed.AttemptInvoke();
    }

    public void OnBtnPurchase()
    {
        OnPurchasePressed.AttemptInvoke();
    }

    public void OnBtnRating()
    {
        OnRatingPressed.AttemptInvoke();
    }
    #endregion
}
