/*
 * A scroll cell for one friend. It adds name lookup, online status and a favourite marker to the
 * generic selectable cell. The base Initialise calls GetUsername and SetDetails as hooks.
 * SetChatEdit and SetChatNew switch the cell between a custom-button mode and a selection mode,
 * and the custom button sends the cell's data to OnCustomButtonPressed.
 */
using System;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using LibChat.API;
using Brivator;
using TMPro;
using UnityEngine;
using static GARRAREX.Services;

public class SelectablePersonCell : SelectableScrollCell<SelectablePersonScrollData>
{
    private const string HexColorOnline = "00FF00";
    private const string HexColorOffline = "C7CBD1";
    private static readonly Color BgUnSelectedColour = new Color(0.18f, 0.2f, 0.22f);
    private static readonly Color BgSelectedColour = new Color(0.27f, 0.29f, 0.33f);

    private static readonly string ColourPickerIconPath = "local://Chat/colour_icon";
    private static readonly string OptionIconPath = "local://Common/Menu-Dot";

    public Action<SelectablePersonScrollData> OnCustomButtonPressed;

    [SerializeField] private GARRAREXImage m_ImgMainSelection;
    [SerializeField] private GameObject m_ObjSelectionGroup;
    [SerializeField] private GARRAREXButton m_BtnCustomButton;
    [SerializeField] private GARRAREXImage m_ImgCustomIcon;

    [Header("UI Favourite")]
    [SerializeField] private GARRAREXImage m_ImgFavourite;

    [Header("UI Status")]
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtStatus;
    [SerializeField] private GameObject m_ObjOnline;
    [SerializeField] private GARRAREXImage m_ImgOnline;

    protected override void GetUsername()
    {
        if (string.IsNullOrEmpty(m_Data.Person.Nickname))
        {
            // A placeholder is shown until GetNickname calls OnNameRetrieved, which then
            // overwrites it.
            SetName("...");
            m_Data.Person.GetNickname(OnNameRetrieved);
        }
        else
        {
            OnNameRetrieved();
        }
    }

    private void OnNameRetrieved()
    {
        // Passes both the raw and the processed nickname, so SetName takes the SetProcessedText
        // path.
        SetName(m_Data.Person.Nickname, m_Data.Person.ProcessedNickname);
    }

    protected override void SetDetails()
    {
        // A friend in the same scene counts as online even if the Online flag is false.
        if (m_Data.Person.Online || m_Data.Person.IsInSameScene)
        {
            m_TxtStatus.text = Localisation.GetText("Online");
            m_TxtStatus.color = Color.green;
            m_ObjOnline.SetActive(true);
            m_ImgOnline.color = ColorExtension.FromHexString(HexColorOnline);
        }
        else
        {
            m_TxtStatus.text = m_Data.Person.LastSeenString;
            m_TxtStatus.color = Color.grey;
            m_ImgOnline.color = ColorExtension.FromHexString(HexColorOffline);
            // When offline, the status dot is hidden only if this row is the local user's own
            // entry.
            m_ObjOnline.SetActive((m_Data.Person.UserID != Services.User.UserID));
        }

        // The favourite icon is shown only when this friend's SouqaID is in the local user's
        // FavouriteFriends list.
        bool isFavourite = Services.User.FavouriteFriends.Contains(m_Data.Person.SouqaID);
        m_ImgFavourite.gameObject.SetActive(isFavourite);
    }
    
    public void SetChatEdit(bool isUser, AuthLevel authLevel, bool isBlocked)
    {
        m_ObjSelectionGroup.SetActive(false);
        m_BtnCustomButton.gameObject.SetActive(true);

        m_ImgCustomIcon.LoadImage(isUser ? ColourPickerIconPath : OptionIconPath);
        m_ImgCustomIcon.gameObject.SetActive(!isUser);
        // The enum value is stored as an int index, so it depends on the member order of
        // eButtonType.
        m_BtnCustomButton.m_SoundIDX = (int)(isUser ? SFXManager.eButtonType.Select : SFXManager.eButtonType.Accept);
        
        // Builds the status label from the role and blocked state. For example, an Owner who is
        // blocked shows the localised "Admin" followed by a space and the localised "BlockedUser".
        // Any other non-User level that isn't blocked leaves the text empty but still shows it.
        if (authLevel != AuthLevel.User || isBlocked)
        {
            string user = string.Empty;
            if (authLevel is AuthLevel.Admin or AuthLevel.Owner)
            {
                user = Localisation.GetText("Admin");
            }

            if (isBlocked)
            {
                user = string.IsNullOrEmpty(user) ? Localisation.GetText("BlockedUser") : ZString.Format("{0} {1}", user, Localisation.GetText("BlockedUser"));
            }
            
            m_TxtStatus.text = user;
            m_TxtStatus.gameObject.SetActive(true);
            m_TxtStatus.color = Color.grey;
        }
        else
        {
            m_TxtStatus.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Selection mode: the custom button and status text are hidden, and the selection group
    /// appears only when selectable is true.
    /// </summary>
    public void SetChatNew(bool selectable = true)
    {
        m_ObjSelectionGroup.SetActive(selectable);
        m_BtnCustomButton.gameObject.SetActive(false);
        m_TxtStatus.gameObject.SetActive(false);
    }
    
    public void SetBgSelection(bool state)
    {
        m_ImgMainSelection.color = state ? BgSelectedColour : BgUnSelectedColour;
    }

    public void OnBtnCustomPressed() => OnCustomButtonPressed.AttemptInvoke(m_Data);
}
