/*
 * Runs a multi-step reporting flow as a parent game state that owns a nested state machine of
 * child states, each showing one panel. AttachData builds one ReportStateData from a DataReport,
 * and that same object is handed to every child state. Each child records its step in State and
 * calls back through OnContinue, OnBack and OnExit. OnContinueAction reads State to pick the next
 * child to push, skipping steps the chosen ReportData turns off, and may first ask a web service
 * whether a matching report is already open. OnEnter needs AttachData to have run first, and
 * OnExit undoes its registrations and tells the caller whether the report was completed.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Tech;
using GARRAREX.UI.Data;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Popup;
using GARRAREX.UserReporting;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator;

public class State_UserReporting : GameStateWithStateMachine
{
    /// <summary>
    /// Step markers that child states write into ReportStateData.State and that OnContinueAction
    /// switches on; Popup is set by ShowPopupMessage rather than by a child state.
    /// </summary>
    public enum eState
    {
        Types,
        Front,
        Reasons,
        Duplicate,
        AvacraftItems,
        Popup,
        Questions,
        Details,
        Submit,
        Submitting,
        Completed
    }
    
    /// <summary>
    /// Shared, mutable record for one report run: the parent and every child state hold the same
    /// instance, so what one step writes is what the next step reads.
    /// </summary>
    public class ReportStateData
    {
        public eState State { get; set; }
        public DataReport Data { get; }
        public Panel_UserReporting_Base PanelBase { get; set; }
        public PanelRelationships PanelRelationships { get; set; }
        public List<ReportResponse> AnsweredList { get; }
        public ReportData ReportData { get; set; }
        public ReportData.eReportLevel ReportLevel { get; set; }
        public bool BlockedUser { get; set; }
        public int ReportQuantity { get; set; }
        public bool Completed { get; set; }
        public Dictionary<string, object> PopupData { get; set; }
        public Action OnContinue { get; set; }
        public Action OnBack { get; set; }
        public Action OnExit { get; set; }

        /// <summary>
        /// Set only through SetOverrideData; while OverrideType is set, GetReportType returns it
        /// instead of Data.ReportType.
        /// </summary>
        private ReportType.eReportType? OverrideType { get; set; }
        private string               OverrideBehaviour { get; set; }
        public bool HasOverrideBehaviour => !string.IsNullOrEmpty(OverrideBehaviour);

        public ReportType.eReportType GetReportType() => OverrideType ?? Data.ReportType;
        public string GetReportBehaviour() => OverrideBehaviour;
        /// <summary>
        /// The type is parsed case-insensitively; an unknown name changes nothing and returns
        /// false. On a successful parse both values are stored, but the result is true only when
        /// behaviour is non-empty, so an empty behaviour still overrides the type while reporting
        /// false.
        /// </summary>
        public bool SetOverrideData(string type, string behaviour)
        {
            if (!Enum.TryParse(type, true, out ReportType.eReportType reportType))
            {
                return false;
            }

            OverrideType = reportType;
            OverrideBehaviour = behaviour;
            return !string.IsNullOrEmpty(OverrideBehaviour);
        }
        public void ClearOverrideData()
        {
            OverrideType = null;
            OverrideBehaviour = null;
        }
        
        public ReportStateData(DataReport data)
        {
            Data = data;
            AnsweredList = new List<ReportResponse>();
        }

        /// <summary>
        /// Adds up the Score of every answer, including answers with no Question, and maps each
        /// QuestionId to its LocalisedKey, keeping the first key when an id repeats. Example:
        /// scores 2 (q1), 3 (q1) and 1 (no question) give a score of 6 and a single entry for q1
        /// holding the first answer's key.
        /// </summary>
        public (Dictionary<string, object> answers, int score) GenerateAnswerScore()
        {
            Dictionary<string, object> answers = new Dictionary<string, object>();
            var score = 0;
            
            if (AnsweredList == null || AnsweredList.Count == 0)
            {
                return (answers, score);
            }

            foreach (var answer in AnsweredList)
            {
                score += answer.Score;
                if (answer.Question == null)
                {
                    continue;
                }
                
                if (!answers.ContainsKey(answer.Question.QuestionId))
                {
                    answers.Add(answer.Question.QuestionId, answer.LocalisedKey);
                }
            }

            return (answers, score);
        }
    }
    
    private ReportStateData StateData { get; set; }

    /// <summary>
    /// Id is the runtime type name, so it reads "State_UserReporting" here.
    /// </summary>
    public State_UserReporting() => Id = GetType().Name;
    
    /// <summary>
    /// Only a DataReport is taken, and any other object leaves StateData unchanged. BlockedUser is
    /// seeded from the friends list here, and the duplicate and completed steps read it again
    /// later.
    /// </summary>
    public override void AttachData(object obj)
    {
        switch (obj)
        {
            case DataReport data:
                StateData = new ReportStateData(data)
                {
                    OnContinue = OnContinueAction,
                    OnExit = OnExitAction,
                    OnBack = OnBackAction,
                    BlockedUser = FriendsManager.IsBlocked(data.ReportedUser.SouqaID),
                };
                break;
        }
    }
    
    protected override void OnEnter()
    {
        base.OnEnter();

        // Entered without data there is nothing to show, so the state removes itself from its
        // owning manager.
        if (StateData == null)
        {
            m_OwningManager.Pop();
            return;
        }
        
        // The base panel frames every step; child panels are pushed with PanelRelationships, whose
        // owner is this base panel.
        StateData.PanelBase = UIManager.Push<Panel_UserReporting_Base>();
        StateData.PanelBase.EnableGARRAREXModel(StateData.Data.Settings.AvakinConfigID);
        StateData.PanelBase.Action_BtnClosed = OnExitAction;

        StateData.PanelRelationships = new PanelRelationships();
        StateData.PanelRelationships.AddOwners(StateData.PanelBase);
        StateData.PanelRelationships.AddReference(StateData.PanelBase, 1, false);
        
        // A DataReport with a Manager starts at the front step; without one, the user picks a type
        // first, and Types then continues on to Front.
        if (StateData.Data.Manager != null)
        {
            m_StateMachine.Push<State_UserReportingFront>(StateData);
        }
        else
        {
            m_StateMachine.Push<State_UserReportingType>(StateData);
        }
        
        // While the flow runs, device back goes to OnBackAction, notifications are locked and
        // maintenance changes are watched; OnExit reverses all three.
        Services.ApplicationBackHandler.RegisterBackDelegate(StateData.PanelBase.gameObject, OnBackAction, true);
        UIManager.NotificationManager.Lock(this);
        MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceChanged;
    }
    
    protected override void OnExit()
    {
        base.OnExit();

        // When StateData is null, OnEnter set up no panel or registrations, so there is nothing to
        // undo.
        if (StateData == null)
        {
            return;
        }

        if (StateData.PanelBase != null)
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(StateData.PanelBase.gameObject);    
        }
        
        UIManager.Pop<Panel_UserReporting_Base>(true);
        
        Localisation.RemoveReplacement("<username>");
        Localisation.RemoveReplacement("<itemname>");
        UIManager.NotificationManager.Unlock(this);
        
        // Runs on every exit, cancel included, where Completed is still false.
        StateData.Data?.OnReportComplete?.AttemptInvoke(StateData.Completed);
        MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenanceChanged;
    }

    /// <summary>
    /// OnSuspend and OnResume rely on StateData and PanelBase having been set by a full OnEnter.
    /// </summary>
    protected override void OnSuspend()
    {
        base.OnSuspend();
        StateData.PanelBase.Hide(false, false);
    }

    protected override void OnResume()
    {
        base.OnResume();
        StateData.PanelBase.Show(false);
    }

    /// <summary>
    /// Going into maintenance (true) ends the whole reporting flow; coming out of it does nothing.
    /// </summary>
    private void OnMaintenanceChanged(bool state)
    {
        if (state)
        {
            m_OwningManager.Pop();
        }
    }

    /// <summary>
    /// Checks for earlier reports behind a spinner. On status 200 it stores report_quantity, and if
    /// open_issues has a key equal to the behaviour generated from the chosen ReportData, it shows
    /// the duplicate step. Otherwise, or after logging any other status, it continues to the item
    /// options.
    /// </summary>
    private async UniTask SubmitReportCheck()
    {
        UIManager.PushSpinner("UserReport");
        var request = WebServices.SubmitReportCheck(StateData.Data);
        await request.ToUniTask();
        UIManager.PopSpinner("UserReport");

        if (request.StatusCode == 200)
        {
            request.ResponseData.GetValidEntry("report_quantity", out int reportQuantity);
            StateData.ReportQuantity = reportQuantity;
            
            var behaviour = StateData.Data.GenerateBehaviour(StateData.ReportData.Behaviour);
            if (request.ResponseData.GetValidEntry("open_issues", out Dictionary<string, object> existingIssues) && existingIssues != null &&
                existingIssues.Count > 0 && existingIssues.ContainsKey(behaviour))
            {
                ShowDuplicate();    
            }
            else
            {
                ShowAvacraftOptions();
            }
        }
        else
        {
            LogService.LogWarning(ZString.Format("Error : SubmitReportCheck - status code:{0} - error:{1}", request.StatusCode, request.ExtractFirstResponseError()));
            ShowAvacraftOptions();
        }
    }
    
    /// <summary>
    /// Shows a confirm popup for blocking the reported user; the duplicate and completed steps both
    /// use it. Cancel is inserted at index 0 so it sits before Block, and device back runs
    /// cancelAction because that later assignment replaces ConfirmButton.
    /// </summary>
    public static void BlockUser(ReportStateData stateData, Action attemptAction, Action cancelAction, Action<bool> completeAction)
    {
        // Clears any earlier <NAME> replacement before building this message, and prefers the
        // processed nickname over the raw one.
        Localisation.RemoveReplacement("<NAME>");
        var friend = stateData.Data.ReportedUser;
        var replacements = new KeyValuePair<string, string>("<NAME>", friend.ProcessedNickname ?? friend.Nickname);
        var message = ProcessedTextFactory.GetProcessedTextWithReplacements(Localisation.GetText("BlockUserMessage"), replacements);
        var bottomData = new PopupBottomData_ColoredButton
        {
            ButtonDataList =
            {
                new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.Block.Localise(),
                    PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Warning, ConfirmButton),
            },
        };
        var popupData = new PopupData
        {
            VisualStyle = PopupData.Style.eTheme.White,
            AutoDismiss = true,
            PreferedWidth = PopupData.ExtraSmallSize.x,
            PreferedHeight = 410f,
            TopData = new PopupTopData_Generic
            {
                Title = Localisation.GetText("BlockUserTitle"),
            },
            BodyData = new PopupBodyData_Message
            {
                Text = message.Text,
                ProcessedText = message,
            },
            OnDeviceBackPressedEvent = ConfirmButton,
        };

        bottomData.ButtonDataList.Insert(0,
            new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.Cancel.Localise(),
                PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline, cancelAction));
        popupData.OnDeviceBackPressedEvent = cancelAction;
        popupData.BottomData = bottomData;
        PopupController.Show(popupData);

        return;

        void ConfirmButton()
        {
            // BlockedUser is set before the server answers and is put back to false on failure,
            // after the error message is shown; completeAction then receives the success flag.
            stateData.BlockedUser = true;
            UIManager.PushSpinner("BlockUser");
            FriendsManager.BlockUser(stateData.Data.ReportedUser, response =>
            {
                UIManager.PopSpinner("BlockUser");
                if (response != FriendsManager.UIResponseState.Success)
                {
                    PopupController.ShowMessage(PopupDataFactory.eButtonType.Continue, Localisation.GetText("ActionNotCompleteTitle"), Localisation.GetText("ActionNotCompleteMessage"));
                    stateData.BlockedUser = false;
                }

                completeAction?.AttemptInvoke(response == FriendsManager.UIResponseState.Success);
            });
            // attemptAction runs as soon as the request is sent, before the response arrives.
            attemptAction?.AttemptInvoke();
        }
    }

    #region Navigation

    private void ShowDuplicate()
    {
        // Block status is read again so the duplicate panel reflects any block made since
        // AttachData.
        StateData.BlockedUser = FriendsManager.IsBlocked(StateData.Data.ReportedUser.SouqaID);
        m_StateMachine.Push<State_UserReportingDuplicate>(StateData);
    }

    private void ShowQuestions()
    {
        // Earlier answers are cleared before the questions step, so going back and forward again
        // does not count the same answers twice in GenerateAnswerScore.
        StateData.AnsweredList.Clear();
        
        if (StateData.ReportData.HasQuestions)
        {
            m_StateMachine.Push<State_UserReportingQuestions>(StateData);    
        }
        else
        {
            ShowDetailPanel();
        }
    }

    /// <summary>
    /// Pushes no state itself: it sets State to Popup and calls OnContinue, whose Popup case pushes
    /// the completed step, which takes its text from the "loca" entry of PopupData.
    /// </summary>
    private void ShowPopupMessage(Dictionary<string, object> popupData)
    {
        StateData.State = eState.Popup;
        StateData.PopupData = popupData;
        StateData.OnContinue?.AttemptInvoke();
    }

    private void ShowAvacraftOptions()
    {
        // The item step appears only when the ReportData enables it and the report has items;
        // otherwise the flow falls through to questions, then details, then submit, and each of
        // these is skipped when it is not needed.
        if (StateData.ReportData.EnableAvacraftCheck && StateData.Data.HasAvacraftItems)
        {
            m_StateMachine.Push<State_UserReportingAvacraft>(StateData);
        }
        else
        {
            ShowQuestions();
        }
    }
    
    /// <summary>
    /// force shows details even when ReportData disables them; the Front case with no reports uses
    /// it, and there ReportData may still be null.
    /// </summary>
    private void ShowDetailPanel(bool force = false)
    {
        if (force || StateData.ReportData.EnableDetailPanel)
        {
            m_StateMachine.Push<State_UserReportingDetails>(StateData);
        }
        else
        {
            ShowSubmitPanel();
        }
    }

    private void ShowSubmitPanel() => m_StateMachine.Push<State_UserReportingSubmit>(StateData);

    #endregion

    #region Button Actions

    private void OnExitAction()
    {
        // PopExact removes this state together with every child in its nested machine.
        m_OwningManager.PopExact<State_UserReporting>(null);
    }

    private void OnContinueAction()
    {
        switch (StateData.State)
        {
            case eState.Types:
                m_StateMachine.Push<State_UserReportingFront>(StateData);
                break;
            case eState.Front:
                // With exactly one report it is picked automatically and handled as if chosen on
                // the reasons step; with several the list is shown; with none the flow jumps
                // straight to forced details.
                if (StateData.Data.Manager.Reports != null && StateData.Data.Manager.Reports.Count > 0)
                {
                    if (StateData.Data.Manager.Reports.Count == 1)
                    {
                        StateData.ReportData = StateData.Data.Manager.Reports[0];
                        goto case eState.Reasons;
                    }
                    m_StateMachine.Push<State_UserReportingReasons>(StateData);
                }
                else
                {
                    ShowDetailPanel(true);
                }
                break;
            case eState.Reasons:
                // A missing choice ends the flow. Otherwise the chosen ReportData is reset, and
                // then help, the server check, a popup message or the item options are tried in
                // that order.
                if (StateData.ReportData == null)
                {
                    OnExitAction();
                    break;
                }
                    
                StateData.ReportData.Reset();

                if (StateData.ReportData.EnableHelpshift)
                {
                    Services.HelpshiftHandler.ShowHelp(HelpshiftHandler.EntryPoints.UserReporting);
                    OnExitAction();
                }
                else if (StateData.ReportData.EnableUserReportCheck)
                {
                    SubmitReportCheck().Forget();
                }
                else if (StateData.ReportData.PopupMessageData != null && StateData.ReportData.PopupMessageData.Count > 0)
                {
                    ShowPopupMessage(StateData.ReportData.PopupMessageData);
                }
                else
                {
                    ShowAvacraftOptions();
                }
                break;
            case eState.Duplicate:
                ShowAvacraftOptions();
                break;
            case eState.AvacraftItems:
                ShowQuestions();
                break;
            case eState.Questions:
                ShowDetailPanel();
                break;
            case eState.Details:
                ShowSubmitPanel();
                break;
            case eState.Submit:
            case eState.Submitting:
                // Submit only advances once Completed has been set; before that, continue does
                // nothing.
                if (StateData.Completed)
                {
                    m_StateMachine.Push<State_UserReportingCompleted>(StateData);
                }
                break;
            case eState.Popup:
                // Without popup data the flow simply ends; with it, the completed step shows the
                // popup's text.
                if (StateData.PopupData == null)
                {
                    OnExitAction();
                }
                else
                {
                    m_StateMachine.Push<State_UserReportingCompleted>(StateData);
                }
                break;
        }
    }
    
    private void OnBackAction()
    {
        // Back pops the current child, and on the last remaining child it pops this whole state.
        if (m_StateMachine.StateCount > 1)
        {
            m_StateMachine.Pop();
        }
        else
        {
            m_OwningManager.Pop();
        }
    }

    #endregion
}
