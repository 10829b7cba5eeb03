/*
 * Fills one recycled row of the customer queue list with a name, a localised status and a profile
 * picture that loads through a callback. Names and statuses are tinted with the highlight colour
 * when the row is the current user. Each Setup first releases the previous picture request and
 * clears the stored id, so a late callback for an earlier user is ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using Norravik.Utils.EnhancedScrollerExtension;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using static GARRAREX.Services;

public class CustomerQueueCellView : BaseCellView<Panel_CustomerQueue.CellData>
{
    [SerializeField] private RawImage m_ProfileImage;
    [SerializeField] private GARRAREXTextMeshProUGUI m_UsernameLabel;
    [SerializeField] private GARRAREXTextMeshProUGUI m_StatusLabel;
    [SerializeField] private Color m_Highlight = Color.white;
    [SerializeField] private CanvasGroup m_canvasGroup;
    [SerializeField] private RawImage m_HighlightImage;

    private string m_ProfileId = string.Empty;

    public override void Setup(Panel_CustomerQueue.CellData lCellData)
    {
        var userData = GARRAREX.Services.LifeClient.GetUserData(lCellData.UserID);

        // Without user data, the labels and highlight keep whatever this recycled cell showed
        // before.
        if (userData != null)
        {
            var color = userData.SouqaID == User.SouqaID ? m_Highlight : Color.white;

            m_UsernameLabel.text = userData.DisplayName;
            m_UsernameLabel.color = color;

            m_StatusLabel.text = Brivator.Localisation.GetText(lCellData.StatusKey);
            m_StatusLabel.color = color;

            m_HighlightImage.enabled = lCellData.IsHighlightedCell;
        }

        DestroyTexture();

        var manager = ProfileImgManager;
        m_ProfileId = lCellData.UserID;
        // When Load returns true, the default picture is shown; the callback may replace it later.
        if(manager.Load(this, m_ProfileId, OnProfilePictureLoaded, GARRAREX.UI.ProfileImgData.eSize.x64))
        {
            m_ProfileImage.texture = manager.GetDefaultPicture();
        }

        Show();
    }

    private void OnDestroy()
    {
        DestroyTexture();
    }

    private void OnProfilePictureLoaded(string userId, Texture2D lTexture)
    {
        if (string.IsNullOrEmpty(m_ProfileId)) // cell recycled
        {
            return;
        }

        // Matching ids drops pictures for a user this cell no longer shows, and a null texture
        // leaves the current image in place.
        if (m_ProfileId == userId && lTexture != null)
        {
            m_ProfileImage.texture = lTexture;
        }
    }

    private void DestroyTexture()
    {
        // Unload needs the old id, so this call must come before the id is cleared.
        ProfileImgManager.Unload(this, m_ProfileId, OnProfilePictureLoaded);
        m_ProfileId = string.Empty;
        m_ProfileImage.texture = null;
    }

    private void Show()
    {
        if (m_canvasGroup != null)
        {
            m_canvasGroup.alpha = 1f;
            m_canvasGroup.interactable = true;
            m_canvasGroup.blocksRaycasts = true;
        }
    }
}
