/*
 * Shows a group's name, description, ID, language and location flags and member list, and exposes
 * edit, report and member-press callbacks for a controlling state to assign. Initialise runs a
 * full refresh, routes member button presses to OnPlayerAction and sets the ID. RefreshUI can be
 * called again later to update everything except the ID text.
 */
using System;
using GARRAREX.Groups;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class Panel_GroupMain : Panel
{
    //===== FIELDS ==============================
    
    [Header("Group Components")]
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtDescription;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtID;

    [Header("Flag Components")]
    [SerializeField] private GroupFlagComponent m_FlagLanguage;
    [SerializeField] private GroupFlagComponent m_FlagLocation;
    [SerializeField] private FlagGraphicsSO     m_FlagGraphics;
    
    [Header("Members Components")]
    [SerializeField] private GroupMemberComponent m_Members;

    [Header("Button Components")]
    [SerializeField] private GARRAREXButton m_BtnEdit;
    [SerializeField] private GARRAREXButton m_BtnReport;
    
    //===== ACTIONS ==============================
    
    public Action OnEditAction;
    public Action OnReportAction;
    public Action<GroupMember> OnPlayerAction;
    
    //===== RECEIVED ==============================
    
    public void Initialise(GroupData groupData)
    {
        RefreshUI(groupData);   
        // Member presses from the member component are forwarded through OnPlayerPressed to
        // whoever set OnPlayerAction.
        m_Members.OnBtnAction = OnPlayerPressed;
        m_TxtID.text = groupData.Id;
    }

    public void RefreshUI(GroupData groupData)
    {
        m_TxtName.text = groupData.Name;
        m_TxtDescription.text = groupData.Description;
        
        m_FlagLanguage.SetLanguage(groupData.Language, m_FlagGraphics);
        m_FlagLocation.SetLocation(groupData.Location, m_FlagGraphics);
        
        // The member component is rebuilt from the same group data on every refresh.
        m_Members.Initialise(groupData);
        
        // Only admins see Edit; Report visibility comes from IsReportingEnabled called with false.
        m_BtnEdit.gameObject.SetActive(groupData.IsAdmin());
        m_BtnReport.gameObject.SetActive(groupData.IsReportingEnabled(false));
    }
    
    //===== BUTTON ACTIONS ==============================

    public void OnEditPressed()
    {
        // Passes the press on to the handler assigned to OnEditAction.
        OnEditAction.AttemptInvoke();
    }
    
    public void OnReportPressed()
    {
        OnReportAction.AttemptInvoke();
    }
    
    private void OnPlayerPressed(GroupMember member)
    {
        OnPlayerAction.AttemptInvoke(member);
    }
}
