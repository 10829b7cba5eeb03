/*
 * Plays a staged reveal for a new-user reward screen, built in this order: Init, AddRewardItem for
 * each reward, CalculateRewardLayoutGroup, the text setters, then StartTween. Each step of the
 * animation starts the next from its OnComplete. The title slides in, then the description fades
 * in. Then the base show callback fires, the continue button fades in, and the coins, then the
 * gems, then the reward items pop in one after another. OnContinuePressed only forwards to
 * OnContinuePressedEvent.
 */
using Cysharp.Text;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.UI.Experimental;
using Brivator;
using static GARRAREX.Services;
using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using static GARRAREX.LocalisationKeys;

namespace GARRAREX.UI.Panels
{
    public class Panel_NewUserReward : Panel 
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtGoodJob;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtDescribtion;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtContinue;
        [SerializeField] private CanvasGroup m_BtnContinue;
        private const float ROTATITON_SPEED = 10.0f;
        private const float BOUNCE_DURATION = 0.33f;
        
        [Header("Coins")]
        [SerializeField] private RectTransform m_RTCoins;
        [SerializeField] private RectTransform m_CoinsGodRay;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtCoins;

        [Header("Rewards")]
        [SerializeField] private RectTransform m_RTRewardsParent;
        [SerializeField] private NewUserRewardItem m_RewardItemPrefab;
        [SerializeField] private GARRAREXLayoutGroup m_RewardLayoutGroup;

        [Header("Gems")]
        [SerializeField] private RectTransform m_RTGems;
        [SerializeField] private RectTransform m_GemsGodRay;
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtGems;

        private List<NewUserRewardItem> m_RewardItems = new List<NewUserRewardItem>();
        private Vector3 m_RotationEnd = new Vector3(0.0f, 0.0f, -360.0f);

        public Action OnTweenShowFinished;
        public Action OnContinuePressedEvent;

        protected override void OnTweenShow(Action finishedCallback)
        {
            // Nothing animates here. The base class's finished callback is only queued, and it
            // fires from OnTextTweenCompleted. So the panel counts as shown only after StartTween
            // has played the title and description tweens.
            OnTweenShowFinished += finishedCallback;
        }

        private void ShowGoodJob()
        {
            // From() makes the title start at the CenterRight x and slide to its laid-out position
            // over 0.5 seconds.
            m_TxtGoodJob.GetComponent<RectTransform>().DOLocalMoveX(GetPositionFromSide(eSide.CenterRight).x, 0.5f).From().OnComplete(() => ShowDescriptionText());
        }

        private void ShowDescriptionText()
        {
            // Fades from the alpha 0 set in Init, so Init must run before this.
            m_TxtDescribtion.DOFade(1.0f, 0.5f).OnComplete(() => { OnTextTweenCompleted(); });
        }

        private void OnTextTweenCompleted()
        {
            // The show is reported before the coins, gems and button start, so those keep
            // animating after the panel counts as shown.
            OnTweenShowFinished.AttemptInvoke();
            ShowCoins();
            ShowContinueButton();
        }

        private void ShowCoins()
        {
            m_RTCoins.gameObject.SetActive(true);
            // From() scales the coins up from 0.3 to their laid-out scale, with OutBack
            // overshooting slightly. The gems wait until this finishes.
            m_RTCoins.DOScale(0.3f, BOUNCE_DURATION).From().SetEase(Ease.OutBack).OnComplete(() => ShowGems());
        }

        private void ShowGems()
        {
            m_RTGems.gameObject.SetActive(true);
            m_RTGems.DOScale(0.3f, BOUNCE_DURATION).From().SetEase(Ease.OutBack).OnComplete(() => ShowRewards());
        }

        private void ShowRewards()
        {
            foreach(var rewardItem in m_RewardItems)
            {
                rewardItem.Show();
            }
        }

        private void ShowContinueButton()
        {
            m_BtnContinue.gameObject.SetActive(true);
            m_BtnContinue.DOFade(1.0f, 0.2f);
        }

        public void Init()
        {
            m_TxtDescribtion.text = Localisation.GetText("UX_UpdatedGoodJobScreen_Version1_Description");
            m_TxtDescribtion.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

            m_TxtContinue.text = LocalisationKeys.ContinueButton.Localise();

            // ROTATITON_SPEED is the duration of one turn: -360 degrees over 10 seconds, linear,
            // with -1 looping forever. FastBeyond360 makes it turn the full circle instead of
            // taking the shortest path to the same angle.
            m_CoinsGodRay.DOLocalRotate(m_RotationEnd, ROTATITON_SPEED, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
            m_GemsGodRay.DOLocalRotate(m_RotationEnd, ROTATITON_SPEED, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);

            // Hidden and set to alpha 0 so ShowContinueButton can fade it from 0 to 1.
            m_BtnContinue.gameObject.SetActive(false);
            m_BtnContinue.alpha = 0;
        }

        public void AddRewardItem(string path, string textLabel)
        {
            NewUserRewardItem rewardItem = Instantiate(m_RewardItemPrefab, m_RTRewardsParent);
            rewardItem.Init(path, textLabel, ROTATITON_SPEED, BOUNCE_DURATION);

            // Instantiate appends the item as the last child, and the decrement moves it one slot
            // earlier. For example, with three children, the new item goes from index 3 to 2, so
            // the child that was last stays last.
            int siblingIndex = rewardItem.transform.GetSiblingIndex();
            rewardItem.transform.SetSiblingIndex(--siblingIndex);

            m_RewardItems.Add(rewardItem);
        }

        public void CalculateRewardLayoutGroup()
        {
            // Layout is calculated while everything is still active; coins, gems and items are
            // then hidden until the staged reveal reaches them.
            m_RewardLayoutGroup.Calculate();
            m_RTCoins.gameObject.SetActive(false);
            m_RTGems.gameObject.SetActive(false);
            foreach (var rewardItem in m_RewardItems )
            {
                rewardItem.gameObject.SetActive(false);
            }   
        }

        //Text
        public void SetTitle(string text)
        {
            m_TxtGoodJob.text = text;
        }

        public void SetCoinsText(string text)
        {
            m_TxtCoins.text = text;
        }

        public void SetGemsText(string text)
        {
            m_TxtGems.text = text;
        }

        //Call from scene
        public void StartTween()
        {
            ShowGoodJob();
        }

        public void OnContinuePressed()
        {
            OnContinuePressedEvent.AttemptInvoke();
        }
    }
}
