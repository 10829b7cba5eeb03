/*
 * Shows the featured fashion entry and, each time the panel is enabled, turns the contest, voting
 * and leaderboard buttons on or off by their phase dates. OnEnable takes the featured entry from
 * the fashion manager, shows placeholders, subscribes OnLoadAction and starts loading. As each
 * part arrives, OnLoadAction swaps in the username title, the profile texture or the contest
 * texture. OnDisable unsubscribes, frees the entry's data and clears m_Entry, so the next enable
 * fetches the entry again. Button clicks only fire the matching public actions.
 */
namespace GARRAREX.UI.Panels
{
    using GARRAREX.Fashion;
    using Components;
    using UnityEngine;
    using UnityEngine.UI;
    using Utils.Extensions;
    using RawImage = UnityEngine.UI.RawImage;

    public class Panel_FashionFeatured : Panel
    {
        #region - Variables

        #region Singleton Variables
        #endregion

        #region Actions
        // Declare any relevant Actions
        public System.Action OnExitAction;
        public System.Action OnContestAction;
        public System.Action OnLeaderboardAction;
        public System.Action OnVotingAction;
        public System.Action<FeaturedEntry> OnInspectorAction;
        #endregion

        #region Private Variables

        [SerializeField] RawImage m_ContestImg;
        [SerializeField] RawImage m_ProfileImg;
        [SerializeField] GARRAREXTextMeshProUGUI m_TextTitle;
        [SerializeField] Image m_CardImage;
        [SerializeField] Image m_CardFrameImage;

        [SerializeField] Button m_BtnContest;
        [SerializeField] Button m_BtnVote;
        [SerializeField] Button m_BtnLeaderboard;

        /// <summary>
        /// Set in OnEnable and cleared in OnDisable, so it is null while the panel is disabled.
        /// </summary>
        FeaturedEntry m_Entry;
        #endregion
        #endregion

        #region - Methods

        #region Unity Functions
        // Unity functions like Awake(), Start(), Update(), OnDisable(), OnEnable(), etc. go here...
        private void OnEnable()
        {
            if (m_Entry == null)
            {
                m_Entry = Services.FashionManager._FeaturedEntry;
            }
            if (m_Entry != null)
            {
                // The card sprite stands in on the frame until the contest texture loads, at which
                // point OnLoadAction clears the override.
                m_CardFrameImage.overrideSprite = m_CardImage.sprite;
                // The name shows as "..." until the username load replaces the whole title.
                m_TextTitle.text = LocalisationKeys.FashionFeaturedTitle.LocaliseWithReplacement("<NAME>", "...");
                // Removing before adding keeps a single subscription even if the same entry is
                // reused across enables.
                m_Entry.m_LoadAction -= OnLoadAction;
                m_Entry.m_LoadAction += OnLoadAction;
                m_Entry.LoadData();
            }
            // Shared by the three phase checks below, and each check overwrites it.
            EventDate eventDate = null;
            // Each phase button is switched on here, then off when its phase is closed and the next
            // date is missing or upcoming. It stays on when its phase is open, or when the next
            // date exists and is not upcoming.
            m_BtnContest.interactable = true;
            if (!Services.FashionManager.Available(Contests.ContestGroup.DateType.Submit))
            {
                eventDate = Services.FashionManager.Upcoming(Contests.ContestGroup.DateType.Submit);
                if (eventDate == null || eventDate.Upcoming())
                {
                    m_BtnContest.interactable = false;
                }
            }

            m_BtnVote.interactable = true;
            if (!Services.FashionManager.Available(Contests.ContestGroup.DateType.Voting))
            {
                eventDate = Services.FashionManager.Upcoming(Contests.ContestGroup.DateType.Voting);
                if (eventDate == null || eventDate.Upcoming())
                {
                    m_BtnVote.interactable = false;
                }
            }

            m_BtnLeaderboard.interactable = true;
            if (!Services.FashionManager.Available(Contests.ContestGroup.DateType.Results))
            {
                eventDate = Services.FashionManager.Upcoming(Contests.ContestGroup.DateType.Results);
                if (eventDate == null || eventDate.Upcoming())
                {
                    m_BtnLeaderboard.interactable = false;
                }
            }

            GameObject alert = m_BtnLeaderboard.transform.FindGameObject("Alert");
            if (alert != null)
            {
                // The alert shows only when a reward is waiting and the leaderboard button passed
                // its phase check, so a disabled leaderboard button never shows an alert.
                alert.SetActive(m_BtnLeaderboard.interactable && Services.FashionManager.ContestRewardWaiting());
            }
        }
        private void OnDisable()
        {
            if (m_Entry != null)
            {
                m_Entry.m_LoadAction -= OnLoadAction;
                // This runs after unsubscribing, so no load callback reaches this panel for data
                // that is being freed.
                m_Entry.DestoryData();
                m_Entry = null;
            }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// The entry calls this once per loaded part. Success is checked only for the contest
        /// image, so a failed profile load still assigns whatever ProfileTexture holds.
        /// </summary>
        void OnLoadAction(FeaturedEntry.eLoaded loaded, bool success)
        {
            switch (loaded)
            {
                case FeaturedEntry.eLoaded.Username:
                    // Clears the "<NAME>" replacement, then builds the title with the loaded name,
                    // using ProcessedUsername when it is set and Username otherwise.
                    Brivator.Localisation.RemoveReplacement("<NAME>");
                    GARRAREX.UI.Emoji.ProcessedText text = UI.Data.ProcessedTextFactory.GetProcessedTextWithReplacements(Brivator.Localisation.GetText("Fashion_Featured_Title"), new System.Collections.Generic.KeyValuePair<string, string>("<NAME>", m_Entry.ProcessedUsername ?? m_Entry.Username));
                    m_TextTitle.SetProcessedText(text);
                    break;
                case FeaturedEntry.eLoaded.Profile:
                    m_ProfileImg.texture = m_Entry.ProfileTexture;
                    break;
                case FeaturedEntry.eLoaded.Contest:
                    if (success)
                    {
                        m_ContestImg.texture = m_Entry.ContestTexture;
                        // With the override cleared, the frame shows its own sprite again beside
                        // the contest image. On failure the card placeholder stays.
                        m_CardFrameImage.overrideSprite = null;
                    }
                    break;
            }
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Only changes interactivity, and the next OnEnable recomputes it from the voting dates.
        /// </summary>
        public void DisableVotingButton()
        {
            m_BtnVote.interactable = false;
        }
        /// <summary>
        /// Called via UI selection; Exit button clicked
        /// </summary>
        public void OnExitClicked()
        {
            OnExitAction.AttemptInvoke();
        }

        public void OnContestClicked()
        {
            OnContestAction.AttemptInvoke();
        }

        public void OnLeaderboardClicked()
        {
            OnLeaderboardAction.AttemptInvoke();
        }

        public void OnVotingClicked()
        {
            OnVotingAction.AttemptInvoke();
        }

        /// <summary>
        /// Passes m_Entry as it stands, which is null before the first enable and after any
        /// disable.
        /// </summary>
        public void OnInspectorClicked()
        {
            OnInspectorAction.AttemptInvoke(m_Entry);
        }
        #endregion
        #endregion
    }
}
