/*
 * Runs the two-card vote screen. Both vote cards load, and they are shown only when both report
 * ready. The first tap records the choice, plays a sound and reports it through OnVoteAction.
 * SetupScore then reveals the scores, emits a burst over the chosen card when it counts as the
 * winner, and animates the bonus fill. After a fixed wait it reports through OnScoreAction. Each
 * round expects SetContestDetails, Setup, a vote or skip, then SetupScore, and m_SelectedEntryID
 * and m_FillAmount carry state between these calls.
 */
using System;
using System.Collections;
using DG.Tweening;
using GARRAREX.Contests;
using GARRAREX.UI.Components;
using GARRAREX.UI.Fashion;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_FashionVotingDetails : Panel
    {
        public Action OnExitAction;
        public Action OnBackAction;
        public Action OnInfoAction;
        public Action<ContestEntry, ContestEntry> OnSkipAction;
        public Action<ContestEntry, ContestEntry> OnVoteAction; //Selected, Other entry
        public Action<bool> OnScoreAction;
        
        [SerializeField] private GARRAREXButton m_BtnBonus;
        [SerializeField] private GARRAREXButton m_BtnSkip;
        
        [SerializeField] private Image m_BonusFill;

        [SerializeField] private Image m_ImageTier;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTier;
        [SerializeField] private Sprite[] m_SpriteTierList;
        [SerializeField] private Sprite[] m_SpriteCrownList;
        [SerializeField] private Sprite[] m_SpriteCardList;

        [SerializeField] private GARRAREXTextMeshProUGUI m_ContestText;

        [SerializeField] private Button_FashionVote m_ContestantA;
        [SerializeField] private Button_FashionVote m_ContestantB;

        private RectTransform m_OnScreenParticleFX;

        private ContestEntry m_EntryA;
        private ContestEntry m_EntryB;
        /// <summary>
        /// Holds the bonus fill level between rounds. AnimateFill starts from it and stores the
        /// target it reaches, so the next round continues from there unless Setup is called with
        /// forceScore.
        /// </summary>
        private float m_FillAmount;
        /// <summary>
        /// Zero means no vote yet this round. Setup resets it, and OnVoteClicked accepts a tap only
        /// while it is zero.
        /// </summary>
        private long m_SelectedEntryID;

        private const float FILL_TIME_SECONDS = 2f;

        /// <summary>
        /// Counts consecutive rounds in which the two cards were not both ready. Only a successful
        /// load resets it.
        /// </summary>
        private int m_FailLoadImageCount;
        private const int MAX_FAILED_LOAD_COUNT = 3;

        private ParticleSystem m_ParticleSelect;
        protected override void Awake()
        {
            base.Awake();

            m_BtnBonus.interactable = false;
            m_BtnSkip.interactable = false;

            // Spawned once and stopped so it stays idle until SetupScore emits a burst. OnDestroy
            // removes it by the same "VoteSelection" key.
            m_ParticleSelect = ParticleManager.Spawn("VoteSelection", "Fashion/VoteSelection", transform).GetComponent<ParticleSystem>();
            m_ParticleSelect.Stop();
            
            // Moving A and then B to the end draws both cards over the particle child spawned
            // above, with B on top.
            m_ContestantA.transform.SetAsLastSibling();
            m_ContestantB.transform.SetAsLastSibling();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ParticleManager.Remove("VoteSelection");
        }

        public void SetContestDetails(Contest contest)
        {
            m_ContestText.text = contest.Title;
            // Tier indexes all three sprite arrays, so each needs at least three entries. A level
            // other than Bronze, Silver or Gold keeps index 0 and leaves the tier text unchanged.
            int tier = 0;
            switch (contest.ContestLevel)
            {
                case eContestLevel.Bronze:
                    m_TxtTier.text = Localisation.GetText("Fashion_Bronze");
                    tier = 0;
                    break;
                case eContestLevel.Silver:
                    m_TxtTier.text = Localisation.GetText("Fashion_Silver");
                    tier = 1;
                    break;
                case eContestLevel.Gold:
                    m_TxtTier.text = Localisation.GetText("Fashion_Gold");
                    tier = 2;
                    break;
            }

            m_ImageTier.sprite = m_SpriteTierList[tier];
            
            m_ContestantA.SetCardSprite(m_SpriteCardList[tier], m_SpriteCrownList[tier]);
            m_ContestantB.SetCardSprite(m_SpriteCardList[tier], m_SpriteCrownList[tier]);
        }

        public void Setup(ContestEntry[] entries, bool forceScore)
        {
            // Clearing the selection reopens voting for the new pair.
            m_SelectedEntryID = 0;
            m_BtnBonus.interactable = true;
            // Without forceScore the fill keeps whatever m_FillAmount the previous round's
            // AnimateFill left.
            if (forceScore)
            {
                m_FillAmount = Services.FashionManager.VotingData.Percentage;
                m_BonusFill.fillAmount = m_FillAmount;
            }

            ToggleBonusFill(true);
            
            // Only the first two entries are used, and fewer than two throws.
            m_EntryA = entries[0];
            m_EntryB = entries[1];

            // Both cards get the same load object with OnReadyAction as its callback, and
            // OnReadyAction itself checks that both cards are ready.
            var load = new Utils.Task(2, OnReadyAction);

            m_ContestantA.Setup(m_EntryA, load, OnVoteClicked);
            m_ContestantB.Setup(m_EntryB, load, OnVoteClicked);
        }

        public void HideCards()
        {
            m_ContestantA.HideCard();
            m_ContestantB.HideCard();

            ToggleBonusFill(false);
        }

        private void ToggleBonusFill(bool activate)
        {
            // The bonus button shows only when activation is asked for and bonus data exists and
            // reports a bonus available.
            bool bonusActive = Services.FashionManager.VoteBonusData != null && Services.FashionManager.VoteBonusData.IsBonusAvailable();
            m_BtnBonus.gameObject.SetActive(activate && bonusActive);
        }

        public void SetupScore(bool voteSkipped)
        {
            m_BtnBonus.interactable = false;
            m_BtnSkip.interactable = false;
            
            // Both animations run even after a skip. With no selection, neither card is marked as
            // chosen and the fill trail gets no card position.
            StartCoroutine(AnimateScores());
            StartCoroutine(AnimateFill());

            if (voteSkipped)
            {
                return;
            }

            Transform winner = null;
            Services.Configuration.GetValue("FashionContest", out ConfigurationClasses.FashionContest contestPlayerData);

            // With AlternativeVote the chosen card always gets the burst, and any ID other than
            // A's, zero included, goes to B. Otherwise the chosen card gets it only if its score
            // is at least the other's, so a tie rewards the pick and a lower pick emits nothing.
            if (contestPlayerData.fashionData.AlternativeVote)
            {
                winner = m_SelectedEntryID == m_EntryA.EntryID ? m_ContestantA.transform : m_ContestantB.transform;
            }
            else
            {
                if (m_SelectedEntryID == m_EntryA.EntryID && m_EntryA.Score >= m_EntryB.Score)
                {
                    winner = m_ContestantA.transform;
                }

                if (m_SelectedEntryID == m_EntryB.EntryID && m_EntryB.Score >= m_EntryA.Score)
                {
                    winner = m_ContestantB.transform;
                }
            }

            if (winner != null)
            {
                // Moved last so the burst draws above the cards that Awake put on top.
                m_ParticleSelect.transform.SetAsLastSibling();
                m_ParticleSelect.transform.position = winner.position;
                m_ParticleSelect.transform.localRotation = Quaternion.identity;
                m_ParticleSelect.Emit(30);
            }
        }

        /// <summary>
        /// Gives LOSE whenever AlternativeVote is on. Otherwise it compares A with B: scores 5 and
        /// 3 give WIN, 3 and 3 give DRAW, 3 and 5 give LOSE.
        /// </summary>
        private Button_FashionVote.eVoteType CompareScores(ContestEntry entryA, ContestEntry entryB)
        {
            Services.Configuration.GetValue("FashionContest", out ConfigurationClasses.FashionContest contestPlayerData);

            if (contestPlayerData.fashionData.AlternativeVote)
            {
                return Button_FashionVote.eVoteType.LOSE;
            }

            if (entryA.Score == entryB.Score)
            {
                return Button_FashionVote.eVoteType.DRAW;
            }

            if (entryA.Score > entryB.Score)
            {
                return Button_FashionVote.eVoteType.WIN;
            }

            return Button_FashionVote.eVoteType.LOSE;
        }

        private void OnReadyAction()
        {
            // Both cards' flags are checked here rather than trusting the callback alone.
            if (m_ContestantA.IsReady && m_ContestantB.IsReady)
            {
                m_FailLoadImageCount = 0;

                m_ContestantA.ShowCard(null);
                // Only B's callback enables Skip, so skipping opens once that card has been shown.
                m_ContestantB.ShowCard(OnCardReady);
                // If either card still shows its spinner, both do, so the pair looks the same.
                if (m_ContestantA.ShowLoadSpinner || m_ContestantB.ShowLoadSpinner)
                {
                    m_ContestantA.ShowLoadSpinner = true;
                    m_ContestantB.ShowLoadSpinner = true;
                }
            }
            else
            {
                // With the limit of 3, the first and second consecutive failures ask the owner to
                // move on through OnScoreAction. The third shows an error popup whose confirm
                // button goes back.
                m_FailLoadImageCount++;
                
                if (m_FailLoadImageCount < MAX_FAILED_LOAD_COUNT)
                {
                    OnScoreAction.Invoke(false);
                }
                else
                {
                    PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, 
                            string.Empty, Localisation.GetText("Fashion_Error_VotePhotoFailed"), 
                            OnBackClicked);
                }
            }
        }

        private void OnCardReady()
        {
            m_BtnSkip.interactable = true;
        }
        
        #region Actions
        public void OnExitClicked()
        {
            OnExitAction.AttemptInvoke();
        }

        public void OnBackClicked()
        {
            OnBackAction.AttemptInvoke();
        }

        public void OnInfoClicked()
        {
            OnInfoAction.AttemptInvoke();
        }

        public void OnSkipClicked()
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.Accept);
            OnSkipAction.AttemptInvoke(m_EntryA, m_EntryB);
        }

        private void OnVoteClicked(ContestEntry selected)
        {
            // Further taps in the same round are ignored until Setup clears the selection.
            if (m_SelectedEntryID == 0)
            {
                m_SelectedEntryID = selected.EntryID;

                Services.Configuration.GetValue("FashionContest", out ConfigurationClasses.FashionContest contestPlayerData);

                // Follows the same rule as SetupScore's winner choice. With AlternativeVote any
                // pick plays the success sounds; otherwise only a pick scoring at least the
                // other's does, and a lower pick plays the plain accept sound.
                if (contestPlayerData.fashionData.AlternativeVote)
                {
                    Services.SFXManager.PlaySound(SFXManager.eButtonType.PurchaseSuccess);
                    Services.SFXManager.PlaySound(SFXManager.eButtonType.FashionClap);
                }
                else
                {
                    // assume larger score is winner when 'contestPlayerData.fashionData.AlternativeVote == false'
                    if ((m_SelectedEntryID == m_EntryA.EntryID && m_EntryA.Score >= m_EntryB.Score) || (m_SelectedEntryID == m_EntryB.EntryID && m_EntryB.Score >= m_EntryA.Score))
                    {
                        Services.SFXManager.PlaySound(SFXManager.eButtonType.PurchaseSuccess);
                        Services.SFXManager.PlaySound(SFXManager.eButtonType.FashionClap);
                    }
                    else
                    {
                        Services.SFXManager.PlaySound(SFXManager.eButtonType.Accept);
                    }
                }

                // The selected entry is always passed first and the other one second.
                if (m_SelectedEntryID == m_EntryA.EntryID)
                {
                    OnVoteAction.AttemptInvoke(m_EntryA, m_EntryB);
                }
                else
                {
                    OnVoteAction.AttemptInvoke(m_EntryB, m_EntryA);
                }
            }
        }
        #endregion
        
        private IEnumerator AnimateScores()
        {
            // Each card is told whether it was the one chosen.
            m_ContestantA.SetupScore(m_SelectedEntryID == m_EntryA.EntryID);
            m_ContestantB.SetupScore(m_SelectedEntryID == m_EntryB.EntryID);

            // Waits a fixed 2.25 seconds before reporting the score phase done, no matter how long
            // AnimateFill takes.
            yield return new WaitForSeconds(1.50f + 0.75f);

            OnScoreAction.AttemptInvoke(false);
        }

        private IEnumerator AnimateFill()
        {
            var bonusData = Services.FashionManager.VoteBonusData;
            if (bonusData != null && bonusData.IsBonusAvailable())
            {
                // The rate comes from the unclamped target, so any target up to 1 takes
                // FILL_TIME_SECONDS. For example, 0.2 to 0.6 fills at 0.2 per second for 2
                // seconds, while 0.2 to 1.4 fills at 0.6 per second and stops at the clamped 1
                // after about 1.33 seconds.
                float aimAmount = Services.FashionManager.VotingData.Percentage;
                float stepAmount = (aimAmount - m_FillAmount) / FILL_TIME_SECONDS;

                aimAmount = Mathf.Min(1, aimAmount);
                m_BonusFill.fillAmount = m_FillAmount;
                // Nothing animates unless the target is above the current fill. When it is, the
                // raw target is above it too, so stepAmount is positive and the loop ends.
                if (aimAmount > m_BonusFill.fillAmount)
                {
                    // The trail starts at the chosen card's vote anchor and flies to the fill in
                    // half the fill time.
                    m_OnScreenParticleFX = ParticleManager.Spawn("VoteTrail", "Fashion/VoteTrail", transform).GetComponent<RectTransform>();
                    m_OnScreenParticleFX.localScale = Vector3.one;
                    if (m_SelectedEntryID == m_EntryA.EntryID)
                    {
                        m_OnScreenParticleFX.position = m_ContestantA.VoteTransform.position;
                    }
                    if (m_SelectedEntryID == m_EntryB.EntryID)
                    {
                        m_OnScreenParticleFX.position = m_ContestantB.VoteTransform.position;
                    }
                    m_OnScreenParticleFX.DOMove(m_BonusFill.transform.position, FILL_TIME_SECONDS * 0.5f);
                    var bonus = m_BtnBonus.transform.DOScale(1.25f, 0.25f).SetEase(Ease.InSine);
                    // The bonus button pulses to 1.25 scale. It makes eight yoyo loops when
                    // VotingData.BonusAvailable is set, otherwise two after a 0.75 second delay.
                    if (Services.FashionManager.VotingData.BonusAvailable)
                    {
                        bonus.SetLoops(8, LoopType.Yoyo);
                    }
                    else
                    {
                        bonus.SetDelay(0.75f);
                        bonus.SetLoops(2, LoopType.Yoyo);
                    }

                    while (aimAmount > m_BonusFill.fillAmount)
                    {
                        m_BonusFill.fillAmount += Time.deltaTime * stepAmount;

                        // Snaps to the target so the fill does not overshoot, and records it as
                        // the next round's starting level.
                        if (m_BonusFill.fillAmount >= aimAmount)
                        {
                            m_BonusFill.fillAmount = aimAmount;
                            m_FillAmount = aimAmount;
                            break;
                        }

                        yield return null;
                    }
                    
                    // Removes the trail by its key once the fill is done.
                    ParticleManager.Remove("VoteTrail");
                    m_OnScreenParticleFX = null;
                }
            }

            yield return null;
        }
    }
}
