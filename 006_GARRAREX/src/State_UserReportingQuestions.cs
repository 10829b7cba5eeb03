/*
 * Walks the user through a chain of questions for the chosen report reason. Given answers are kept
 * in the shared AnsweredList, and their summed Score is shown on the base panel as a running
 * total. Each answer is appended and the total is checked against that question's threshold. The
 * answer's NextId then decides whether to finish, block the user, switch to an override report,
 * show a popup or load another question. Back removes the last answer and shows its question
 * again, or leaves the step when none remain.
 */
using System.Linq;
using GARRAREX;
using GARRAREX.UserReporting;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Cysharp.Text;
using System;
using System.Collections.Generic;

public class State_UserReportingQuestions : GameState
{
    private Panel_UserReporting_Questions m_Panel;

    private State_UserReporting.ReportStateData StateData { get; set; }

    public State_UserReportingQuestions()
    {
        Id = "State_UserReportingQuestions";
    }

    public override void AttachData(object obj)
    {
        if (obj is State_UserReporting.ReportStateData stateData)
        {
            StateData = stateData;
        }
    }

    protected override void OnEnter()
    {
        StateData.State = State_UserReporting.eState.Questions;

        m_Panel = Services.UIManager.Push<Panel_UserReporting_Questions>(StateData.PanelRelationships, eShowType.SHOW, eLetterboxStyle.NONE, "");
        m_Panel.Action_BtnContinue = OnContinueAction;
        m_Panel.Action_BtnBack = OnBackAction;
        m_Panel.Initialise(StateData.ReportData, StateData.Data.UserName);
    }

    protected override void OnExit()
    {
        StateData.ClearOverrideData();
        Services.UIManager.Pop<Panel_UserReporting_Questions>();
    }

    protected override void OnResume()
    {
        StateData.State = State_UserReporting.eState.Questions;
        // Coming back from a later step discards the last answer, usually the one that moved the
        // flow on, and recomputes the total. Example: answers scoring 2 and 3 total 5; after
        // resume only the 2 remains.
        if (StateData.AnsweredList.Count >= 1)
        {
            var removeIndex = StateData.AnsweredList.Count - 1;
            StateData.AnsweredList.RemoveAt(removeIndex);
            CalculateScore();
        }
        m_Panel.Show();
    }

    protected override void OnSuspend()
    {
        m_Panel.Hide();
    }

    private void OnBackAction()
    {
        // Back first undoes the latest answer and shows the question it answered again. Only an
        // empty list leaves the questions step through OnBack.
        if (StateData.AnsweredList.Count > 0)
        {
            var removeIndex = StateData.AnsweredList.Count - 1;
            var lastQuestion = StateData.AnsweredList[removeIndex].Question;
            StateData.AnsweredList.RemoveAt(removeIndex);
            m_Panel.NextQuestion(lastQuestion);

            CalculateScore();
        }
        else
        {
            StateData.OnBack.AttemptInvoke();
        }
    }

    private void OnContinueAction(ReportBase data)
    {
        // Only ReportResponse answers are handled; anything else is ignored and the current
        // question stays on screen.
        if (data is not ReportResponse reportData)
        {
            return;
        }

        StateData.AnsweredList.Add(reportData);
        int totalScore = CalculateScore();

        // A threshold of 0 or less never escalates. Example: threshold 5, an earlier answer
        // scoring 2 and this one scoring 3 give a total of 5, so the report is escalated and
        // NextId is not followed.
        if (reportData.Question.ReportThreshold > 0 && totalScore >= reportData.Question.ReportThreshold)
        {
            StateData.ReportLevel = ReportData.eReportLevel.escalated;
            StateData.OnContinue.AttemptInvoke();
            return;
        }
        // If this question offers blocking and the reported user is already blocked, the flow
        // moves on instead of asking again.
        if (reportData.Question.BlockUserQuestion && StateData.BlockedUser)
        {
            StateData.OnContinue.AttemptInvoke();
            return;
        }

        // An empty NextId ends the question chain.
        if (string.IsNullOrEmpty(reportData.NextId))
        {
            StateData.OnContinue.AttemptInvoke();
            return;
        }

        // Reserved NextId values trigger actions instead of naming a question. Any other value
        // falls through to the question lookup below.
        switch (reportData.NextId)
        {
            case "block":
                // One callback takes this answer back out of the list and the other exits the
                // flow. When each runs is up to BlockUser.
                State_UserReporting.BlockUser(StateData, null, () =>
                {
                    StateData.AnsweredList.Remove(reportData);
                }, _ =>
                {
                    StateData.OnExit.AttemptInvoke();
                });
                return;

            case "block_continue":
                // Same as "block", except that the second callback continues the flow instead of
                // exiting it.
                State_UserReporting.BlockUser(StateData, null, () =>
                {
                    StateData.AnsweredList.Remove(reportData);
                }, _ =>
                {
                    StateData.OnContinue.AttemptInvoke();
                });
                return;

            case "override":
                // An override answer is not kept in the list. Its Extra must hold non-blank "type"
                // and "behaviour" entries that SetOverrideData accepts; otherwise the flow exits.
                StateData.AnsweredList.Remove(reportData);

                if (reportData.Extra == null)
                {
                    StateData.OnExit.AttemptInvoke();
                    return;
                }

                reportData.Extra.GetValidEntry("type", out string overrideType);
                reportData.Extra.GetValidEntry("behaviour", out string overrideBehaviour);

                if (string.IsNullOrWhiteSpace(overrideType) || string.IsNullOrWhiteSpace(overrideBehaviour))
                {
                    StateData.OnExit.AttemptInvoke();
                    return;
                }

                if (StateData.SetOverrideData(overrideType, overrideBehaviour))
                {
                    StateData.OnContinue.AttemptInvoke();
                    return;
                }

                StateData.OnExit.AttemptInvoke();
                return;

            case "popup":
                // A popup needs a non-empty "loca" entry. The whole Extra is then handed on as
                // PopupData, with the state set to Popup before continuing.
                if (reportData.Extra == null || !reportData.Extra.GetValidEntry("loca", out string popupLoca) || String.IsNullOrEmpty(popupLoca))
                {
                    StateData.OnExit.AttemptInvoke();
                    return;
                }

                StateData.State = State_UserReporting.eState.Popup;
                StateData.PopupData = reportData.Extra;

                StateData.OnContinue.AttemptInvoke();
                return;
        }

        // An unknown id only logs an error and leaves the current question on screen.
        var nextQuestion = StateData.ReportData.GetQuestionViaID(reportData.NextId);

        if (nextQuestion != null)
        {
            m_Panel.NextQuestion(nextQuestion);
        }
        else
        {
            LogService.LogError(ZString.Format("User Reporting : missing question id : {0} in {1}", reportData.NextId, StateData.ReportData.Behaviour));
        }
    }

    private int CalculateScore()
    {
        // A null or empty list resets the displayed score to 0.
        if (StateData.AnsweredList == null || StateData.AnsweredList.Count == 0)
        {
            StateData.PanelBase.SetDeveloperScore(0);
            return 0;
        }

        int total = StateData.AnsweredList.Sum(answer => answer.Score);
        StateData.PanelBase.SetDeveloperScore(total);
        return total;
    }
}
