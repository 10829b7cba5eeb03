/*
 * Front menu of the fashion feature: it shows star power and, every time it is enabled, sets the
 * contest, voting and results buttons from each phase's dates. For each phase, an open phase
 * enables the button, a closed phase with an upcoming date hands that date to the button, and a
 * closed phase with no date disables it. When there are no contests, all three buttons are
 * disabled. A click on a locked contest or voting button shows a notice with the time left until
 * the button's stored date, instead of firing the action. Enabling also shows the fashion menu
 * on-demand placement.
 */
namespace GARRAREX.UI.Panels
{
    using System;
    using Fashion;
    using Utils.Extensions;
    using Components;

    public class Panel_FashionFront : Panel
    {
        #region - Variables

        #region Singleton Variables
        #endregion

        #region Actions
        // Declare any relevant Actions
        public Action OnExitAction;
        public Action OnCompetitionAction;
        public Action OnLeaderboardAction;
        public Action OnVotingAction;
        public Action OnStarPowerAction;
        #endregion

        #region Private Variables
        
        #region Button variables
        [UnityEngine.SerializeField]
        GARRAREXTextMeshProUGUI m_TxtStarPower;
        [UnityEngine.SerializeField]
        Button_FashionFront m_ButtonContest;
        [UnityEngine.SerializeField]
        Button_FashionFront m_ButtonVoting;
        [UnityEngine.SerializeField]
        Button_FashionFront m_ButtonResults;
        #endregion

        #endregion
        #endregion

        #region - Methods

        #region Unity Functions

        public override bool IsFullScreen => true;

        void OnEnable()
        {
            // Refreshed on every enable, so star power changes made while the panel was hidden
            // show when it reopens.
            m_TxtStarPower.text = Brivator.Localisation.ConvertNumber(Services.FashionManager.StarPower);
            if (Services.FashionManager.HasContests)
            {
                // Callbacks are wired only when contests exist. Otherwise the buttons are just
                // disabled below.
                m_ButtonContest.OnButtonAction = OnButtonCompetitionClicked;
                m_ButtonVoting.OnButtonAction = OnButtonVotingClicked;
                m_ButtonResults.OnButtonAction = OnButtonLeaderboardClicked;

                EventDate eventDate = null;
                if (Services.FashionManager.Available(Contests.ContestGroup.DateType.Submit))
                {
                    m_ButtonContest.EnableButton();
                }
                else
                {
                    eventDate = Services.FashionManager.Upcoming(Contests.ContestGroup.DateType.Submit);
                    if (eventDate != null)
                    {
                        // The button keeps this date, and the click handlers later read it through
                        // GetEventDate to show the time left.
                        m_ButtonContest.Init(eventDate);
                    }
                    else
                    {
                        m_ButtonContest.DisableButton();
                    }
                }
                if (Services.FashionManager.Available(Contests.ContestGroup.DateType.Voting))
                {
                    m_ButtonVoting.EnableButton();
                }
                else
                {
                    eventDate = Services.FashionManager.Upcoming(Contests.ContestGroup.DateType.Voting);
                    if (eventDate != null)
                    {
                        m_ButtonVoting.Init(eventDate);
                    }
                    else
                    {
                        m_ButtonVoting.DisableButton();
                    }
                }
                if (Services.FashionManager.Available(Contests.ContestGroup.DateType.Results))
                {
                    m_ButtonResults.EnableButton();
                    // The reward alert is updated only when the results phase is open.
                    m_ButtonResults.ToggleAlert(Services.FashionManager.ContestRewardWaiting());
                }
                else
                {
                    eventDate = Services.FashionManager.Upcoming(Contests.ContestGroup.DateType.Results);
                    if (eventDate != null)
                    {
                        m_ButtonResults.Init(eventDate);
                    }
                    else
                    {
                        m_ButtonResults.DisableButton();
                    }
                }
            }
            else
            {
                m_ButtonContest.DisableButton();
                m_ButtonVoting.DisableButton();
                m_ButtonResults.DisableButton();
            }
            
            // Runs whether or not there are contests.
            Services.Main.OnDemandManager.ShowPlacement(Brivator.OnDemandManager.ePlacement.FashionContestMenu);
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// The lock state comes from the button's setup in OnEnable or DisableVotingButton. The
        /// notice fills "&lt;TIME&gt;" with the time left until the stored date.
        /// </summary>
        void OnButtonCompetitionClicked()
        {
            if (!m_ButtonContest.IsLocked)
            {
                OnCompetitionAction.AttemptInvoke();
            }
            else
            {
                Services.NUXManager.OpenNUX(new string[] { LocalisationKeys.FashionWarningNoContestAvailable.LocaliseWithReplacement("<TIME>", Services.FashionManager.GetTime(m_ButtonContest.GetEventDate.TimeLeft())) });
            }
        }

        void OnButtonVotingClicked()
        {
            if (!m_ButtonVoting.IsLocked)
            {
                OnVotingAction.AttemptInvoke();
            }
            else
            {
                Services.NUXManager.OpenNUX(new string[] { LocalisationKeys.FashionWarningNoVotesAvailable.LocaliseWithReplacement("<TIME>", Services.FashionManager.GetTime(m_ButtonVoting.GetEventDate.TimeLeft())) });
            }
        }

        /// <summary>
        /// Unlike the contest and voting handlers, this forwards without checking a lock.
        /// </summary>
        void OnButtonLeaderboardClicked()
        {
            OnLeaderboardAction.AttemptInvoke();
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Re-initialises the voting button from the next voting date rather than simply disabling
        /// it, and shows the no-votes notice at once if that leaves the button locked.
        /// </summary>
        public void DisableVotingButton()
        {
            m_ButtonVoting.Init(Services.FashionManager.Upcoming(Contests.ContestGroup.DateType.Voting));
            if (m_ButtonVoting.IsLocked)
            {
                Services.NUXManager.OpenNUX(new string[] { LocalisationKeys.FashionWarningNoVotesAvailable.LocaliseWithReplacement("<TIME>", Services.FashionManager.GetTime(m_ButtonVoting.GetEventDate.TimeLeft())) });
            }
        }
        public void OnButtonExitClicked()
        {
            OnExitAction.AttemptInvoke();
        }
        /// <summary>
        /// Shows the two-page help notice directly; no action is fired.
        /// </summary>
        public void OnButtonInfoClicked()
        {
            Services.NUXManager.OpenNUX(new string[] { Brivator.Localisation.GetText("NUX2_Fashion_Front_01"), Brivator.Localisation.GetText("NUX2_Fashion_Front_02") });
        }
        public void OnBtnStarPower()
        {
            OnStarPowerAction.AttemptInvoke();
        }
        #endregion
        #endregion
    }
}
