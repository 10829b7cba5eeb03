/*
 * Shows the result of a fashion contest entry: the contest title and tier styling, a score that
 * counts up while stars fill in, a rank countdown, and reward items, and then allows the player to
 * continue. SetupPanel drives the sequence. It styles the title, then starts
 * AnimateScoreCoroutine, which waits for the preview image load, counts the score, runs SetupRank,
 * builds reward items through EvaluateReward and GenerateBonus, and pops them in one by one.
 * m_AnimationComplete is shared state that keeps OnContinueClicked from raising OnCollectedAction
 * until that sequence ends, whether it is called from the button or from the back handler. Reset
 * clears the stars and reward items so the panel can be shown again.
 */
using Cysharp.Text;
using DG.Tweening;
using Brivator;
using GARRAREX.Contests;
using GARRAREX.Fashion;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_FashionLeaderboardReward : Panel
    {
        /// <summary>
        /// Raised by OnContinueClicked, and only after the score, rank and reward animation has
        /// finished.
        /// </summary>
        public System.Action OnCollectedAction;

        [SerializeField] GameObject m_PanelGo;

        [Header("Title")]
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtContestTitle;
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtTier;
        [SerializeField] Image m_ImgTier;
        [SerializeField] Image[] m_ImgBars;
        [SerializeField] Sprite[] m_SpriteTierList;
        [SerializeField] Sprite[] m_SpriteCrownList;
        [SerializeField] Sprite[] m_SpriteCardList;

        [Header("Star Power")]
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtScore;
        [SerializeField] List<Animator> m_StarAnimatorList;

        [Header("Rank")]
        [SerializeField] GameObject m_RankGo;
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtRank;

        [Header("Rewards")]
        [SerializeField] GameObject m_ItemPrefab;
        [SerializeField] Transform m_RewardGrid;
        [SerializeField] Sprite[] m_RewardIcons;

        [Header("Contest Image")]
        [SerializeField] Transform m_PreviewTransform;
        [SerializeField] GameObject m_PreviewLoadingGo;
        [SerializeField] RawImage m_ContestImage;
        [SerializeField] Sprite m_BorderSprite;
        [SerializeField] Image m_BorderFrame;
        [SerializeField] Image m_CrownImage;

        [Header("Continue Button")]
        [SerializeField] GameObject m_BtnContinue;

        /// <summary>
        /// Set false at the start of AnimateScoreCoroutine and true only as its last step;
        /// OnContinueClicked does nothing while it is false.
        /// </summary>
        bool m_AnimationComplete;
        /// <summary>
        /// Handshake between AnimatePreviewImageCoroutine and LoadTextureCallback: false while a
        /// download is pending, true once it ends or when no download was started.
        /// </summary>
        bool m_PreviewLoaded;

        /// <summary>
        /// Holds the downloaded entry image. RemoveResultTexture disposes its texture and nulls it,
        /// so a null value after loading means the no-image look is shown.
        /// </summary>
        WebPImage m_WebPImage;
        Contest m_Contest;

        /// <summary>
        /// Reward items created by GenerateBonus and kept so Reset can destroy them; the list is
        /// created on the first bonus.
        /// </summary>
        List<GameObject> m_BonusList;

        protected override void Awake()
        {
            base.Awake();

            // The particle effect is parented to this panel under a key that OnDestroy uses to
            // remove it.
            ParticleManager.Spawn("BaseParticle", "Fashion/BackgroundStars", this.transform);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            ParticleManager.Remove("BaseParticle");
            // Releases the downloaded texture along with the panel.
            RemoveResultTexture();
        }

        public void SetupPanel(Contest contest, float score, int rank)
        {
            m_Contest = contest;

            SetTitle(contest);

            // The coroutine loads the preview, counts the score, shows the rank and then the
            // rewards, in that order.
            StartCoroutine(AnimateScoreCoroutine(contest.RewardData, score, rank));

            // The back button is routed to OnContinueClicked, so it is ignored until the animation
            // completes, just like the button.
            Services.ApplicationBackHandler.RegisterBackDelegate(this.gameObject, OnContinueClicked, true);
        }

        public void OnContinueClicked()
        {
            if (m_AnimationComplete)
            {
                // Deregistering before invoking keeps the back handler from firing again for this
                // panel.
                Services.ApplicationBackHandler.DeregisterBackDelegate(this.gameObject, false);

                OnCollectedAction.AttemptInvoke();
            }
        }

        public void DisablePanel()
        {
            m_PanelGo.SetActive(false);
        }

        /// <summary>
        /// Hides the rank and continue button and returns every star to hidden with a full fill;
        /// the rank text and title are left as they are.
        /// </summary>
        public void Reset()
        {
            m_RankGo.gameObject.SetActive(false);
            m_BtnContinue.SetActive(false);
            m_TxtScore.text = string.Empty;

            for (int i = 0; i < m_StarAnimatorList.Count; i++)
            {
                m_StarAnimatorList[i].gameObject.SetActive(false);
                m_StarAnimatorList[i].enabled = false;
                // Fill goes back to 1 because the last star in AnimateScoreCoroutine can be left
                // with a fractional fill.
                m_StarAnimatorList[i].GetComponent<Image>().fillAmount = 1.0f;
            }

            if (m_BonusList != null && m_BonusList.Count > 0)
            {
                for (int i = 0; i < m_BonusList.Count; i++)
                {
                    Destroy(m_BonusList[i]);
                }
                m_BonusList.Clear();
            }
        }

        void SetTitle(Contest contest)
        {
            m_TxtContestTitle.text = contest.Title;

            Color colour = Color.white;

            // Each level takes index 0, 1 or 2 from the tier, card and crown sprite arrays, so
            // those arrays must list the levels in that order. A level not in the switch keeps the
            // previous tier text and image and leaves the bars white.
            switch (contest.ContestLevel)
            {
                case eContestLevel.Bronze:
                    {
                        m_TxtTier.text = Localisation.GetText("Fashion_Bronze");
                        m_ImgTier.gameObject.SetActive(true);
                        m_ImgTier.overrideSprite = m_SpriteTierList[0];
                        colour = new Color32(152, 80, 33, 255);
                        m_BorderFrame.sprite = m_SpriteCardList[0];
                        m_CrownImage.sprite = m_SpriteCrownList[0];
                        break;
                    }
                case eContestLevel.Silver:
                    {
                        m_TxtTier.text = Localisation.GetText("Fashion_Silver");
                        m_ImgTier.gameObject.SetActive(true);
                        m_ImgTier.overrideSprite = m_SpriteTierList[1];
                        colour = new Color32(128, 135, 137, 255);
                        m_BorderFrame.sprite = m_SpriteCardList[1];
                        m_CrownImage.sprite = m_SpriteCrownList[1];
                        break;
                    }
                case eContestLevel.Gold:
                    {
                        m_TxtTier.text = Localisation.GetText("Fashion_Gold");
                        m_ImgTier.gameObject.SetActive(true);
                        m_ImgTier.overrideSprite = m_SpriteTierList[2];
                        colour = new Color32(201, 164, 64, 255);
                        m_BorderFrame.sprite = m_SpriteCardList[2];
                        m_CrownImage.sprite = m_SpriteCrownList[2];
                        break;
                    }
            }

            for (int i = 0; i < m_ImgBars.Length; i++)
            {
                m_ImgBars[i].color = colour;
            }
        }

        IEnumerator AnimateScoreCoroutine(ContestReward reward, float finalScore, int userRank)
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.FashionParticleTwinkle);

            m_RankGo.SetActive(false);
            m_BtnContinue.SetActive(false);
            m_AnimationComplete = false;

            // The preview load and flip finish before the score starts counting.
            yield return AnimatePreviewImageCoroutine();

            float currentScore = 0f;
            int index = 0;
            Image imageFill = null;
            bool useMultiplier = true;
            float basePitch = 1f;
            // Raises the displayed score each fixed step until it reaches finalScore, clamped so
            // it never overshoots, revealing one star per whole point passed.
            while (currentScore < finalScore)
            {
                // The score rises at 4 per second through the whole stars, then slows to 0.75 per
                // second once the last partial star starts filling.
                currentScore += Time.deltaTime * (useMultiplier ? 4f : 0.75f);

                if (currentScore > finalScore)
                {
                    currentScore = finalScore;
                }

                m_TxtScore.text = ZString.Format("{0}", currentScore.ToString("0.00"));

                // A whole star is revealed when the score passes its index and finalScore goes
                // beyond the next whole number. With finalScore 3.4, stars 0, 1 and 2 appear as
                // the count passes 0, 1 and 2, and star 3 is left for the partial branch.
                if (currentScore > index && finalScore > index + 1)
                {
                    m_StarAnimatorList[index].gameObject.SetActive(true);
                    m_StarAnimatorList[index].enabled = true;
                    Services.SFXManager.PlaySound(SFXManager.eButtonType.FashionStarReveal, 1.0f, basePitch + (0.05f * index));
                    index++;
                }
                else if (currentScore > index && currentScore < index + 1)
                {
                    // Partial star: its animator is disabled so the fill can be set directly to
                    // the fraction past the index; with 3.4 the fill of star 3 ends at 0.4.
                    useMultiplier = false;

                    if (imageFill == null)
                    {
                        m_StarAnimatorList[index].enabled = false;
                        m_StarAnimatorList[index].gameObject.SetActive(true);
                        imageFill = m_StarAnimatorList[index].GetComponent<Image>();
                    }

                    if (imageFill != null)
                    {
                        imageFill.fillAmount = currentScore - index;
                    }
                }

                yield return new WaitForFixedUpdate();
            }

            // The rank countdown runs to completion before any rewards are built.
            yield return SetupRank(userRank);

            // The extra pause applies only when a rank was shown.
            if (m_RankGo.activeInHierarchy)
            {
                yield return new WaitForSeconds(0.25f);
            }

            EvaluateReward(reward);

            // Items were created at scale zero; each one scales up with a sound, 0.25 s apart.
            if (m_BonusList != null && m_BonusList.Count > 0)
            {
                for (int i = 0; i < m_BonusList.Count; i++)
                {
                    m_BonusList[i].transform.DOScale(1.0f, 0.25f);
                    Services.SFXManager.PlaySound(SFXManager.eButtonType.PurchaseSuccess);
                    yield return new WaitForSeconds(0.25f);
                }
            }

            if (m_RewardGrid.childCount > 0)
            {
                yield return new WaitForSeconds(0.25f);
            }

            // Only now can OnContinueClicked raise OnCollectedAction.
            m_BtnContinue.SetActive(true);
            m_AnimationComplete = true;
        }

        IEnumerator AnimatePreviewImageCoroutine()
        {
            RemoveResultTexture();
            // Set true first so that when LoadResultTexture starts no download, the WaitUntil
            // passes at once.
            m_PreviewLoaded = true;
            LoadResultTexture(m_Contest.UserEntry);
            yield return new WaitUntil(() => { return m_PreviewLoaded; });

            // Non-null here only after a successful load, because a failed load clears it in
            // LoadTextureCallback.
            if (m_WebPImage != null)
            {
                // Flip effect: the preview is squeezed to zero width, swapped to the entry image
                // with the border sprite and the crown hidden, then widened back.
                m_PreviewTransform.DOScaleX(0.0f, 0.25f);
                yield return new WaitForSeconds(0.25f);

                m_ContestImage.texture = m_WebPImage.Texture;
                m_ContestImage.enabled = true;
                m_BorderFrame.overrideSprite = m_BorderSprite;
                m_BorderFrame.pixelsPerUnitMultiplier = 1;
                m_CrownImage.gameObject.SetActive(false);

                m_PreviewTransform.DOScaleX(1.0f, 0.25f);
            }
            else
            {
                // No image: plain frame with the crown shown.
                m_BorderFrame.overrideSprite = null;
                m_BorderFrame.pixelsPerUnitMultiplier = 0.45f;
                m_CrownImage.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Restores the no-image frame and crown and disposes any loaded texture. It is called
        /// before each load, on a failed load and on destroy.
        /// </summary>
        void RemoveResultTexture()
        {
            m_BorderFrame.overrideSprite = null;
            m_BorderFrame.pixelsPerUnitMultiplier = 0.45f;
            m_CrownImage.gameObject.SetActive(true);

            if (m_WebPImage != null)
            {
                m_WebPImage.DisposeTexture();
                m_WebPImage = null;
                m_ContestImage.texture = null;
                m_ContestImage.enabled = false;
            }
        }

        void LoadResultTexture(LeaderboardEntry entry)
        {
            // A download starts only for an entry with an image id; otherwise m_PreviewLoaded
            // keeps the value set by the caller.
            if (entry != null && !string.IsNullOrEmpty(entry.ImageUUID))
            {
                m_PreviewLoaded = false;
                m_PreviewLoadingGo.SetActive(true);
                m_WebPImage = new WebPImage(Globals.ImageContentURL(entry.ImageUUID), false, 2);
                m_WebPImage.Options.SetCustomCache(Services.FashionManager.CACHE_NAME);
                m_WebPImage.LoadImage(LoadTextureCallback);
            }
        }

        void LoadTextureCallback(bool success, WebPImage image)
        {
            // On failure the image is disposed and cleared so the coroutine takes the no-image
            // branch. In either case the wait is released and the loading indicator is hidden.
            if (!success)
            {
                RemoveResultTexture();
            }
            m_PreviewLoaded = true;
            m_PreviewLoadingGo.SetActive(false);
        }

        void EvaluateReward(ContestReward reward)
        {
            // Nothing is shown unless HasBalance is true; FXP is checked only then. The call order
            // sets the grid order: FXP, coins, gems, build tokens, super build tokens. Zero counts
            // are skipped.
            if (reward != null && reward.HasBalance)
            {
                if (reward.HasFXP)
                {
                    GenerateBonus(FashionManager.eBonusType.FXP, reward.FXP);
                }
                Balance balance = reward.Balance;
                if (balance.Coins > 0)
                {
                    GenerateBonus(FashionManager.eBonusType.Coins, balance.Coins);
                }
                if (balance.Gems > 0)
                {
                    GenerateBonus(FashionManager.eBonusType.Gems, balance.Gems);
                }
                if (balance.BuildMachineNormal > 0)
                {
                    GenerateBonus(FashionManager.eBonusType.BuildTokens, balance.BuildMachineNormal);
                }
                if (balance.BuildMachineSuper > 0)
                {
                    GenerateBonus(FashionManager.eBonusType.SuperBuildTokens, balance.BuildMachineSuper);
                }
            }
        }

        void GenerateBonus(FashionManager.eBonusType bonusType, int value)
        {
            GameObject itemGo = Instantiate(m_ItemPrefab, m_RewardGrid);
            if (m_BonusList == null)
            {
                m_BonusList = new List<GameObject>() { itemGo };
            }
            else
            {
                m_BonusList.Add(itemGo);
            }
            itemGo.SetActive(true);
            // Starts at zero scale so AnimateScoreCoroutine can pop it in.
            itemGo.transform.localScale = Vector3.zero;

            Vector3 position = itemGo.transform.localPosition;
            // Depth is flattened to 0 so the item sits in the grid's plane.
            position.z = 0;
            itemGo.transform.localPosition = position;

            Image icon = itemGo.GetComponentOfChild<Image>("Background/Icon");
            if (icon != null)
            {
                // The enum value indexes m_RewardIcons, so the icon array must follow the enum
                // order.
                icon.sprite = m_RewardIcons[(int)bonusType];
            }

            GARRAREXTextMeshProUGUI txtBonus = itemGo.GetComponentOfChild<GARRAREXTextMeshProUGUI>("Txt_Title");
            if (txtBonus != null)
            {
                txtBonus.text = value.ToString();
            }
        }

        IEnumerator SetupRank(int userRank)
        {
            // A rank of -1 means no rank: the rank object stays hidden and the pause after it in
            // AnimateScoreCoroutine is skipped.
            if (userRank != -1)
            {
                m_RankGo.gameObject.SetActive(true);
                m_RankGo.transform.localScale = Vector3.zero;
                m_RankGo.transform.DOScale(1.0f, 0.25f);

                // Counts down from ten above the rank: for userRank 5 it shows 14 down to 5, ten
                // steps 0.1 s apart, about one second in all.
                int startRank = userRank + 10;
                while (startRank > userRank)
                {
                    m_TxtRank.text = Services.FashionManager.GetRankText(--startRank);
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }
    }
}
