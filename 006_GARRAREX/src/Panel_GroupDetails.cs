/*
 * Shows one group's details: name, description, language and location flags, interests, member
 * count and owner. It also shows the join, request, cancel, accept, reject and report buttons that
 * fit the group's state. Initialise stores the GroupData that every setter then reads, and the
 * owner's name may arrive later through a callback. On show the panel slides up and fades in, and
 * OnAnimateHide slides it down and fades it out; both sequences share one tween id, so starting
 * either kills any that is still running.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using DG.Tweening;
using GARRAREX.Groups;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class Panel_GroupDetails : Panel
{
    /// <summary>
    /// This id is shared by the show and hide sequences and is also killed in OnDestroy.
    /// </summary>
    private const string TweenName = "TweenDetails";
    private const float TweenTimeIn = 0.25f;
    private const float TweenTimeOut = 0.25f;
    
    /// <summary>
    /// The owner text is just the name itself, or "..." while the name is still loading.
    /// </summary>
    private const string LocaOwner = "{0}";
    /// <summary>
    /// Formats member count and capacity; for example, 12 and 50 give "12/50".
    /// </summary>
    private const string LocaMemberCount = "{0}/{1}";

    [Header("Animations")]
    [SerializeField] private RectTransform m_PanelParent;
    [SerializeField] private CanvasGroup m_BottomBarCG;
    [SerializeField] private CanvasGroup m_PanelCG;
    
    [Header("Details")]
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtDescription;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtMemberCount;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtOwner;
    [SerializeField] private GroupFlagComponent m_FlagLanguage;
    [SerializeField] private GroupFlagComponent m_FlagLocation;
    [SerializeField] private List<GARRAREXTextMeshProUGUI> m_Interests;
    
    [Header("Buttons")]
    [SerializeField] private GameObject m_BtnJoinGroup;
    [SerializeField] private GameObject m_BtnRequest;
    [SerializeField] private GameObject m_BtnCancel;
    [SerializeField] private GameObject m_BtnAccept;
    [SerializeField] private GameObject m_BtnReject;
    [SerializeField] private GameObject m_BtnReport;

    [Space]
    [SerializeField] private FlagGraphicsSO m_FlagGraphics;

    public Action OnBackAction;
    public Action OnJoinAction;
    public Action OnRequestAction;
    public Action OnAcceptAction;
    public Action OnRejectAction;
    
    public Action OnProfileAction;
    public Action OnReportAction;

    private GroupData GroupData { get; set; }
    private GroupMember Owner { get; set; }
    public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Blur;
    public override bool IsUnique => false;

    /// <summary>
    /// Each access looks up the RectTransform on the button's GameObject with GetComponent.
    /// </summary>
    public RectTransform JoinButtonRectTransform => m_BtnJoinGroup.GetComponent<RectTransform>();
    public RectTransform RequestButtonRectTransform => m_BtnRequest.GetComponent<RectTransform>();

    protected override void OnDestroy()
    {
        DOTween.Kill(TweenName);
        // Hands OnUserNameRetrieved, which SetOwner may have passed to GetUserName, to
        // RetractUserNameCallback; this is skipped when Initialise never set an owner.
        Owner?.RetractUserNameCallback(OnUserNameRetrieved);
    }

    protected override void OnTweenShow(Action completeAction)
    {
        GARRAREX.Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn);
        DOTween.Kill(TweenName);
        
        // The current Y is kept as the end position, and the panel starts one full height lower.
        // For example, at Y 0 with height 800 it starts at -800 and slides back to 0 while fading
        // from 0 to 1 over 0.25 s.
        float anchoredY = m_PanelParent.anchoredPosition.y;
        
        // The bottom bar stays non-interactive until the slide completes.
        m_BottomBarCG.interactable = false;
        m_PanelCG.alpha = 0f;
        
        m_PanelParent.anchoredPosition = new Vector2(0f, -m_PanelParent.rect.height);
        
        var sequence = DOTween.Sequence().SetId(TweenName);
        sequence.Append(m_PanelParent.DOAnchorPosY(anchoredY, TweenTimeIn));
        sequence.Insert(0f, m_PanelCG.DOFade(1f, TweenTimeIn));
        sequence.OnComplete(() =>
        {
            m_BottomBarCG.interactable = true;
            completeAction.AttemptInvoke();
        });
    }

    public void OnAnimateHide( Action completeAction )
    {
        GARRAREX.Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshOut);
        DOTween.Kill(TweenName);
        m_BottomBarCG.interactable = false;
        
        // Slides the panel to one height below zero and fades it out, both over 0.25 s. The bottom
        // bar is made interactive again on completion, and then completeAction runs.
        float anchoredY = -m_PanelParent.rect.height;
        
        var sequence = DOTween.Sequence().SetId(TweenName);
        sequence.Append(m_PanelParent.DOAnchorPosY(anchoredY, TweenTimeOut));
        sequence.Insert(0f, m_PanelCG.DOFade(0f, TweenTimeOut));
        sequence.OnComplete(() =>
        {
            m_BottomBarCG.interactable = true;
            completeAction.AttemptInvoke();
        });
    }

    public void Initialise( GroupData data )
    {
        // GroupData must be set first, because every following setter and RefreshButtons read it.
        GroupData = data;
        SetName();
        SetDescription();
        SetLanguage();
        SetLocation();
        SetInterests();
        SetMemberCount();
        SetOwner();
        RefreshButtons();
    }
    
    private void SetName()
    {
        m_TxtName.text = GroupData.Name;
    }

    private void SetDescription()
    {
        m_TxtDescription.text = GroupData.Description;
    }

    private void SetLanguage()
    {
        m_FlagLanguage.SetLanguage(GroupData.Language, m_FlagGraphics);
    }

    private void SetLocation()
    {
        m_FlagLocation.SetLocation(GroupData.Location, m_FlagGraphics);
    }

    private void SetInterests()
    {
        // GroupData.Interests needs at least as many entries as m_Interests has labels, because
        // label i reads entry i.
        for (int i = 0; i < m_Interests.Count; i++)
        {
            m_Interests[i].text = GroupData.GetInterestName(GroupData.Interests[i]);
        }
    }

    private void SetMemberCount()
    {
        m_TxtMemberCount.text = ZString.Format( LocaMemberCount, GroupData.MemberCount, GroupData.MemberCapacity );
    }

    private void SetOwner()
    {
        Owner = GroupData.GetOwner();
        
        // With no user name yet, the label shows "..." and the name is requested with
        // OnUserNameRetrieved as the callback; otherwise the label is filled at once.
        if (string.IsNullOrEmpty(Owner.UserName))
        {
            m_TxtOwner.text = ZString.Format(LocaOwner, "...");
            Owner.GetUserName(OnUserNameRetrieved);
            return;
        }
        
        OnUserNameRetrieved();
    }

    private void OnUserNameRetrieved()
    {
        // Prefers the processed name and falls back to the raw one; if both are empty, the label
        // keeps its previous text.
        if (!string.IsNullOrEmpty(Owner.UserNameProcessed))
        {
            m_TxtOwner.text = ZString.Format(LocaOwner, Owner.UserNameProcessed);
            return;
        }
        
        if (!string.IsNullOrEmpty(Owner.UserName))
        {
            m_TxtOwner.text = ZString.Format(LocaOwner, Owner.UserName);
        }
    }

    /// <summary>
    /// Can be called again after Initialise; an invite token takes priority over the privacy
    /// setting.
    /// </summary>
    public void RefreshButtons()
    {
        if (GroupData.HasInviteToken)
        {
            RefreshInviteButtons();
        }
        else
        {
            RefreshJoinButtons();
        }
    }

    private void RefreshJoinButtons()
    {
        // OPEN shows Join. REQUESTINVITE shows Request until GroupManager reports a join request
        // for this group, then Cancel instead. PRIVATE shows only Cancel, and only when such a
        // request exists. Report is shown in all three cases, and a privacy value outside them
        // leaves these four buttons as they were.
        switch (GroupData.Privacy)
        {
            case GroupData.PrivacyState.OPEN:
                m_BtnRequest.SetActive(false);
                m_BtnCancel.SetActive(false);
                
                m_BtnJoinGroup.SetActive(true);
                m_BtnReport.SetActive(true);
                break;
            case GroupData.PrivacyState.REQUESTINVITE:
                bool sentRequest = GARRAREX.Services.GroupManager.HasJoinRequest(GroupData);
                m_BtnRequest.SetActive(!sentRequest);
                m_BtnCancel.SetActive(sentRequest);

                m_BtnJoinGroup.SetActive(false);
                m_BtnReport.SetActive(true);
                break;
            case GroupData.PrivacyState.PRIVATE:
                bool receivedInvite = GARRAREX.Services.GroupManager.HasJoinRequest(GroupData);
                m_BtnCancel.SetActive(receivedInvite);
                
                m_BtnRequest.SetActive(false);
                m_BtnJoinGroup.SetActive(false);
                m_BtnReport.SetActive(true);
                break;
        }
        
        // Accept and Reject belong only to the invite case, so they are hidden here whatever the
        // privacy value.
        m_BtnAccept.SetActive(false);
        m_BtnReject.SetActive(false);
    }

    private void RefreshInviteButtons()
    {
        m_BtnAccept.SetActive(true);
        m_BtnReject.SetActive(true);
        m_BtnReport.SetActive(true);

        m_BtnRequest.SetActive(false);
        m_BtnCancel.SetActive(false);
        m_BtnJoinGroup.SetActive(false);
    }

    #region Unity Callbacks
    
    public void OnBackPressed()
    {
        OnBackAction.AttemptInvoke();
    }

    public void OnJoinPressed()
    {
        OnJoinAction.AttemptInvoke();
    }

    public void OnRequestPressed()
    {
        OnRequestAction.AttemptInvoke();
    }

    public void OnAcceptPressed()
    {
        OnAcceptAction.AttemptInvoke();
    }

    public void OnRejectPressed()
    {
        OnRejectAction.AttemptInvoke();
    }

    public void OnProfilePressed()
    {
        OnProfileAction.AttemptInvoke();
    }

    public void OnReportPressed()
    {
        OnReportAction.AttemptInvoke();
    }
    
    #endregion
}
